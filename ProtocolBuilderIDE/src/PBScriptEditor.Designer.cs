using System.Drawing;
using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
    partial class PBScriptEditor
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the script editor window: menus, tool strips, file tabs with the debug column,
        /// build log, trace log, status strip, dialogs and timer, and wires their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBScriptEditor));
            this.msMain = new MenuStrip();
            this.m_mniFile = new ToolStripMenuItem();
            this.m_mniFileNew = new ToolStripMenuItem();
            this.m_mniFileOpen = new ToolStripMenuItem();
            this.m_mniFileSave = new ToolStripMenuItem();
            this.m_mniFileSaveAs = new ToolStripMenuItem();
            this.m_mniFileClose = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.m_mniScriptCongifurationEditor = new ToolStripMenuItem();
            this.m_mniOptions = new ToolStripMenuItem();
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.m_mniEdit = new ToolStripMenuItem();
            this.m_mniEditUndo = new ToolStripMenuItem();
            this.m_mniEditRedo = new ToolStripMenuItem();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.m_mniEditCut = new ToolStripMenuItem();
            this.m_mniEditCopy = new ToolStripMenuItem();
            this.m_mniEditPaste = new ToolStripMenuItem();
            ToolStripMenuItem mniEditDelete = new ToolStripMenuItem();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.m_mniEditSelectAll = new ToolStripMenuItem();
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.tsmiFind = new ToolStripMenuItem();
            this.tsmiPrint = new ToolStripMenuItem();
            this.toolStripSeparator14 = new ToolStripSeparator();
            this.zoomToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripMenuItem();
            this.toolStripMenuItem6 = new ToolStripMenuItem();
            this.toolStripMenuItem7 = new ToolStripMenuItem();
            ToolStripMenuItem mniZoom100 = new ToolStripMenuItem();
            ToolStripMenuItem mniZoom50 = new ToolStripMenuItem();
            this.m_mniBuild = new ToolStripMenuItem();
            this.m_mniBuildScript = new ToolStripMenuItem();
            this.m_mniDebug = new ToolStripMenuItem();
            this.m_mniDebugStart = new ToolStripMenuItem();
            this.m_mniDebugRun = new ToolStripMenuItem();
            this.m_mniDebugStop = new ToolStripMenuItem();
            this.m_mniDebugReset = new ToolStripMenuItem();
            this.toolStripSeparator17 = new ToolStripSeparator();
            this.m_mniDebugToggleBreakpoint = new ToolStripMenuItem();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.m_mniStartSingleTracing = new ToolStripMenuItem();
            this.m_mniStartContinousTracing = new ToolStripMenuItem();
            this.m_mnistopTracing = new ToolStripMenuItem();
            this.m_mniHelp = new ToolStripMenuItem();
            this.m_mniDocumentation = new ToolStripMenuItem();
            this.m_mniHelpAbout = new ToolStripMenuItem();
            this.tsMain = new ToolStrip();
            this.newToolStripButton = new ToolStripButton();
            this.openToolStripButton = new ToolStripButton();
            this.saveToolStripButton = new ToolStripButton();
            this.tsbPrint = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.cutToolStripButton = new ToolStripButton();
            this.copyToolStripButton = new ToolStripButton();
            this.pasteToolStripButton = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.undoStripButton = new ToolStripButton();
            this.redoStripButton = new ToolStripButton();
            this.tsbFind = new ToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.btInvisibleChars = new ToolStripButton();
            this.btHighlightCurrentLine = new ToolStripButton();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.backStripButton = new ToolStripButton();
            this.forwardStripButton = new ToolStripButton();
            this.gotoButton = new ToolStripDropDownButton();
            this.tracepointPlusButton = new ToolStripButton();
            this.tracepointMinusButton = new ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.toolStripButtonCompile = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.m_mniDebugStartT = new ToolStripButton();
            this.m_mniDebugRunT = new ToolStripButton();
            this.m_mniDebugStopT = new ToolStripButton();
            this.m_mniDebugResetT = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tsb_StartSingleTracing = new ToolStripButton();
            this.tsb_StartContinousTracing = new ToolStripButton();
            this.tsb_stopTracing = new ToolStripButton();
            ToolStripSeparator tsSepSettings = new ToolStripSeparator();
            this.toolStripButtonConfigEditor = new ToolStripButton();
            this.toolStripButtonWzd = new ToolStripButton();
            this.toolStripButton5 = new ToolStripButton();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.toolStripButton8 = new ToolStripButton();
            this.cmMain = new ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new ToolStripMenuItem();
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.pasteToolStripMenuItem = new ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.undoToolStripMenuItem = new ToolStripMenuItem();
            this.redoToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.findToolStripMenuItem = new ToolStripMenuItem();
            this.replaceToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.autoIndentSelectedTextToolStripMenuItem = new ToolStripMenuItem();
            this.commentSelectedToolStripMenuItem = new ToolStripMenuItem();
            this.uncommentSelectedToolStripMenuItem = new ToolStripMenuItem();
            this.cloneLinesToolStripMenuItem = new ToolStripMenuItem();
            this.cloneLinesAndCommentToolStripMenuItem = new ToolStripMenuItem();
            this.ssMain = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.ll1 = new Comm.LoadLedComm();
            this.toolStripStatusLabel9 = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.lbWordUnderMouse = new ToolStripStatusLabel();
            this.toolStripStatusLabel7 = new ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new ToolStripStatusLabel();
            this.toolStripStatusLabel8 = new ToolStripStatusLabel();
            this.toolStripStatusLabel11 = new ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new ToolStripStatusLabel();
            this.splitContainer1 = new SplitContainer();
            this.tsFiles = new FarsiLibrary.Win.FATabStrip();
            this.Splitter1 = new NJFLib.Controls.CollapsibleSplitter();
            this.fctb1 = new FastColoredTextBoxNS.FastColoredTextBox();
            this.fctb2 = new FastColoredTextBoxNS.FastColoredTextBox();
            this.toolStrip2 = new ToolStrip();
            this.exPanel = new ExtendedPanelNS.ExtendedPanel();
            this.panel1 = new Panel();
            this.fctbAll = new FastColoredTextBoxNS.FastColoredTextBox();
            this.fctbTA = new FastColoredTextBoxNS.FastColoredTextBox();
            this.btGotToTopTA = new Button();
            this.btGotToEndTA = new Button();
            this.btStartLog = new Button();
            this.btStopLog = new Button();
            this.bnClearAll = new Button();
            this.labelGreen = new Label();
            this.labelTextG = new Label();
            this.labelRed = new Label();
            this.labelTrace = new Label();
            this.tmUpdateInterface = new Timer(this.components);
            this.ilAutocomplete = new ImageList(this.components);
            this.imageList2 = new ImageList(this.components);
            this.ofdMain = new OpenFileDialog();
            this.sfdMain = new SaveFileDialog();
            this.msMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.cmMain.SuspendLayout();
            this.ssMain.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.exPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new ToolStripItem[] { this.m_mniFile, this.m_mniEdit, this.m_mniBuild, this.m_mniDebug, this.m_mniHelp });
            this.msMain.Name = "msMain";
            this.msMain.TabIndex = 0;
            this.m_mniFile.DropDownItems.AddRange(new ToolStripItem[] { this.m_mniFileNew, this.m_mniFileOpen, this.m_mniFileSave, this.m_mniFileSaveAs, this.m_mniFileClose, this.toolStripMenuItem1, this.m_mniScriptCongifurationEditor, this.m_mniOptions, this.toolStripSeparator10, this.exitToolStripMenuItem });
            this.m_mniFile.Text = "&File";
            this.m_mniFileNew.ShortcutKeys = ((Keys)((Keys.Control | Keys.N)));
            this.m_mniFileNew.Text = "&New";
            this.m_mniFileNew.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            this.m_mniFileOpen.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.m_mniFileOpen.Text = "&Open...";
            this.m_mniFileOpen.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.m_mniFileSave.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.m_mniFileSave.Text = "&Save";
            this.m_mniFileSave.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            this.m_mniFileSaveAs.Text = "Save &As...";
            this.m_mniFileSaveAs.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            this.m_mniFileClose.Text = "&Close";
            this.m_mniFileClose.Click += new System.EventHandler(this.m_mniFileClose_Click);
            this.m_mniScriptCongifurationEditor.Text = "Se&ttings...";
            this.m_mniScriptCongifurationEditor.Click += new System.EventHandler(this.m_mniScriptCongifurationEditor_Click);
            this.m_mniOptions.Text = "O&ptions...";
            this.m_mniOptions.Click += new System.EventHandler(this.m_mniOptions_Click);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            this.m_mniEdit.DropDownItems.AddRange(new ToolStripItem[] { this.m_mniEditUndo, this.m_mniEditRedo, this.toolStripSeparator11, this.m_mniEditCut, this.m_mniEditCopy, this.m_mniEditPaste, mniEditDelete, this.toolStripSeparator12, this.m_mniEditSelectAll, this.toolStripSeparator13, this.tsmiFind, this.tsmiPrint, this.toolStripSeparator14, this.zoomToolStripMenuItem });
            this.m_mniEdit.Text = "&Edit";
            this.m_mniEditUndo.ShortcutKeyDisplayString = "Ctrl+Z";
            this.m_mniEditUndo.Text = "&Undo";
            this.m_mniEditUndo.Click += new System.EventHandler(this.m_mniEditUndo_Click);
            this.m_mniEditRedo.ShortcutKeyDisplayString = "Ctrl+R";
            this.m_mniEditRedo.Text = "&Redo";
            this.m_mniEditRedo.Click += new System.EventHandler(this.m_mniEditRedo_Click);
            this.m_mniEditCut.ShortcutKeyDisplayString = "Ctrl+X";
            this.m_mniEditCut.Text = "Cu&t";
            this.m_mniEditCut.Click += new System.EventHandler(this.m_mniEditCut_Click);
            this.m_mniEditCopy.ShortcutKeyDisplayString = "Ctrl+C";
            this.m_mniEditCopy.Text = "&Copy";
            this.m_mniEditCopy.Click += new System.EventHandler(this.m_mniEditCopy_Click);
            this.m_mniEditPaste.ShortcutKeyDisplayString = "Ctrl+V";
            this.m_mniEditPaste.Text = "&Paste";
            this.m_mniEditPaste.Click += new System.EventHandler(this.m_mniEditPaste_Click);
            mniEditDelete.ShortcutKeyDisplayString = "Del";
            mniEditDelete.Text = "&Delete";
            mniEditDelete.Click += new System.EventHandler(this.m_mniEditDelete_Click);
            this.m_mniEditSelectAll.ShortcutKeyDisplayString = "Ctrl+A";
            this.m_mniEditSelectAll.Text = "Select &All";
            this.m_mniEditSelectAll.Click += new System.EventHandler(this.m_mniEditSelectAll_Click);
            this.tsmiFind.ShortcutKeys = ((Keys)((Keys.Control | Keys.F)));
            this.tsmiFind.Text = "&Find...";
            this.tsmiFind.Click += new System.EventHandler(this.findToolStripMenuItem1_Click);
            this.tsmiPrint.ShortcutKeys = ((Keys)((Keys.Control | Keys.P)));
            this.tsmiPrint.Text = "P&rint...";
            this.tsmiPrint.Click += new System.EventHandler(this.tsmiPrint_Click);
            this.zoomToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuItem5, this.toolStripMenuItem6, this.toolStripMenuItem7, mniZoom100, mniZoom50 });
            this.zoomToolStripMenuItem.Text = "&Zoom";
            this.toolStripMenuItem5.Tag = "300";
            this.toolStripMenuItem5.Text = "300%";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.Zoom_click);
            this.toolStripMenuItem6.Tag = "200";
            this.toolStripMenuItem6.Text = "200%";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.Zoom_click);
            this.toolStripMenuItem7.Tag = "150";
            this.toolStripMenuItem7.Text = "150%";
            this.toolStripMenuItem7.Click += new System.EventHandler(this.Zoom_click);
            mniZoom100.Tag = "100";
            mniZoom100.Text = "100%";
            mniZoom100.Click += new System.EventHandler(this.Zoom_click);
            mniZoom50.Tag = "50";
            mniZoom50.Text = "50%";
            mniZoom50.Click += new System.EventHandler(this.Zoom_click);
            this.m_mniBuild.DropDownItems.AddRange(new ToolStripItem[] { this.m_mniBuildScript });
            this.m_mniBuild.Text = "&Build";
            this.m_mniBuildScript.ShortcutKeys = Keys.F6;
            this.m_mniBuildScript.Text = "&Build Script";
            this.m_mniBuildScript.Click += new System.EventHandler(this.m_mniBuildScript_Click);
            this.m_mniDebug.DropDownItems.AddRange(new ToolStripItem[] { this.m_mniDebugStart, this.m_mniDebugRun, this.m_mniDebugStop, this.m_mniDebugReset, this.toolStripSeparator17, this.m_mniDebugToggleBreakpoint, this.toolStripSeparator8, this.m_mniStartSingleTracing, this.m_mniStartContinousTracing, this.m_mnistopTracing });
            this.m_mniDebug.Text = "&Debug";
            this.m_mniDebugStart.ShortcutKeys = Keys.F5;
            this.m_mniDebugStart.Text = "&Start Debugging";
            this.m_mniDebugStart.Click += new System.EventHandler(this.m_mniDebugStart_Click);
            this.m_mniDebugRun.ShortcutKeys = ((Keys)((Keys.Control | Keys.F5)));
            this.m_mniDebugRun.Text = "Start &Without Downloading";
            this.m_mniDebugRun.Click += new System.EventHandler(this.m_mniDebugRun_Click);
            this.m_mniDebugStop.ShortcutKeys = ((Keys)((Keys.Shift | Keys.F5)));
            this.m_mniDebugStop.Text = "S&top Debugging";
            this.m_mniDebugStop.Click += new System.EventHandler(this.m_mniDebugStop_Click);
            this.m_mniDebugReset.Text = "&Reset Device";
            this.m_mniDebugReset.Click += new System.EventHandler(this.m_mniDebugReset_Click);
            this.m_mniDebugToggleBreakpoint.ShortcutKeys = Keys.F9;
            this.m_mniDebugToggleBreakpoint.Text = "Toggle Trace&point";
            this.m_mniDebugToggleBreakpoint.Click += new System.EventHandler(this.m_mniDebugToggleBreakpoint_Click);
            this.m_mniStartSingleTracing.Text = "Start Si&ngle Tracing";
            this.m_mniStartSingleTracing.Click += new System.EventHandler(this.m_mniStartSingleTracing_Click);
            this.m_mniStartContinousTracing.Text = "Start &Continuous Tracing";
            this.m_mniStartContinousTracing.Click += new System.EventHandler(this.m_mniStartContinousTracing_Click);
            this.m_mnistopTracing.Text = "Stop Tr&acing";
            this.m_mnistopTracing.Click += new System.EventHandler(this.m_mnistopTracing_Click);
            this.m_mniHelp.DropDownItems.AddRange(new ToolStripItem[] { this.m_mniDocumentation, this.m_mniHelpAbout });
            this.m_mniHelp.Text = "&Help";
            this.m_mniDocumentation.ShortcutKeys = Keys.F1;
            this.m_mniDocumentation.Text = "&Documentation";
            this.m_mniDocumentation.Click += new System.EventHandler(this.m_mniDocumentation_Click);
            this.m_mniHelpAbout.Text = "&About...";
            this.m_mniHelpAbout.Click += new System.EventHandler(this.m_mniHelpAbout_Click);
            // 
            // tsMain
            // 
            this.tsMain.Items.AddRange(new ToolStripItem[] { this.newToolStripButton, this.openToolStripButton, this.saveToolStripButton, this.tsbPrint, this.toolStripSeparator3, this.cutToolStripButton, this.copyToolStripButton, this.pasteToolStripButton, this.toolStripSeparator4, this.undoStripButton, this.redoStripButton, this.tsbFind, this.toolStripSeparator5, this.btInvisibleChars, this.btHighlightCurrentLine, this.toolStripSeparator6, this.backStripButton, this.forwardStripButton, this.gotoButton, this.tracepointPlusButton, this.tracepointMinusButton, this.toolStripSeparator, this.toolStripButtonCompile, this.toolStripSeparator1, this.m_mniDebugStartT, this.m_mniDebugRunT, this.m_mniDebugStopT, this.m_mniDebugResetT, this.toolStripSeparator2, this.tsb_StartSingleTracing, this.tsb_StartContinousTracing, this.tsb_stopTracing, tsSepSettings, this.toolStripButtonConfigEditor, this.toolStripButtonWzd });
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.tsMain.TabIndex = 1;
            this.tsMain.Name = "tsMain";
            // .NET paints a tool strip's rounded corners through the form's OnPaint, which marks the debug column's rows
            // (the trace timers repaint tsMain for that); Mono does not, so the strip's repaint runs it, drawing nothing.
            this.tsMain.Paint += delegate (object s, PaintEventArgs e) { using (Graphics g = this.CreateGraphics()) { g.SetClip(Rectangle.Empty); this.OnPaint(new PaintEventArgs(g, Rectangle.Empty)); } };
            this.newToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.newToolStripButton.Text = "New";
            this.newToolStripButton.ToolTipText = "New script (Ctrl+N)";
            this.newToolStripButton.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.openToolStripButton.Text = "Open";
            this.openToolStripButton.ToolTipText = "Open script (Ctrl+O)";
            this.openToolStripButton.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.saveToolStripButton.Text = "Save";
            this.saveToolStripButton.ToolTipText = "Save script (Ctrl+S)";
            this.saveToolStripButton.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            this.tsbPrint.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbPrint.Text = "Print";
            this.tsbPrint.ToolTipText = "Print (Ctrl+P)";
            this.tsbPrint.Click += new System.EventHandler(this.printToolStripButton_Click);
            this.cutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.cutToolStripButton.Image = ((Image)(resources.GetObject("cutToolStripButton.Image")));
            this.cutToolStripButton.Text = "Cut";
            this.cutToolStripButton.ToolTipText = "Cut (Ctrl+X)";
            this.cutToolStripButton.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            this.copyToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.copyToolStripButton.Image = ((Image)(resources.GetObject("copyToolStripButton.Image")));
            this.copyToolStripButton.Text = "Copy";
            this.copyToolStripButton.ToolTipText = "Copy (Ctrl+C)";
            this.copyToolStripButton.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.pasteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.pasteToolStripButton.Image = ((Image)(resources.GetObject("pasteToolStripButton.Image")));
            this.pasteToolStripButton.Text = "Paste";
            this.pasteToolStripButton.ToolTipText = "Paste (Ctrl+V)";
            this.pasteToolStripButton.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            this.undoStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.undoStripButton.Text = "Undo";
            this.undoStripButton.ToolTipText = "Undo (Ctrl+Z)";
            this.undoStripButton.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            this.redoStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.redoStripButton.Text = "Redo";
            this.redoStripButton.ToolTipText = "Redo (Ctrl+R)";
            this.redoStripButton.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            this.tsbFind.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbFind.Text = "Find";
            this.tsbFind.ToolTipText = "Find (Ctrl+F)";
            this.tsbFind.Click += new System.EventHandler(this.tsbFind_Click);
            this.btInvisibleChars.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btInvisibleChars.CheckOnClick = true;
            this.btInvisibleChars.Text = "\u00b6";
            this.btInvisibleChars.ToolTipText = "Show invisible characters";
            this.btInvisibleChars.Click += new System.EventHandler(this.btInvisibleChars_Click);
            this.btHighlightCurrentLine.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btHighlightCurrentLine.CheckOnClick = true;
            this.btHighlightCurrentLine.Text = "Line";
            this.btHighlightCurrentLine.ToolTipText = "Highlight current line";
            this.btHighlightCurrentLine.Click += new System.EventHandler(this.btHighlightCurrentLine_Click);
            this.backStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.backStripButton.Text = "<";
            this.backStripButton.ToolTipText = "Navigate backward (Ctrl+-)";
            this.backStripButton.Click += new System.EventHandler(this.backStripButton_Click);
            this.forwardStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.forwardStripButton.Text = ">";
            this.forwardStripButton.ToolTipText = "Navigate forward (Ctrl+Shift+-)";
            this.forwardStripButton.Click += new System.EventHandler(this.forwardStripButton_Click);
            this.gotoButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.gotoButton.Text = "Goto";
            this.gotoButton.ToolTipText = "Go to tracepoint";
            this.gotoButton.DropDownOpening += new System.EventHandler(this.gotoButton_DropDownOpening);
            this.tracepointPlusButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tracepointPlusButton.Text = "TP+";
            this.tracepointPlusButton.ToolTipText = "Add tracepoint";
            this.tracepointPlusButton.Click += new System.EventHandler(this.tracepointPlusButton_Click);
            this.tracepointMinusButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tracepointMinusButton.Text = "TP-";
            this.tracepointMinusButton.ToolTipText = "Remove tracepoint";
            this.tracepointMinusButton.Click += new System.EventHandler(this.tracepointMinusButton_Click);
            this.toolStripButtonCompile.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonCompile.Text = "Build";
            this.toolStripButtonCompile.ToolTipText = "Build script (F6)";
            this.toolStripButtonCompile.Click += new System.EventHandler(this.toolStripButtonCompile_Click);
            this.m_mniDebugStartT.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_mniDebugStartT.Text = "Start";
            this.m_mniDebugStartT.ToolTipText = "Start debugging (F5)";
            this.m_mniDebugStartT.Click += new System.EventHandler(this.toolStripButtonRun_Click);
            this.m_mniDebugRunT.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_mniDebugRunT.Text = "Run";
            this.m_mniDebugRunT.ToolTipText = "Start without downloading (Ctrl+F5)";
            this.m_mniDebugRunT.Click += new System.EventHandler(this.m_mniDebugRunT_Click);
            this.m_mniDebugStopT.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_mniDebugStopT.Text = "Stop";
            this.m_mniDebugStopT.ToolTipText = "Stop debugging (Shift+F5)";
            this.m_mniDebugStopT.Click += new System.EventHandler(this.m_mniDebugStopT_Click);
            this.m_mniDebugResetT.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_mniDebugResetT.Text = "Reset";
            this.m_mniDebugResetT.ToolTipText = "Reset device";
            this.m_mniDebugResetT.Click += new System.EventHandler(this.m_mniDebugResetT_Click);
            this.tsb_StartSingleTracing.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsb_StartSingleTracing.Text = "Trace";
            this.tsb_StartSingleTracing.ToolTipText = "Start single tracing";
            this.tsb_StartSingleTracing.Click += new System.EventHandler(this.m_mniStartSingleTracing_Click);
            this.tsb_StartContinousTracing.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsb_StartContinousTracing.Text = "Trace+";
            this.tsb_StartContinousTracing.ToolTipText = "Start continuous tracing";
            this.tsb_StartContinousTracing.Click += new System.EventHandler(this.m_mniStartContinousTracing_Click);
            this.tsb_stopTracing.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsb_stopTracing.Text = "Trace stop";
            this.tsb_stopTracing.ToolTipText = "Stop tracing";
            this.tsb_stopTracing.Click += new System.EventHandler(this.m_mnistopTracing_Click);
            this.toolStripButtonConfigEditor.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonConfigEditor.Text = "Settings";
            this.toolStripButtonConfigEditor.ToolTipText = "Settings of the device link";
            this.toolStripButtonConfigEditor.Click += new System.EventHandler(this.toolStripButtonConfigEditor_Click);
            this.toolStripButtonWzd.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButtonWzd.Text = "Wizard";
            this.toolStripButtonWzd.ToolTipText = "Back to the wizard";
            this.toolStripButtonWzd.Click += new System.EventHandler(this.toolStripButtonWzd_Click);
            // 
            // cmMain
            // 
            this.cmMain.Items.AddRange(new ToolStripItem[] { this.cutToolStripMenuItem, this.copyToolStripMenuItem, this.pasteToolStripMenuItem, this.selectAllToolStripMenuItem, this.toolStripMenuItem2, this.undoToolStripMenuItem, this.redoToolStripMenuItem, this.toolStripMenuItem3, this.findToolStripMenuItem, this.replaceToolStripMenuItem, this.toolStripMenuItem4, this.autoIndentSelectedTextToolStripMenuItem, this.commentSelectedToolStripMenuItem, this.uncommentSelectedToolStripMenuItem, this.cloneLinesToolStripMenuItem, this.cloneLinesAndCommentToolStripMenuItem });
            this.cmMain.Name = "cmMain";
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            this.selectAllToolStripMenuItem.Text = "Select &All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            this.undoToolStripMenuItem.Text = "&Undo";
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            this.redoToolStripMenuItem.Text = "&Redo";
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            this.findToolStripMenuItem.Text = "&Find...";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            this.replaceToolStripMenuItem.Text = "R&eplace...";
            this.replaceToolStripMenuItem.Click += new System.EventHandler(this.replaceToolStripMenuItem_Click);
            this.autoIndentSelectedTextToolStripMenuItem.Text = "Auto-&indent selected text";
            this.autoIndentSelectedTextToolStripMenuItem.Click += new System.EventHandler(this.autoIndentSelectedTextToolStripMenuItem_Click);
            this.commentSelectedToolStripMenuItem.Text = "C&omment selected";
            this.commentSelectedToolStripMenuItem.Click += new System.EventHandler(this.commentSelectedToolStripMenuItem_Click);
            this.uncommentSelectedToolStripMenuItem.Text = "U&ncomment selected";
            this.uncommentSelectedToolStripMenuItem.Click += new System.EventHandler(this.uncommentSelectedToolStripMenuItem_Click);
            this.cloneLinesToolStripMenuItem.Text = "C&lone line(s)";
            this.cloneLinesToolStripMenuItem.Click += new System.EventHandler(this.cloneLinesToolStripMenuItem_Click);
            this.cloneLinesAndCommentToolStripMenuItem.Text = "Clone line(s) and co&mment";
            this.cloneLinesAndCommentToolStripMenuItem.Click += new System.EventHandler(this.cloneLinesAndCommentToolStripMenuItem_Click);
            // 
            // ssMain
            // 
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1, this.ll1, this.toolStripStatusLabel9, this.toolStripStatusLabel2, this.lbWordUnderMouse, this.toolStripStatusLabel7, this.toolStripStatusLabel3, this.toolStripStatusLabel4, this.toolStripStatusLabel5, this.toolStripStatusLabel8, this.toolStripStatusLabel11, this.toolStripStatusLabel6 });
            this.ssMain.Name = "ssMain";
            this.ssMain.TabIndex = 3;
            this.toolStripStatusLabel1.Text = "COM";
            this.ll1.AutoSize = false;
            this.ll1.Size = new Size(16, 16);
            this.ll1.ToolTipText = "Connection state of the device";
            this.toolStripStatusLabel2.Text = "|";
            this.toolStripStatusLabel7.Text = "|";
            this.toolStripStatusLabel3.Text = "Ln";
            this.toolStripStatusLabel4.Text = "1";
            this.toolStripStatusLabel5.Text = "Col";
            this.toolStripStatusLabel8.Text = "1";
            this.toolStripStatusLabel11.Text = "|";
            this.toolStripStatusLabel6.Spring = true;
            this.toolStripStatusLabel6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new ToolStripItem[] { this.toolStripButton5, this.toolStripSeparator7, this.toolStripButton8 });
            this.toolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip2.TabIndex = 1;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStripButton5.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton5.Image = global::ProtocolBuilderIDE.Properties.Resources.toolStripButton5_Image;
            this.toolStripButton5.Text = "Build log";
            this.toolStripButton5.ToolTipText = "Build log";
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            this.toolStripButton8.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton8.Image = global::ProtocolBuilderIDE.Properties.Resources.clear;
            this.toolStripButton8.Text = "Clear";
            this.toolStripButton8.ToolTipText = "Clear the build log";
            this.toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // splitContainer1: the script tabs with the debug column above, the build log and the trace log below
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tsFiles);
            this.splitContainer1.Panel1.Controls.Add(this.Splitter1);
            this.splitContainer1.Panel1.Controls.Add(this.fctb1);
            this.splitContainer1.Panel2.Controls.Add(this.fctb2);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip2);
            this.splitContainer1.Panel2.Controls.Add(this.exPanel);
            this.splitContainer1.Size = new Size(1100, 660);
            this.splitContainer1.SplitterDistance = 460;
            this.splitContainer1.TabIndex = 2;
            // 
            // tsFiles
            // 
            this.tsFiles.Dock = DockStyle.Fill;
            this.tsFiles.Name = "tsFiles";
            this.tsFiles.TabIndex = 0;
            this.tsFiles.TabStripItemClosing += this.tsFiles_TabStripItemClosing;
            this.tsFiles.TabStripItemSelectionChanged += this.tsFiles_TabStripItemSelectionChanged;
            // 
            // Splitter1: collapses the debug column
            // 
            this.Splitter1.ControlToHide = this.fctb1;
            this.Splitter1.Dock = DockStyle.Right;
            this.Splitter1.MinExtra = 200;
            this.Splitter1.Name = "Splitter1";
            this.Splitter1.Size = new Size(8, 440);
            // 
            // fctb1: the debug column, row by row beside the script
            // 
            this.fctb1.Dock = DockStyle.Right;
            this.fctb1.Name = "fctb1";
            this.fctb1.Size = new Size(300, 440);
            // The script's font and cell size (CreateTab), so that each row stands beside its script line.
            this.fctb1.Font = new Font("Consolas", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.fctb1.CharHeight = 15;
            this.fctb1.CharWidth = 7;
            // Its rows start below the tab headers beside it, level with the script's rows.
            this.fctb1.Paddings = new Padding(0, 24, 0, 0);
            this.fctb1.TabIndex = 2;
            // 
            // fctb2: the build log
            // 
            this.fctb2.Dock = DockStyle.Fill;
            this.fctb2.Name = "fctb2";
            this.fctb2.TabIndex = 0;
            this.fctb2.MouseDoubleClick += new MouseEventHandler(this.FastColoredTextBox_MouseDoubleClick);
            // 
            // exPanel: the trace log
            // 
            this.exPanel.Controls.Add(this.fctbAll);
            this.exPanel.Controls.Add(this.fctbTA);
            this.exPanel.Controls.Add(this.panel1);
            this.exPanel.Dock = DockStyle.Right;
            this.exPanel.Name = "exPanel";
            this.exPanel.Size = new Size(480, 196);
            this.exPanel.TabIndex = 2;
            this.exPanel.TextAnimationMode = ExtendedPanelNS.TextAnimationMode.Typing;
            this.exPanel.Text = "Trace log";
            // 
            // panel1: the trace log buttons and the colour legend of the debug column
            // 
            this.panel1.Controls.AddRange(new Control[] { this.btGotToTopTA, this.btGotToEndTA, this.btStartLog, this.btStopLog, this.bnClearAll, this.labelGreen, this.labelTextG, this.labelRed, this.labelTrace });
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(480, 28);
            this.btGotToTopTA.Location = new Point(3, 3);
            this.btGotToTopTA.Name = "btGotToTopTA";
            this.btGotToTopTA.Size = new Size(55, 22);
            this.btGotToTopTA.Text = "Top";
            this.btGotToTopTA.Click += new System.EventHandler(this.btGotToTopTA_Click);
            this.btGotToEndTA.Location = new Point(61, 3);
            this.btGotToEndTA.Name = "btGotToEndTA";
            this.btGotToEndTA.Size = new Size(55, 22);
            this.btGotToEndTA.Text = "End";
            this.btGotToEndTA.Click += new System.EventHandler(this.btGotToEndTA_Click);
            this.btStartLog.Location = new Point(119, 3);
            this.btStartLog.Name = "btStartLog";
            this.btStartLog.Size = new Size(55, 22);
            this.btStartLog.Text = "Start";
            this.btStartLog.Click += new System.EventHandler(this.btStartLog_Click);
            this.btStopLog.Location = new Point(177, 3);
            this.btStopLog.Name = "btStopLog";
            this.btStopLog.Size = new Size(55, 22);
            this.btStopLog.Text = "Stop";
            this.btStopLog.Click += new System.EventHandler(this.btStopLog_Click);
            this.bnClearAll.Location = new Point(235, 3);
            this.bnClearAll.Name = "bnClearAll";
            this.bnClearAll.Size = new Size(55, 22);
            this.bnClearAll.Text = "Clear";
            this.bnClearAll.Click += new System.EventHandler(this.bnClearAll_Click);
            this.labelGreen.Location = new Point(300, 7);
            this.labelGreen.Name = "labelGreen";
            this.labelGreen.Size = new Size(14, 14);
            this.labelGreen.BackColor = Color.FromArgb(120, Color.Lime);
            this.labelTextG.Location = new Point(318, 7);
            this.labelTextG.Name = "labelTextG";
            this.labelTextG.Size = new Size(60, 14);
            this.labelTextG.Text = "trace ok";
            this.labelRed.Location = new Point(382, 7);
            this.labelRed.Name = "labelRed";
            this.labelRed.Size = new Size(14, 14);
            this.labelRed.BackColor = Color.FromArgb(120, Color.Red);
            this.labelTrace.Location = new Point(400, 7);
            this.labelTrace.Name = "labelTrace";
            this.labelTrace.Size = new Size(90, 14);
            this.labelTrace.Text = "error / not run";
            // 
            // fctbAll: every trace entry while logging; fctbTA is kept hidden
            // 
            this.fctbAll.Dock = DockStyle.Fill;
            this.fctbAll.Name = "fctbAll";
            this.fctbTA.Dock = DockStyle.Bottom;
            this.fctbTA.Name = "fctbTA";
            this.fctbTA.Visible = false;
            // 
            // tmUpdateInterface: enables the commands and polls the trace
            // 
            this.tmUpdateInterface.Interval = 200;
            this.tmUpdateInterface.Tick += new System.EventHandler(this.tmUpdateInterface_Tick);
            // 
            // ilAutocomplete: 0 section command, 1 snippet, 2 method or variable
            // 
            this.ilAutocomplete.ColorDepth = ColorDepth.Depth32Bit;
            this.ilAutocomplete.Images.AddRange(new Image[] { global::ProtocolBuilderIDE.Properties.Resources.Command, global::ProtocolBuilderIDE.Properties.Resources.script, global::ProtocolBuilderIDE.Properties.Resources.property });
            // 
            // imageList2: tree images (unchecked, checked, indeterminate)
            // 
            this.imageList2.ColorDepth = ColorDepth.Depth32Bit;
            foreach (ButtonState state in new ButtonState[] { ButtonState.Normal, ButtonState.Checked, ButtonState.Checked | ButtonState.Inactive })
            {
                Bitmap box = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(box))
                    ControlPaint.DrawCheckBox(g, 1, 1, 14, 14, state | ButtonState.Flat);
                this.imageList2.Images.Add(box);
            }
            // 
            // ofdMain, sfdMain
            // 
            this.ofdMain.DefaultExt = "pbs";
            this.ofdMain.Filter = "PBScript files (*.pbs)|*.pbs|All files (*.*)|*.*";
            this.sfdMain.DefaultExt = "pbs";
            this.sfdMain.Filter = "PBScript files (*.pbs)|*.pbs|All files (*.*)|*.*";
            // 
            // PBScriptEditor
            // 
            this.ClientSize = new Size(1100, 760);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.msMain);
            this.Controls.Add(this.ssMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMain;
            this.Name = "PBScriptEditor";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PBScript Editor";
            this.FormClosing += new FormClosingEventHandler(this.PBScriptEditor_FormClosing);
            this.Load += new System.EventHandler(this.PBScriptEditor_Load);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.cmMain.ResumeLayout(false);
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.exPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
