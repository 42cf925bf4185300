/*
 * Debug view, output logging and assorted editor commands for the script editor form.
 * GetDisplayCmds scans a script for its SECTION_RUN and SECTION_ERROR markers. It fills
 * m_DisplayCmdsSimple when there is one run section and m_DisplayCmdsSeparate when there are
 * several. The DisplayRunningCommand methods compare each row number reported during execution
 * against those tables and set the trace flags and row fields that OnPaint reads to shade rows of
 * fctb1 red. Two timer handlers repaint and, through fctb1_SetEmtyRowCount, reset fctb1 to blank
 * lines matching m_tb's line count. LogFCTB2, LogAll and LogEditor append or rewrite text in
 * FastColoredTextBox controls while keeping the user's selection; the other handlers cover tab
 * switching, back/forward navigation, tracepoints, line cloning, the object explorer grid,
 * configuration dialogs and save-before-build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using GenericCommandLink;

namespace ProtocolBuilderIDE {
    public partial class PBScriptEditor : Form {
        /// <summary>
        /// Gets Display and Debug Commands from open tab
        /// </summary>
        public void GetDisplayCmds(FastColoredTextBoxNS.FastColoredTextBox tb)
        {
            // Both tables are rebuilt from scratch on each call, so rows from a previously scanned
            // script never linger.
            m_DisplayCmdsSeparate.Clear();
            m_DisplayCmdsSimple.Clear();

            // Counts matches over the whole text, including ones inside comments; exactly one
            // match selects Simple, while zero or two and more select Separate.
            int iOccurances = System.Text.RegularExpressions.Regex.Matches(tb.Text, "SECTION_RUN").Count;

            if (iOccurances == 1)
            {
                ErrorHandling = "Simple";
            }
            else
            {
                ErrorHandling = "Separate";
            }
            
            if (ErrorHandling == "Separate")
            {
                // x runs one ahead of i: both advance by one per plain line and by two on a
                // SECTION_RUN line, so at a SECTION_ERROR line x equals i + 1. k counts run
                // sections seen so far and becomes the value stored with each range.
                int i = 0;
                string sLine;
                int x = 1, y = 1, z = 1, k = 0;
                string startendpoint = string.Empty;

                while (i < tb.lines.Count)
                {
                    sLine = tb.Lines[i];

                    int iFirstSectionRun = sLine.IndexOf("SECTION_RUN");
                    
                    if (iFirstSectionRun >= 0)
                    {
                        k++;
                        x++;
                        i++;
                        // The recorded start is the 0-based index of the line after the marker; i
                        // then advances again, so that following line is never checked for
                        // markers. Example: SECTION_RUN at index 4 gives start "5|" and scanning
                        // resumes at index 6.
                        sLine = tb.Lines[i];
                        sLine = sLine.TrimStart();
                        startendpoint = i.ToString() + "|";
                        i++;
                    }
                    else
                    {
                        iFirstSectionRun = sLine.IndexOf("SECTION_ERROR");

                        if (iFirstSectionRun >= 0)
                        {
                            z = i;
                            y = x;

                            do
                            {
                                y--;
                                z--;
                                sLine = tb.Lines[z];
                                sLine = sLine.TrimStart();
                            }
                            while (string.IsNullOrWhiteSpace(sLine));

                            startendpoint += y.ToString();

                            // Keys are "start|end" strings and the section ordinal is the value;
                            // an identical range overwrites the earlier entry. A SECTION_ERROR
                            // with no SECTION_RUN before it produces a key with an empty start.
                            m_DisplayCmdsSeparate[startendpoint] = k;
                            startendpoint = string.Empty;
                            i++;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    
                    x++;
                }
            }
            if (ErrorHandling == "Simple")
            {
                int iFirstSectionRun = -1, iStartRow = -1;
                string sLine = string.Empty;

                // Starts at line 0, so SECTION_RUN on the first line is found too. If several lines
                // matched, the last one would win.
                for (int r = 0; r < tb.lines.Count; r++)
                {
                    sLine = tb.Lines[r];

                    iFirstSectionRun = sLine.IndexOf("SECTION_RUN");

                    if (iFirstSectionRun != -1)
                    {
                        iStartRow = r + 1;
                    }
                }

                // Collects every non-blank, non-comment line after the run marker as a 1-based row
                // key with value 0, so keys are added in ascending order. Collection stops at the
                // first line containing SECTION_ERROR, or at the last line if there is none.
                for (int r = iStartRow; r < tb.lines.Count; r++)
                {
                    sLine = tb.Lines[r];

                    if (string.IsNullOrWhiteSpace(sLine) == false && r >= iStartRow)
                    {
                        sLine = sLine.TrimStart();

                        // Only a leading '/' is tested, so any line that starts with a slash
                        // counts as a comment.
                        if (sLine[0] != '/') // skip commented lines
                        {
                            if (sLine.Contains("SECTION_ERROR")) // break off if SECTION_ERROR
                            {
                                return;
                            }

                            m_DisplayCmdsSimple[r + 1] = 0;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Tracks which "start|end" range of m_DisplayCmdsSeparate the running script is in, using
        /// the row numbers it reports. While no range is active and no error is being traced, the
        /// first range that contains the row becomes active. Arriving exactly on the end row closes
        /// the range and clears the trace flag. Arriving beyond it marks an error instead, which
        /// OnPaint then shades.
        /// </summary>
        public void DisplayRunningCommandSeparate(int row)
        {
            string sRow = row.ToString();


            if (m_sCmdEndRow == string.Empty && m_bTraceErrorSeparate == false)
            {
                string[] sStartEnd;

                foreach (KeyValuePair<string, int> pair in m_DisplayCmdsSeparate)
                {
                    sStartEnd = pair.Key.Split('|');

                    // Ranges include both ends and are searched in the table's enumeration order;
                    // the first hit wins.
                    if (int.Parse(sRow) >= int.Parse(sStartEnd[0]) && int.Parse(sRow) <= int.Parse(sStartEnd[1]))
                    {
                        m_sCmdStart = sStartEnd[0];
                        m_sCmdEnd = sStartEnd[1];
                        m_sCmdEndRow = sStartEnd[1];
                        break;
                    }
                }
            }

            if (m_sCmdEndRow != string.Empty && sRow == m_sCmdEndRow)
            {
                m_sCmdEndRow = string.Empty;
                m_sCmdStart = string.Empty;
                m_sCmdEnd = string.Empty;
                m_bTraceErrorSeparate = false;
            }

            // Example: range "5|10" with rows 5, 7 and then 12 arriving. Row 12 is past 10 and the
            // previous row 7 lies strictly inside the range, so the start moves to 7 and the trace
            // flag is set. OnPaint then shades from 7 up to just before 10.
            if (m_sCmdEndRow != string.Empty && int.Parse(sRow) > int.Parse(m_sCmdEndRow))
            {
                if (int.Parse( m_sLastReceivedRow ) > int.Parse(m_sCmdStart) &&  int.Parse( m_sLastReceivedRow) < int.Parse(m_sCmdEndRow))
                {
                    m_sCmdStart = m_sLastReceivedRow;
                }
                
                m_bTraceErrorSeparate = true;
            }
            
            // Kept for the next call, so a jump past the end can be traced back to the last row
            // reached inside the range.
            m_sLastReceivedRow = sRow;
        }
        
        /// <summary>
        /// Compares each reported row with the row expected next from m_DisplayCmdsSimple and flags
        /// any mismatch. The trace flag is cleared on every call, so it reflects only the latest
        /// row. This relies on keys enumerating in the ascending order in which GetDisplayCmds
        /// inserted them.
        /// </summary>
        public void DisplayRunningCommandSimple(int row)
        {
            m_bTraceErrorSimple = false;
            
            // Keys.Last throws when the table is empty, so GetDisplayCmds must have found
            // at least one command.
            int iLastKey = m_DisplayCmdsSimple.Keys.Last();

            // Reaching the last command sets the expectation back to the first, so a looping
            // script starts over. Returning here also keeps the SkipWhile below from running past
            // the last key.
            if (row == iLastKey)
            {
                m_nextWaitingRow = m_DisplayCmdsSimple.Keys.First();
                return;
            }

            // check if the received row is not the waited row
            if (row != m_nextWaitingRow)
            {
                m_nextReceivedRow = row;
                
                // 0 means nothing is expected yet, as before the first command, so the first row
                // seen never counts as an error.
                if (m_nextWaitingRow != 0)
                {
                    m_bTraceErrorSimple = true;
                    m_iFirstErrorLineNew = m_nextWaitingRow;
                }
            }

            // Only command rows advance the expectation. Example with keys 5 to 9: row 5 makes 6
            // expected. A later row 12, which is not a key, is recorded as received and flags an
            // error at 6 while 6 stays expected. OnPaint then shades indexes 5 to 10.
            if (m_DisplayCmdsSimple.ContainsKey(row))
            {
                m_nextWaitingRow = m_DisplayCmdsSimple.SkipWhile(pair => pair.Key <= row).First().Key;
            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // While debugging, a returned error tints the whole of fctb1 red. Otherwise the
            // padding areas are filled with fctb1's padding colour, the box gets a faint green
            // tint, and rows in a traced error range get a red band. The row fields set by the
            // DisplayRunningCommand methods are compared directly with 0-based line indexes.
            if (m_bDebuging)
            {
                if (m_recvError)
                {
                    // Firmware has returned error
                    fctb1.BackColor = Color.FromArgb(60, Color.Red);
                    return;
                }
                else
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    Brush brush1 = new SolidBrush(fctb1.PaddingBackColor);
                    Rectangle rectTxtArea = fctb1.TextAreaRect;

                    e.Graphics.FillRectangle(brush1, 0, -VerticalScroll.Value, ClientSize.Width, Math.Max(0, fctb1.Paddings.Top - 1));
                    e.Graphics.FillRectangle(brush1, 0, rectTxtArea.Bottom, ClientSize.Width, ClientSize.Height);
                    e.Graphics.FillRectangle(brush1, rectTxtArea.Right, 0, ClientSize.Width, ClientSize.Height);
                    e.Graphics.FillRectangle(brush1, fctb1.LeftIndentLine, 0, fctb1.LeftIndent - fctb1.LeftIndentLine - 1, ClientSize.Height);

                    if (HorizontalScroll.Value <= fctb1.Paddings.Left)
                    {
                        e.Graphics.FillRectangle(brush1, fctb1.LeftIndent - HorizontalScroll.Value - 2, 0, Math.Max(0, fctb1.Paddings.Left - 1), ClientSize.Height);
                    }

                    for (int i = 1; i < fctb1.Lines.Count; i++)
                    {
                        FastColoredTextBoxNS.Line line = fctb1.lines[i];
                        FastColoredTextBoxNS.LineInfo info = fctb1.LineInfos[i];

                        if (info.startY > VerticalScroll.Value + ClientSize.Height)
                            return;

                        // Draws only lines that are at least partly on screen and not hidden, each
                        // band covering all of the line's wrapped sub-lines.
                        if (info.startY + info.WordWrapStringsCount * fctb1.CharHeight >= VerticalScroll.Value && info.VisibleState != FastColoredTextBoxNS.VisibleState.Hidden)
                        {
                            int trueTextScreenLocationY = info.startY - VerticalScroll.Value;

                            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                            fctb1.BackColor = Color.FromArgb(15, Color.Lime);

                            if (m_recvError)
                            {
                                fctb1.BackColor = Color.FromArgb(60, Color.Red); // Firmware has returned error
                            }
                            else
                            {
                                if (ErrorHandling == "Separate" 
                                    && string.IsNullOrWhiteSpace( m_sCmdStart ) == false 
                                    && string.IsNullOrWhiteSpace( m_sCmdEndRow ) == false)
                                {
                                    if (i >= int.Parse(m_sCmdStart) && i < int.Parse(m_sCmdEndRow) && m_bTraceErrorSeparate)
                                    {
                                        line.BackgroundBrush = new SolidBrush(Color.FromArgb(60, Color.Red));
                                        if (line.BackgroundBrush != null)
                                            e.Graphics.FillRectangle(line.BackgroundBrush,
                                                                        new Rectangle(
                                                                            rectTxtArea.Left,
                                                                            trueTextScreenLocationY,
                                                                            rectTxtArea.Width,
                                                                            fctb1.CharHeight * info.WordWrapStringsCount));
                                    }
                                    
                                    // Logs once for each visible line past the end row on every
                                    // paint, so the same message can repeat many times while the
                                    // error is traced.
                                    if (i > int.Parse(m_sCmdEndRow) && m_bTraceErrorSeparate)
                                    {
                                        this.LogFCTB2("Error handling: Separate - Check script data at row:  " + m_sCmdStart, err);                                        
                                    }
                                }

                                // Subtracting 1 turns the 1-based expected and received rows into
                                // 0-based indexes; the band runs from the expected row up to, but
                                // not including, the received row.
                                if (ErrorHandling == "Simple" 
                                    && m_nextWaitingRow != 0 
                                    && i >= m_nextWaitingRow - 1 
                                    && i < m_nextReceivedRow - 1 
                                    && m_bTraceErrorSimple == true)
                                {
                                    line.BackgroundBrush = new SolidBrush(Color.FromArgb(60, Color.Red));

                                    if (line.BackgroundBrush != null)
                                    {
                                        e.Graphics.FillRectangle(line.BackgroundBrush,
                                                                            new Rectangle(
                                                                                rectTxtArea.Left,
                                                                                trueTextScreenLocationY,
                                                                                rectTxtArea.Width,
                                                                                fctb1.CharHeight * info.WordWrapStringsCount));
                                        
                                        // This entry is written for each shaded line on every
                                        // paint.
                                        this.LogFCTB2("Error handling: Simple - Check script data at row:  " + m_nextWaitingRow, err);
                                    }
                                }

                                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;                                
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Each tick repaints the toolbar strip and asks fctb1 for a full recalculation.
        /// m_iRefreshTimes counts ticks since error tracing stopped. The first two such ticks
        /// rebuild fctb1 as blank lines, clearing earlier shading, and later ticks do nothing more.
        /// </summary>
        private void m_timerTraceErrorSeparate_Tick(object sender, EventArgs e)
        {
            tsMain.Invalidate(true);

            if (m_bTraceErrorSeparate)
            {
                m_iRefreshTimes = 0;
            }
            else
            {
                m_iRefreshTimes++;
                if (m_iRefreshTimes < 3)
                {
                    Refresh_Click(null, null);
                }
                
                // Resetting to 3 rather than 0 keeps the counter from overflowing without
                // triggering another refresh.
                if (m_iRefreshTimes > 55555)
                {
                    m_iRefreshTimes = 3;
                }
            }

            fctb1.NeedRecalc(true);
        }

        /// <summary>
        /// Works like the Separate handler, plus an immediate rebuild whenever
        /// DisplayRunningCommandSimple has reported a different first error row since the previous
        /// tick.
        /// </summary>
        private void m_timerTraceErrorSimple_Tick(object sender, EventArgs e)
        {
            tsMain.Invalidate(true);

            if (m_iFirstErrorLineOld != m_iFirstErrorLineNew)
            {
                Refresh_Click(null, null);
                m_iFirstErrorLineOld = m_iFirstErrorLineNew;
            }

            if (m_bTraceErrorSimple)
            {
                m_iRefreshTimes = 0;
            }
            else
            {
                m_iRefreshTimes++;
                if (m_iRefreshTimes < 3)
                {
                    Refresh_Click(null, null);
                }
                if (m_iRefreshTimes > 55555)
                {
                    m_iRefreshTimes = 3;
                }
            }
           
            fctb1.NeedRecalc(true);
        }

        private void Refresh_Click(object sender, EventArgs e)
        {
            this.fctb1_SetEmtyRowCount();
        }

        private void fctb1_SetEmtyRowCount()
        {
            // Replaces fctb1's content with one empty line per line of m_tb: Count - 1 line breaks
            // give Count lines, so a 10-line m_tb yields nine breaks. If m_tb has no lines, fctb1
            // is only cleared.
            fctb1.Clear();

            int i = 0;
            foreach (string s in m_tb.Lines)
            {
                i++;
                if (i < m_tb.Lines.Count)
                    fctb1.InsertText("\r\n");
                else
                {
                    fctb1.GoHome();
                    break;
                }
            }
        }

        // Update Wizzard
        private void LogWizard(int row, int col, string text, FastColoredTextBoxNS.Style style)
        {
            // Runs only for the row matching sdTree.m_cmdIndex. It drops the first and last
            // characters, keeps what follows " = " (or everything from index 2 when that is
            // absent), parses the comma-separated decimal values as bytes and joins each pair into
            // a hex word, first byte high. Example: "[d = 1,2,3,4]" gives "0x0102" and "0x0304";
            // an odd final byte is dropped.
            if (row.ToString() == sdTree.m_cmdIndex)
            {
                text = text.Substring(1, text.Length - 2);
                int iFound = text.IndexOf(" = ");
                iFound += 3;
                int iStop = text.Length;
                text = text.Substring(iFound, iStop - iFound);

                string[] tmpArray = text.Split(',');
                byte[] byteArray = new Byte[tmpArray.Length];

                List<string> ans = new List<string>();

                for (int k = 0; k < tmpArray.Length; k++)
                {
                    // Convert.ToByte throws for a value that is not numeric or lies outside 0 to
                    // 255.
                    byteArray[k] = System.Convert.ToByte(tmpArray[k]);

                    if (IsOdd(k))
                    {
                        // Runs on each odd index and pairs that byte with the one just before it.
                        text = string.Format("0x{0:X2}{1:X2}", byteArray[k - 1], byteArray[k]);
                        ans.Add(text);// Add 2 Bytes to array
                    }

                }

                dataChartQ.SetData(ans);
                dataChartR.SetData(ans);

                dataChartQ.RedrawChart();
                dataChartR.RedrawChart();
            }
        }

        // For the wizzard
        public static bool IsOdd(int value)
        {
            // Also true for negative odd values, since -3 % 2 is -1.
            return value % 2 != 0;
        }

        private void LogAll(string text, FastColoredTextBoxNS.Style style)
        {
            // Trace text goes to ctbTrace in wizard edit mode and to fctbAll otherwise. If the
            // caret sits with no selection on one of the last two lines, the view follows the new
            // text; otherwise the user's selection is put back.
            if (m_wizMode == (int)FormWizard.eMode.edit)
            {
                ctbTrace.BeginUpdate();
                ctbTrace.Selection.BeginUpdate();
                var oldSelection = ctbTrace.Selection.Clone();

                ctbTrace.AppendText(text, style);

                if (oldSelection.IsEmpty && oldSelection.Start.iLine >= ctbTrace.LinesCount - 2)
                {
                    ctbTrace.GoEnd();
                }
                else
                {
                    ctbTrace.Selection.Start = oldSelection.Start;
                    ctbTrace.Selection.End = oldSelection.End;
                }

                ctbTrace.Selection.EndUpdate();
                ctbTrace.EndUpdate();

                // clear the trace window when the configured line limit is reached
                if (m_MaxLinesLoggingTab == "1")
                {
                    // uint.Parse throws if the configured count is not a non-negative whole
                    // number.
                    uint maxLogLines = uint.Parse(m_MaxLinesLoggingTabCount);

                    if (ctbTrace.LinesCount >= maxLogLines)
                    {
                        // Blocks the calling thread for one second, then replaces the whole log
                        // with a separator line.
                        Thread.Sleep(1000);
                        ctbTrace.Text = "//===============================================================================================\n\r";
                        ctbTrace.GoEnd();
                    }
                }   
            }
            else 
            {
                this.fctbAll.BeginUpdate();
                this.fctbAll.Selection.BeginUpdate();
                var oldSelection2 = fctbAll.Selection.Clone();

                this.fctbAll.AppendText(text, style);

                if (oldSelection2.IsEmpty && oldSelection2.Start.iLine >= this.fctbAll.LinesCount - 2)
                {
                    this.fctbAll.GoEnd();
                }
                else
                {
                    this.fctbAll.Selection.Start = oldSelection2.Start;
                    this.fctbAll.Selection.End = oldSelection2.End;
                }

                this.fctbAll.Selection.EndUpdate();
                this.fctbAll.EndUpdate();

                // Outside edit mode the limit is fixed at 1000 lines.
                if (this.fctbAll.LinesCount >= 1000)
                {
                    Thread.Sleep(1000);
                    this.fctbAll.Text = "//===============================================================================================\n\r";
                }
            }
        }

        


        // Edit Script form, button Update in Wizzard
        // Write back to menu command text box
        private void LogEditor(int row, int col, string text, FastColoredTextBoxNS.Style style, int iRemoveNextLines)
        {
            // Writes text as 1-based line row of fctb1. First every line from row to the end is
            // emptied; the lines remain but lose their text. If fctb1 then has fewer than row + 2
            // lines, empty lines are inserted at the top until it has at least row lines. Finally
            // line row is replaced with text, and the selection is restored as in LogAll.
            this.fctb1.BeginUpdate();
            this.fctb1.Selection.BeginUpdate();
            var oldSelection = this.fctb1.Selection.Clone();

            for (int i = row; i <= fctb1.LinesCount; i++)
            {
                // Setting Start collapses the selection to that point, and Expand widens it to the
                // whole line, so inserting "" deletes that line's text.
                this.fctb1.Selection.Start = new FastColoredTextBoxNS.Place(0, i - 1);
                this.fctb1.Selection.Expand();
                this.fctb1.InsertText("");
            }

            if (fctb1.Lines.Count() < row + 2)
            {
                while (fctb1.Lines.Count() < row)
                {
                    fctb1.TextSource.InsertLine(0, fctb1.TextSource.CreateLine());
                }
            }

            this.fctb1.Selection.Start = new FastColoredTextBoxNS.Place(0, row - 1);
            this.fctb1.Selection.Expand();
            this.fctb1.InsertText("");
            this.fctb1.InsertText(text);

            if (oldSelection.IsEmpty && oldSelection.Start.iLine >= this.fctb1.LinesCount - 2)
            {
                this.fctb1.GoEnd();
            }
            else
            {
                this.fctb1.Selection.Start = oldSelection.Start;
                this.fctb1.Selection.End = oldSelection.End;
            }

            this.fctb1.Selection.EndUpdate();
            this.fctb1.EndUpdate();
        }

        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentTB.ShowFindDialog();
        }

        private void replaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CurrentTB.ShowReplaceDialog();
        }

        private void dgvObjectExplorer_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Moves the caret to the explorer item's character position and scrolls it into view.
            if (CurrentTB != null)
            {
                ExplorerItem item = explorerList[e.RowIndex];
                CurrentTB.GoEnd();
                CurrentTB.SelectionStart = item.position;
                CurrentTB.DoSelectionVisible();
                CurrentTB.Focus();
            }
        }

        private void dgvObjectExplorer_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Supplies grid cells on demand: column 1 shows the item title and any other column an
            // icon for the item type. Types not listed leave the cell empty. Any exception, such
            // as a row index beyond explorerList, is swallowed.
            try
            {
                ExplorerItem item = explorerList[e.RowIndex];

                if (e.ColumnIndex == 1)
                {
                    e.Value = item.title;
                }
                else
                {
                    switch (item.type)
                    {
                        case ExplorerItemType.Class: e.Value = ProtocolBuilderIDE.Properties.Resources.class_libraries;
                            break;
                        case ExplorerItemType.Method: e.Value = ProtocolBuilderIDE.Properties.Resources.box;
                            break;
                        case ExplorerItemType.Event: e.Value = ProtocolBuilderIDE.Properties.Resources.lightning;
                            break;
                        case ExplorerItemType.Property: e.Value = ProtocolBuilderIDE.Properties.Resources.property;
                            break;
                    }
                }

            }
            catch
            { }
        }

        private void tsFiles_TabStripItemSelectionChanged(FarsiLibrary.Win.TabStripItemChangedEventArgs e)
        {
            // While debugging, selecting any tab other than the built file snaps back to the
            // debugged tab. Otherwise the tab's text is copied on this thread and handed to a pool
            // thread that rebuilds the object explorer. The tab's path is also recorded as recent
            // in listRecent and the registry.
            if (m_bDebuging == true)
            {
                if ((tsFiles.SelectedItem.Tag as string) != m_BuildFileName)
                {
                    tsFiles.SelectedItem = m_tabDebugged;
                    return;
                }
            }
            
            if (CurrentTB != null)
            {
                CurrentTB.Focus();

                string text = CurrentTB.Text;
                ThreadPool.QueueUserWorkItem(delegate(object o)
                {
                    ReBuildObjectExplorer(text);
                });

                {
                    var tag = tsFiles.SelectedItem.Tag as string;
                    listRecent.Add(tag);
                    //save file to registry
                    var r = new RegistryUtilityNS.RegistryUtility("DORTAZO");
                    r["PB"] = "";
                    r[@"PB\RecentFiles"] = tag;

                    // For any other file the debug start commands are enabled and fctb1 is rebuilt
                    // as blank lines; for the built file they are enabled only when no debug
                    // session is running.
                    if (tag != m_BuildFileName)
                    {
                        m_mniDebugStart.Enabled = true;
                        m_mniDebugStartT.Enabled = true;
                        fctb1_SetEmtyRowCount();
                    }
                    else
                    {
                        if (m_bDebuging == false)
                        {
                            m_mniDebugStart.Enabled = true;
                            m_mniDebugStartT.Enabled = true;
                        }
                    }
                }
            }
        }


        private void backStripButton_Click(object sender, EventArgs e)
        {
            NavigateBackward();
        }

        private void forwardStripButton_Click(object sender, EventArgs e)
        {
            NavigateForward();
        }

        private bool NavigateBackward()
        {
            // Picks, across all tabs, the line visited most recently before lastNavigatedDateTime.
            // DateTime.MinValue is the lower bound. Every tab's first control must be a
            // FastColoredTextBox.
            DateTime max = new DateTime();
            int iLine = -1;
            FastColoredTextBoxNS.FastColoredTextBox tb = null;

            for (int i = 0; i < tsFiles.Items.Count; i++)
            {
                var maybeTb = tsFiles.Items[i].Controls[0] as FastColoredTextBoxNS.FastColoredTextBox;
                // Strict comparisons mean a tie keeps the first line found, and a line whose visit
                // time is still DateTime.MinValue is never picked.
                for (int j = 0; j < maybeTb.LinesCount; j++)
                    if (maybeTb[j].LastVisit < lastNavigatedDateTime && maybeTb[j].LastVisit > max)
                    {
                        max = maybeTb[j].LastVisit;
                        iLine = j;
                        tb = maybeTb;
                    }
            }

            if (iLine >= 0)
            {
                tsFiles.SelectedItem = tb.Parent as FarsiLibrary.Win.FATabStripItem;
                tb.Navigate(iLine);
                // Moving lastNavigatedDateTime to the chosen visit makes the next backward step
                // look further back. The method returns false when no earlier visit exists.
                lastNavigatedDateTime = tb[iLine].LastVisit;
                Console.WriteLine("Backward: " + lastNavigatedDateTime);
                tb.Focus();
                tb.Invalidate();
                return true;
            }
            return false;
        }

        private bool NavigateForward()
        {
            // Mirror of NavigateBackward: picks the earliest visit after lastNavigatedDateTime and
            // before the current time, with ties keeping the first line found.
            DateTime min = DateTime.Now;
            int iLine = -1;
            FastColoredTextBoxNS.FastColoredTextBox tb = null;

            for (int i = 0; i < tsFiles.Items.Count; i++)
            {
                var maybeTb = tsFiles.Items[i].Controls[0] as FastColoredTextBoxNS.FastColoredTextBox;
                for (int j = 0; j < maybeTb.LinesCount; j++)
                    if (maybeTb[j].LastVisit > lastNavigatedDateTime && maybeTb[j].LastVisit < min)
                    {
                        min = maybeTb[j].LastVisit;
                        iLine = j;
                        tb = maybeTb;
                    }
            }

            if (iLine >= 0)
            {
                tsFiles.SelectedItem = tb.Parent as FarsiLibrary.Win.FATabStripItem;
                tb.Navigate(iLine);
                lastNavigatedDateTime = tb[iLine].LastVisit;
                Console.WriteLine("Forward: " + lastNavigatedDateTime);
                tb.Focus();
                tb.Invalidate();
                return true;
            }
            return false;
        }

        private void autoIndentSelectedTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.DoAutoIndent();
        }

        private void btInvisibleChars_Click(object sender, EventArgs e)
        {
            // Applies invisible-character highlighting to the full text of every open tab; each
            // tab's first control must be a FastColoredTextBox.
            foreach (FarsiLibrary.Win.FATabStripItem tab in tsFiles.Items)
                HighlightInvisibleChars((tab.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox).Range);

            if (CurrentTB != null)
                CurrentTB.Invalidate();
        }

        private void btHighlightCurrentLine_Click(object sender, EventArgs e)
        {
            // Sets the current-line colour on every tab from the button's checked state;
            // Transparent hides the highlight.
            foreach (FarsiLibrary.Win.FATabStripItem tab in tsFiles.Items)
                if (btHighlightCurrentLine.Checked)
                    (tab.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox).CurrentLineColor = currentLineColor;
                else
                    (tab.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox).CurrentLineColor = Color.Transparent;

            if (CurrentTB != null)
                CurrentTB.Invalidate();
        }

        private void commentSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.InsertLinePrefix("//");
        }

        private void uncommentSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CurrentTB.RemoveLinePrefix("//");
        }

        private void cloneLinesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Expands the selection to whole lines and inserts a copy, preceded by a line break,
            // right after them, so the copy lands on the lines below.
            CurrentTB.Selection.Expand();
            string text = Environment.NewLine + CurrentTB.Selection.Text;
            CurrentTB.Selection.Start = CurrentTB.Selection.End;
            CurrentTB.InsertText(text);
        }

        private void cloneLinesAndCommentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The text is captured before the originals are commented, so the copy below stays
            // uncommented; the auto-undo bracket lets the whole edit be undone in one step.
            CurrentTB.BeginAutoUndo();
            CurrentTB.Selection.Expand();
            string text = Environment.NewLine + (CurrentTB.Selection.Text);
            CurrentTB.InsertLinePrefix("//");
            CurrentTB.Selection.Start = CurrentTB.Selection.End;
            CurrentTB.InsertText(text);
            CurrentTB.EndAutoUndo();
        }

        private void tracepointPlusButton_Click(object sender, EventArgs e)
        {
            // Marks the caret line as a tracepoint and stores its position 1-based. The row is the
            // line index plus one; the column is the leading-space count plus one, i.e. the first
            // non-space character. Example: index 9 with four leading spaces gives row 10, column
            // 5.
            if (CurrentTB == null)
                return;
            else
            {
                CurrentTB.TracepointLine(CurrentTB.Selection.Start.iLine);

                int row = 0;

                FastColoredTextBoxNS.FastColoredTextBox ctb = CurrentTB;

                row = ctb.Selection.Start.iLine;
                m_TProw = ctb.Selection.Start.iLine;
                m_TProw++;

                m_TPcol = ctb[row].StartSpacesCount;
                m_TPcol++;
            }

        }

        private void tracepointMinusButton_Click(object sender, EventArgs e)
        {
            // Removes the tracepoint on the caret line; here the row and column are stored
            // 0-based, with the column taken from the selection end.
            if (CurrentTB == null)
                return;
            else
            {
                CurrentTB.UntracepointLine(CurrentTB.Selection.Start.iLine);

                FastColoredTextBoxNS.FastColoredTextBox ctb = CurrentTB;

                m_TProw = ctb.Selection.Start.iLine;

                m_TPcol = ctb.Selection.End.iChar;
            }
        }

        private void gotoButton_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilds the drop-down each time it opens, listing every tracepoint of every tab by
            // name and by the tab's file name without extension. Clicking an item switches to its
            // text box and scrolls the tracepoint into view, or shows the error message if the
            // switch throws.
            gotoButton.DropDownItems.Clear();

            foreach (Control tab in tsFiles.Items)
            {
                var tb = tab.Controls[0] as FastColoredTextBoxNS.FastColoredTextBox;
                foreach (var tracepoint in tb.Tracepoints)
                {
                    var item = gotoButton.DropDownItems.Add(tracepoint.Name + " [" + System.IO.Path.GetFileNameWithoutExtension(tab.Tag as string) + "]");
                    item.Tag = tracepoint;
                    item.Click += delegate(object s, EventArgs a)
                    {
                        var tp = (FastColoredTextBoxNS.Tracepoint)(s as ToolStripItem).Tag;
                        try
                        {
                            CurrentTB = tp.TB;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }

                        tp.DoVisible();
                    };
                }
            }
        }

        private void _collectMessages()
        {
            // Drains compiler messages from ManagedScripCompiler_o.nextMessage until it yields an
            // empty string, reading once more if the first read is empty, and logs each message as
            // an error. A "[line,column]" prefix is parsed, and a parse failure propagates to the
            // caller. A "(ERROR)" tag adds a hint line first.
            string nxtMessage = ManagedScripCompiler_o.nextMessage;
            if (nxtMessage.Equals(""))
            {
                nxtMessage = ManagedScripCompiler_o.nextMessage;
            }

            while (!nxtMessage.Equals(""))
            {
                int left = nxtMessage.IndexOf(']') - nxtMessage.IndexOf('[');
                int line = 0;

                if (left > 0)
                {
                    try
                    {
                        string posStr = nxtMessage.Substring(nxtMessage.IndexOf('[') + 1, left - 1);
                        string[] posSplit = posStr.Split(',');
                        line = System.Convert.ToInt32(posSplit[0]);
                        int col = System.Convert.ToInt32(posSplit[1]);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    line = -1;
                }

                left = nxtMessage.IndexOf(')') - nxtMessage.IndexOf('(');
                if (left > 0)
                {
                    string nam = nxtMessage.Substring(nxtMessage.IndexOf('(') + 1, left - 1);

                    if (nam.Equals("ERROR"))
                    {
                        LogFCTB2("Click the next [x,y] row to go to error...", inf);
                    }
                }

                if (line == -1)
                {
                    if (nxtMessage.IndexOf('(') > 0)
                        nxtMessage = nxtMessage.Substring(nxtMessage.IndexOf('('));
                }

                LogFCTB2(nxtMessage, err);

                nxtMessage = ManagedScripCompiler_o.nextMessage;
            }
        }

        private void LogFCTB2(string text, FastColoredTextBoxNS.Style style)
        {
            // Appends the current time, a level and the text to fctb2, then scrolls to the end.
            // The level is Warning for style war, Error for err and Info for any other style. The
            // time uses the current culture's default format.
            string level = "\tInfo:    ";

            if (style == war)
            {
                level = "\tWarning: ";
            }

            if (style == err)
            {
                level = "\tError:   ";
            }

            string t = System.DateTime.Now + level + text + "\r\n";

            fctb2.BeginUpdate();
            fctb2.Selection.BeginUpdate();         
            fctb2.AppendText(t, style);

            // One-time setup while m_bSmilies is set: it hooks fctb2_TextChanged and creates an
            // animated image style that maps ":ST" and ":CT" to icons. Clearing the flag keeps
            // later calls from hooking the handler again.
            if (m_bSmilies == true)
            {
                fctb2.TextChanged += new EventHandler<FastColoredTextBoxNS.TextChangedEventArgs>(fctb2_TextChanged);
                styleOutput = new GifImageStyle(fctb2);
                styleOutput.ImagesByText.Add(":ST", ProtocolBuilderIDE.Properties.Resources.DebugStepOver);
                styleOutput.ImagesByText.Add(":CT", ProtocolBuilderIDE.Properties.Resources.multiTrace);                
                styleOutput.StartAnimation();
                this.fctb2.OnTextChanged();

                m_bSmilies = false;
            }

            fctb2.GoEnd();
            fctb2.Selection.EndUpdate();
            fctb2.EndUpdate();
        }


        private void fctb2_TextChanged(object sender, FastColoredTextBoxNS.TextChangedEventArgs e)
        {
            // Restyles only the changed range. All styles there are removed, then each image token
            // is matched after its regex special characters are escaped with a backslash.
            if (styleOutput == null)
                return;

            e.ChangedRange.ClearStyle(FastColoredTextBoxNS.StyleIndex.All);

            foreach (string p in styleOutput.ImagesByText.Keys)
            {
                string regex = System.Text.RegularExpressions.Regex.Replace(p, RegexSpecSymbolsPattern, @"\$0");
                e.ChangedRange.SetStyle(styleOutput, regex);
            }
        }

        private void Zoom_click(object sender, EventArgs e)
        {
            // The clicked item's Tag must hold an integer zoom value; int.Parse throws otherwise.
            if (CurrentTB != null)
            {
                CurrentTB.Zoom = int.Parse((sender as ToolStripItem).Tag.ToString());
            }
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            fctb2.Clear();
        }

        private void toolStripButtonConfigEditor_Click(object sender, EventArgs e)
        {
            // Passes the fieldbus type when a network definition is loaded, shows the
            // configuration editor modally, and pushes the communication settings to the debugger
            // once it closes.
            if (networkDef != null)
            {
                m_oConfigEditor.Feldbus = networkDef.FieldbusType;
            }
            m_oConfigEditor.ShowDialog();
            SetCommDataToDebugger();
        }

        private void m_mniScriptCongifurationEditor_Click(object sender, EventArgs e)
        {
            if (networkDef != null)
            {
                m_oConfigEditor.Feldbus = networkDef.FieldbusType;
            }
            m_oConfigEditor.ShowDialog();
            SetCommDataToDebugger();
        }

        private void toolStripButtonConfigEditor_ClickX(object sender, EventArgs e)
        {
            // Same as toolStripButtonConfigEditor_Click but without pushing settings to the
            // debugger afterwards.
            if (networkDef != null)
            {
                m_oConfigEditor.Feldbus = networkDef.FieldbusType;
            }

            m_oConfigEditor.ShowDialog();
        }

        private void m_mniScriptCongifurationEditor_ClickX(object sender, EventArgs e)
        {
            if (networkDef != null)
            {
                m_oConfigEditor.Feldbus = networkDef.FieldbusType;
            }

            m_oConfigEditor.ShowDialog();
        }

        private void toolStripButtonCompile_Click(object sender, EventArgs e)
        {
            // The build runs inside the wait window only when DoSaveNew returns true.
            if (this.DoSaveNew())
            {
                WaitWindowNS.WaitWindow.Show(WorkerMethod_BuildScript, "Please wait...");
            }
        }

        private void m_mniBuildScript_Click(object sender, EventArgs e)
        {
            if (this.DoSaveNew())
            {
                WaitWindowNS.WaitWindow.Show(WorkerMethod_BuildScript, "Please wait...");
            }
        }

        private bool DoSaveNew()
        {
            // Returns whether a build may go ahead. For a tab with a file path, unsaved changes
            // are written there and the result is true. For a tab without a path the user is
            // asked. Choosing Yes and a file sets the tab's path and title and returns true
            // without writing the text here; No or cancelling the dialog returns false.
            FarsiLibrary.Win.FATabStripItem currentTab = tsFiles.SelectedItem;
            DialogResult dr;
            if (currentTab.Tag == null)
            {
                dr = MessageBox.Show("The Script has changed.\nDo you want to save changes before continuing?", "Save Script",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    if (sfdMain.ShowDialog() != DialogResult.OK)
                        return false;

                    currentTab.Title = System.IO.Path.GetFileName(sfdMain.FileName);
                    currentTab.Tag = sfdMain.FileName;
                    return true;
                }
            }
            else
            {
                var tb = CurrentTB;
                if (tb.IsChanged)
                {
                    System.IO.File.WriteAllText(currentTab.Tag as string, tb.Text);
                    tb.IsChanged = false;
                }

                return true;
            }

            return false;
        }

    }
}
