/*
 * Holds the state of a protocol-script editor form: colored text boxes, autocomplete lists, one
 * command dictionary per script section, trace and debug flags, option strings, and toolbar and
 * menu fields built at runtime. The constructor initializes the designer controls and loads
 * keywords. It also creates a hidden config editor, a managed script compiler and a script
 * debugger, logging whether each one succeeded, and prepares the interface and trace-error timers.
 * On load, a wizard dialog picks a mode. In edit mode a MyXaml parser builds a separate runtime
 * form from an embedded resource, wires the auto-initialized fields to it, adds toolbars, menus
 * and tabs, and shows that form modally. When the runtime form is activated, the click that
 * activated it can be replayed onto the toolbar item under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using MyXaml.Core;
using System.Collections;
using System.Diagnostics;
using MK.Windows.Forms;
using MK.Controls;
using DataChartNS;
using CALNELIA.Options;
using ConfigEditor;
using TraceInterface;
using GenericCommandLink;
using FastColoredTextBoxNS;
using FarsiLibrary.Win;


namespace ProtocolBuilderIDE
{
    public partial class PBScriptEditor : System.Windows.Forms.Form
    {
        private FastColoredTextBoxNS.FastColoredTextBox m_tb;
        /// <summary>
        /// Fields with this attribute are targets of p.InitializeFields(this) in the load handler.
        /// That call wires them to controls of the runtime form the parser has just built, and
        /// sdTree is configured right after it.
        /// </summary>
        [MyXaml.Core.MyXamlAutoInitialize]
        private MK.Windows.Forms.XTree sdTree;
        /// <summary>
        /// Created in the load handler rather than by the parser, then also stored in the static
        /// pgProps.
        /// </summary>
        private System.Windows.Forms.PropertyGrid pgProperties;
        [MyXaml.Core.MyXamlAutoInitialize]
        private DataChartNS.DataChart dataChartQ;
        [MyXaml.Core.MyXamlAutoInitialize]
        private DataChartNS.DataChart dataChartR;
        private System.Windows.Forms.Panel panelCmd;
        [MyXaml.Core.MyXamlAutoInitialize]
        private System.Windows.Forms.Panel panelQ;
        [MyXaml.Core.MyXamlAutoInitialize]
        private System.Windows.Forms.Panel panelR;
        [MyXaml.Core.MyXamlAutoInitialize]
        private MKTabControl.MKTabControl mkTabControl;
        private FastColoredTextBoxNS.FastColoredTextBox ctbScript;
        private FastColoredTextBoxNS.FastColoredTextBox ctbTrace;
        private FastColoredTextBoxNS.FastColoredTextBox ctbOutput;
        /// <summary>
        /// The runtime form instantiated by the MyXaml parser in edit mode. Toolbars, menus, the
        /// tab control and event handlers are attached to this form, not to the editor instance
        /// itself.
        /// </summary>
        protected System.Windows.Forms.Form form;
        /// <summary>
        /// These three are static, so every editor instance shares them. The static properties
        /// below return whatever was assigned last.
        /// </summary>
        protected static System.Windows.Forms.PropertyGrid pgProps;
        protected static MKTabControl.MKTabControl mkTabControl1;
        protected static System.Windows.Forms.StatusStrip statusStrip;
        /// <summary>
        /// Copied from the runtime form's Text when it is built in the load handler.
        /// </summary>
        protected string caption;
        protected string schemaFilename;
        protected NetworkDef networkDef;
        protected TriStateTreeNode rootNode;
        protected XmlDocument xmlDocument;
        GifImageStyle styleOutput;
        GifImageStyle styleOutputX;
        /// <summary>
        /// Assigned in the constructor. If construction throws, the field stays null and only an
        /// error line is logged.
        /// </summary>
        ManagedScriptCompiler.CManagedCompiler ManagedScripCompiler_o;
        ScriptDbg.ScriptDebugger m_oScriptDebugger;
        ConfigEditor.frmConfigEditor m_oConfigEditor;
        CALNELIA.Options.formApplicationSettings m_oOptions;
        GenericCommandLink.FormWizard m_oWizard;
        /// <summary>
        /// Result of the wizard's GetScriptManagerMode. The load handler compares it with
        /// FormWizard.eMode.exit, edit and editor.
        /// </summary>
        int m_wizMode;
        private int _tracepointType = 0;
        public virtual int TracepointType
        {
            get { return _tracepointType; }
            set { _tracepointType = value; }
        }
        private int m_TProw;
        private int m_TPcol;
        private bool berr;
        protected bool bStartGui;
        protected bool m_bLoggingAll;
        protected bool m_bDebugStop;
        protected int m_iTraceType;
        protected bool m_bDebuging = false;
        /// <summary>
        /// The constructor starts m_comStatus at None.
        /// </summary>
        private enum ComStatus{Offline,Online,None,Run,Stop,Download,Connect,Disconnect};
        private ComStatus m_comStatus;
        /// <summary>
        /// The script sections in the order they appear in the snippet below. The constructor
        /// starts m_section at None.
        /// </summary>
        private enum Section{ Config, Init, Run, Error, Fatal, None};
        private Section m_section;
        private string _configFilename = "";
        public virtual string ConfigFilename
        {
            get { return _configFilename; }
            set { _configFilename = value; }
        }
        protected bool m_bSetBinFile = false;
        #region colored textbox
        AutocompleteMenu popupMenu;
        List<AutocompleteItem> items = new List<AutocompleteItem>();
        /// <summary>
        /// Start as empty arrays rather than null, so iterating them before anything is loaded
        /// yields nothing instead of throwing.
        /// </summary>
        string[] keywords = new string[0];
        string[] methods = new string[0];
        /// <summary>
        /// In FastColoredTextBox autocomplete snippets, '^' marks where the caret lands after
        /// insertion, here the line right after SECTION_CONFIG. The five section markers match the
        /// Section values other than None.
        /// </summary>
        string[] snippets = new string[] { "SECTION_CONFIG;\n^\n\n SECTION_INIT;\n\n\n SECTION_RUN;\n\n\n SECTION_ERROR;\n\n\n SECTION_FATAL;\n\n\n" };
        FastColoredTextBoxNS.Style invisibleCharsStyle = new InvisibleCharsRenderer(Pens.Gray);
        /// <summary>
        /// One command dictionary per script section, mirroring Config, Init, Run, Error and Fatal
        /// of the Section enum.
        /// </summary>
        Dictionary<string, string> commands_Config = new Dictionary<string,string>();
        Dictionary<string, string> commands_Init = new Dictionary<string,string>();
        Dictionary<string, string> commands_Run = new Dictionary<string,string>();
        Dictionary<string, string> commands_Error = new Dictionary<string,string>();
        Dictionary<string, string> commands_Fatal = new Dictionary<string,string>();
        /// <summary>
        /// The first argument is alpha: 100 of 255 gives a translucent current-line highlight, and
        /// the debug line below uses only 50 of 255, so it is fainter still.
        /// </summary>
        Color currentLineColor = Color.FromArgb(100, 210, 210, 255);
        Color debugLineColor = Color.FromArgb(50, 0, 0, 255);
        Color DefaultCurrentLineColor = Color.White;
        Color changedLineColor = Color.FromArgb(255, 230, 230, 255);
        /// <summary>
        /// Log styles: the constructor passes inf for success lines and err for failure lines to
        /// LogFCTB2. buildErrorStyle differs from err only by its underline.
        /// </summary>
        private FastColoredTextBoxNS.TextStyle inf = new FastColoredTextBoxNS.TextStyle(
           Brushes.Black, null, FontStyle.Regular);
        private FastColoredTextBoxNS.TextStyle war = new FastColoredTextBoxNS.TextStyle(
           Brushes.BurlyWood, null, FontStyle.Regular);
        private FastColoredTextBoxNS.TextStyle err = new FastColoredTextBoxNS.TextStyle(
           Brushes.Red, null, FontStyle.Regular);
        private FastColoredTextBoxNS.TextStyle buildErrorStyle = new FastColoredTextBoxNS.TextStyle(
           Brushes.Red, null, FontStyle.Underline);
        /// <summary>
        /// Set in the constructor to the executing assembly's directory, a trailing backslash and a
        /// fixed executable file name.
        /// </summary>
        private string m_sExe = string.Empty;
        /// <summary>
        /// The regex special characters; each match is escaped so an image key is matched literally.
        /// </summary>
        static string RegexSpecSymbolsPattern = @"[\^\$\[\]\(\)\.\\\*\+\|\?\{\}]";
        #endregion
        protected ArrayList listRecent = new ArrayList();
        protected string m_BuildFileName = String.Empty;
        private bool m_bShown = false;
        private bool m_bOpenInEditor = false;
        public static System.Windows.Forms.TextBox txtOutput;
        private List<string> userVariables = new List<string>();
        #region Options
        /// <summary>
        /// Option values are kept as strings, not typed values.
        /// </summary>
        private string m_AutosaveByChanges = String.Empty;
        private string m_SaveAsProjectname = String.Empty;
        private string m_AskOnDelete = String.Empty;
        private string m_ShowTraceTabInfo = String.Empty;
        private string m_ShowMonitorTabInfo = String.Empty;
        private string m_ShowScriptTabInfoAfterGen = String.Empty;
        private string m_MaxLinesLoggingTab = String.Empty;
        protected Dictionary<string, int> m_DisplayCmdsSeparate = new Dictionary<string, int>();
        protected string m_sCmdEndRow = String.Empty;
        protected string m_sCmdStart = String.Empty;
        protected string m_sCmdEnd = String.Empty;
        private bool m_bTraceErrorSeparate = false;
        private bool m_bTraceErrorSimple = false;
        protected int m_nextWaitingRow = 0;
        protected int m_nextReceivedRow = 0;
        private int m_iFirstErrorLineNew;
        private int m_iFirstErrorLineOld;
        private bool m_recvError = false;
        protected string m_sLastReceivedRow = string.Empty;
        protected Dictionary<int, int> m_DisplayCmdsSimple = new Dictionary<int, int>();
        private bool m_bSmilies = false;
        private bool m_bSmiliesX = false;
        /// <summary>
        /// Starts at 3.
        /// </summary>
        private int m_iRefreshTimes = 3;
        /// <summary>
        /// Held as a string; it starts as "Simple".
        /// </summary>
        private string ErrorHandling = "Simple";
        /// <summary>
        /// The constructor gives both timers a 2000 ms interval and a Tick handler but does not
        /// enable them. A WinForms Timer stays stopped until it is enabled.
        /// </summary>
        private System.Windows.Forms.Timer m_timerTraceErrorSimple =
            new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer m_timerTraceErrorSeparate =
            new System.Windows.Forms.Timer();
        private string ctbOutputTemp = string.Empty;
        /// <summary>
        /// A count kept as a string, defaulting to "1000".
        /// </summary>
        public string m_MaxLinesLoggingTabCount = "1000";
        #endregion
        #region Instanzen
        FarsiLibrary.Win.FATabStripItem m_tabDebugged;
        private List<ExplorerItem> explorerList = new List<ExplorerItem>();
        /// <summary>
        /// Starts at the moment the editor is constructed.
        /// </summary>
        private DateTime lastNavigatedDateTime = DateTime.Now;
        #endregion
        #region ToolStripMemberVars
        /// <summary>
        /// Docked to the right inside tscTop with flow layout in the load handler.
        /// </summary>
        private MyToolStrip ts;
        private System.Windows.Forms.ToolStripButton newToolStripButtonX;
        private System.Windows.Forms.ToolStripButton openToolStripButtonX;
        private System.Windows.Forms.ToolStripButton saveToolStripButtonX;
        private System.Windows.Forms.ToolStripButton generateToolStripButtonX;
        private System.Windows.Forms.ToolStripButton toolStripButtonGotoEditorX;
        private System.Windows.Forms.ToolStripButton toolStripButtonRunX;
        private System.Windows.Forms.ToolStripButton toolStripButtonDebugRunX;
        private System.Windows.Forms.ToolStripButton m_mniDebugStopTX;
        private System.Windows.Forms.ToolStripButton toolStripButtonDebugResetX;
        private System.Windows.Forms.ToolStripButton tsb_StartSingleTracingX;
        private System.Windows.Forms.ToolStripButton tsb_StartContinousTracingX;
        private System.Windows.Forms.ToolStripButton tsb_stopTracingX;
        private System.Windows.Forms.ToolStripButton toolStripButtonConfigEditorX;
        private System.Windows.Forms.ToolStrip miniToolStrip;
      
        private System.Windows.Forms.ToolStripMenuItem traceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mniStartSingleTracing;
        private System.Windows.Forms.ToolStripMenuItem m_mniStartContinousTracing;
        private System.Windows.Forms.ToolStripMenuItem m_mnistopTracing;
        private System.Windows.Forms.MenuStrip ms;
        private System.Windows.Forms.ContextMenuStrip File_MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem File_StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItemX;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItemX;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItemX;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItemX;
        private System.Windows.Forms.ToolStripMenuItem m_mniScriptCongifurationEditorX;
        private System.Windows.Forms.ToolStripMenuItem m_mniOptionsX;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItemX;
        private System.Windows.Forms.ContextMenuStrip Build_MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem m_mniGenerateScriptX;
        private System.Windows.Forms.ToolStripMenuItem m_mniOpenInScriptEditorX;
        private System.Windows.Forms.ContextMenuStrip Debug_MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem Debug_StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugStartX;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugRunX;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugStopX;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugResetX;
        private System.Windows.Forms.ContextMenuStrip Trace_MenuStrip;
        private System.Windows.Forms.ToolStripMenuItem Trace_StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mniStartSingleTracingX;
        private System.Windows.Forms.ToolStripMenuItem m_mniStartContinousTracingX;
        private System.Windows.Forms.ToolStripMenuItem m_mnistopTracingX;
        private GenericCommandLink.GenericCmdLinkCtrl m_commandCtrl;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1X;
        private Comm.LoadLedComm llX;
        private System.Windows.Forms.ToolStripButton collapseToolStripButtonX;
        private System.Windows.Forms.ToolStripButton expandToolStripButtonX;
        private System.Windows.Forms.ToolStripButton expandAllToolStripButtonX;
        private System.Windows.Forms.ToolStrip tsTrace;
        private System.Windows.Forms.ToolStripButton startToolStripButtonX;
        private System.Windows.Forms.ToolStripButton stopToolStripButtonX;
        private System.Windows.Forms.ToolStripButton clearToolStripButtonX;
        private System.Windows.Forms.ToolStripButton gototopToolStripButtonX;
        private System.Windows.Forms.ToolStripButton gotoendToolStripButtonX;
        private System.Windows.Forms.ToolStripContainer tscTop;
        #endregion
        /// <summary>
        /// Returns the static grid. It is null until a load in edit mode assigns it; after that it
        /// belongs to the most recently loaded editor.
        /// </summary>
        public static System.Windows.Forms.PropertyGrid Properties
        {
            get { return pgProps; }
        }
        /// <summary>
        /// Returns the shared static tab control field. Nothing shown here assigns it.
        /// </summary>
        public static MKTabControl.MKTabControl TabControl
        {
            get { return mkTabControl1; }
        }
        /// <summary>
        /// Returns the shared static status strip field. Nothing shown here assigns it.
        /// </summary>
        public static System.Windows.Forms.StatusStrip StatusStrip
        {
            get { return statusStrip; }
        }

        private MKTabControl.TabPageEx tabProperties;
        private MKTabControl.TabPageEx tabScript;
        private MKTabControl.TabPageEx tabOutput;
        private MKTabControl.TabPageEx tabTrace;
        private MKTabControl.TabPageEx tabMonitor;
        private DataGridView dgv;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private bool handleFirstClickOnActivated;

        #region Designer controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStripMenuItem m_mniFile;
        private System.Windows.Forms.ToolStripMenuItem m_mniFileNew;
        private System.Windows.Forms.ToolStripMenuItem m_mniFileOpen;
        private System.Windows.Forms.ToolStripMenuItem m_mniFileSave;
        private System.Windows.Forms.ToolStripMenuItem m_mniFileSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ImageList ilAutocomplete;
        private System.Windows.Forms.Timer tmUpdateInterface;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replaceToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem autoIndentSelectedTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commentSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uncommentSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloneLinesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloneLinesAndCommentToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip cmMain;
        private System.Windows.Forms.OpenFileDialog ofdMain;
        private System.Windows.Forms.SaveFileDialog sfdMain;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripStatusLabel lbWordUnderMouse;
        private System.Windows.Forms.StatusStrip ssMain;
        private FarsiLibrary.Win.FATabStrip tsFiles;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolStripButton8;
        private System.Windows.Forms.ToolStripMenuItem m_mniEdit;
        private System.Windows.Forms.ToolStripMenuItem m_mniFileClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditUndo;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditCut;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditCopy;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem m_mniEditSelectAll;
        private System.Windows.Forms.ToolStripMenuItem m_mniBuild;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebug;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugStart;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugRun;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugReset;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugStop;
        private System.Windows.Forms.ToolStripMenuItem m_mniHelp;
        private System.Windows.Forms.ToolStripMenuItem m_mniHelpAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem m_mniDebugToggleBreakpoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private Comm.LoadLedComm ll1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem m_mniBuildScript;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel9;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel7;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel8;
        private NJFLib.Controls.CollapsibleSplitter Splitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btGotToEnd;
        private FastColoredTextBoxNS.FastColoredTextBox fctb1;
        private FastColoredTextBoxNS.FastColoredTextBox fctb2;
        private ExtendedPanelNS.ExtendedPanel exPanel;
        private FastColoredTextBoxNS.FastColoredTextBox fctbAll;
        private System.Windows.Forms.Button btGotToEndTA;
        private FastColoredTextBoxNS.FastColoredTextBox fctbTA;
        private System.Windows.Forms.Button btGotToTopTA;
        private System.Windows.Forms.Button btStartLog;
        private System.Windows.Forms.Button btStopLog;
        private System.Windows.Forms.Button bnClearAll;
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton cutToolStripButton;
        private System.Windows.Forms.ToolStripButton copyToolStripButton;
        private System.Windows.Forms.ToolStripButton pasteToolStripButton;
        private System.Windows.Forms.ToolStripButton btInvisibleChars;
        private System.Windows.Forms.ToolStripButton btHighlightCurrentLine;
        private System.Windows.Forms.ToolStripButton undoStripButton;
        private System.Windows.Forms.ToolStripButton redoStripButton;
        private System.Windows.Forms.ToolStripButton toolStripButtonConfigEditor;
        private System.Windows.Forms.ToolStripButton backStripButton;
        private System.Windows.Forms.ToolStripButton forwardStripButton;
        private System.Windows.Forms.ToolStripDropDownButton gotoButton;
        private System.Windows.Forms.ToolStripButton toolStripButtonCompile;
        private System.Windows.Forms.ToolStripButton tracepointPlusButton;
        private System.Windows.Forms.ToolStripButton tracepointMinusButton;
        private System.Windows.Forms.ToolStripButton m_mniDebugStartT;
        private System.Windows.Forms.ToolStripButton m_mniDebugRunT;
        private System.Windows.Forms.ToolStripButton m_mniDebugStopT;
        private System.Windows.Forms.ToolStripButton m_mniDebugResetT;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsb_StartSingleTracing;
        private System.Windows.Forms.ToolStripButton tsb_StartContinousTracing;
        private System.Windows.Forms.ToolStripButton tsb_stopTracing;
        private System.Windows.Forms.ToolStripMenuItem m_mniScriptCongifurationEditor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem m_mniDocumentation;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripButton toolStripButtonWzd;
        private System.Windows.Forms.ToolStripButton tsbFind;
        private System.Windows.Forms.ToolStripMenuItem tsmiPrint;
        private System.Windows.Forms.ToolStripMenuItem tsmiFind;
        private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.ToolStripMenuItem m_mniOptions;
        private System.Windows.Forms.Label labelGreen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelRed;
        private System.Windows.Forms.Label labelTextG;
        private System.Windows.Forms.Label labelTrace;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel11;
        #endregion

        /// <summary>
        /// Sets up the editor's non-visual services. Failures of the compiler or debugger are
        /// logged and do not abort construction.
        /// </summary>
        public PBScriptEditor()
        {


            InitializeComponent();
            // Stopped right after the designer code so the interface timer cannot tick while
            // construction is still running. It is re-enabled at the end with a 200 ms interval.
            tmUpdateInterface.Stop();

            GetKeywordsFromSettings();
            m_section = Section.None;
            m_comStatus = ComStatus.None;
            // Created once and kept hidden until it is needed.
            m_oConfigEditor = new ConfigEditor.frmConfigEditor();
            m_oConfigEditor.Hide();
            string pathExecuting = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            pathExecuting += @"\";
            m_sExe = pathExecuting;
            m_sExe += "DORTAZO-Scripter.exe";
            // Each inner block catches everything and logs it. Only an exception escaping those
            // handlers, for example one thrown by LogFCTB2 inside a catch, reaches the outer
            // handler, which shows a message box and logs the stack.
            try
            {
                try
                {
                    ManagedScripCompiler_o = new ManagedScriptCompiler.CManagedCompiler();
                    if (ManagedScripCompiler_o != null)
                        LogFCTB2("Script Compiler created.", inf);
                }
                catch
                {
                    // A bare catch, so any exception type from the compiler's constructor ends up
                    // here.
                    LogFCTB2("Error: Script Compiler not created.", err);
                }
                try
                {
                    m_oScriptDebugger = new ScriptDbg.ScriptDebugger();
                    if (m_oScriptDebugger != null)
                        LogFCTB2("Script Debugger created.", inf);
                }
                catch
                {
                    LogFCTB2("Error: Script Debugger not created.", err);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Source + ":   " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                LogFCTB2("Error: " + ex.Message + "Stack: " + ex.StackTrace, err);
            }
            // Re-enables the interface timer stopped earlier. From here it ticks every 200 ms.
            tmUpdateInterface.Enabled = true;
            tmUpdateInterface.Interval = 200;
            m_timerTraceErrorSimple.Tick += new EventHandler(m_timerTraceErrorSimple_Tick);
            m_timerTraceErrorSimple.Interval = 2000;
            m_timerTraceErrorSeparate.Tick += new EventHandler(m_timerTraceErrorSeparate_Tick);
            m_timerTraceErrorSeparate.Interval = 2000;
            // Runs last, after the debugger field has been assigned or left null by a failed
            // construction.
            SetCommDataToDebugger();
        }
        /// <summary>
        /// Runs the wizard first, then builds and shows the runtime form in edit mode. Everything
        /// after ShowDialog runs only once that form has closed.
        /// </summary>
        void PBScriptEditor_Load(object sender, System.EventArgs e)
        {
            Stream stream = null;
            try
            {
                System.Reflection.Assembly myEditorAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // If the lookup throws, stream stays null. GetManifestResourceStream also returns
                // null when no resource has that name. The stream is used only by the parser in
                // edit mode.
                stream = myEditorAssembly.GetManifestResourceStream("ProtocolBuilderIDE.settings.schemaEditor.myxaml");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #region Wizard/Script Editor
            m_oWizard = new GenericCommandLink.FormWizard();
            // Modal, so the mode read on the next line is the one chosen when the wizard closed.
            m_oWizard.ShowDialog();
            m_wizMode = m_oWizard.GetScriptManagerMode();
            if (m_wizMode == (int)FormWizard.eMode.exit)
            {
                // Application.Exit does not return from this handler. The code below still runs,
                // but the edit check and the editor check below do not match the exit mode.
                Application.Exit();
            }
            if (m_wizMode == (int)FormWizard.eMode.edit)
            {
                // Indicates that the parser should look in the assembly for the
                // MyXaml.WinForms namespace to find extension code.
                MyXaml.Core.Parser.AddExtender("MyXaml.WinForms", "MyXaml.WinForms", "WinFormExtender");
                // A parser instance is needed because the references and field wiring below are
                // per parser.
                Parser p = new Parser();
                // We pass a reference to the app so that *it's* attributes will
                // get filled.
                p.AddReference("App", this);
                // Parse the whole form, and return the Form instance that is created.
                form = (Form)p.Instantiate(stream, "*");
                // we need to register here so we got control on runtime
                // on exit if there are unsaved scripts about to be lost
                form.FormClosing += new FormClosingEventHandler(form_FormClosing);
                // Now, since all child controls were created first we *will* be able to wire-up
                // any control pointers.
                p.InitializeFields(this);

                // The grid is built in code, not by the parser. Storing it in pgProps lets the
                // static Properties accessor return it, and both events route edits and selection
                // changes to this instance's handlers.
                pgProperties = new PropertyGrid();
                pgProps = pgProperties;
                // register events between property grid en commandController
                pgProps.PropertyValueChanged += new PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
                pgProps.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(this.OnSelectedGridItemChanged);


                panelCmd = new Panel();
                // Starts empty. The caption is taken from the parsed form's title so it can be
                // reused later.
                schemaFilename = string.Empty;
                caption = form.Text;
                // Shown and Activated are hooked on the runtime form, since that is the window the
                // user sees. form_Activated below replays a pending toolbar click.
                form.Shown += new EventHandler(this.OnShown);
                form.Activated += new EventHandler(form_Activated);
                //Add Menus and ToolBars on Runtime
                tscTop = new ToolStripContainer();

                // These calls create tsTrace and ts. They must run before the docking lines below,
                // which dereference both fields.
                AddTraceToolStrip();
                AddMainToolStrip();
                form.Controls.Add(tscTop);
                AddMainMenuStrip();
                // The trace toolbar starts disabled as soon as it exists.
                tsTrace.Enabled = false;
                InitializeMKTabControl();
                VisualizeCOM();
                // The icon comes from this class's resource file and is applied to the runtime
                // form, not to the editor instance.
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBScriptEditor));
                form.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");

                // CheckBoxes is set true here and false again at the end, so the tree finally
                // shows no check boxes. Images come from imageList2: index 0 for unchecked, 1 for
                // checked and 2 for indeterminate.
                sdTree.CheckBoxes = true;
                sdTree.Dock = System.Windows.Forms.DockStyle.Fill;
                sdTree.ImageIndex = 0;
                sdTree.ImageList = imageList2;
                sdTree.Location = new System.Drawing.Point(0, 0);
                sdTree.Name = "triStateTreeView1";
                sdTree.SelectedImageIndex = 0;
                sdTree.Size = new System.Drawing.Size(269, 320);
                sdTree.TabIndex = 0;
                sdTree.UseCustomImages = true;
                sdTree.UncheckedImageIndex = 0;
                sdTree.CheckedImageIndex = 1;
                sdTree.IndeterminateImageIndex = 2;
                sdTree.CheckBoxes = false;

                // tscTop
                this.tscTop.Dock = DockStyle.Top;
                // A 26-pixel strip across the top of the runtime form. Both toolbars dock right
                // inside it and flow in the order they were added.
                tscTop.Height = 26;
                tsTrace.Dock = DockStyle.Right;
                ts.Dock = DockStyle.Right;
                //Makes the toolstrips appear along the non-docked side in same order as added
                ts.LayoutStyle = ToolStripLayoutStyle.Flow;
                tsTrace.LayoutStyle = ToolStripLayoutStyle.Flow;
                // Blocks until the runtime form closes, with this editor as its owner. The
                // form_FormClosing hook above gets control first.
                form.ShowDialog(this);
                // Mono leaves the main loop running when Application.Exit closed this form during Load.
                if (IsDisposed) Environment.Exit(0);
            }
            #endregion
            // Runs for editor mode even though the edit block above is skipped. m_bOpenInEditor
            // starts false and is not changed in this code, so the wizard button is hidden
            // whenever the mode is editor.
            if (m_wizMode == (int)FormWizard.eMode.editor && m_bOpenInEditor == false)
            {
                toolStripButtonWzd.Visible = false;
            }
        }

        #region RUNTIME FORM
        #region Windows Forms code for runtime form
        /// <summary>
        /// Replays onto the toolbar item under the cursor the mouse click that activated the
        /// runtime form, so that click is not lost.
        /// </summary>
        protected void form_Activated(System.Object sender, EventArgs e)
        {
            base.OnActivated(e);
            // The flag is a static on MyToolStrip, shared by all instances. The handler acts only
            // while the flag is true and clears it at the end, so the click is replayed at most
            // once each time the flag is set.
            if (MyToolStrip.handleFirstClickOnActivatedWZD)
            {
                // Get the current Cursor position in screen space
                Point cursorPosition = Cursor.Position;

                // Convert from screen space to client space
                Point clientPosition = form.PointToClient(cursorPosition);

                // Get the child form whose client area contains the current cursor location
                Control child = form.GetChildAtPoint(clientPosition);
                // Walks down nested controls under the cursor until it reaches a ToolStrip. For
                // example, container, then inner panel, then ToolStrip takes three passes. A null
                // from GetChildAtPoint ends the walk, and finding a ToolStrip clears the flag,
                // which also ends the loop.
                while (MyToolStrip.handleFirstClickOnActivatedWZD && child != null)
                {
                    ToolStrip ts = child as ToolStrip;
                    if (ts != null)
                    {
                        MyToolStrip.handleFirstClickOnActivatedWZD = false;
                        // ToolStripItem.Bounds is relative to the strip's client area, so the
                        // cursor is converted into the strip's coordinates before the hit test.
                        clientPosition = ts.PointToClient(cursorPosition);

                        foreach (object o in ts.Items)
                        {
                            ToolStripItem tsi = o as ToolStripItem;
                            if (tsi != null)
                                if (tsi.Bounds.Contains(clientPosition))
                                {
                                    // A menu item opens its drop-down instead of being clicked.
                                    // Any other item gets PerformClick, and break stops at the
                                    // first item whose bounds contain the point.
                                    ToolStripMenuItem tsmi = o as ToolStripMenuItem;
                                    if (tsmi != null)
                                        tsmi.ShowDropDown();
                                    else
                                        tsi.PerformClick();
                                    break;
                                }
                        }
                    }
                    else
                        child = child.GetChildAtPoint(child.PointToClient(cursorPosition));

                }
                // Cleared even when no ToolStrip or item was under the cursor, so a later
                // activation does not replay a stale click.
                MyToolStrip.handleFirstClickOnActivatedWZD = false;
            }
        }
        #endregion
        #endregion



    }
}
