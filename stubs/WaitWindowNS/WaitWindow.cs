// Stand-in for the WaitWindowNS "please wait" window: a small replacement written from its callers.
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace WaitWindowNS
{
    /// <summary>
    /// A modal "please wait" window that runs a worker on a background thread and closes when it ends.
    /// </summary>
    public class WaitWindow
    {
        private readonly Form m_form = new Form();
        private readonly Label m_label = new Label();

        private WaitWindow(string message)
        {
            m_label.Text = message;
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            m_form.Controls.Add(m_label);
            m_form.FormBorderStyle = FormBorderStyle.FixedDialog;
            m_form.ControlBox = false;
            m_form.ShowInTaskbar = false;
            m_form.StartPosition = FormStartPosition.CenterScreen;
            m_form.ClientSize = new Size(320, 80);
            m_form.Text = "Please wait";
        }

        /// <summary>The text shown; may be set from the worker thread.</summary>
        public string Message
        {
            set
            {
                if (m_form.IsHandleCreated && m_form.InvokeRequired)
                    m_form.BeginInvoke((MethodInvoker)delegate { m_label.Text = value; });
                else
                    m_label.Text = value;
            }
        }

        /// <summary>
        /// Shows the window, runs the worker off the UI thread and returns when it has finished.
        /// An exception of the worker is re-thrown here after the window has closed.
        /// </summary>
        public static void Show(EventHandler<WaitWindowEventArgs> workerMethod, string message)
        {
            WaitWindow window = new WaitWindow(message);
            ExceptionDispatchInfo error = null;
            bool done = false;
            window.m_form.FormClosing += delegate(object s, FormClosingEventArgs e) { e.Cancel = !done; };
            window.m_form.Shown += delegate
            {
                Thread worker = new Thread(delegate()
                {
                    try
                    {
                        workerMethod(window, new WaitWindowEventArgs(window));
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    window.m_form.BeginInvoke((MethodInvoker)delegate { done = true; window.m_form.Close(); });
                });
                worker.IsBackground = true;
                worker.Start();
            };
            using (window.m_form)
                window.m_form.ShowDialog();
            if (error != null)
                error.Throw();
        }
    }

    public class WaitWindowEventArgs : EventArgs
    {
        public WaitWindowEventArgs(WaitWindow window) { Window = window; }
        public WaitWindow Window { get; private set; }
    }
}
