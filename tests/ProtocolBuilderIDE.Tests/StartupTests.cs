using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FarsiLibrary.Win;
using MyXaml.Core;
using ProtocolBuilderIDE;
using WaitWindowNS;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// The protocol window's markup and the rules of the stand-in controls the start-up rests on.
    /// </summary>
    public class StartupTests
    {
        /// <summary>A strip whose mouse input the test can send.</summary>
        private class ClickableStrip : FATabStrip
        {
            public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        }

        [Fact]
        public void Markup_BuildsTheFormAndFillsTheSixMarkedFields()
        {
            using (PBScriptEditor editor = new PBScriptEditor())
            using (Stream stream = typeof(PBScriptEditor).Assembly.GetManifestResourceStream("ProtocolBuilderIDE.settings.schemaEditor.myxaml"))
            {
                Parser.AddExtender("MyXaml.WinForms", "MyXaml.WinForms", "WinFormExtender");
                Parser p = new Parser();
                p.AddReference("App", editor);
                using (Form form = (Form)p.Instantiate(stream, "*"))
                {
                    p.InitializeFields(editor);

                    Assert.False(string.IsNullOrEmpty(form.Text));
                    string[] names = { "sdTree", "dataChartQ", "dataChartR", "panelQ", "panelR", "mkTabControl" };
                    foreach (string name in names)
                    {
                        Control c = (Control)typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                        Assert.NotNull(c);
                        Assert.Same(form, c.FindForm());
                    }
                    FieldInfo chart = typeof(PBScriptEditor).GetField("dataChartQ", BindingFlags.Instance | BindingFlags.NonPublic);
                    FieldInfo panel = typeof(PBScriptEditor).GetField("panelQ", BindingFlags.Instance | BindingFlags.NonPublic);
                    Assert.Same(panel.GetValue(editor), ((Control)chart.GetValue(editor)).Parent);
                }
            }
        }

        [Fact]
        public void TabControl_ShowTabPutsHiddenPagesBackAtTheirPlace()
        {
            using (MKTabControl.MKTabControl tc = new MKTabControl.MKTabControl())
            {
                MKTabControl.TabPageEx[] pages = new MKTabControl.TabPageEx[4];
                for (int i = 0; i < pages.Length; i++)
                    tc.Controls.Add(pages[i] = new MKTabControl.TabPageEx { Text = "p" + i });
                tc.HideTab(pages[1]);
                tc.HideTab(pages[2]);
                tc.ShowTab(pages[2]);
                tc.ShowTab(pages[0]);
                tc.ShowTab(pages[1]);

                Assert.Equal(new TabPage[] { pages[0], pages[1], pages[2], pages[3] }, tc.TabPages.Cast<TabPage>());
            }
        }

        [Fact]
        public void FileTabs_CloseBoxHonoursCancelThenRemoves()
        {
            using (ClickableStrip strip = new ClickableStrip { Size = new Size(600, 200) })
            {
                FATabStripItem item = new FATabStripItem("a.pbs", new TextBox());
                strip.AddTab(item);
                bool cancel = true;
                int closing = 0;
                strip.TabStripItemClosing += e => { closing++; e.Cancel = cancel; };
                // Walk along the header until the close box answers.
                Point box = Point.Empty;
                for (int x = 0; x < 400 && closing == 0; x++)
                    strip.Press(box = new Point(x, 12));

                Assert.Equal(1, closing);
                Assert.Same(item, strip.SelectedItem);
                cancel = false;
                strip.Press(box);
                Assert.Equal(0, strip.Items.Count);
                Assert.Null(strip.SelectedItem);
            }
        }

        [Fact]
        public void WaitWindow_ReturnsAfterTheWorkerAndRethrowsItsError()
        {
            bool finished = false;
            int caller = Thread.CurrentThread.ManagedThreadId, worker = caller;
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => WaitWindow.Show((s, a) =>
            {
                worker = Thread.CurrentThread.ManagedThreadId;
                a.Window.Message = "Compiling...";
                Thread.Sleep(200);
                finished = true;
                throw new InvalidOperationException("worker failed");
            }, "Please wait..."));

            Assert.True(finished);
            Assert.NotEqual(caller, worker);
            Assert.Equal("worker failed", e.Message);
        }
    }
}
