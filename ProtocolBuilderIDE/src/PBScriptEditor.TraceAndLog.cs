/*
 * Handles the script editor's debug-stop, tracing and logging commands, the log output box, the
 * options dialog and click-through on window activation. Two sets of handlers exist: those ending
 * in X drive the command tree (sdTree), write with Log into ctbOutput and use the ...X toolbar
 * items, while the others drive the script boxes, write with LogFCTB2 and start or stop the
 * trace-error timers. Both sets share m_iTraceType, m_bDebuging and m_bDebugStop, and m_wizMode
 * decides whether the log buttons act on ctbTrace (edit mode) or fctbAll. WndProc sets
 * handleFirstClickOnActivated, and the next OnActivated reads it and clears it.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using FastColoredTextBoxNS;
using CALNELIA.Options;
using GenericCommandLink;
using TraceInterface;

namespace ProtocolBuilderIDE
{
    public partial class PBScriptEditor : Form
    {
        #region Events
        /// <summary>
        /// Menu handler for the tree-view debugging path, passes straight to DebugStopX.
        /// </summary>
        private void m_mniDebugStopT_ClickX(object sender, EventArgs e)
        {
            DebugStopX();
        }

        /// <summary>
        /// Returns the tree-view debugger to its idle state: chart labels are emptied, the tree
        /// leaves debugging mode, the connection is dropped, tracing and logging stop, the data
        /// input thread is paused and the Properties tab is brought to the front.
        /// </summary>
        private void DebugStopX()
        {
            //Ausgangszustand
            sdTree.m_dataChartQ.label1.Text = "";
            // Both charts are cleared so no values from the stopped session stay on screen.
            sdTree.m_dataChartR.label1.Text = "";

            sdTree.CheckBoxes = false;
            sdTree.IsDebuging = false;
            m_bDebuging = false;
            // m_bDebugStop is set together with m_bDebuging = false, and DebugStop sets the same
            // pair.
            m_bDebugStop = true;

            // The message is logged before RemoveConnection, so it appears even if disconnecting
            // takes time.
            Log("Debugging stopped manually...", inf);
            RemoveConnection();

            tsTrace.Enabled = false;
            // TraceType.None is the value the start handlers overwrite with Single or Continous.
            m_iTraceType = (int)TraceType.None; //Tracing überhaupt stoppen

            //Checkbox hinter Logging-Tab löschen bzw die Haken
            mkTabControl1.StartLog = false;
            // Clears the styles buffer left by the log output, as Log also does after each append.
            LogClearStyle();

            // The input thread is paused first, then the root is reselected, so the redisplay is
            // not overwritten by incoming device data.
            sdTree.PauseDataInputThread();
            //neu selektieren --> Command wird in Device Data gedruckt. (besser so, dann sieht man den letzten Command)
            DisplayCmdsAndSelectRoot();

            //Tabs
            mkTabControl1.ShowTab(tabProperties);
            // ShowTab makes the Properties tab visible, and only then is it selected.
            mkTabControl1.SelectedTab = tabProperties;
        }

        /// <summary>
        /// DebugStop kann immer dann ausgeführt werden, wenn ein Skript läuft!
        /// </summary>
        private void DebugStop()
        {
            // Script-side counterpart of DebugStopX. Setting TraceType.None first makes trace
            // handling see tracing as off before the rest of the state is reset.
            m_iTraceType = (int)TraceType.None; //Tracing stoppen

            //Trace Errors
            m_sCmdEndRow = string.Empty;
            // All trace-error bookkeeping is reset to empty, and both error-check timers started
            // by the tracing start handlers are stopped.
            m_sCmdStart = string.Empty;
            m_sCmdEnd = string.Empty;
            m_sLastReceivedRow = string.Empty;
            m_bTraceErrorSeparate = false;
            m_timerTraceErrorSimple.Stop();
            m_timerTraceErrorSeparate.Stop();

            //Umschalten auf Script
            m_tb.Zooming = true;
            // Zooming moves back to the script box m_tb and is turned off for the trace box fctb1.
            fctb1.Zooming = false;
            fctb1_SetEmtyRowCount();

            //Steuerelemente OFF
            m_bDebuging = false;
            m_bDebugStop = true;
            tsFiles.Enabled = true;

            //readonly off
                CurrentTB.BackColor = Color.White;
                // The current editor becomes editable again, with a white background.
                CurrentTB.ReadOnly = false;

            LogFCTB2("Debugging stopped manually...", inf); //Referenz an Main! weil Thread!

            //Buttons
            {
                // Assumes a file tab is selected. Start is offered only when that tab's Tag equals
                // m_BuildFileName, for example Tag "a" with build file "b" disables both Start
                // items. A Tag that is not a string gives null, which matches only when
                // m_BuildFileName is null too.
                string sText = this.tsFiles.SelectedItem.Tag as string;
                if (sText != m_BuildFileName)
                {
                    m_mniDebugStart.Enabled = false;
                    m_mniDebugStartT.Enabled = false;
                }
                else
                {
                    m_mniDebugStart.Enabled = true;
                    m_mniDebugStartT.Enabled = true;
                }

                // Run and Reset are re-enabled in every case, unlike Start.
                m_mniDebugRun.Enabled = true;
                m_mniDebugRunT.Enabled = true;

                m_mniDebugReset.Enabled = true;
                m_mniDebugResetT.Enabled = true;

                //CCL an index 2 im Collapsed Splitter imitieren. Sehr gut zum Testen
                if (!Splitter1.IsCollapsed)
                {
                    // When the splitter is expanded, it is collapsed and its click handler is
                    // called directly, so that handler's side effects run as they would for a user
                    // click.
                    Splitter1.ToggleState();
                    this.Splitter1_Click(this.Splitter1, null);
                }
            }

            // The connection is released before the tracing controls are disabled.
            RemoveConnection();

            // All tracing buttons and menu items end up disabled. The stop items are enabled again
            // only by the tracing start handlers.
            tsb_StartSingleTracing.Enabled = false;
            tsb_StartContinousTracing.Enabled = false;
            tsb_stopTracing.Enabled = false;

            m_mniStartSingleTracing.Enabled = false;
            m_mniStartContinousTracing.Enabled = false;
            m_mnistopTracing.Enabled = false;
            
                // File, edit, print, find, compile and configuration tools, plus the main context
                // menu, are re-enabled, so the editor is back in editing mode.
                toolStripButtonConfigEditor.Enabled = true;
                m_mniScriptCongifurationEditor.Enabled = true;

                newToolStripButton.Enabled = true;
                openToolStripButton.Enabled = true;
                saveToolStripButton.Enabled = true;
                tsbPrint.Enabled = true;
                tsmiPrint.Enabled = true;
                tsbFind.Enabled = true;
                tsmiFind.Enabled = true;
                cutToolStripButton.Enabled = true;
                copyToolStripButton.Enabled = true;
                pasteToolStripButton.Enabled = true;

                //Buttons
                btInvisibleChars.Enabled = true;
                btHighlightCurrentLine.Enabled = true;
                undoStripButton.Enabled = true;
                redoStripButton.Enabled = true;
                btInvisibleChars.Enabled = true;

                toolStripButtonCompile.Enabled = true;

                cmMain.Enabled = true;
            
        }

        /// <summary>
        /// Einfach nur eine Fehlerzeile suchen, herausfiltern und in
        /// den Editor hinspringen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FastColoredTextBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Reads the output line under the caret of the box that was double-clicked.
            FastColoredTextBox ctb = sender as FastColoredTextBox;
            int iLine = ctb.Selection.Start.iLine;
            string sLine = ctb.Lines[iLine];

            string sText = sLine;

            if (sText != String.Empty)
            {
                // A line is taken as a build error when it contains "ERROR". Its second non-empty
                // piece after splitting on '[' and ']' must be "line,column". For example "Build
                // [10,29] ERROR: x" gives pieces "Build ", "10,29" and " ERROR: x".
                if (sText.Contains("ERROR"))
                {
                    // The body runs once: sText contains "ERROR", so iPos is non-negative and the
                    // break at the end leaves the loop.
                    while (iLine >= 0)
                    {
                        int iPos = sText.IndexOf("ERROR");
                        if (iPos >= 0)
                        {
                            string[] colonStr;
                            char[] colon = { '[', ']' };
                            colonStr = sText.Split(colon, StringSplitOptions.RemoveEmptyEntries);
                            int iComma = colonStr[1].IndexOf(',');      // '10,29'
                            // A piece without a comma or with non-numeric text makes Substring or
                            // Convert.ToInt32 throw.
                            var iLineNumber = Convert.ToInt32(colonStr[1].Substring(0, iComma));   // 10
                            var iCharNumber = Convert.ToInt32(colonStr[1].Substring(iComma + 1));  // 29

                            CurrentTB.Select();
                            CurrentTB.Navigate(iLineNumber - 1);

                            CurrentTB.Selection.Start = new Place(iCharNumber - 1, iLineNumber - 1);
                            CurrentTB.DoCaretVisible();
                            CurrentTB.Selection.End = new Place(iCharNumber, iLineNumber - 1);

                            Range r = new Range(CurrentTB, CurrentTB.Selection.Start, CurrentTB.Selection.End);
                            // The marked character gets buildErrorStyle, which highlights where
                            // the error is.
                            r.SetStyle(buildErrorStyle);

                            //Jetzt den normalen format wieder zuweisen 
                            CurrentTB.SelectionColor = CurrentTB.SelectionColor;
                            // The selection color is then set to white.
                            CurrentTB.SelectionColor = Color.White;

                            break;
                        }
                    }
                }
            }
        }

        private void btGotToEndTA_Click(object sender, EventArgs e)
        {
            // In edit mode the trace box ctbTrace is scrolled, and in any other mode the all-data
            // box fctbAll. The next three handlers split on m_wizMode the same way.
            if (m_wizMode == (int)FormWizard.eMode.edit)
            {
                ctbTrace.GoEnd();
            }
            else
            {
                fctbAll.GoEnd();
            }
        }

        private void btGotToTopTA_Click(object sender, EventArgs e)
        {
            if (m_wizMode == (int)FormWizard.eMode.edit)
                ctbTrace.GoHome();
            else
                fctbAll.GoHome();
        }

        private void btStopLog_Click(object sender, EventArgs e)
        {
            // In edit mode stopping means clearing the tab control's StartLog flag; otherwise
            // m_bLoggingAll is cleared.
            if (m_wizMode == (int)FormWizard.eMode.edit)
                mkTabControl1.StartLog = false;
            else
                m_bLoggingAll = false;
        }

        private void btStartLog_Click(object sender, EventArgs e)
        {
            if (m_wizMode == (int)FormWizard.eMode.edit)
            {
                // The trace tab is made visible before logging starts, so the output has a place
                // to show.
                mkTabControl1.ShowTab(tabTrace);
                mkTabControl1.StartLog = true;
            }
            else
                m_bLoggingAll = true; //Loggin Thread beenden durch AND verknüpfung
        }

        private void bnClearAll_Click(object sender, EventArgs e)
        {
            if (m_wizMode == (int)FormWizard.eMode.edit)
                ctbTrace.Clear();
            else
                fctbAll.Clear();
        }

        private void m_mniStartSingleTracing_Click(object sender, EventArgs e)
        {
            // Trace type and error timer go together. Only the timer named by ErrorHandling is
            // started, and any other value starts none. Only the stop items are enabled here.
            m_iTraceType = (int)TraceType.Single;
            if (this.ErrorHandling == "Simple")
                m_timerTraceErrorSimple.Start();
            if (this.ErrorHandling == "Separate")
                m_timerTraceErrorSeparate.Start();

            string sText = "Single Tracing started... Tracing and checking device data.";
            LogFCTB2(sText, inf);

            tsb_stopTracing.Enabled = true;
            m_mnistopTracing.Enabled = true;
        }

        private void m_mniStartContinousTracing_Click(object sender, EventArgs e)
        {
            // Same as the single case, but with TraceType.Continous.
            m_iTraceType = (int)TraceType.Continous;
            if (this.ErrorHandling == "Simple")
                m_timerTraceErrorSimple.Start();
            if (this.ErrorHandling == "Separate")
                m_timerTraceErrorSeparate.Start();

            string sText = "Continous Tracing started... Tracing and checking device data.";
            LogFCTB2(sText, inf);

            tsb_stopTracing.Enabled = true;
            m_mnistopTracing.Enabled = true;
        }

        private void m_mnistopTracing_Click(object sender, EventArgs e)
        {
            // Both timers are stopped whichever one was running.
            m_iTraceType = (int)TraceType.None;
            // The start handlers start them again.
            m_timerTraceErrorSimple.Stop();
            m_timerTraceErrorSeparate.Stop();

            string sText = "Tracing stopped manually...";
            LogFCTB2(sText, inf);

            tsb_stopTracing.Enabled = false;
            m_mnistopTracing.Enabled = false;
        }

        private void m_mniStartSingleTracing_ClickX(object sender, EventArgs e)
        {
            // When the ShowTraceTabInfo option is "1", logging is also started through
            // btStartLog_Click with null arguments.
            m_iTraceType = (int)TraceType.Single;
            if (this.m_ShowTraceTabInfo == "1")
                this.btStartLog_Click(null, null);

            string sText = "Single Tracing started...";
            Log(sText, inf);
            sText = "Now just select a command node ";
            // ":CMD" is one of the text keys that Log maps to an image when m_bSmiliesX is set.
            sText += ":CMD";
            sText += " in the tree view to get the register values.";

            // The flag is set after the first Log call, so only the second call rebuilds the image
            // style and turns its ":CMD" into the command icon.
            m_bSmiliesX = true;
            Log(sText, inf);

            tsb_stopTracingX.Enabled = true;
            m_mnistopTracingX.Enabled = true;
        }

        private void m_mniStartContinousTracing_ClickX(object sender, EventArgs e)
        {
            // Continuous variant of the tree-view trace start; it differs only in trace type and
            // message.
            m_iTraceType = (int)TraceType.Continous;
            if (this.m_ShowTraceTabInfo == "1")
                this.btStartLog_Click(null, null);


            string sText = "Continous Tracing started...";
            Log(sText, inf);
            sText = "Now select a command node ";
            sText += ":CMD";
            sText += " in the tree view to get the register values.";

            m_bSmiliesX = true;
            Log(sText, inf);

            tsb_stopTracingX.Enabled = true;
            m_mnistopTracingX.Enabled = true;
        }

        private void m_mnistopTracing_ClickX(object sender, EventArgs e)
        {
            m_iTraceType = (int)TraceType.None;
            // Stopping logging also goes through btStopLog_Click, so the pane selected by m_wizMode
            // stops logging too.
            this.btStopLog_Click(null, null);

            string sText = "Tracing stopped manually...";
            Log(sText, inf);

            // Only the X stop items are disabled; the X start items are left unchanged.
            tsb_stopTracingX.Enabled = false;
            m_mnistopTracingX.Enabled = false;
        }

        private void m_mniDocumentation_Click(object sender, EventArgs e)
        {
            // The folder of the executing assembly is taken from its CodeBase URI converted to a
            // local path, and the manual's .chm file name is appended to it.
            String strAsmDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            strAsmDir += "\\";
            string pathToChm = strAsmDir;
            pathToChm += "DORTAZO-Scripter Manual.chm";
            // The help viewer opens only if the file exists; otherwise an error box names the
            // missing file.
            if (File.Exists(pathToChm))
                Help.ShowHelp(this, pathToChm);
            else
                MessageBox.Show("The file DORTAZO-Scripter Manual.chm does not exist!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

        }

        private void tsmiPrint_Click(object sender, EventArgs e)
        {
            // The menu item and the toolbar button share one print routine.
            printToolStripButton_Click(sender, e);
        }

        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            if (this.CurrentTB != null)
            {
                // The print title is the selected file tab's title. The header and footer strings
                // are passed to the print routine unchanged.
                PrintDialogSettings ps = new PrintDialogSettings();
                ps.Title = this.tsFiles.SelectedItem.Title;
                ps.Header = "&b&w&b";
                ps.Footer = "&b&p";

                this.CurrentTB.Print(ps);
            }
        }

        private void findToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (this.CurrentTB != null)
            {
                // Both find entries do nothing when no editor is current, and otherwise share
                // findToolStripMenuItem_Click.
                this.findToolStripMenuItem_Click(sender, e);
            }
        }

        private void tsbFind_Click(object sender, EventArgs e)
        {
            if (this.CurrentTB != null)
            {
                this.findToolStripMenuItem_Click(sender, e);
            }
        }


        /// <summary>
        /// LOG
        /// </summary>
        public void Log(string text, Style style)
        {
            // The prefix is chosen by reference comparison with the war and err styles; any other
            // style gives Info. The three prefixes have the same width, so the messages line up
            // after the local-time timestamp.
            string sPreText = "\tInfo:    ";
            if (style == war) sPreText = "\tWarning: ";
            if (style == err) sPreText = "\tError:   ";
            string sTest = DateTime.Now.ToString() + sPreText + text + "\r\n";

            // Updates are suspended around the append and resumed at the end in reverse order, so
            // BeginUpdate and EndUpdate stay paired.
            ctbOutput.BeginUpdate();
            ctbOutput.Selection.BeginUpdate();

            this.ctbOutput.AppendText(
            sTest, style);

            if (m_bSmiliesX)
            {
                // Removed first, so the handler runs once per change however often this is set up.
                ctbOutput.TextChanged -= ctbOutput_TextChanged;
                ctbOutput.TextChanged += ctbOutput_TextChanged;
                // The previous image style is disposed before a new one replaces it, so only one
                // style animates the output.
                if (styleOutputX != null)
                    styleOutputX.Dispose();

                //************Animierte Grafik!
                //emotion images (animated GIF images supported)
                styleOutputX = new GifImageStyle(ctbOutput);
                styleOutputX.ImagesByText.Add(":ST", ProtocolBuilderIDE.Properties.Resources.DebugStepOver);
                styleOutputX.ImagesByText.Add(":CT", ProtocolBuilderIDE.Properties.Resources.multiTrace);
                // Each text key (":ST", ":CT", ":CMD") is mapped to an embedded resource image.
                // Adding the same key twice to one style would throw, which a fresh style for each
                // setup avoids.
                styleOutputX.ImagesByText.Add(":CMD", ProtocolBuilderIDE.Properties.Resources.Command);

                //star GIF animation over emotion images
                styleOutputX.StartAnimation();

                //refresh highlighting
                ctbOutput.OnTextChanged();

                // Cleared so the setup runs again only when a handler asks for it.
                m_bSmiliesX = false;
            }
            // Scrolls to the newest entry.
            ctbOutput.GoEnd();

            LogClearStyle();
            ctbOutput.Selection.EndUpdate();
            ctbOutput.EndUpdate();
        }

        /// <summary>
        /// Uses the same prefix rules as Log, but appends to the ctbOutputTemp string instead of a
        /// text box, so nothing is drawn or scrolled.
        /// </summary>
        private void LogTemp(string text, Style style)
        {
            string sPreText = "\tInfo:    ";
            if (style == war) sPreText = "\tWarning: ";
            if (style == err) sPreText = "\tError:   ";
            ctbOutputTemp += DateTime.Now.ToString() + sPreText + text + "\r\n";
        }

        /// <summary>
        /// Macht die Einfärbungen wieder rückgängig, die von der Logging-Ausgabe herrühren.
        /// Für das Weiterbeobachten des Datenflusses...
        /// </summary>
        private void LogClearStyle()
        {
            // Empties the output box's styles buffer. Log calls it after each append.
            ctbOutput.ClearStylesBuffer();

        }

        /// <summary>
        /// Wenn der Tab Logging(4. Tab) aufgemacht wird dann Tracing anstellen
        /// </summary>
        private void mkTabControl1_SelectedIndexChanging(object sender, MKTabControl.MKTabControl.SelectedIndexChangingEventArgs e)
        {
            // The tab is matched by its caption, so renaming the "Logging" tab breaks this. The
            // trace toolbar is enabled only on that tab, and its X start/stop buttons only while a
            // debug session runs.
            if (e.TabPage.Text == "Logging")
            {
                tsTrace.Enabled = true;
                if (!m_bDebuging)
                {
                    startToolStripButtonX.Enabled = false;
                    stopToolStripButtonX.Enabled = false;
                }
                else
                {
                    startToolStripButtonX.Enabled = true;
                    stopToolStripButtonX.Enabled = true;
                }
            }
            else
            {
                tsTrace.Enabled = false;
                // Leaving the Logging tab disables the trace toolbar and stops logging as well.
                mkTabControl1.StartLog = false;
            }
        }

        /// <summary>
        /// Options anzeigen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_mniOptions_Click(object sender, EventArgs e)
        {
            // Each click creates a new dialog, and the closing handler reads the dialog that is
            // closing.
            m_oOptions = new formApplicationSettings();
            m_oOptions.FormClosing += new FormClosingEventHandler(formOptions_FormClosing);
            m_oOptions.Show();
        }

        private void m_mniOptions_ClickX(object sender, EventArgs e)
        {
            m_oOptions = new formApplicationSettings();
            // Same as m_mniOptions_Click. Both menu paths open the settings dialog the same way.
            m_oOptions.FormClosing += new FormClosingEventHandler(formOptions_FormClosing);
            m_oOptions.Show();
        }

        void formOptions_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The closing dialog; OnShown calls this with a null sender for the one it created.
            formApplicationSettings options = (sender as formApplicationSettings) ?? m_oOptions;
            // Each setting is copied only when its key is present, so missing keys keep their
            // earlier values.
            var dic = options.GetOptions();
            if (dic.ContainsKey("AutosaveByChanges")) m_AutosaveByChanges = dic["AutosaveByChanges"];
            if (dic.ContainsKey("SaveAsProjectname")) m_SaveAsProjectname = dic["SaveAsProjectname"];
            if (dic.ContainsKey("AskOnDelete")) m_AskOnDelete = dic["AskOnDelete"];
            if (dic.ContainsKey("ShowTraceTabInfo")) m_ShowTraceTabInfo = dic["ShowTraceTabInfo"];
            if (dic.ContainsKey("ShowMonitorTabInfo")) m_ShowMonitorTabInfo = dic["ShowMonitorTabInfo"];
            if (dic.ContainsKey("ShowScriptTabInfoAfterGen")) m_ShowScriptTabInfoAfterGen = dic["ShowScriptTabInfoAfterGen"];

            if (dic.ContainsKey("MaxLinesLoggingTab")) m_MaxLinesLoggingTab = dic["MaxLinesLoggingTab"];
            // The line-count limit comes from its own getter and is taken only when that returns
            // non-empty text.
            if (options.GetMaxLinesLoggingTab() != "") m_MaxLinesLoggingTabCount = options.GetMaxLinesLoggingTab();
            // The tree view receives the whole options dictionary when it exists.
            if (sdTree != null) sdTree.SetOptions(dic);
        }

        protected override void OnActivated(EventArgs e)
        {
            // The base handler runs first. The click-through below runs only when WndProc saw the
            // window activated by a mouse click.
            base.OnActivated(e);
            //When user clicks on a control of
            //the form for the first time, Handle the click message
            if (handleFirstClickOnActivated)
            {
                Point mousePosition = Cursor.Position;
                Point clientPoint = this.PointToClient(mousePosition);
                // Starting at the form, the search walks down the child controls under the cursor
                // until it reaches a ToolStrip or finds no child there.
                Control c = this.GetChildAtPoint(clientPoint);

                while (handleFirstClickOnActivated && c != null)
                {
                    var ts = c as ToolStrip;
                    if (ts != null)
                    {
                        // Clearing the flag here ends the walk after the first ToolStrip found.
                        handleFirstClickOnActivated = false;
                        clientPoint = ts.PointToClient(mousePosition);
                        foreach (var tsi in ts.Items)
                        {
                            var ti = tsi as ToolStripItem;
                            if (ti != null)
                            {
                                if (ti.Bounds.Contains(clientPoint))
                                {
                                    var tmi = tsi as ToolStripMenuItem;
                                    if (tmi != null)
                                    {
                                        // A menu item under the cursor has its dropdown opened and
                                        // any other item is clicked, so the click that activated
                                        // the window is not lost.
                                        tmi.ShowDropDown();
                                        break;
                                    }
                                    else
                                    {
                                        ti.PerformClick();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                        c = c.GetChildAtPoint(c.PointToClient(mousePosition));
                }

                // Cleared in every case, so only the activating click is replayed.
                handleFirstClickOnActivated = false;
            }
        }

        #region ControlBox
        /// <summary>
        /// WM_ACTIVATE with low word 2 of WParam is the Win32 WA_CLICKACTIVE case, activation by a
        /// mouse click. Only that case arms the click-through in OnActivated, and the message still
        /// goes to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //Window activated
            const int WM_ACTIVATE = 0x0006;

            //Handle Case when the window was activated by a mouse click
            if (m.Msg == WM_ACTIVATE && Low16(m.WParam) == 2)
                handleFirstClickOnActivated = true;

            base.WndProc(ref m);
        }

        private static int GetIntUnchecked(IntPtr value)
        {
            // On 64-bit the value is cut to its low 32 bits instead of calling ToInt32, which
            // throws OverflowException there when the value does not fit.
            return (IntPtr.Size == 8) ? ((int)value.ToInt64()) : value.ToInt32();
        }

        private static int Low16(IntPtr value)
        {
            // Keeps the low 16 bits as a signed value; for example 0x00010002 gives 2.
            return unchecked((short)GetIntUnchecked(value));
        }

        private static int High16(IntPtr value)
        {
            // Keeps bits 16 to 31 as a signed value; for example 0x00010002 gives 1.
            return unchecked((short)(((uint)GetIntUnchecked(value)) >> 16));
        }
        #endregion
        #endregion



        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer, and the base class is always called afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
