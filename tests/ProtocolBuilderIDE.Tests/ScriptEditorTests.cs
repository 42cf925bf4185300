/*
 * Drives a PBScriptEditor form by reading and setting its private fields and calling its private
 * handlers by name through Helpers. Open writes a script to a per-test temp .pbs file, unhooks the
 * start-up wizard, shows the form and opens the file in a tab. After that, Tb is the box of the
 * selected tab and Column is the debug column beside it. Trace rebuilds the row tables, feeds rows
 * as a running device would and fires the matching timer tick; MarkedRows then lists the 1-based
 * rows the column has filled. Dispose closes the form and deletes the file and the .bin a build
 * leaves beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using FarsiLibrary.Win;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// The script editor's commands through the form's own handlers, and the rules they rest on.
    /// </summary>
    public class ScriptEditorTests : IDisposable
    {
        // Two RUN/ERROR pairs ("Separate"); the second query's CRC is broken, so its check jumps.
        const string Separate =
@"SECTION_CONFIG;
decl(q1,buffer);
decl(r1,buffer);
setWaitTime(20);
SECTION_INIT;
    setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0B);
SECTION_RUN;
    send(q1);
    receive(r1,9);
    ifExprError(r1,CRC16) Jump(ERR_1);
    storeMem(r1,3,0x0000,4);
SECTION_ERROR;
    label(ERR_1);
SECTION_RUN;
    send(q1);
    receive(r1,9);
    ifExprError(r1,CRC16) Jump(ERR_2);
    storeMem(r1,3,0x0002,4);
SECTION_ERROR;
    label(ERR_2);
    incCounter(0x0102);
SECTION_FATAL;
";
        readonly PBScriptEditor m_form = new PBScriptEditor();
        /// <summary>
        /// A unique name per test instance, so tests never open each other's file.
        /// </summary>
        readonly string m_file = Path.Combine(Path.GetTempPath(), "scripteditor_" + Guid.NewGuid().ToString("N") + ".pbs");

        public void Dispose()
        {
            m_form.Dispose();
            foreach (string f in new[] { m_file, Path.ChangeExtension(m_file, ".bin") })
                if (File.Exists(f)) File.Delete(f);
        }

        T Get<T>(string name) { return (T)Helpers.Field(name).GetValue(m_form); }
        void Set(string name, object value) { Helpers.Field(name).SetValue(m_form, value); }
        object Call(string name, params object[] args) { return Helpers.Call(m_form, name, args); }
        void Click(string menuItem)
        {
            // PerformClick raises no Click on a disabled item, so the item is enabled first.
            Get<ToolStripMenuItem>(menuItem).Enabled = true;
            Get<ToolStripMenuItem>(menuItem).PerformClick();
        }
        void Handler(string name) { Call(name, null, EventArgs.Empty); }

        FATabStrip Tabs { get { return Get<FATabStrip>("tsFiles"); } }
        /// <summary>
        /// The box is the first control of the selected tab; with no tab selected this throws.
        /// </summary>
        FastColoredTextBox Tb { get { return (FastColoredTextBox)Tabs.SelectedItem.Controls[0]; } }
        FastColoredTextBox Column { get { return Get<FastColoredTextBox>("fctb1"); } }

        /// <summary>Opens the text as File > Open does, in the shown form.</summary>
        FastColoredTextBox Open(string text)
        {
            // The \r is stripped so the file has \n line ends, whatever line ends the source file
            // gives the verbatim string.
            File.WriteAllText(m_file, text.Replace("\r", ""));
            // Without the start-up wizard: the editor mode it returns.
            typeof(Form).GetEvent("Load").RemoveEventHandler(m_form, Delegate.CreateDelegate(typeof(EventHandler), m_form, "PBScriptEditor_Load"));
            Set("m_wizMode", (int)GenericCommandLink.FormWizard.eMode.editor);
            m_form.Show();
            Call("CreateTab", m_file);
            // Lets the shown form handle its pending messages so the new tab is laid out before
            // its box is read.
            Application.DoEvents();
            return Tb;
        }

        /// <summary>Feeds trace rows as displayTrace does and lets the trace timer repaint the column.</summary>
        void Trace(string method, params int[] rows)
        {
            // Rebuilds the row tables from the current text of Tb. The Simple test's last check
            // shows that this fills m_DisplayCmdsSimple with the command rows.
            Call("GetDisplayCmds", Tb);
            Set("m_bDebuging", true);
            foreach (int row in rows) Call(method, row);
            // Each mode has its own timer. Its tick is called directly instead of being waited
            // for, and DoEvents then lets the column repaint.
            Call(method == "DisplayRunningCommandSimple" ? "m_timerTraceErrorSimple_Tick" : "m_timerTraceErrorSeparate_Tick", null, EventArgs.Empty);
            Application.DoEvents();
        }

        int[] MarkedRows()
        {
            // A row counts as marked when its line in the debug column has a background brush.
            // Indexes are shifted to 1-based rows, so index 17 becomes row 18.
            return Enumerable.Range(0, Column.LinesCount).Where(i => Column[i].BackgroundBrush != null).Select(i => i + 1).ToArray();
        }

        [Fact]
        public void SeparateScript_MarksTheRowsOfTheCommandWhoseErrorPathRan()
        {
            Open(Separate);
            // First pair runs through (8..11), the second jumps from its check (17) to ERROR (20, 21).
            Trace("DisplayRunningCommandSeparate", 8, 9, 10, 11, 15, 16, 17, 20, 21, 8);
            Assert.Equal("Separate", Get<string>("ErrorHandling"));
            // Only row 18 is marked: the storeMem that the jump from 17 skipped. The first pair
            // reached its storeMem on row 11, so none of its rows is marked.
            Assert.Equal(new[] { 18 }, MarkedRows());
        }

        [Fact]
        public void SimpleScript_MarksTheRowsSkippedAfterTheFailedCheck()
        {
            // One RUN section: the second check (14) jumps over storeMem (15) to the ERROR section (17, 18);
            // the rows from the one awaited to the one received are marked.
            Open(Separate.Replace("\r", "").Replace("SECTION_ERROR;\n    label(ERR_1);\nSECTION_RUN;\n", ""));
            Trace("DisplayRunningCommandSimple", 8, 9, 10, 11, 12, 13, 14, 17, 18);
            Assert.Equal("Simple", Get<string>("ErrorHandling"));
            Assert.Equal(new[] { 15, 16, 17 }, MarkedRows());
            // Each row of the debug column stands level with its script line.
            Func<FastColoredTextBox, int> y = c => c.PointToScreen(c.PlaceToPoint(new Place(0, 16))).Y;
            Assert.InRange(y(Column) - y(Tb), -4, 4);
            // SECTION_RUN on the first line: its commands are the rows that follow it.
            Tb.Text = "SECTION_RUN;\n    send(q1);\n    receive(r1,9);\nSECTION_ERROR;";
            Call("GetDisplayCmds", Tb);
            // Keys are 1-based rows: send and receive are on rows 2 and 3, and the SECTION_ERROR
            // row is not a key.
            Assert.Equal(new[] { 2, 3 }, Get<Dictionary<int, int>>("m_DisplayCmdsSimple").Keys);
        }

        [Fact]
        public void FileNewThenFileClose_AddsAnUntitledTabAndRemovesIt()
        {
            Click("m_mniFileNew");
            Assert.Equal("[New Script]", Tabs.SelectedItem.Title);
            Assert.Null(Tabs.SelectedItem.Tag);
            // Closing the only tab leaves none.
            Click("m_mniFileClose");
            Assert.Equal(0, Tabs.Items.Count);
        }

        [Fact]
        public void Save_WritesTheChangedTabToItsFile()
        {
            FastColoredTextBox tb = Open(Separate);
            tb.Selection.Start = new Place(0, 1);
            tb.InsertText("// edited\n");
            Assert.True(tb.IsChanged);
            Handler("saveToolStripMenuItem_Click");
            Assert.False(tb.IsChanged);
            Assert.Equal("// edited", File.ReadAllLines(m_file)[1]);
            // The wizard's script is refused, whatever name the save dialog last held.
            Set("m_bOpenInEditor", true);
            Set("m_BuildFileName", m_file);
            Get<SaveFileDialog>("sfdMain").FileName = m_file + ".other";
            // A further edit marks the tab changed again, so the handler tries to save.
            tb.InsertText("// again\n");
            Assert.Equal(new[] { "Error saving Script changes..." }, Helpers.ClosingBoxes(() => Handler("saveToolStripMenuItem_Click")));
            // The file still holds only the first edit, so the refused save wrote nothing.
            Assert.Equal("// edited", File.ReadAllLines(m_file)[1]);
        }

        [Fact]
        public void ClosePrompt_AsksOnlyForAChangedTabOutsideTheWizard()
        {
            FastColoredTextBox tb = Open(Separate);
            // The same event args are reused for each call, and Cancel is read after each one. An
            // unchanged tab closes without a prompt.
            var e = new TabStripItemClosingEventArgs(Tabs.SelectedItem);
            Call("tsFiles_TabStripItemClosing", e);
            Assert.False(e.Cancel);
            // A changed tab of a script the wizard opened closes without asking; while debugging none closes.
            tb.InsertText("x");
            Set("m_bOpenInEditor", true);
            Call("tsFiles_TabStripItemClosing", e);
            Assert.False(e.Cancel);
            Set("m_bDebuging", true);
            Call("tsFiles_TabStripItemClosing", e);
            Assert.True(e.Cancel);
            // While debugging, a new untitled tab gives the selection back to the debugged one.
            Set("m_BuildFileName", m_file);
            Set("m_tabDebugged", Tabs.SelectedItem);
            Assert.Empty(Helpers.ClosingBoxes(() => Click("m_mniFileNew")));
            Assert.Same(Get<FATabStripItem>("m_tabDebugged"), Tabs.SelectedItem);
        }

        [Fact]
        public void EditCommands_SelectAllCutPasteUndoRedo()
        {
            FastColoredTextBox tb = Open("SECTION_RUN;\n    send(q1);");
            Handler("m_mniEditSelectAll_Click");
            Handler("m_mniEditCut_Click");
            Assert.Equal("", tb.Text);
            Handler("m_mniEditPaste_Click");
            Assert.Equal(new[] { "SECTION_RUN;", "    send(q1);" }, tb.Lines);
            // Undo takes back the paste, not the cut, so the text is empty again. Redo then puts
            // the pasted lines back.
            Handler("m_mniEditUndo_Click");
            Assert.Equal("", tb.Text);
            Handler("m_mniEditRedo_Click");
            Assert.Equal("    send(q1);", tb.Lines[1]);
        }

        [Fact]
        public void CommentUncommentCloneAndIndent_WorkOnTheSelectedLines()
        {
            FastColoredTextBox tb = Open("SECTION_RUN;\nsend(q1);\nreceive(r1,9);");
            tb.Selection.Start = new Place(0, 1);
            tb.Selection.End = new Place(3, 2);
            Handler("autoIndentSelectedTextToolStripMenuItem_Click");
            Assert.Equal(new[] { "SECTION_RUN;", "    send(q1);", "    receive(r1,9);" }, tb.Lines);
            Handler("commentSelectedToolStripMenuItem_Click");
            // The comment marks go after the indent, not at column 0.
            Assert.Equal("    //receive(r1,9);", tb.Lines[2]);
            Handler("uncommentSelectedToolStripMenuItem_Click");
            Assert.Equal("    receive(r1,9);", tb.Lines[2]);
            // Clone and comment: the originals commented, the copies below them, one undo step.
            Handler("cloneLinesAndCommentToolStripMenuItem_Click");
            Assert.Equal(new[] { "SECTION_RUN;", "    //send(q1);", "    //receive(r1,9);", "    send(q1);", "    receive(r1,9);" }, tb.Lines);
            tb.Undo();
            // One Undo takes back the whole clone-and-comment, leaving the three indented lines.
            Assert.Equal(3, tb.LinesCount);
            tb.Selection.Start = new Place(0, 1);
            Handler("cloneLinesToolStripMenuItem_Click");
            Assert.Equal(new[] { "SECTION_RUN;", "    send(q1);", "    send(q1);", "    receive(r1,9);" }, tb.Lines);
        }

        [Fact]
        public void ViewCommands_InvisibleCharsCurrentLineAndZoom()
        {
            FastColoredTextBox tb = Open("SECTION_RUN;\n    send(q1);");
            // The handler reads the button's Checked state, so the state a click would give is set
            // first.
            Get<ToolStripButton>("btInvisibleChars").Checked = true;
            Handler("btInvisibleChars_Click");
            int style = tb.GetStyleIndex(Get<Style>("invisibleCharsStyle"));
            Assert.NotEqual(StyleIndex.None, tb[1][0].style & FastColoredTextBoxNS.Range.ToStyleIndex(style));
            Get<ToolStripButton>("btHighlightCurrentLine").Checked = false;
            Handler("btHighlightCurrentLine_Click");
            Assert.Equal(System.Drawing.Color.Transparent, tb.CurrentLineColor);
            // The zoom percent is read from the menu item's Tag string.
            Call("Zoom_click", new ToolStripMenuItem { Tag = "150" }, EventArgs.Empty);
            Assert.Equal(150, tb.Zoom);
        }

        [Fact]
        public void BackAndForward_FollowTheVisitedLines()
        {
            FastColoredTextBox tb = Open(Separate);
            DateTime t = DateTime.Now.AddMinutes(-3);
            tb[3].LastVisit = t; tb[9].LastVisit = t.AddMinutes(1); tb[15].LastVisit = t.AddMinutes(2);
            Set("lastNavigatedDateTime", t.AddMinutes(2));
            Handler("backStripButton_Click");
            Assert.Equal(9, tb.Selection.Start.iLine);
            Handler("backStripButton_Click");
            Assert.Equal(3, tb.Selection.Start.iLine);
            Handler("forwardStripButton_Click");
            Assert.Equal(9, tb.Selection.Start.iLine);
        }

        [Fact]
        public void TracepointByMarginDoubleClick_IsListedInGotoAndJumpsThere()
        {
            FastColoredTextBox tb = Open(Separate);
            Call("tb_MouseDoubleClick", tb, new MouseEventArgs(MouseButtons.Left, 2, 2, tb.LineInfos[8].startY + 2, 0));
            Assert.True(tb.Tracepoints.Contains(8));
            Assert.Equal(9, Get<int>("m_TProw"));
            Assert.Equal(5, Get<int>("m_TPcol"));
            var go = Get<ToolStripDropDownButton>("gotoButton");
            Handler("gotoButton_DropDownOpening");
            Assert.Equal("Tracepoint 9 [" + Path.GetFileNameWithoutExtension(m_file) + "]", go.DropDownItems.Cast<ToolStripItem>().Single().Text);
            tb.Selection.Start = new Place(0, 0);
            go.DropDownItems[0].PerformClick();
            Assert.Equal(8, tb.Selection.Start.iLine);
        }

        [Fact]
        public void StatusStrip_ShowsSectionLineAndColumn()
        {
            FastColoredTextBox tb = Open(Separate);
            tb.Selection.Start = new Place(6, 9);
            Call("tb_SelectionChangedDelayed", tb, EventArgs.Empty);
            Assert.Equal("SECTION_RUN", Get<ToolStripStatusLabel>("lbWordUnderMouse").Text);
            Assert.Equal("10", Get<ToolStripStatusLabel>("toolStripStatusLabel4").Text);
            Assert.Equal("7", Get<ToolStripStatusLabel>("toolStripStatusLabel8").Text);
        }

        /// <summary>The statement names the popup would offer with the caret at (line, col).</summary>
        string[] Offered(FastColoredTextBox tb, int line, int col)
        {
            tb.Selection.Start = new Place(col, line);
            // SetSection fixes the section at the caret first, and BuildAutocompleteMenu then
            // fills items for it.
            Call("SetSection", tb);
            Call("BuildAutocompleteMenu");
            return Get<List<AutocompleteItem>>("items").Select(i => i.Text).ToArray();
        }

        [Fact]
        public void Autocomplete_OffersTheSectionsStatementsAndTheDeclaredVariables()
        {
            FastColoredTextBox tb = Open("decl(w9,word);\ndecl(nocomma);\n" + Separate.Replace("\r", "") + "decl(late,byte);\n");
            tb.Selection.Start = new Place(0, 2);
            tb.InsertText("decl(typing,\n");
            Call("SetUserAutocompleteVariables");
            // Variables from the decl lines above SECTION_INIT; a decl without a comma, or still
            // without its ")", is skipped.
            Assert.Equal(new[] { "w9", "q1", "r1" }, Get<List<string>>("userVariables"));
            // GetKeywordsFromSettings reads the entry assembly, here the test host: one statement per section.
            Get<Dictionary<string, string>>("commands_Run")["send(^);"] = "sends";
            Get<Dictionary<string, string>>("commands_Config")["decl(^,);"] = "declares";
            string[] run = Offered(tb, 10, 4), config = Offered(tb, 3, 0);
            Assert.Contains(run, t => t.StartsWith("send("));
            Assert.DoesNotContain(run, t => t.StartsWith("decl("));
            Assert.Contains(config, t => t.StartsWith("decl("));
            // Declared variables are offered as well as statements.
            Assert.Contains("q1", run);
        }

        [Fact]
        public void Autocomplete_IsNotOpenedInsideAComment()
        {
            FastColoredTextBox tb = Open("SECTION_RUN;\n    send(q1); // se");
            var e = new System.ComponentModel.CancelEventArgs();
            // Char 19 is the end of "    send(q1); // se", inside the comment; char 8 lies within
            // send, before the comment.
            tb.Selection.Start = new Place(19, 1);
            Call("popupMenu_Opening", null, e);
            Assert.True(e.Cancel);
            e.Cancel = false;
            tb.Selection.Start = new Place(8, 1);
            Call("popupMenu_Opening", null, e);
            Assert.False(e.Cancel);
        }

        [Fact]
        public void Build_LogsTheCompilersMessagesAndADoubleClickJumpsToTheError()
        {
            // A comment behind a statement is no fault; the wrong statement before one is.
            string commented = Separate.Replace("\r", "").Replace("(ERR_2);\n", "(ERR_2); // second pair\n");
            FastColoredTextBox tb = Open(commented.Replace("send(q1);\n    receive(r1,9);\n    ifExprError(r1,CRC16) Jump(ERR_2)", "send(q7); // slave 7\n    receive(r1,9);\n    ifExprError(r1,CRC16) Jump(ERR_2)"));
            Handler("m_mniBuildScript_Click");
            FastColoredTextBox log = Get<FastColoredTextBox>("fctb2");
            int at = Array.FindIndex(log.Lines.ToArray(), l => l.Contains("[15,10] (ERROR) 'q7' is not declared"));
            Assert.True(at > 0, log.Text);
            Assert.Contains("Click the next [x,y] row", log.Lines[at - 1]);
            // m_bSetBinFile stays false after the failed build.
            Assert.False(Get<bool>("m_bSetBinFile"));
            log.Selection.Start = new Place(0, at);
            Call("FastColoredTextBox_MouseDoubleClick", log, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            // The double click on the [15,10] row selects that char in the script. Place(9, 14) is
            // its 0-based form, and the selection holds just the q.
            Assert.Equal(new Place(9, 14), tb.Selection.Start);
            Assert.Equal("q", tb.Selection.Text);
            // Mended, it builds: the .bin appears and the next start downloads it.
            tb.Text = commented;
            Handler("m_mniBuildScript_Click");
            Assert.Contains("Build succeeded", log.Text);
            Assert.True(Get<bool>("m_bSetBinFile"));
            Assert.True(File.Exists(Path.ChangeExtension(m_file, ".bin")));
        }

        [Fact]
        public void Reset_OfADeviceThatCannotBeReached_IsNotLoggedAsSucceeded()
        {
            // Uses a port name that does not exist, so the reset cannot reach a device.
            Get<ScriptDbg.ScriptDebugger>("m_oScriptDebugger").setComm("COM_NOT_THERE", 19200, 0, 1);
            Handler("m_mniDebugReset_Click");
            Assert.DoesNotContain("Device reset succeeded!", Get<FastColoredTextBox>("fctb2").Text);
        }
    }
}
