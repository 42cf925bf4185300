/*
 * Builds Protocol Builder scripts, starts device debug sessions over a serial link, and switches
 * the form's controls between editing and debugging. Two parallel flows share this form: the
 * tab-based one saves the selected editor tab, compiles it and reports through LogFCTB2, while the
 * X-suffixed one generates a script from sdTree into ctbScript, compiles it in BuildScriptX and
 * reports through Log and LogTemp. Both hand their slow work to WaitWindow workers, which write to
 * controls directly after turning off the cross-thread check. A successful compile sets
 * m_bSetBinFile, so the next start downloads the binary with setBinFile and clears the flag, while
 * later starts only compare the device against the file with debugEnable. Workers record the
 * outcome in m_bDebuging, which DoEnableDisableControls or DoEnableDisableControlsX read after
 * WaitWindow.Show returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using FarsiLibrary.Win;
using NJFLib.Controls;
using TraceInterface;
using WaitWindowNS;

namespace ProtocolBuilderIDE
{
    public partial class PBScriptEditor : Form
    {
        /// <summary>
        /// Saves the selected tab to the path in its Tag, compiles that file and records the
        /// outcome in m_BuildFileName and m_bSetBinFile. The compiler's return code is read as
        /// failure only when positive. For example, a return of 3 logs the hints and clears both
        /// fields. A return of 0, or a negative one, keeps the file name, enables the four debug
        /// start and run menu items, and sets m_bSetBinFile so the next debug start downloads the
        /// new binary.
        /// </summary>
        private void WorkerMethod_BuildScript(object sender, WaitWindowEventArgs e)
        {
            fctb2.Clear();
            // Turning this off is process-wide and lets this worker set e.Window.Message, menu
            // items and the editor without an InvalidOperationException for access from a non-UI
            // thread.
            Control.CheckForIllegalCrossThreadCalls = false;
            // Cleared before the Tag check, so an unsaved tab leaves no stale build name behind
            // for the Run paths, which test m_BuildFileName against an empty string.
            m_BuildFileName = "";
            var returnCode = 0;
            var tab = tsFiles.SelectedItem;
            // A tab without a Tag has no file path yet. Nothing is written or compiled, and
            // Invalidate at the end is skipped too.
            if (tab.Tag == null) return;
            var tb = CurrentTB;
            try
            {
                m_BuildFileName = tab.Tag.ToString();
                // The compiler takes a path, not text, so the editor contents must be on disk
                // first. IsChanged is cleared only after the write succeeds.
                File.WriteAllText(tab.Tag as string, tb.Text);
                tb.IsChanged = false;
                GetDisplayCmds(tb);
                e.Window.Message = string.Format("Compiling script file " + tab.Title + " started...");
                LogFCTB2("Compiling script file " + tab.Title + " started...", inf);
                returnCode = ManagedScripCompiler_o.compileScript(m_BuildFileName, 2);
                if (returnCode > 0)
                    LogFCTB2("Build failed...There are some compiler hints. Return code: " + returnCode, err);

                // Runs on both outcomes, after the failure line has been logged.
                _collectMessages();
                if (returnCode > 0)
                {
                    // After a failed build, neither the name nor the flag may point Run or Start
                    // at the earlier binary.
                    m_BuildFileName = "";
                    m_bSetBinFile = false;
                }
                else
                {
                    e.Window.Message = "Build succeeded! Binary file created!";
                    LogFCTB2("Build succeeded! Binary file created.", inf);
                    m_mniDebugStart.Enabled = true;
                    m_mniDebugStartT.Enabled = true;
                    m_mniDebugRun.Enabled = true;
                    m_mniDebugRunT.Enabled = true;
                    // True here means "download on next start". WorkerMethod_DebugScript consumes
                    // it with setBinFile and resets it to false.
                    m_bSetBinFile = true;
                }
            }
            catch (Exception exc)
            {
                // An exception from the write or the compiler leaves m_BuildFileName as set above
                // and m_bSetBinFile at its value from before this build.
                MessageBox.Show(exc.Source + ":   " + exc.Message, @"Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                LogFCTB2("Error compiling script. " + exc.Message+"Stack: "+exc.StackTrace, err);
            }
            // Reached on every path that passes the Tag check, including after an exception.
            tb.Invalidate();
        }

        /// <summary>
        /// Derives the binary path from the selected tab's file path by swapping the extension, for
        /// example "C:\proj\line.pbs" becomes "C:\proj\line.bin". An unsaved tab opens the save
        /// dialog and takes its FileName as title and Tag whatever the dialog result is. With no
        /// tab selected, the starting value ".bin" is returned as is.
        /// </summary>
        private string GetBinFile()
        {
            var BinName = ".bin";
            var tab = tsFiles.SelectedItem;
            if (tab != null)
            {
                if (tab.Tag == null)
                {
                    sfdMain.ShowDialog();
                    tab.Title = Path.GetFileName(sfdMain.FileName);
                    tab.Tag = sfdMain.FileName;
                }

                BinName = tab.Tag.ToString();
            }
            // Replace changes every ".pbs" in the whole path, not only the extension. A path
            // without ".pbs" comes back unchanged.
            BinName = BinName.Replace(".pbs", ".bin");
            return BinName;
        }

        /// <summary>
        /// Returns the binary path for the generated-script flow, taken from sfdMain.FileName. The
        /// caption marker " - " serves as the sign that a name was already chosen, and then no
        /// dialog is shown. In that case the result depends on sfdMain.FileName having been set
        /// earlier, as GenerateScript does when it picks the .pbs name.
        /// </summary>
        private string GetBinFileX()
        {
            var sFilename = string.Empty;
            if (!form.Text.Contains(" - "))
            {
                if (sfdMain.ShowDialog() == DialogResult.OK)
                {
                    sFilename = Path.GetFileName(sfdMain.FileName);
                    form.Text += @" - ";
                    form.Text += sFilename;
                    form.Tag = sFilename;
                }
            }
            var BinName = sfdMain.FileName;
            BinName = BinName.Replace(".pbs", ".bin");
            return BinName;
        }

        /// <summary>
        /// Regenerates and compiles the script from the command tree, then checks the device
        /// against the binary without downloading it. Tree commands and checks are cleared first,
        /// so generation starts from an empty tree state. Passing a null sender makes
        /// OnGenerateScriptSimple compile as well as generate. The worker only runs when a build
        /// file name exists and m_bSetBinFile is set.
        /// </summary>
        private void toolStripButtonDebugRun_ClickX(object sender, EventArgs e)
        {
            sdTree.ClearDisplayCmds();
            sdTree.UncheckAllNodes();
            OnGenerateScriptSimple(null, null);
            
            mkTabControl1.ShowTab(tabOutput);
            mkTabControl1.SelectedTab = tabOutput;
            if (m_BuildFileName != string.Empty)
                if (m_bSetBinFile)
                {
                    // The buffer is emptied before the worker runs. Afterwards its whole content
                    // is appended to ctbOutput in one style: the error style if the worker's catch
                    // block set berr, otherwise the info style.
                    ctbOutputTemp = string.Empty;
                    WaitWindow.Show(WorkerMethod_DebugRunX, @"Please wait...");
                    if (berr)
                    {
                        ctbOutput.AppendText(ctbOutputTemp, err);
                    }
                    else
                    {
                        ctbOutput.AppendText(ctbOutputTemp, inf);
                    }
                    // Reset here so a later run starts in the info style unless its own worker
                    // fails.
                    berr = false;
                    ctbOutput.GoEnd();
                }
            // Called on every path, including when the worker was skipped. It then reflects
            // whatever m_bDebuging already held.
            DoEnableDisableControlsX();
            sdTree.RestartDataInputThread();
        }

        /// <summary>
        /// Re-applies the image style to every key of styleOutputX.ImagesByText inside the changed
        /// range only. When styleOutputX is null, nothing is restyled and existing styles are kept.
        /// </summary>
        private void ctbOutput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (styleOutputX == null)
                return;
                
            // Every style in the changed range is removed first, so only the image style set below
            // remains there.
            e.ChangedRange.ClearStyle(StyleIndex.All);

            foreach (var word in styleOutputX.ImagesByText.Keys)
            {
                // "$0" is the whole match, so each match of RegexSpecSymbolsPattern in the word
                // gets a backslash in front of it. SetStyle then matches the word as literal text
                // instead of as a pattern.
                var wordPattern = Regex.Replace(word, RegexSpecSymbolsPattern, @"\$0");
                e.ChangedRange.SetStyle(styleOutputX, wordPattern);
            }
        }

        /// <summary>
        /// Checks the binary against the device with debugEnable and never downloads it. On success
        /// it sets m_bDebuging, m_bSmiliesX and the tree's check boxes. When
        /// m_oConfigEditor.m_bSerial is false the try body does nothing, and m_bDebuging keeps its
        /// earlier value.
        /// </summary>
        private void WorkerMethod_DebugRunX(object sender, WaitWindowEventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            var ret = false;
            // Called before the try block, so a dialog shown here and any exception it raises are
            // outside this method's handler.
            var BinName = GetBinFileX();
            try
            {
                if (m_oConfigEditor.m_bSerial)
                {
                    mkTabControl1.SelectedTab = tabOutput;
                    Log("Checking Binary File...", inf);
                    e.Window.Message = @"Checking Binary File...";
                    ret = m_oScriptDebugger.debugEnable(BinName);
                    if (!ret)
                    {
                        Log("Downloaded script doesn't match...Please compile again the script.", err);
                        e.Window.Message = @"Downloaded script doesn't match...Please compile again the script.";
                        // Returns without touching m_bDebuging or berr, so the caller appends the
                        // buffered text in the info style.
                        return;
                    }
                    if (!ret)
                    {
                        m_bDebuging = false;
                        LogTemp("Error receiving data from device. ", err);
                    }
                    else
                    {
                        m_bDebuging = true;
                        LogTemp("Device connected successfully to device!", inf);
                        e.Window.Message = @"Device connected successfully to device!!!";
                        var text = "Receiving data from device...Select Single ";
                        text = text + ":ST";
                        text = text + " or Continous tracing ";
                        text = text + ":CT";
                        text = text + " to get the register data.";
                        m_bSmiliesX = true;
                        Log(text, inf);
                        e.Window.Message =
                            @"Receiving data from device...Select Single or Continous tracing to get the register data.";
                        // Turning on check boxes in the tree lets the user select commands for
                        // tracing once the device is connected.
                        sdTree.CheckBoxes = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Each test below is independent, so one exception can log several hints. berr
                // makes the caller append the buffer in the error style, and RemoveConnection
                // drops the debugger's link.
                LogTemp("Error receiving data from device. ", err);
                if (ex.Message.Contains("0x54"))
                    LogTemp("No data received from device. Check if an other PBS Application is running. Initialize/reset the device and try again!", err);
                berr = true;
                // A port reported open triggers the port-in-use hint whatever the exception
                // message is.
                if ((m_oConfigEditor.IsPortOpen) || (ex.Message == "Uart Init failed: 2") ||
                    (ex.Message == "Uart Init failed: 7"))
                    LogTemp("Access to the port is denied. Serial port already in use. Please check the connection!", err);
                if (ex.Message.Contains("Timeout"))
                    LogTemp("Check port to be connected to the device and device's power supply...", err);
                m_oScriptDebugger.RemoveConnection();
            }
        }

        /// <summary>
        /// Same flow as toolStripButtonDebugRun_ClickX, but its worker sets the communication data
        /// and downloads the binary when m_bSetBinFile is set, instead of only comparing it.
        /// </summary>
        private void toolStripButtonRun_ClickX(object sender, EventArgs e)
        {
            sdTree.ClearDisplayCmds();
            sdTree.UncheckAllNodes();
            OnGenerateScriptSimple(null, null);
            mkTabControl1.ShowTab(tabOutput);
            mkTabControl1.SelectedTab = tabOutput;
            if (m_BuildFileName != string.Empty)
                if (m_bSetBinFile)
                {
                    ctbOutputTemp = string.Empty;
                    WaitWindow.Show(WorkerMethod_DebugScriptX, @"Please wait...");
                    if (berr)
                    {
                        ctbOutput.AppendText(ctbOutputTemp, err);
                    }
                    else
                    {
                        ctbOutput.AppendText(ctbOutputTemp, inf);
                    }
                    berr = false;
                    ctbOutput.GoEnd();
                }
            DoEnableDisableControlsX();
            sdTree.RestartDataInputThread();
        }

        /// <summary>
        /// The sender decides whether to compile. Calls from code pass null and get generate plus
        /// compile, while any real event sender gets generation only.
        /// </summary>
        public void OnGenerateScript(object sender, EventArgs e)
        {
            if (sender == null)
            {
                GenerateScript();
                return;
            }

            GenerateScript(false);
        }

        /// <summary>
        /// Same dispatch as OnGenerateScript. The X Run handlers call it with null, so they always
        /// compile.
        /// </summary>
        public void OnGenerateScriptSimple(object sender, EventArgs e)
        {
            if (sender == null)
            {
                GenerateScript();
                return;
            }

            GenerateScript(false);
        }

        /// <summary>
        /// Turns the tree and network settings into script text, settles saving, fixes the .pbs
        /// path in m_BuildFileName and sfdMain.FileName, and optionally compiles with BuildScriptX.
        /// Answering Yes to a save prompt forces bCompile to true. For example, OnGenerateScript
        /// with a non-null sender passes false, yet choosing Yes still compiles.
        /// </summary>
        public void GenerateScript(bool bCompile = true)
        {
            string[] serialSettings = {networkDef.Port, networkDef.Baudrate, networkDef.Parity, networkDef.StopBits};

            string[] handlingSettings = {networkDef.LoopCounterAddress, networkDef.ErrorCounterAddress, networkDef.FatalCounterAddress,networkDef.WaitTime, networkDef.ReceiveTimeout, networkDef.ErrorHandling};
            // Generation changes the script text. Restoring the earlier flag means generation
            // alone never counts as an unsaved edit.
            var bFlag = ctbScript.IsChanged;
            var sRet = sdTree.OnGenerateScript(serialSettings, handlingSettings);
            ctbScript.IsChanged = bFlag;
            // With no commands configured, nothing is saved, named or compiled.
            if (sRet.Contains("There are no Commands configured!"))
                return;

          
            // An empty schemaFilename means the configuration was never saved, so the user is
            // asked regardless of IsChanged.
            if (String.IsNullOrEmpty(schemaFilename))
            {
                var result = MessageBox.Show("The configuration has changed.\nDo you want to save changes before continuing?", @"Save configuration",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    OnSave(null, null);
                    bCompile = true;
                }
            }
            
            if (ctbScript.IsChanged)
            {

                // The setting is compared as the string "1". Any other value, including null,
                // falls through to the prompt.
                if (m_AutosaveByChanges == "1")
                {
                    OnSave(null, null);
                    bCompile = true;
                }
                else
                {
                    var result = MessageBox.Show("The configuration has changed.\nDo you want to save changes before continuing?", @"Save configuration",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        OnSaveAs(null, null);
                        bCompile = true;
                    }
                    else
                    {
                        // Declined here, so the same question is not asked again below.
                        ctbScript.IsChanged = false;
                    }
                }


            }
            Log("Protocol Builder Script was generated. Open the Script-Tab for more details!", inf);
            var sFilename = string.Empty;
            // Only reached with IsChanged still true after the block above. After this block the
            // flag is cleared and both save controls are disabled, whatever was chosen.
            if (ctbScript.IsChanged)
            {
                if (m_AutosaveByChanges == "1")
                {
                    OnSave(null, null);
                }
                else
                {
                    var result = MessageBox.Show("The configuration has changed.\nDo you want to save changes before continuing?", @"Save configuration",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        OnSave(null, null);
                    }
                }

                ctbScript.IsChanged = false;
                saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
                
            }
            // In project-name mode the script path follows the configuration file, for example
            // "C:\cfg\line1.xml" gives "C:\cfg\line1.pbs". Writing it into sfdMain.FileName lets
            // GetBinFileX later return "C:\cfg\line1.bin" without a dialog.
            if (m_SaveAsProjectname == "1")
            {
                m_BuildFileName = schemaFilename;
                m_BuildFileName = m_BuildFileName.Replace(".xml", ".pbs");
                sfdMain.FileName = m_BuildFileName;
                sFilename = Path.GetFileName(m_BuildFileName);

                // The ".pbs" test keeps repeated generation from appending the name to the caption
                // again.
                if (!form.Text.Contains(".pbs"))
                {
                    form.Text += @" - ";
                    form.Text += sFilename;
                }

                form.Tag = sFilename;
            }
            else
            {
                // The dialog appears only when no name is known yet. Cancelling it logs and
                // returns before compiling. When a name already exists, it is replaced by
                // sfdMain.FileName as it stands.
                if (m_BuildFileName == string.Empty && sfdMain.ShowDialog() != DialogResult.OK)
                {
                    Log("No script file (.pbs) selected. Binary compilation failed!", err);
                    return;
                }
                sFilename = Path.GetFileName(sfdMain.FileName);
                m_BuildFileName = sfdMain.FileName;

                if (!form.Text.Contains(".pbs"))
                {
                    form.Text += @" - ";
                    form.Text += sFilename;
                }
                form.Tag = sFilename;
            }
            //Update Header
            UpdateCaption();
            ctbScript.IsChanged = false;
            saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
            // The compile runs in a wait window. Without a compile, the script tab is brought
            // forward only when that setting is "1".
            if (bCompile)
            {
                mkTabControl1.ShowTab(tabOutput);
                mkTabControl1.SelectedTab = tabOutput;
                WaitWindow.Show(BuildScriptX, @"Please wait...");
            }

            if (!bCompile)
            {
                if (m_ShowScriptTabInfoAfterGen == "1")
                {
                    mkTabControl1.ShowTab(tabScript);
                    mkTabControl1.SelectedTab = tabScript;
                }
            }
        }
        /// <summary>
        /// Saves ctbScript to m_BuildFileName and compiles it, setting m_bSetBinFile on the result.
        /// A positive return code counts as failure, as in WorkerMethod_BuildScript. An empty
        /// m_BuildFileName skips everything and leaves the flag as it was.
        /// </summary>
        private void BuildScriptX(object sender, WaitWindowEventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            try
            {
                if (m_BuildFileName != string.Empty)
                {
                    File.WriteAllText(m_BuildFileName, ctbScript.Text);
                    ctbScript.IsChanged = false;
                    saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
                    
                    int returnCode = ManagedScripCompiler_o.compileScript(m_BuildFileName, 2);
                    Log("Compiling script file " + sfdMain.FileName + " started...", inf);
                    if (returnCode > 0)
                    {
                        Log("Build failed...There are some compiler hints. Return code: " + returnCode, err);
                        // An earlier build's binary no longer matches the script, so Run must not
                        // download it.
                        m_bSetBinFile = false;
                    }
                    else
                    {
                        Log("Script compiling succeeded! Binary file created...", inf);
                        e.Window.Message = "Script compiling succeeded! Binary file created...";
                        m_bSetBinFile = true;
                    }
                }
            }
            catch (Exception exc)
            {
                // A failed write or compile shows a message box and logs the source, message and
                // stack. m_bSetBinFile keeps its previous value.
                MessageBox.Show(exc.Source + ":   " + exc.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log("Error compiling script.", err);
                Log(exc.Source + ":   " + exc.Message+"Stack: "+exc.StackTrace, err);
 
            }
        }

        /// <summary>
        /// Maps m_bDebuging onto m_comStatus and the tree's debugging mode for the generated-script
        /// flow. tsTrace is disabled only in the stopped state, and the running state leaves it as
        /// it was.
        /// </summary>
        private void DoEnableDisableControlsX()
        {
            if (m_bDebuging)
            {
                m_comStatus = ComStatus.Run;
                sdTree.IsDebuging = true;
            }
            else
            {
                m_comStatus = ComStatus.Stop;
                sdTree.IsDebuging = false;
                tsTrace.Enabled = false;
            }
        }

        /// <summary>
        /// Starts a debug session for the generated script in three gated steps, each failure
        /// logging and returning with m_bDebuging unchanged. First the communication data is sent.
        /// Then, if a fresh binary is flagged, it is downloaded with setBinFile. Otherwise
        /// debugEnable compares the device against the file.
        /// </summary>
        private void WorkerMethod_DebugScriptX(object sender, WaitWindowEventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            var ret = false;

            var BinName = GetBinFileX();
            try
            {
                if (m_oConfigEditor.m_bSerial)
                {
                    Log("Set communication data...", inf);
                    e.Window.Message = @"Set communication data...";
                    // A false result is logged as "no COM ports detected". Nothing after this step
                    // runs.
                    ret = SetCommDataToDebugger();
                    if (!ret)
                    {
                        Log("SetCommDataToDebugger: There are no COM Ports detected on this computer...", err);
                        return;
                    }
                    if (m_bSetBinFile)
                    {
                        Log("SetBinFile: Downloading Binary File...", inf);
                        e.Window.Message = @"Downloading Binary File...";
                        ret = m_oScriptDebugger.setBinFile(BinName);
                        if (!ret)
                        {
                            Log("SetBinFile: Connection error..Please check your connection settings...", err);
                            return;
                        }
                        // Cleared once the download succeeds, so the next start only compares with
                        // debugEnable instead of downloading again.
                        m_bSetBinFile = false;
                    }
                    else
                    {
                        ret = m_oScriptDebugger.debugEnable(BinName);
                        if (!ret)
                        {
                            Log("DebugEnable: Downloaded script doesn't match...Please compile again the script.",
                                err);
                            return;
                        }
                    }
                    if (!ret)
                    {
                        m_bDebuging = false;
                        Log("Debugging failed while debugging script.", err);
                    }
                    else
                    {
                        m_bDebuging = true;
                        Log("Device connected successfully to device!", inf);
                        e.Window.Message = @"Device connected successfully to device!!!";
                        var text = "Receiving data from device...Select Single ";

                        text = text + ":ST";
                        text = text + " or Continous tracing ";
                        text = text + ":CT";
                        text = text + " to get the register data.";
                        m_bSmiliesX = true;
                        Log(text, inf);
                        e.Window.Message =
                            @"Receiving data from device...Select Single or Continous tracing to get the register data.";
                        sdTree.CheckBoxes = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // berr makes the caller append the buffered output in the error style. The
                // port-in-use and timeout hints are tested independently, and the connection is
                // then removed.
                Log("Error receiving data from device. ", err);
                mkTabControl1.SelectedTab = tabOutput;
                berr = true;
                if ((m_oConfigEditor.IsPortOpen) || (ex.Message == "Uart Init failed: 2") ||
                    (ex.Message == "Uart Init failed: 7"))
                    Log("Access to the port is denied. Serial port already in use. Please check the connection!", err);
                if (ex.Message.Contains("Timeout"))
                    Log("Check port to be connected to the device and device's power supply...", err);
                m_oScriptDebugger.RemoveConnection();
            }
        }

        /// <summary>
        /// Switches the tab-editor UI between debugging and editing based on m_bDebuging. Callers
        /// run it right after WaitWindow.Show returns, so it reads the value the worker just set.
        /// While debugging, editing, file and compile tools are disabled, and stop, reset and both
        /// tracing starts are enabled. Stop tracing starts disabled in both states, and reset stays
        /// enabled in both.
        /// </summary>
        private void DoEnableDisableControls()
        {
            if (m_bDebuging)
            {
                cmMain.Enabled = false;
                m_comStatus = ComStatus.Run;//Change the Com-State to Running			
                m_mniDebugStart.Enabled = false;
                m_mniDebugStartT.Enabled = false;
                m_mniDebugRun.Enabled = false;
                m_mniDebugRunT.Enabled = false;
                m_mniDebugStop.Enabled = true;
                m_mniDebugStopT.Enabled = true;
                m_mniDebugReset.Enabled = true;
                m_mniDebugResetT.Enabled = true;
                tsb_StartSingleTracing.Enabled = true;
                tsb_StartContinousTracing.Enabled = true;
                tsb_stopTracing.Enabled = false;
                m_mniStartSingleTracing.Enabled = true;
                m_mniStartContinousTracing.Enabled = true;
                m_mnistopTracing.Enabled = false;
                toolStripButtonConfigEditor.Enabled = false;
                m_mniScriptCongifurationEditor.Enabled = false;
                newToolStripButton.Enabled = false;
                openToolStripButton.Enabled = false;
                saveToolStripButton.Enabled = false;
                tsbPrint.Enabled = false;
                tsmiPrint.Enabled = false;
                tsbFind.Enabled = false;
                tsmiFind.Enabled = false;
                cutToolStripButton.Enabled = false;
                copyToolStripButton.Enabled = false;
                pasteToolStripButton.Enabled = false;
                btInvisibleChars.Enabled = false;
                btHighlightCurrentLine.Enabled = false;
                undoStripButton.Enabled = false;
                redoStripButton.Enabled = false;
                btInvisibleChars.Enabled = false;
                toolStripButtonCompile.Enabled = false;
                // A collapsed or collapsing splitter is toggled, and its click handler is run so
                // the panel behind it is shown during debugging.
                if (Splitter1.currentState == SplitterState.Collapsed || Splitter1.currentState == SplitterState.Collapsing)
                {
                    Splitter1.ToggleState();
                    Splitter1_Click(Splitter1, null);
                }
                toolStripButton5_Click(null, new EventArgs());
                m_tb.Zooming = false;
            }
            else
            {
                cmMain.Enabled = true;
                m_comStatus = ComStatus.Stop;
                m_mniDebugStart.Enabled = true;
                m_mniDebugStartT.Enabled = true;
                m_mniDebugRun.Enabled = true;
                m_mniDebugRunT.Enabled = true;
                m_mniDebugStop.Enabled = false;
                m_mniDebugStopT.Enabled = false;
                m_mniDebugReset.Enabled = true;
                m_mniDebugResetT.Enabled = true;
                tsb_StartSingleTracing.Enabled = false;
                tsb_StartContinousTracing.Enabled = false;
                tsb_stopTracing.Enabled = false;
                m_mniStartSingleTracing.Enabled = false;
                m_mniStartContinousTracing.Enabled = false;
                m_mnistopTracing.Enabled = false;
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
                btInvisibleChars.Enabled = true;
                btHighlightCurrentLine.Enabled = true;
                undoStripButton.Enabled = true;
                redoStripButton.Enabled = true;
                btInvisibleChars.Enabled = true;
                toolStripButtonCompile.Enabled = true;
                m_tb.Zooming = true;
            }
        }

        /// <summary>
        /// Compiles first when the current tab has unsaved edits or no fresh binary is flagged. The
        /// run then goes ahead only if m_bSetBinFile is true after that step.
        /// WorkerMethod_BuildScript clears it on a failed build, so a failed compile stops here.
        /// DoSaveNew must also return true before the worker starts.
        /// </summary>
        private void toolStripButtonRun_Click(object sender, EventArgs e)
        {
            var tb = CurrentTB;
            if ((tb.IsChanged) || (!m_bSetBinFile))
            {
                toolStripButtonCompile_Click(sender, e);
            }

            if (m_bSetBinFile)
            {
                var bRet = DoSaveNew();
                if (bRet)
                {
                    WaitWindow.Show(WorkerMethod_DebugScript, @"Please wait...");
                    DoEnableDisableControls();
                    
                }
            }
        }

        /// <summary>
        /// Starts debugging without compiling. When no fresh binary is flagged, the worker compares
        /// the device against the existing file instead of downloading.
        /// </summary>
        private void m_mniDebugStart_Click(object sender, EventArgs e)
        {
            var bRet = DoSaveNew();
            if (bRet)
            {
                WaitWindow.Show(WorkerMethod_DebugScript, @"Please wait...");
                DoEnableDisableControls();
            }
        }

        /// <summary>
        /// Opens a debug session for the selected tab and then makes that editor read-only with a
        /// gray background. The trace fields are reset first, so a new session starts with no trace
        /// type, no command markers and both row counters at 0. The editor is locked only when the
        /// try block ends without an early return or exception. With m_oConfigEditor.m_bSerial
        /// false, nothing is sent, yet the editor is still locked.
        /// </summary>
        private void WorkerMethod_DebugScript(object sender, WaitWindowEventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            m_iTraceType = (int)TraceType.None;

            m_sCmdEndRow = string.Empty;
            m_sCmdStart = string.Empty;
            m_sCmdEnd = string.Empty;
            m_sLastReceivedRow = string.Empty;
            m_bTraceErrorSeparate = false;
            m_nextWaitingRow = 0;
            m_nextReceivedRow = 0;
            m_bTraceErrorSimple = false;

            var ret = false;

            // Resolved outside the try block, so a save dialog opened by GetBinFile, or its
            // failure, is not covered by the handler below.
            var BinName = GetBinFile();
            try
            {
                if (m_oConfigEditor.m_bSerial)
                {
                    e.Window.Message = "Set communication data...";
                    LogFCTB2("Apply communication data....", inf);
                    ret = SetCommDataToDebugger();
                    if (!ret)
                    {
                        e.Window.Message = "Error - There are no COM Ports detected on this computer...";
                        LogFCTB2("Error - SetCommDataToDebugger: There are no COM Ports detected on this computer...", err);
                        return;
                    }
                    if (m_bSetBinFile) //The file need to be downloaded to the tool the first time only;
                    {
                        e.Window.Message = "Downloading Binary File...";
                        LogFCTB2("Downloading binary file to device...", inf);
                        ret = m_oScriptDebugger.setBinFile(BinName);
                        if (!ret)
                        {
                            e.Window.Message = "Error - SetBinFile: Connection error..Please check your connection settings...";
                            LogFCTB2("Error - SetBinFile: Connection error...Please check your connection settings...", err);
                            return;
                        }
                        else
                        {
                            m_bSetBinFile = false; //Set it to false, after file was downloaded;
                        }
                    }
                    else
                    {
                        ret = m_oScriptDebugger.debugEnable(BinName);
                        if (!ret)
                        {
                            e.Window.Message = "Error - debugEnable: Downloaded script doesn't match...Please compile again the script";
                            LogFCTB2("Error - debugEnable: Downloaded script doesn't match...Please compile again the script", err);
                            return;
                        }
                    }
                    if (!ret)
                    {
                        m_bDebuging = false;
                        e.Window.Message = "Error - Debug failed while debugging script()";
                        LogFCTB2("Debug failed while debugging script.", err);
                    }
                    else
                    {
                        m_bDebuging = true;
                        e.Window.Message = "Debugging started successfully!";
                        LogFCTB2("Debugging started successfully!", inf);
                    }
                    if (ret)
                    {
                        m_bDebuging = true;
                        // Records which tab holds the debugged script, for code that compares the
                        // selected tab against it later.
                        m_tabDebugged = tsFiles.SelectedItem;
                        LogFCTB2("Device connected successfully to device!", inf);
                        var text = "Receiving data from device...Select Single ";
                        text = text + ":ST";
                        text = text + " or Continuous tracing ";
                        text = text + ":CT";
                        text = text + " to get the trace data.";
                        m_bSmilies = true;
                        LogFCTB2(text, inf);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every path through the catch removes the connection and returns before the
                // editor is locked.
                LogFCTB2("Error receiving data from device. Please check the connection!", err);
                if (ex.Message.Contains("0x54"))
                    LogFCTB2("No data received from device. Check if an other PBS Application is running. Initialize/reset the device and try again!", err);
                if ((m_oConfigEditor.IsPortOpen) || (ex.Message == "Uart Init failed: 2") || (ex.Message == "Uart Init failed: 7"))
                    LogFCTB2("Access to the port is denied. Serial port already in use. Please check the connection!", err);
                m_oScriptDebugger.RemoveConnection();
                return;
            }
            CurrentTB.ReadOnly = true;
            CurrentTB.BackColor = Color.FromArgb(224, 224, 224);
        }

        /// <summary>
        /// Starts a session that only checks the device binary with WorkerMethod_DebugRun.
        /// DoSaveNew must succeed first.
        /// </summary>
        private void m_mniDebugRun_Click(object sender, EventArgs e)
        {
            var bRet = DoSaveNew();
            if (bRet)
            {
                WaitWindow.Show(WorkerMethod_DebugRun, @"Please wait...");
                DoEnableDisableControls();
            }
        }

        /// <summary>
        /// Same action as m_mniDebugRun_Click, for the toolbar counterpart.
        /// </summary>
        private void m_mniDebugRunT_Click(object sender, EventArgs e)
        {
            var bRet = DoSaveNew();
            if (bRet)
            {
                WaitWindow.Show(WorkerMethod_DebugRun, @"Please wait...");
                DoEnableDisableControls();
            }
        }

        /// <summary>
        /// Saves the selected tab, then checks the device against its binary with debugEnable.
        /// Unlike WorkerMethod_DebugScript, it sends no communication data, downloads nothing and
        /// does not test m_bSerial. A tab without a Tag skips the session entirely but still
        /// reaches the read-only lock at the end.
        /// </summary>
        private void WorkerMethod_DebugRun(object sender, WaitWindowEventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            var tab = tsFiles.SelectedItem;
            if (tab.Tag != null)
            {
               
                var tb = CurrentTB;
                try
                {
                    m_BuildFileName = tab.Tag.ToString();
                    File.WriteAllText(tab.Tag as string, tb.Text);
                    tb.IsChanged = false;
                    GetDisplayCmds(tb);
                    bool ret = false;

                    var BinName = GetBinFile();
                    e.Window.Message = "Checking binary file... ";
                    LogFCTB2("Checking binary file... ", inf);
                    ret = m_oScriptDebugger.debugEnable(BinName);
                    // A mismatch removes the connection and returns before m_bDebuging is set or
                    // the editor is locked.
                    if (!ret)
                    {
                        LogFCTB2("Downloaded script doesn't match...Please compile again the script.", err);
                        m_oScriptDebugger.RemoveConnection();
                        return;
                    }

                    m_bDebuging = true;
                    m_tabDebugged = tsFiles.SelectedItem;
                    
                    e.Window.Message = "Device connected successfully to device!";
                    LogFCTB2("Device connected successfully to device!", inf);
                    var text = "Receiving data from device...Select Single ";
                    text = text + ":ST";
                    text = text + " or Continuous tracing ";
                    text = text + ":CT";
                    text = text + " to get the trace data.";
                    m_bSmilies = true;
                    LogFCTB2(text, inf);
                    e.Window.Message = "Receiving data from device...";
 
                }
                
                catch (Exception ex)
                {
                    // The catch logs its hints and returns without removing the connection and
                    // without locking the editor.
                    LogFCTB2("Error receiving data from device. Please check the connection!", err);
                    if (ex.Message.Contains("0x54"))
                        LogFCTB2("No data received from device. Check if an other PBS Application is running. Initialize/reset the device and try again!", err);
                    if ((m_oConfigEditor.IsPortOpen) || (ex.Message == "Uart Init failed: 2") || (ex.Message == "Uart Init failed: 7"))
                        LogFCTB2("Access to the port is denied. Serial port already in use. Please check the connection!", err);
                    return;
                }
            }
            CurrentTB.ReadOnly = true;
            CurrentTB.BackColor = Color.FromArgb(224, 224, 224);
        }

        private void m_mniHelpAbout_Click(object sender, EventArgs e)
        {
            new AboutBox().ShowDialog(this);
        }

        /// <summary>
        /// Runs the tab-closing handler directly with fresh arguments, so its checks can cancel the
        /// close exactly as for a user-initiated close. Compile and debug start are disabled even
        /// when no tab was selected.
        /// </summary>
        private void m_mniFileClose_Click(object sender, EventArgs e)
        {
            var tab = tsFiles.SelectedItem;
            if (tab != null)
            {
                var args = new TabStripItemClosingEventArgs(tab);
                tsFiles_TabStripItemClosing(args);
                if (args.Cancel) return;

                tsFiles.RemoveTab(tab);
            }
            toolStripButtonCompile.Enabled = false;
            m_mniDebugStartT.Enabled = false;
        }

        private void m_mniEditUndo_Click(object sender, EventArgs e)
        {
            if (CurrentTB.UndoEnabled)
                CurrentTB.Undo();
        }

        private void m_mniEditRedo_Click(object sender, EventArgs e)
        {
            if (CurrentTB.RedoEnabled)
                CurrentTB.Redo();
        }

        private void m_mniEditCut_Click(object sender, EventArgs e)
        {
            CurrentTB.Cut();
        }

        private void m_mniEditCopy_Click(object sender, EventArgs e)
        {
            CurrentTB.Copy();
        }

        private void m_mniEditPaste_Click(object sender, EventArgs e)
        {
            CurrentTB.Paste();
        }

        private void m_mniEditDelete_Click(object sender, EventArgs e)
        {
            CurrentTB.ClearSelected();
        }

        private void m_mniEditSelectAll_Click(object sender, EventArgs e)
        {
            CurrentTB.Selection.SelectAll();
        }

        private void m_mniDebugToggleBreakpoint_Click(object sender, EventArgs e)
        {
            if (CurrentTB == null) return;
            var tb = CurrentTB;
            var iLine = tb.Selection.Start.iLine;
            m_TProw = iLine;
            m_TProw++;
            m_TPcol = tb[iLine].StartSpacesCount;
            m_TPcol++;
            if (tb.Tracepoints.Contains(iLine))
            {
                tb.Tracepoints.Remove(iLine);
                // Removal sends row 0 and column 0 whatever m_comStatus is. Adding a tracepoint
                // reaches the device only in the Run or Download state.
                m_oScriptDebugger.setTracepoint(0, 0, m_iTraceType);
                return;
            }
            tb.Tracepoints.Add(iLine);
            if ((m_comStatus == ComStatus.Run) || (m_comStatus == ComStatus.Download))
                m_oScriptDebugger.setTracepoint(m_TProw, m_TPcol, m_iTraceType);
        }

        private void m_mniDebugReset_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void m_mniDebugResetT_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void m_mniDebugReset_ClickX(object sender, EventArgs e)
        {
            ResetX();
        }

        /// <summary>
        /// Sends a reset only when at least one serial port name exists. Which port is used is not
        /// checked here. Every path ends with m_comStatus at None, including a failed or throwing
        /// reset.
        /// </summary>
        private void Reset()
        {
            var currentport = SerialPort.GetPortNames();
            if (currentport.Length > 0)
            {
                LogFCTB2("Send command to reset the device...Please wait!   ", inf);
                try
                {
                    if (m_oScriptDebugger.reset())
                        LogFCTB2("Device reset succeeded!", inf);
                    else
                        LogFCTB2("Device reset failed. Please check the connection!", err);
                }
                catch
                {
                    LogFCTB2("Device reset failed. Please check the connection!", err);
                }
            }
            else
                LogFCTB2("Could not send reset to device...", inf);

            m_comStatus = ComStatus.None;
        }

        /// <summary>
        /// Same as Reset, but it brings the output tab forward and logs through Log. A missing port
        /// is logged as an error.
        /// </summary>
        private void ResetX()
        {
            mkTabControl1.ShowTab(tabOutput);
            mkTabControl1.SelectedTab = tabOutput;
            Log("Send command to reset the device...Please wait!", inf);
            var currentport = SerialPort.GetPortNames();
            if (currentport.Length > 0)
            {
                try
                {
                    if (m_oScriptDebugger.reset())
                        Log("Device reset succeeded!", inf);
                    else
                        Log("Device reset failed. Please check the connection!", err);
                }
                catch
                {
                    Log("Device reset failed. Please check the connection!", err);
                }
            }
            else
                Log("Device reset failed. No serial ports found", err);

            m_comStatus = ComStatus.None;
        }

        /// <summary>
        /// The current-line color is restored before DebugStop runs.
        /// </summary>
        private void m_mniDebugStop_Click(object sender, EventArgs e)
        {
            CurrentTB.CurrentLineColor = DefaultCurrentLineColor;
            DebugStop();
        }

        /// <summary>
        /// Same action as m_mniDebugStop_Click, for the toolbar counterpart.
        /// </summary>
        private void m_mniDebugStopT_Click(object sender, EventArgs e)
        {
            CurrentTB.CurrentLineColor = DefaultCurrentLineColor;
            DebugStop();
        }

        private void m_mniDebugStop_ClickX(object sender, EventArgs e)
        {
            DebugStopX();
        }
    }
}
