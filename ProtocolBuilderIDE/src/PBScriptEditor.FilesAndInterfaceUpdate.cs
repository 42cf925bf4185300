/*
 * Gives the script editor form its file-tab handling, its save, open and close flow, its switching
 * between the wizard form and the editor, and a timer that keeps the toolbars and trace display up
 * to date. ReBuildObjectExplorer turns source text into an outline list of classes and members and
 * publishes it to explorerList on the UI thread. The save, close and quit handlers share the flags
 * m_bOpenInEditor, m_bDebuging and m_wizMode: the editor flag turns closing into a return to the
 * wizard and blocks overwriting the wizard's build file. tmUpdateInterface_Tick reads the same
 * flags plus m_comStatus and m_iTraceType to set control states and LED colours. While a script
 * runs, it pulls trace records from m_oScriptDebugger, trims them with RearangeTrace and renders
 * them with displayTrace.
 */
namespace ProtocolBuilderIDE
{
    using Comm;
    using FarsiLibrary.Win;
    using GenericCommandLink;
    using MK.Controls;
    using TraceInterface;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    public partial class PBScriptEditor : Form
    {
        #region Object Analyzer
        /// <summary>
        /// Category ReBuildObjectExplorer gives each outline entry; enum members, fields and
        /// properties all end up as Property, and indexers as Method.
        /// </summary>
        [Serializable]
        public enum ExplorerItemType
        {
            Class,
            Method,
            Property,
            Event
        }
        /// <summary>
        /// One outline entry: title is the trimmed name left after cutting the declaration,
        /// position is the character offset in the scanned text where the regex match began, and
        /// type is the chosen category.
        /// </summary>
        [Serializable]
        public struct ExplorerItem
        {
            public string title { get; set; }
            public int position { get; set; }
            public ExplorerItemType type { get; set; }
        }
        /// <summary>
        /// Orders entries by title using culture-sensitive string.Compare; ReBuildObjectExplorer
        /// uses it only on the members between two class entries, so classes keep their source
        /// order.
        /// </summary>
        public class ExplorerItemComparer : IComparer<ExplorerItem>
        {
            #region IComparer<ExplorerItem> Members
            public int Compare(ExplorerItem x, ExplorerItem y)
            {
                return string.Compare(x.title, y.title);
            }
            #endregion
        }

        /// <summary>
        /// Scans the text once with a multiline regex, cuts each match down to a name and category,
        /// and builds a flat list of class entries, each followed by its members sorted by name. A
        /// class's member block is sorted when the next class is found, and the last block after
        /// the loop. Any exception in the outer part is swallowed, and explorerList then keeps its
        /// previous value. Because the result is published with BeginInvoke, this method may run
        /// off the UI thread.
        /// </summary>
        private void ReBuildObjectExplorer(string text)
        {
            try
            {
                var list = new List<ExplorerItem>();
                // Index of the most recent class entry in list; members of that class start at
                // lastClassPosition + 1. It starts at -1 so that members seen before any class
                // form a block starting at index 0.
                int lastClassPosition = -1;
                //регекс для поиска классов, методов и свойств
                var regex = new Regex(@"^(?<range>[\w\s]+\b(class|struct|enum|interface)\s+[\w<>,\s]+)|^\s*(public|private|internal|protected)[^\n]+(\n?\s*{|;)?", RegexOptions.Multiline);
                foreach (Match m in regex.Matches(text))
                {
                    // A per-match catch drops only that entry. For example, Substring(-1) throws
                    // when a cut title has no space, so that match is skipped without stopping the
                    // scan.
                    try
                    {
                        string title = m.Value;
                        //убираем область реализации (все что после {, = или ;)
                        int i = title.IndexOfAny("={;".ToCharArray());
                        if (i >= 0)
                            title = title.Substring(0, i);
                        // Trim removes indentation and the trailing newline. For example, "
                        // public int Count { get; set; }" becomes "public int Count".
                        title = title.Trim();
                        //создаем обьект мнемоники
                        var item = new ExplorerItem() { title = title, position = m.Index };
                        // The word boundaries mean a title such as "public int classCount" is not
                        // taken as a class.
                        if (Regex.IsMatch(item.title, @"\b(class|struct|enum|interface)\b"))
                        {
                            //classes
                            item.title = item.title.Substring(item.title.LastIndexOf(' ')).Trim();
                            item.type = ExplorerItemType.Class;
                            //сортируем методы и пропертиc внутри класса
                            list.Sort(lastClassPosition + 1, list.Count - (lastClassPosition + 1), new ExplorerItemComparer());  //methods and properties
                            // Read before Add, list.Count equals the index this class entry is
                            // about to take.
                            lastClassPosition = list.Count;
                        }
                        else
                            if (item.title.Contains(" event "))
                            {
                                //events
                                int k = item.title.LastIndexOf(' ');
                                // A title containing " event " keeps only its last word, so
                                // "public event EventHandler Changed" becomes "Changed".
                                item.title = item.title.Substring(k).Trim();
                                item.type = ExplorerItemType.Event;
                            }
                            else
                                if (item.title.Contains("("))
                                {
                                    //methods
                                    var parts = item.title.Split('(');
                                    // The name is the last word before the first '(' and is joined
                                    // back to the text after that '('. For example, "public void
                                    // Run(int a, string b)" becomes "Run(int a, string b)".
                                    item.title = parts[0].Substring(parts[0].LastIndexOf(' ')).Trim() + "(" + parts[1];
                                    item.type = ExplorerItemType.Method;
                                }
                                else
                                    if (item.title.EndsWith("]"))
                                    {
                                        //methods
                                        var parts = item.title.Split('[');
                                        // A title ending in ']' with no '[' cannot be split into
                                        // name and argument, so it is not added.
                                        if (parts.Length < 2)
                                            continue;

                                        // Indexers keep their brackets, so "public int this[int
                                        // i]" becomes "this[int i]".
                                        item.title = parts[0].Substring(parts[0].LastIndexOf(' ')).Trim() + "[" + parts[1];
                                        item.type = ExplorerItemType.Method;
                                    }
                                    else
                                    {
                                        //properties
                                        int z = item.title.LastIndexOf(' ');
                                        // Every remaining title, including fields and properties,
                                        // keeps its last word: "private int count" becomes
                                        // "count".
                                        item.title = item.title.Substring(z).Trim();
                                        item.type = ExplorerItemType.Property;
                                    }

                        list.Add(item);
                    }
                    catch { }
                }
                //сортируем методы и пропоперти последнего класса
                list.Sort(lastClassPosition + 1, list.Count - (lastClassPosition + 1), new ExplorerItemComparer());
                //сохраняем результат
                BeginInvoke(new Action(() =>
                {
                    // The assignment runs on the UI thread, so explorerList is only ever replaced
                    // by a fully built and sorted list.
                    explorerList = list;
                }));
            }
            catch { }
        }
        #endregion

        #region Формирование таббов
        /// <summary>
        /// Cancels every tab close while a debug session runs. Otherwise it asks to save changed
        /// text: Yes saves and keeps the tab open if the save fails, Cancel keeps it open, and No
        /// closes without saving. PBScriptEditor_FormClosing also calls it with arguments it builds
        /// itself to close all tabs.
        /// </summary>
        private void tsFiles_TabStripItemClosing(TabStripItemClosingEventArgs e)
        {
            if (m_bDebuging == true)
            {
                e.Cancel = true;
            }
            else
            {
                // Assumes the first control on every tab is the FastColoredTextBox.
                if (((e.Item.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox).IsChanged == true) && m_bOpenInEditor == false)
                {
                    // In wizard-editor mode (m_bOpenInEditor) changed tabs close without this
                    // prompt.
                    DialogResult mbres = MessageBox.Show("Do you want to save " + e.Item.Title + " ?",
                                                         "Save", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (mbres != DialogResult.Cancel)
                    {
                        if (mbres == DialogResult.Yes)
                        {
                            if (Save(e.Item) == false)
                                e.Cancel = true;
                        }
                    }
                    else
                        e.Cancel = true;
                }
                // Runs on every path outside debugging, even when the close is cancelled. When the
                // timer takes its editor branch, it enables the compile button again while a tab
                // is selected.
                toolStripButtonCompile.Enabled = false;
                m_mniDebugStartT.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the tab's text to the path held in its Tag. A tab with no path first gets one
        /// from sfdMain, and its title and Tag are set before the write, so the tab keeps the new
        /// name even if writing fails. Returns false when the dialog is cancelled, when the target
        /// is the wizard's build file in editor mode, or when the user cancels after an error.
        /// </summary>
        private Boolean Save(FATabStripItem tab)
        {
            FastColoredTextBoxNS.FastColoredTextBox tb = (tab.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox);
            if (tab.Tag == null)
            {
                if (sfdMain.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;

                tab.Title = Path.GetFileName(sfdMain.FileName);
                tab.Tag = sfdMain.FileName;
            }
            try
            {
                // In wizard-editor mode the wizard's own build file cannot be overwritten from
                // here; the check uses the tab's path, which is the file written below.
                if (m_bOpenInEditor == true && (tab.Tag as string) == m_BuildFileName)
                {
                    MessageBox.Show("Script is protected by Wizard.\nSave the Script under an other name!", "Error saving Script changes...", MessageBoxButtons.OK,
                                  MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    // WriteAllText replaces the whole file. IsChanged is cleared only after a
                    // successful write, so a failed write leaves the tab marked as changed.
                    File.WriteAllText(tab.Tag as string, tb.Text);
                    tb.IsChanged = false;
                }
            }
            catch (Exception ex)
            {
                // Retry calls Save again with the Tag already set, so it rewrites to the same path
                // without asking for a file name again. It repeats until the write succeeds or the
                // user picks Cancel.
                if (MessageBox.Show(ex.Message, "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                    return Save(tab);
                else
                    return false;
            }
            // Forces a repaint so that the editor's display reflects the cleared changed state.
            tb.Invalidate();
            return true;
        }
        #endregion

        #region Обработка для менюшек и тулбаров
        /// <summary>
        /// With a tab selected, saves only when the text changed or when in wizard-editor mode, so
        /// that Save can show its protection message for the build file.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.tsFiles.SelectedItem != null)
            {
                if ((m_bOpenInEditor == true) || this.CurrentTB.IsChanged)
                {
                    this.Save(this.tsFiles.SelectedItem);
                }
            }
            else
                Save(this.tsFiles.SelectedItem);
        }

        /// <summary>
        /// Clearing Tag makes Save ask for a new file name. If Save returns false and the tab had a
        /// previous path, the old path and title are put back; a tab that never had a path is left
        /// without one.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.tsFiles.SelectedItem != null)
            {
                string tag = this.tsFiles.SelectedItem.Tag as string;
                this.tsFiles.SelectedItem.Tag = null;
                if ((!Save(this.tsFiles.SelectedItem)) && tag != null)
                {
                    this.tsFiles.SelectedItem.Tag = tag;
                    this.tsFiles.SelectedItem.Title = Path.GetFileName(tag);
                }
            }
        }

        /// <summary>
        /// Moves from the wizard to the script editor. With no build file name, the user may
        /// generate the script first or stop here. Unsaved wizard changes are saved automatically
        /// when m_AutosaveByChanges is "1", and otherwise only after a prompt. The editor then
        /// enters editor mode, hides the wizard as an owned form, opens the build file in a tab if
        /// one is known, and shows itself.
        /// </summary>
        private void toolStripButtonGotoEditorX_ClickX(object sender, EventArgs e)
        {
            if (m_BuildFileName == string.Empty)
            {
                DialogResult mbres = MessageBox.Show("Script is no generated.\nDo you want to generate it now?", "Loading Script in Script Editor...",
                                           MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (mbres == DialogResult.Yes)
                {
                    // Control continues after generation; the later check of m_BuildFileName
                    // decides whether a tab is opened, so a generation that set no file name opens
                    // none.
                    this.OnGenerateScriptSimple(null, null);
                }
                else
                    if (mbres == DialogResult.No)
                {
                    return;
                }
            }

            if (ctbScript.IsChanged == true)
            {
                if (m_AutosaveByChanges == "1")
                {
                    this.OnSave(sender, e);
                }
                else
                {
                    DialogResult mbres = MessageBox.Show("The configuration has changed.\nDo you want to save changes before continuing?",
                                                  "Save configuration", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (mbres == DialogResult.Yes)
                    {
                        this.OnSave(sender, e);
                    }
                }
                // Cleared even when the user answered No, so declined wizard changes no longer
                // count as pending once the editor is open.
                ctbScript.IsChanged = false;
                this.saveToolStripButtonX.Enabled = this.saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
            }

            // From here on, tab closing skips its save prompt, Save refuses to overwrite
            // m_BuildFileName, and closing the editor returns to the wizard instead of exiting.
            m_bOpenInEditor = true;
            m_wizMode = (int)FormWizard.eMode.editor;
            form.DialogResult = DialogResult.Cancel;
            form.Hide();
            // The wizard is hidden before it becomes owned, and the editor is shown only after the
            // build file's tab is created.
            this.AddOwnedForm(form);
            if (m_BuildFileName != string.Empty)
            {
                CreateTab(m_BuildFileName);
            }
            this.Show();
        }

        /// <summary>
        /// Returns from the editor to the wizard, stopping a running debug session first. Setting
        /// the edit mode makes tmUpdateInterface_Tick take its wizard branch on later ticks.
        /// </summary>
        private void toolStripButtonWzd_Click(object sender, EventArgs e)
        {
            if (m_bDebuging)
            {
                DebugStopX();
                DoEnableDisableControlsX();
            }

            m_wizMode = (int)FormWizard.eMode.edit;
            this.Hide();
            form.Show();
        }

        /// <summary>
        /// Asks the debugger, if there is one, to drop its connection and logs the result. The log
        /// goes to the wizard log in edit mode and to the editor's output otherwise. The last two
        /// assignments run in every case, so the next timer tick shows the Stop LED colour and the
        /// editing controls.
        /// </summary>
        private void RemoveConnection()
        {
            if (m_oScriptDebugger != null)
            {
                bool success = m_oScriptDebugger.RemoveConnection();
                if (m_wizMode == (int)FormWizard.eMode.edit)
                {
                    if (success == true)
                    {
                        Log("ScriptDebugger: Connection removed successfully!...", inf);
                        Log("==========================================================================================================", inf);
                    }
                    else
                    {
                        Log("ScriptDebugger: Error while trying to remove connection...", inf);
                    }
                }
                else
                    if (success == true)
                    {
                        LogFCTB2("ScriptDebugger: Connection removed successfully!...", inf);
                        LogFCTB2("==========================================================================================================", inf);
                    }
                    else
                    {
                        LogFCTB2("ScriptDebugger: Error while trying to remove connection...", inf);
                    }
            }
            m_comStatus = ComStatus.Stop;
            m_bDebuging = false;
        }
        /// <summary>
        /// Outside editor mode this drops the connection and exits the application. In editor mode
        /// it runs PBScriptEditor_FormClosing with null arguments, which sends the user back to the
        /// wizard and closes the editor's tabs.
        /// </summary>
        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_oScriptDebugger != null && (m_bOpenInEditor == false))
            {
                RemoveConnection();
            }
            if (m_bOpenInEditor == false)
            {
                Application.Exit();
            }
            else
            {
                PBScriptEditor_FormClosing(sender, null);
            }
        }
        /// <summary>
        /// Closing handler for the wizard form. Pending wizard changes are saved automatically or
        /// after a prompt, and answering Yes or No clears the changed flag. The connection is
        /// removed and the application exits only when the editor is not in editor mode.
        /// </summary>
        private void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ctbScript.IsChanged == true)
            {
                if (m_AutosaveByChanges == "1")
                {
                    this.OnSave(sender, e);
                    ctbScript.IsChanged = false;
                }
                else
                {
                    DialogResult mbres = MessageBox.Show("Do you want to save changes?",
                                               "Save", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (mbres == DialogResult.Yes)
                    {
                        this.OnSave(sender, e);
                        ctbScript.IsChanged = false;
                    }
                    else
                        if (mbres == DialogResult.No)
                    {
                        ctbScript.IsChanged = false;
                    }
                }
            }


            if (m_oScriptDebugger != null && m_bOpenInEditor == false)
            {
                RemoveConnection();
            }
            if (m_bOpenInEditor == false)
            {
                // Mono's Application.Exit raises FormClosing again on this form; unhook first.
                form.FormClosing -= form_FormClosing;
                Application.Exit();
            }
        }

        /// <summary>
        /// In editor mode, turns a close of the editor into a return to the wizard by cancelling
        /// the close when there is a real event. Every tab then goes through
        /// tsFiles_TabStripItemClosing. Because m_bOpenInEditor is still true at that point,
        /// changed tabs are closed without a save prompt. The first tab that refuses to close stops
        /// the loop and cancels the form close.
        /// </summary>
        private void PBScriptEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bOpenInEditor == true)
            {
                if (e != null)
                {
                    e.Cancel = true;
                }

                toolStripButtonWzd_Click(sender, e);
            }
            // The tabs are copied first because RemoveTab changes tsFiles.Items, which cannot be
            // modified while a foreach is running over it.
            List<FATabStripItem> listTabs = new List<FATabStripItem>();
            foreach (FATabStripItem tab in this.tsFiles.Items)
                listTabs.Add(tab);

            foreach (var tab in listTabs)
            {
                TabStripItemClosingEventArgs args = new TabStripItemClosingEventArgs(tab);
                tsFiles_TabStripItemClosing(args);
                if (args.Cancel)
                {
                    if (e != null)
                        e.Cancel = true;
                    return;
                }
                // A tab is removed only after its check passes, so tabs closed before a refusal
                // stay closed.
                this.tsFiles.RemoveTab(tab);
            }

            // Runs only when every tab has closed, and leaves the form out of editor mode.
            RemoveConnection();
            m_bOpenInEditor = false;
        }

        /// <summary>
        /// fctb2 is cleared before the dialog opens, so it is cleared even when the user cancels.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fctb2.Clear();
            if (ofdMain.ShowDialog() == DialogResult.OK)
                CreateTab(ofdMain.FileName);
        }

        /// <summary>
        /// Getter returns the first control of the selected tab as a FastColoredTextBox, or null
        /// when no tab is selected or that control is of another type. Setter selects the tab that
        /// hosts the given box and focuses it; it needs the box's Parent to be a FATabStripItem.
        /// </summary>
        private FastColoredTextBoxNS.FastColoredTextBox CurrentTB
        {
            get
            {
                if (this.tsFiles.SelectedItem == null)
                    return null;
                return this.tsFiles.SelectedItem.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox;
            }
            set
            {
                this.tsFiles.SelectedItem = value.Parent as FarsiLibrary.Win.FATabStripItem;
                value.Focus();
            }
        }

        /// <summary>
        /// With no tab selected CurrentTB is null; tmUpdateInterface_Tick disables the cut, copy
        /// and paste menu items in that state when it takes its editor branch.
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.Cut();
        }
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.Copy();
        }
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.Paste();
        }
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.Selection.SelectAll();
        }

        /// <summary>
        /// Undo and redo run only when the editor reports they are available, so an empty history
        /// does nothing.
        /// </summary>
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentTB.UndoEnabled)
                CurrentTB.Undo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentTB.RedoEnabled)
                CurrentTB.Redo();
        }
        #endregion

        #region Тикающий таймер для тулбаров
        /// <summary>
        /// Runs on each tick of the timer. When m_wizMode is edit and m_bShown is true, it updates
        /// the wizard's X-suffixed controls; in every other case, it updates the editor's controls.
        /// Both branches set enabled states from m_bDebuging, show the COM port, colour the LED
        /// from m_comStatus, and fetch and display trace records while a script runs or downloads.
        /// </summary>
        private void tmUpdateInterface_Tick(object sender, EventArgs e)
        {
            FastColoredTextBoxNS.FastColoredTextBox tb;

            if (m_wizMode == (int)FormWizard.eMode.edit && m_bShown == true)
            {
                try
                {
                    //--------------------------------------TOOLSTRIPS-----------------------------------------------------------------   
                    if (m_bDebuging == false)
                    {
                        // Outside debugging, save is offered only when the wizard script has
                        // changed.
                        this.saveToolStripButtonX.Enabled = this.saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
                        this.newToolStripButtonX.Enabled = this.newToolStripMenuItemX.Enabled = true;
                        this.openToolStripButtonX.Enabled = this.openToolStripMenuItemX.Enabled = true;
                        this.saveAsToolStripMenuItemX.Enabled = true;
                        this.generateToolStripButtonX.Enabled = this.m_mniGenerateScriptX.Enabled = true;
                        this.toolStripButtonGotoEditorX.Enabled = this.m_mniOpenInScriptEditorX.Enabled = true;
                        this.toolStripButtonRunX.Enabled = this.m_mniDebugStartX.Enabled = true;
                        this.m_mniDebugStopTX.Enabled = this.m_mniDebugStopX.Enabled = false;
                        this.toolStripButtonDebugResetX.Enabled = this.m_mniDebugResetX.Enabled = true;
                        this.tsb_StartSingleTracingX.Enabled = m_mniStartSingleTracingX.Enabled = false;
                        this.tsb_StartContinousTracingX.Enabled = this.m_mniStartContinousTracingX.Enabled = false;
                        this.tsb_stopTracingX.Enabled = m_mnistopTracingX.Enabled = false;
                        this.toolStripButtonConfigEditorX.Enabled = this.m_mniScriptCongifurationEditorX.Enabled = true;
                        pgProps.Enabled = true;
                    }
                    else
                    {
                        // The changed flag is cleared on every tick during debugging, so edits
                        // made then are not offered for saving.
                        ctbScript.IsChanged = false;
                        this.newToolStripButtonX.Enabled = this.newToolStripMenuItemX.Enabled = false;
                        this.openToolStripButtonX.Enabled = this.openToolStripMenuItemX.Enabled = false;
                        this.saveToolStripButtonX.Enabled = this.saveToolStripMenuItemX.Enabled = false;
                        this.saveAsToolStripMenuItemX.Enabled = false;
                        this.generateToolStripButtonX.Enabled = this.m_mniGenerateScriptX.Enabled = false;
                        this.toolStripButtonGotoEditorX.Enabled = this.m_mniOpenInScriptEditorX.Enabled = false;
                        this.toolStripButtonRunX.Enabled = this.m_mniDebugStartX.Enabled = false;
                        this.m_mniDebugStopTX.Enabled = this.m_mniDebugStopX.Enabled = true;
                        this.toolStripButtonDebugResetX.Enabled = this.m_mniDebugResetX.Enabled = false;
                        tsb_StartSingleTracingX.Enabled = m_mniStartSingleTracingX.Enabled = true;
                        tsb_StartContinousTracingX.Enabled = m_mniStartContinousTracingX.Enabled = true;
                        this.toolStripButtonConfigEditorX.Enabled = this.m_mniScriptCongifurationEditorX.Enabled = false;
                        pgProps.Enabled = false;
                    }

                    // The port label changes only when the config editor reports a non-empty port;
                    // otherwise it keeps its last text.
                    if (m_oConfigEditor != null && (!string.IsNullOrEmpty(m_oConfigEditor.ComPort)))
                    {
                        toolStripStatusLabel1X.Text = m_oConfigEditor.ComPort;
                    }


                    // The wizard LED shows violet-red for Disconnect, green for Connect, blinking
                    // green for Download and Run (with arguments 500 and 2500), and red for Stop.
                    // m_comStatus holds one value, so at most one of these blocks applies on each
                    // tick.
                    if (m_comStatus == ComStatus.Disconnect)
                    {
                        Comm.LedComm LoadingLedComm = this.llX.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.MediumVioletRed;

                    }

                    if (m_comStatus == ComStatus.Connect)
                    {
                        Comm.LedComm LoadingLedComm = this.llX.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                    }

                    if (m_comStatus == ComStatus.Download)
                    {
                        Comm.LedComm LoadingLedComm = this.llX.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                        LoadingLedComm.Blink(500);

                    }

                    if (m_comStatus == ComStatus.Run)
                    {
                        Comm.LedComm LoadingLedComm = this.llX.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                        LoadingLedComm.Blink(2500);
                    }

                    if (m_comStatus == ComStatus.Stop)
                    {
                        Comm.LedComm LoadingLedComm = this.llX.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.Red;

                    }

                    // Trace is fetched only while running or downloading, and only when tracing is
                    // Single or Continuous.
                    if (m_comStatus == ComStatus.Run || m_comStatus == ComStatus.Download)
                    {
                        if ((m_iTraceType == (int)TraceType.Single) || (m_iTraceType == (int)TraceType.Continous))
                        {
                            // A null result leaves the display and the trace mode as they were. An
                            // empty list is taken as a lost connection and ends tracing.
                            List<CDbgTraceInformation> liCommand = m_oScriptDebugger.getTrace();
                            if (liCommand != null)
                            {
                                if (liCommand.Count > 0)
                                {
                                    List<CDbgTraceInformation> CommandList = RearangeTrace(liCommand);
                                    displayTrace(CommandList);
                                }
                                else
                                {
                                    Log("The connection to the communication module is interrupted. Trace stopped. Please check the connection...",
                                        err);
                                    m_iTraceType = (int)TraceType.None;
                                }
                            }

                            // Single tracing is one-shot: after one fetch the mode returns to
                            // None, whatever the fetch returned.
                            if (m_iTraceType == (int)TraceType.Single)
                                m_iTraceType = (int)TraceType.None;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the wizard branch stops debugging, appends a timestamped
                    // connection error to ctbOutput and brings the output tab to the front.
                    String s = string.Empty;
                    DebugStopX();
                    s += DateTime.Now + "\tError:   ";
                    s += "The connection to the communication module is interrupted. Please check the connection!";
                    s += "\n\r";
                    ctbOutput.AppendText(s, err);
                    mkTabControl1.SelectedTab = tabOutput;
                }
            }
            else
            {
                try
                {
                    // The editor branch needs both a selected tab and at least one tab; otherwise
                    // it falls to the no-file state below.
                    if (CurrentTB != null && (this.tsFiles.Items.Count > 0))
                    {
                        if (m_bDebuging == false)
                        {
                            tsFiles.Enabled = true;
                            tb = CurrentTB;
                            // Undo, redo and save follow the current box's own state, and cut and
                            // copy are offered only while some text is selected.
                            this.undoStripButton.Enabled = this.undoToolStripMenuItem.Enabled = tb.UndoEnabled;
                            this.redoStripButton.Enabled = this.redoToolStripMenuItem.Enabled = tb.RedoEnabled;
                            this.saveToolStripButton.Enabled = this.m_mniFileSave.Enabled = tb.IsChanged;
                            this.m_mniFileSaveAs.Enabled = true;
                            this.pasteToolStripButton.Enabled = this.pasteToolStripMenuItem.Enabled = true;
                            this.cutToolStripButton.Enabled = this.cutToolStripMenuItem.Enabled =
                                this.copyToolStripButton.Enabled = this.copyToolStripMenuItem.Enabled = !tb.Selection.IsEmpty;
                            this.tsbPrint.Enabled = true;
                            this.tsmiPrint.Enabled = true;
                            this.tsbFind.Enabled = true;
                            this.tsmiFind.Enabled = true;
                            this.m_mniEditUndo.Enabled = this.undoToolStripMenuItem.Enabled = tb.UndoEnabled;
                            this.m_mniEditRedo.Enabled = this.redoToolStripMenuItem.Enabled = tb.RedoEnabled;
                            this.m_mniEditCut.Enabled = true;
                            this.m_mniEditCopy.Enabled = true;
                            this.m_mniEditPaste.Enabled = true;
                            this.m_mniEditSelectAll.Enabled = true;
                            this.toolStripButtonCompile.Enabled = true;
                            this.m_mniBuildScript.Enabled = true;
                            // The breakpoint and tracepoint controls are hidden on all three paths
                            // of the editor branch.
                            m_mniDebugToggleBreakpoint.Visible = false;
                            tracepointPlusButton.Visible = false;
                            tracepointMinusButton.Visible = false;

                            btInvisibleChars.Enabled = true;
                            btHighlightCurrentLine.Enabled = true;
                            m_mniFileClose.Enabled = true;
                            m_mniFileOpen.Enabled = true;
                            m_mniFileNew.Enabled = true;
                            m_mniDebugStopT.Enabled = false;
                            m_mniDebugStop.Enabled = false;
                            m_mniDebugRun.Enabled = true;
                            m_mniDebugRunT.Enabled = true;
                        }
                        else
                        {
                            tb = CurrentTB;
                            // The current box is made read-only while debugging. Only this box is
                            // affected, so other tabs are changed only once they are selected on a
                            // later tick.
                            tb.ReadOnly = true;
                            this.m_mniFileSaveAs.Enabled = false;
                            this.tsbPrint.Enabled = false;
                            this.tsmiPrint.Enabled = false;
                            this.tsbFind.Enabled = false;
                            this.tsmiFind.Enabled = false;
                            this.m_mniEditCut.Enabled = false;
                            this.m_mniEditCopy.Enabled = false;
                            this.m_mniEditPaste.Enabled = false;
                            this.m_mniEditSelectAll.Enabled = false;
                            this.toolStripButtonCompile.Enabled = false;
                            this.m_mniBuildScript.Enabled = false;
                            m_mniDebugToggleBreakpoint.Visible = false;
                            tracepointPlusButton.Visible = false;
                            tracepointMinusButton.Visible = false;
                            btInvisibleChars.Enabled = false;
                            btHighlightCurrentLine.Enabled = false;
                            m_mniFileClose.Enabled = false;
                            m_mniFileOpen.Enabled = false;
                            m_mniFileNew.Enabled = false;
                            m_mniDebugReset.Enabled = true;
                            cutToolStripButton.Enabled = false;
                            undoStripButton.Enabled = false;
                            undoToolStripMenuItem.Enabled = false;
                            redoStripButton.Enabled = false;
                            redoToolStripMenuItem.Enabled = false;
                            saveToolStripButton.Enabled = false;
                            m_mniFileSave.Enabled = false;
                            // The changed flag is cleared on every debugging tick, as in the
                            // wizard branch.
                            tb.IsChanged = false;
                            m_mniDebugStopT.Enabled = true;
                            m_mniDebugStop.Enabled = true;
                            m_mniDebugRun.Enabled = false;
                            m_mniDebugRunT.Enabled = false;

                        }
                    }
                    else
                    {

                        // With no tab, all file, edit, build and trace controls are disabled,
                        // while the debug reset items stay enabled.
                        this.saveToolStripButton.Enabled = this.m_mniFileSave.Enabled = false;
                        this.m_mniFileSaveAs.Enabled = false;
                        this.cutToolStripButton.Enabled = this.cutToolStripMenuItem.Enabled = this.copyToolStripButton.Enabled = this.copyToolStripMenuItem.Enabled = false;
                        this.pasteToolStripButton.Enabled = this.pasteToolStripMenuItem.Enabled = false;
                        this.tsbPrint.Enabled = false;
                        this.tsmiPrint.Enabled = false;
                        this.tsbFind.Enabled = false;
                        this.tsmiFind.Enabled = false;
                        this.undoStripButton.Enabled = this.undoToolStripMenuItem.Enabled = false;
                        this.redoStripButton.Enabled = this.redoToolStripMenuItem.Enabled = false;
                        this.m_mniEditUndo.Enabled = false;
                        this.m_mniEditRedo.Enabled = false;
                        this.m_mniEditCut.Enabled = false;
                        this.m_mniEditCopy.Enabled = false;
                        this.m_mniEditPaste.Enabled = false;
                        this.m_mniEditSelectAll.Enabled = false;
                        this.toolStripButtonCompile.Enabled = false;
                        this.m_mniDebugStart.Enabled = false;
                        this.m_mniDebugStop.Enabled = false;
                        m_mniDebugToggleBreakpoint.Enabled = false;
                        m_mniDebugToggleBreakpoint.Visible = false;
                        tracepointPlusButton.Enabled = false;
                        tracepointMinusButton.Enabled = false;
                        tracepointPlusButton.Visible = false;
                        tracepointMinusButton.Visible = false;
                        btInvisibleChars.Enabled = false;
                        btHighlightCurrentLine.Enabled = false;
                        m_mniFileClose.Enabled = false;
                        m_mniDebugRun.Enabled = false;
                        m_mniDebugRunT.Enabled = false;
                        m_mniDebugReset.Enabled = true;
                        m_mniDebugResetT.Enabled = true;

                        m_mniDebugStartT.Enabled = false;
                        this.m_mniBuildScript.Enabled = false;
                        m_mniDebugStopT.Enabled = false;
                        tsb_StartSingleTracing.Enabled = false;
                        tsb_StartContinousTracing.Enabled = false;
                        tsb_stopTracing.Enabled = false;
                        m_mniStartSingleTracing.Enabled = false;
                        m_mniStartContinousTracing.Enabled = false;
                        m_mnistopTracing.Enabled = false;
                        // Removed first, so the handlers stay subscribed once however many ticks
                        // pass with no tab open.
                        Splitter1.Click -= new System.EventHandler(Splitter1_Click);
                        Splitter1.Move -= new System.EventHandler(Splitter1_Move);
                        // The Resize handler is unhooked and rehooked in the same way as the
                        // splitter handlers, for the same reason.
                        this.Resize -= new System.EventHandler(this.PBScriptEditor_Resize);
                        Splitter1.Click += new System.EventHandler(Splitter1_Click);
                        Splitter1.Move += new System.EventHandler(Splitter1_Move);
                        this.Resize += new System.EventHandler(this.PBScriptEditor_Resize);
                        // Toggles Splitter1 and runs its click handler once when the no-file state
                        // is first reached outside exit mode; bStartGui then blocks this on later
                        // ticks.
                        if (bStartGui == false && m_wizMode != (int)FormWizard.eMode.exit)
                        {
                            Splitter1.ToggleState();
                            Splitter1_Click(Splitter1, null);
                            bStartGui = true;
                        }
                    }

                    // Cleared on every tick; a displayTrace call later in the same tick may fill
                    // it again with a trace line.
                    toolStripStatusLabel6.Text = ""; //ScriptWizard Debug Window
                    if (m_oConfigEditor != null && (!string.IsNullOrEmpty(m_oConfigEditor.ComPort)))
                        toolStripStatusLabel1.Text = m_oConfigEditor.ComPort;


                    // The editor LED uses the same mapping as the wizard one, except that
                    // Disconnect is yellow.
                    if (m_comStatus == ComStatus.Disconnect)
                    {
                        Comm.LedComm LoadingLedComm = this.ll1.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.Yellow;

                    }

                    if (m_comStatus == ComStatus.Connect)
                    {
                        Comm.LedComm LoadingLedComm = this.ll1.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                    }

                    if (m_comStatus == ComStatus.Download)
                    {
                        Comm.LedComm LoadingLedComm = this.ll1.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                        LoadingLedComm.Blink(500);

                    }

                    if (m_comStatus == ComStatus.Run)
                    {
                        Comm.LedComm LoadingLedComm = this.ll1.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.LawnGreen;
                        LoadingLedComm.Blink(2500);
                    }

                    if (m_comStatus == ComStatus.Stop)
                    {
                        Comm.LedComm LoadingLedComm = this.ll1.LoadingLedCommControl;
                        LoadingLedComm.Color = System.Drawing.Color.Red;

                    }


                    if (m_comStatus == ComStatus.Run || m_comStatus == ComStatus.Download)
                    {
                        if ((m_iTraceType == (int)TraceType.Single) || (m_iTraceType == (int)TraceType.Continous))
                        {
                            List<CDbgTraceInformation> liCommand = m_oScriptDebugger.getTrace();
                            if (liCommand != null)
                            {
                                if (liCommand.Count > 0)
                                {
                                    List<CDbgTraceInformation> CommandList = RearangeTrace(liCommand);
                                    displayTrace(CommandList);
                                    // m_recvError is false after a non-empty fetch and true after
                                    // an empty fetch or an exception.
                                    m_recvError = false;
                                }
                                else
                                {
                                    // An empty fetch is reported in both the editor and the output
                                    // log, ends tracing, sets m_recvError and runs
                                    // _collectMessages.
                                    LogEditor(5, 1, "The connection to the communication module is interrupted. Trace stopped. \r\nPlease check the connection...", null, (int)messageType.BufferFreeError);
                                    LogFCTB2("The connection to the communication module is interrupted. Trace stopped. Please check the connection...", err);
                                    m_iTraceType = (int)TraceType.None;
                                    m_recvError = true;
                                    _collectMessages();
                                }
                            }

                            if (m_iTraceType == (int)TraceType.Single)
                                m_iTraceType = (int)TraceType.None;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Unlike the wizard branch, this catch does not stop debugging. It records the
                    // error, adds an editor message only during debugging, and writes the
                    // exception text and stack to the output log.
                    m_recvError = true;

                    if (m_bDebuging)
                    {
                        LogEditor(5, 1, "The connection to the communication module is interrupted. Trace stopped. \r\nPlease check the connection...", null, (int)messageType.BufferFreeError);
                    }
                    LogFCTB2("UpdateInterface_Tick(() Command not in the command list or " + ex.Message + "Stack: " + ex.StackTrace, err);
                    LogFCTB2("Please check the connection!", err);
                }
            }
        }

        /// <summary>
        /// Walks the list backwards and counts each rise in row number, that is, each place where a
        /// row is lower than the one before it when read forwards. Entries are collected after the
        /// first rise, up to and including the second, then reversed into forward order. For rows
        /// 1,2,3,1,2,3,1,2 the result is rows 3,1,2,3: the last complete pass plus the entry before
        /// it, with the trailing partial pass dropped. With fewer than two rises, the input list is
        /// returned as it is.
        /// </summary>
        private List<CDbgTraceInformation> RearangeTrace(List<CDbgTraceInformation> CommandList)
        {
            int count = 0;
            bool bRearanged = false;
            List<CDbgTraceInformation> RearangedCommandList = new List<CDbgTraceInformation>();
            // Reading the last entry needs a non-empty list; both callers check Count > 0 before
            // calling.
            int lastRow = CommandList[CommandList.Count - 1].row;
            // The loop stops at index 1, so the first entry is never compared and can never start
            // a rise.
            for (int i = (CommandList.Count - 1); i > 0; i--)
            {
                int currRow = CommandList[i].row;
                if (currRow <= lastRow)
                {
                    if (count == 1)
                    {
                        RearangedCommandList.Add(CommandList[i]);
                    }
                    lastRow = currRow;
                }
                else
                {
                    count++;
                    if (count == 1)
                    {
                        RearangedCommandList.Add(CommandList[i]);
                    }
                    if (count == 2)
                    {
                        RearangedCommandList.Add(CommandList[i]);
                        RearangedCommandList.Reverse();
                        bRearanged = true;
                        break;
                    }
                    lastRow = currRow;
                }
            }

            if (bRearanged == true)
            {
                return RearangedCommandList;
            }
            else
            {
                return CommandList;
            }
        }

        /// <summary>
        /// Formats each trace record as a 40-column script field, a '|', and the trace text split
        /// at '&lt;' and '&gt;'. Each piece after the first goes on a new line indented by 41
        /// spaces. Records with trace text send it to the wizard log or the editor log, which
        /// depends on the mode, and highlight the running row. Records with null trace text only
        /// highlight. Records whose trace text is empty or whose script field contains "Jump" do
        /// neither.
        /// </summary>
        private void displayTrace(List<CDbgTraceInformation> CommandList)
        {
            Random random = new Random();
            // Random.Next excludes its upper bound, so the chosen index lies in 1..Count-1. With a
            // single record it is 1, which never equals s, so the status label is not set.
            int randomNr = random.Next(1, CommandList.Count);
            String debugWindowResult = string.Empty;
            int i = 0;
            string sDisplayWindow = string.Empty;
            string emptyColumn = string.Empty;

            for (int s = 0; s < CommandList.Count; s++)
            {
                string regexstring = "Jump"; //no trace information for Jump instruction



                sDisplayWindow += string.Format("{0,-40}|", CommandList[s].ScriptSide);

                string t = CommandList[s].TraceSide;

                // The match is checked against sDisplayWindow, which at this point holds only this
                // record's padded script field, because it is reset at the end of each record.
                bool result = Regex.IsMatch(sDisplayWindow, regexstring);

                if (CommandList[s].TraceSide != null)
                {
                    if ((t != string.Empty) && !result)
                    {
                        char[] delimiter = new char[] { '<', '>' };
                        string[] strTraceSide = CommandList[s].TraceSide.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                        // i is shared with the outer loop and is reset after each record, so each
                        // record's pieces are numbered from 0.
                        while (i < strTraceSide.Length)
                        {
                            if (i == 0)
                            {
                                sDisplayWindow += strTraceSide[i];
                            }
                            else
                            {
                                sDisplayWindow += string.Format("\n{0,-41}{1}", emptyColumn, strTraceSide[i]);
                            }
                            i++;
                            // Captured after each piece, so for the chosen record it ends up
                            // holding the whole multi-line text.
                            if (randomNr == s)
                            {
                                debugWindowResult = sDisplayWindow;
                            }
                        }
                        if (m_wizMode == (int)FormWizard.eMode.edit)
                        {
                            LogWizard(CommandList[s].row, CommandList[s].col, CommandList[s].TraceSide, inf);
                            sdTree.DisplayRunningCommandX(CommandList[s].row);
                            sdTree.m_dataChartQ.label1.Text = "* Double-click Register Value for extended monitoring";
                            sdTree.m_dataChartR.label1.Text = "* Double-click Register Value for extended monitoring";
                        }
                        if (m_wizMode != (int)FormWizard.eMode.edit)
                        {
                            //mark if command as error
                            if (CommandList[s].ScriptSide.StartsWith("ifExpr"))
                            {
                                LogEditor(CommandList[s].row, CommandList[s].col, CommandList[s].TraceSide, inf, (int)messageType.ifError);
                            }
                            else
                            {
                                LogEditor(CommandList[s].row, CommandList[s].col, CommandList[s].TraceSide, inf, (int)messageType.noError);
                            }
                            // ErrorHandling picks how the running row is highlighted; any value
                            // other than "Separate" or "Simple" leaves the row unmarked.
                            if (ErrorHandling == "Separate")
                            {
                                DisplayRunningCommandSeparate(CommandList[s].row);
                            }
                            if (ErrorHandling == "Simple")
                            {
                                DisplayRunningCommandSimple(CommandList[s].row);
                            }
                        }
                    }
                }
                else
                {
                    if (m_wizMode == (int)FormWizard.eMode.edit)
                    {
                        sdTree.DisplayRunningCommandX(CommandList[s].row);
                    }
                    if (m_wizMode != (int)FormWizard.eMode.edit)
                    {
                        if (ErrorHandling == "Separate")
                        {
                            DisplayRunningCommandSeparate(CommandList[s].row);
                        }
                        if (ErrorHandling == "Simple")
                        {
                            DisplayRunningCommandSimple(CommandList[s].row);
                        }
                    }
                }


                // The full line goes to LogAll only when the mode's own switch is on:
                // mkTabControl1.StartLog in the wizard, or m_bLoggingAll in the editor.
                if (m_wizMode == (int)FormWizard.eMode.edit)
                {
                    if (mkTabControl1.StartLog == true)
                    {
                        LogAll(sDisplayWindow + "\r\n", inf);
                    }
                }
                else
                {
                    if (m_bLoggingAll == true)
                    {
                        LogAll(sDisplayWindow + "\r\n", inf);
                    }
                }
                if ((debugWindowResult != string.Empty) && (randomNr == s))
                {
                    // Cuts at the last '|', so with no '|' in the trace text only the padded
                    // script field remains. For example, "Send<padding>|OK" shows "Send<padding>".
                    debugWindowResult = debugWindowResult.Remove(debugWindowResult.LastIndexOf('|'));
                    toolStripStatusLabel6.Text = debugWindowResult;
                }
                // Both the line buffer and the piece counter are reset before the next record.
                sDisplayWindow = string.Empty;
                i = 0;
            }
        }
        #endregion
    }
}
