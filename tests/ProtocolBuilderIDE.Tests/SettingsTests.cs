/*
 * Drives three configuration dialogs the way a user would and checks what they leave behind: the
 * mode the start-up wizard returns, the serial settings frmConfigEditor writes to the registry,
 * and the values ApplicationSettings keeps in settings.xml under the user's application data
 * folder. ShowAndDo opens each modal dialog and queues the simulated clicks only once it is
 * visible, so the assertions run after ShowDialog has returned. The registry test and the Options
 * test copy the real stores first and put them back in finally blocks, because the forms write to
 * the machine's own registry values and the user's settings file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CALNELIA.Configuration;
using CALNELIA.Options;
using ConfigEditor;
using GenericCommandLink;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// Start-up wizard modes, the serial link settings in the registry and the Options store.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Searches only the direct children of parent, not nested containers, and First throws
        /// InvalidOperationException when no control of type T has that name, so a renamed control
        /// fails the test at once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return parent.Controls.OfType<T>().First(c => c.Name == name);
        }

        /// <summary>Shows the dialog modally and runs the user's action once it is on screen.</summary>
        private static DialogResult ShowAndDo(Form f, Action action)
        {
            // ShowDialog blocks until the form closes, so the action cannot run on the calling
            // line; BeginInvoke posts it to the dialog's message loop once the form turns visible,
            // and the Visible check ignores the change back to hidden when the dialog closes.
            EventHandler h = (s, e) => { if (f.Visible) f.BeginInvoke(action); };
            f.VisibleChanged += h;
            // Unhooking in finally lets the same form be shown again, as the registry test does,
            // without the earlier action firing a second time.
            try { return f.ShowDialog(); } finally { f.VisibleChanged -= h; }
        }

        [Fact]
        public void Wizard_EachLinkGivesTheModeTheFormChecks_CloseBoxIsExit()
        {
            // Each pair is a command-link control name and the mode it must yield; the empty name
            // stands for closing the window, which must count as exit just like cmdExit.
            var cases = new[] { Tuple.Create("cmdEdit", FormWizard.eMode.edit), Tuple.Create("cmdEditor", FormWizard.eMode.editor), Tuple.Create("cmdExit", FormWizard.eMode.exit), Tuple.Create("", FormWizard.eMode.exit) };
            foreach (var c in cases)
            {
                using (FormWizard w = new FormWizard())
                {
                    ShowAndDo(w, () => { if (c.Item1 == "") w.Close(); else Find<GenericCmdLinkCtrl>(w, c.Item1).PerformClick(); });
                    // GetScriptManagerMode returns an int, so the expected enum value is cast
                    // before comparing.
                    Assert.Equal((int)c.Item2, w.GetScriptManagerMode());
                }
            }
        }

        [Fact]
        public void Settings_OkWritesWhatSetCommDataToDebuggerReads_CancelKeepsTheChoice()
        {
            // The registry values at Helpers.RsPaths are kept here and written back in finally, so
            // the test leaves the machine's serial settings as it found them.
            object[] saved = Helpers.ReadRegistry(Helpers.RsPaths);
            try
            {
                frmConfigEditor f = new frmConfigEditor();
                f.Feldbus = "Modbus RTU";
                DialogResult res = ShowAndDo(f, () =>
                {
                    // The other boxes are set through SelectedItem, so their values must already
                    // be items in their lists; the port alone is typed as text.
                    Find<ComboBox>(f, "cbPort").Text = "COM7";
                    Find<ComboBox>(f, "cbBaud").SelectedItem = "19200";
                    Find<ComboBox>(f, "cbParity").SelectedItem = "Even";
                    Find<ComboBox>(f, "cbStopBits").SelectedItem = "2";
                    Find<Button>(f, "btnOK").PerformClick();
                });
                Assert.Equal(DialogResult.OK, res);
                // The five values come back in RsPaths order: a first entry expected as "0", then
                // the port, baud, parity and stop bits just chosen.
                Assert.Equal(new object[] { "0", "COM7", "19200", "Even", "2" }, Helpers.ReadRegistry(Helpers.RsPaths));
                Assert.Equal("COM7", f.ComPort);

                // The same form is shown a second time: after OK it must still be usable, and
                // Cancel here must not replace the 19200 chosen before with 110.
                ShowAndDo(f, () =>
                {
                    Find<ComboBox>(f, "cbBaud").SelectedItem = "110";
                    Find<Button>(f, "btnCancel").PerformClick();
                });
                frmConfigEditor._comPortSettings s = f.GetGomPortSettings();
                // Cancel leaves the dialog undisposed, so its settings can still be read; the test
                // disposes it itself below.
                Assert.False(f.IsDisposed);
                Assert.Equal(frmConfigEditor.BaudRates.br19200, s.enBaud_p);
                Assert.Equal(frmConfigEditor.Parities.Even, s.enParity_p);
                Assert.Equal(frmConfigEditor.StopBits.sb2, s.enStopBit_p);
                // Index 2 is the baud entry, which the cancelled 110 must not have overwritten.
                Assert.Equal("19200", Helpers.ReadRegistry(Helpers.RsPaths)[2]);
                f.Dispose();
            }
            finally
            {
                Helpers.WriteRegistry(Helpers.RsPaths, saved);
            }
        }

        [Fact]
        public void Options_OkSavesAfterClose_AZeroComesBackAsZero()
        {
            // The Options store's backing file; its bytes are kept so finally can restore them, or
            // delete the file when it did not exist before.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ProtocolBuilderIDE", "settings.xml");
            byte[] saved = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                ApplicationSettings store = new ApplicationSettings();
                // Three options are set to "0" to check that a zero is read back as "0" and not
                // lost; AskOnDelete starts at "1" so that unchecking it in the dialog shows up.
                store.SetValue("AutosaveByChanges", "0");
                store.SetValue("SaveAsProjectname", "0");
                store.SetValue("MaxLinesLoggingTab", "0");
                store.SetValue("AskOnDelete", "1");
                store.Dispose();
                store.SaveConfiguration();
                // A key the store has never held reads as null.
                Assert.Null(new ApplicationSettings().GetValue("NoSuchKey"));

                formApplicationSettings dlg = new formApplicationSettings();
                Assert.Equal("0", dlg.GetOptions()["AutosaveByChanges"]);
                Assert.Equal("1", dlg.GetOptions()["AskOnDelete"]);
                // Shown modelessly, unlike the other dialogs, so the test can set its controls
                // directly; OK then closes and disposes it, as the next assertion checks.
                dlg.Show();
                Find<CheckBox>(dlg, "cbAskOnDelete").Checked = false;
                // The 500 typed here comes back through a new dialog's GetMaxLinesLoggingTab,
                // while the store's MaxLinesLoggingTab key still reads "0" below.
                Find<MaskedTextBox>(dlg, "maskedTextBox1").Text = "500";
                Find<Button>(dlg, "btnOK").PerformClick();
                Assert.True(dlg.IsDisposed);

                ApplicationSettings after = new ApplicationSettings();
                Assert.Equal("0", after.GetValue("AutosaveByChanges"));
                Assert.Equal("0", after.GetValue("SaveAsProjectname"));
                Assert.Equal("0", after.GetValue("MaxLinesLoggingTab"));
                // The unchecked AskOnDelete box is stored as "0".
                Assert.Equal("0", after.GetValue("AskOnDelete"));
                using (formApplicationSettings again = new formApplicationSettings())
                    Assert.Equal("500", again.GetMaxLinesLoggingTab());
            }
            finally
            {
                if (saved != null) File.WriteAllBytes(file, saved);
                else File.Delete(file);
            }
        }
    }
}
