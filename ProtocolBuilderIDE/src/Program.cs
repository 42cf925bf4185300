/*
 * Starts the Windows Forms application with a PBScriptEditor as its main form. Any exception left
 * unhandled on the UI thread is shown in a message box, and then the application exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace ProtocolBuilderIDE
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // CatchException routes UI-thread exceptions to the ThreadException handler below. The
            // mode has to be set before any form or control is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.DoEvents();
            Application.Run(new PBScriptEditor());

        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Only the exception message is shown. The type and stack trace are dropped before the
            // exit.
            MessageBox.Show(e.Exception.Message);
            Application.Exit();
        }
    }
}
