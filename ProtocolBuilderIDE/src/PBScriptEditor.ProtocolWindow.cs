/*
 * Builds the editor's bottom tab strip and handles the project's life cycle: new, open, save, save
 * as and the settings dialog. A project is one NetworkDef held in networkDef and stored as XML at
 * schemaFilename. sdTree mirrors it: CreateRootNode adds the root node, and after a load
 * PopulateTree adds the slave, command, query, response and item nodes below it.
 * ctbScript.IsChanged is the dirty flag, which saves clear and property edits set, and the save
 * button and menu item follow it. InitializeMKTabControl must run before OnShown, which hands the
 * pages, panels and text boxes it created to sdTree once, guarded by m_bShown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

using MK.Windows.Forms.XmlTree;
using FastColoredTextBoxNS;
using ConfigEditor;
using MK.Controls;
using CALNELIA.Options;
using ProtocolBuilderIDE.Properties;
using MKTabControl;
using System.Security.Cryptography;
using GenericCommandLink;

namespace ProtocolBuilderIDE
{
    public partial class PBScriptEditor : Form
    {
        #region InitializeMKTabControl

        /// <summary>
        /// Creates the five pages in code and adds them in the order Properties, Script, Output,
        /// Logging, Monitor. Script, Logging and Monitor are then hidden, so at start only
        /// Properties and Output show, and Properties is selected.
        /// </summary>
        private void InitializeMKTabControl()
        {
            // mkTabControl1 is pointed at the existing mkTabControl instance, so every setting
            // below changes that control rather than a new one.
            mkTabControl1 = mkTabControl;
            // The order of the images fixes the page ImageIndex values: 0 for Properties, 1 for
            // Script, 2 for Output and 3 for Logging; the Monitor page reuses 0.
            ImageList il = new ImageList();
            il.Images.Add(ProtocolBuilderIDE.Properties.Resources.Properties);
            il.Images.Add(ProtocolBuilderIDE.Properties.Resources.script);
            il.Images.Add(ProtocolBuilderIDE.Properties.Resources.toolStripButton5_Image);
            il.Images.Add(ProtocolBuilderIDE.Properties.Resources.trace);
            mkTabControl1.ImageList = il;

            // Alignment: Top, Bottom
            mkTabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            // Alignments: Top, Bottom, Right, TopLeft (Bitmask!!!)
            mkTabControl1.Alignments = MKTabControl.MKTabControl.TabAlignments.Bottom;

            // AllowDrop: True, False
            mkTabControl1.AllowDrop = true;

            // BackgroundColor: Color
            mkTabControl1.BackgroundColor = System.Drawing.Color.WhiteSmoke;

            // BackgroundHatcher:
            mkTabControl1.BackgroundHatcher.BackColor = System.Drawing.Color.WhiteSmoke;
            mkTabControl1.BackgroundHatcher.ForeColor = System.Drawing.Color.Gainsboro;
            mkTabControl1.BackgroundHatcher.HatchStyle = "DiagonalBrick";
            mkTabControl1.BackgroundHatcher.HatchType = System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;

            // CaptionButtons:
            mkTabControl1.CaptionButtons.InactiveCaptionButtonsColor = System.Drawing.Color.FromArgb(64, 64, 64);

            // RandomizedCaptions:
            mkTabControl1.CaptionRandomizer.Transparency = 255;

            // Dock: Top, Bottom, Right, Fill, ...
            mkTabControl1.Dock = DockStyle.Fill;

            // Font: Font
            mkTabControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));

            // GradientCaptions:
            mkTabControl1.GradientCaption.InactiveCaptionColorEnd = System.Drawing.SystemColors.ActiveBorder;
            mkTabControl1.GradientCaption.InactiveCaptionColorStart = System.Drawing.SystemColors.ActiveBorder;
            mkTabControl1.GradientCaption.InactiveCaptionTextColor = System.Drawing.Color.FromArgb(64, 64, 64);

            // Header Style
            mkTabControl1.HeaderStyle = MKTabControl.MKTabControl.TabHeaderStyle.Texture;

            // IsDrawHeader:
            mkTabControl1.IsDrawHeader = false;

            // ItemSize:
            mkTabControl1.ItemSize = new System.Drawing.Size(0, 30);

            // Location: 
            mkTabControl1.Location = new System.Drawing.Point(12, 12);

            mkTabControl1.Name = "mkTabControl1";
            mkTabControl1.SelectedIndex = 0;
            mkTabControl1.Size = new System.Drawing.Size(647, 430);

            // Tab gradient
            mkTabControl1.TabGradient.ColorEnd = System.Drawing.Color.FromArgb(137, 223, 246);
            mkTabControl1.TabGradient.ColorStart = System.Drawing.Color.FromArgb(2, 67, 164);
            mkTabControl1.TabGradient.GradientStyle = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            mkTabControl1.TabGradient.TabPageSelectedTextColor = System.Drawing.Color.White;
            mkTabControl1.TabGradient.TabPageTextColor = System.Drawing.Color.DimGray;

            // TabHOffset:
            mkTabControl1.TabHOffset = -2;

            mkTabControl1.TabIndex = 6;
            mkTabControl1.TabPageCloseIconColor = System.Drawing.Color.White;
            mkTabControl1.UpDownStyle = MKTabControl.MKTabControl.UpDown32Style.OfficeBlue;
            // The handler is subscribed here, so mkTabControl1_SelectedIndexChanging runs on every
            // tab switch, before the new selection takes effect.
            mkTabControl1.SelectedIndexChanging += new EventHandler<MKTabControl.MKTabControl.SelectedIndexChangingEventArgs>(mkTabControl1_SelectedIndexChanging);
            // 
            // tabProperties
            // 
            tabProperties = new MKTabControl.TabPageEx();
            tabProperties.BackColor = System.Drawing.SystemColors.Window;
            tabProperties.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            tabProperties.ImageIndex = 0;
            tabProperties.Name = "Properties";
            tabProperties.Size = new System.Drawing.Size(645, 373);
            tabProperties.TabIndex = 0;
            tabProperties.Text = "Properties";
            tabProperties.IsClosable = false;
            // pgProps is added before txtOutput. WinForms docks children in reverse order of
            // addition, so txtOutput takes its strip at the bottom first and pgProps fills the
            // rest.
            tabProperties.Controls.Add(pgProps);
            pgProps.Dock = DockStyle.Fill;

            //hide output textbox
            txtOutput = new TextBox();
            // txtOutput stays hidden until FieldbusType is the selected or edited property;
            // OnSelectedGridItemChanged and OnPropertyValueChanged show and hide it.
            txtOutput.Visible = false;
            //output textbox
            txtOutput.ReadOnly = true;
            txtOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtOutput.Dock = System.Windows.Forms.DockStyle.Bottom;
            txtOutput.Location = new System.Drawing.Point(0, 289);
            txtOutput.Name = "txtOutput";
            txtOutput.Multiline = true;
            txtOutput.ScrollBars = ScrollBars.Vertical;
            txtOutput.Size = new System.Drawing.Size(506, 131);
            txtOutput.TabIndex = 12;
            tabProperties.Controls.Add(txtOutput);

            mkTabControl1.Controls.Add(tabProperties);
            // 
            // tabScript
            // 
            tabScript = new MKTabControl.TabPageEx();
            tabScript.BackColor = System.Drawing.SystemColors.Window;
            tabScript.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            tabScript.ImageIndex = 1;
            tabScript.Name = "Script";
            tabScript.Size = new System.Drawing.Size(645, 373);
            tabScript.TabIndex = 1;
            tabScript.Text = "Script";
            tabScript.IsClosable = false;

            // script textbox control
            ctbScript = new FastColoredTextBox();
            // ctbScript is configured here but is not placed on the Script page, which shows
            // panelCmd instead; ctbScript reaches sdTree through SetCmd in OnShown.
            ctbScript.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            ctbScript.Dock = DockStyle.Fill;
            ctbScript.BorderStyle = BorderStyle.Fixed3D;
            ctbScript.VirtualSpace = true;
            ctbScript.LeftPadding = 17;
            ctbScript.Language = FastColoredTextBoxNS.Language.PBScript;
            ctbScript.AddStyle(new MarkerStyle(new SolidBrush(Color.FromArgb(50, Color.Gray))));//transparent brush
            ctbScript.Text = "/*  To display the Commands in a script form (pbs)  */";
            ctbScript.Text += "\n\r";
            // ClearUndo and IsChanged = false keep the placeholder text from being undoable or
            // counting as an unsaved edit, because IsChanged is the project's dirty flag.
            ctbScript.ClearUndo();
            ctbScript.Tag = new TbInfo();
            ctbScript.IsChanged = false;
            // Read-only mode, the grey background and the hidden caret make the box display-only.
            ctbScript.ReadOnly = true;
            ctbScript.BackColor = Color.FromArgb(224, 224, 224);
            ctbScript.CaretVisible = false;
            // add command panel to script tab
            tabScript.Controls.Add(panelCmd);
            panelCmd.Dock = DockStyle.Fill;
            mkTabControl1.Controls.Add(tabScript);
            // 
            // tabOutput
            // 
            tabOutput = new MKTabControl.TabPageEx();
            tabOutput.BackColor = System.Drawing.SystemColors.Window;
            tabOutput.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            tabOutput.ImageIndex = 2;
            tabOutput.Name = "Output";
            tabOutput.Size = new System.Drawing.Size(645, 373);
            tabOutput.TabIndex = 2;
            tabOutput.Text = "Output";
            tabOutput.IsClosable = false;

            // output textbox control
            ctbOutput = new FastColoredTextBox();
            // Unlike the script and trace boxes, ctbOutput gets no PBScript language and no marker
            // style. It is passed to sdTree.SetCmd by ref, so that call can replace the instance
            // this field holds.
            ctbOutput.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            ctbOutput.BorderStyle = BorderStyle.Fixed3D;
            ctbOutput.VirtualSpace = true;
            ctbOutput.LeftPadding = 17;
            ctbOutput.Text = "/*  To display errors and notifications to user  */";
            ctbOutput.Text += "\n\r";
            ctbOutput.ClearUndo();
            ctbOutput.Tag = new TbInfo();
            ctbOutput.AutoScrollMinSize = new System.Drawing.Size(25, 15);
            ctbOutput.BackBrush = null;
            ctbOutput.Cursor = System.Windows.Forms.Cursors.IBeam;
            ctbOutput.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            ctbOutput.Dock = DockStyle.Fill;
            ctbOutput.Font = new System.Drawing.Font("Consolas", 9.75F);
            ctbOutput.Location = new System.Drawing.Point(0, 40);
            ctbOutput.Name = "ctbOutput";
            ctbOutput.Paddings = new System.Windows.Forms.Padding(0);
            ctbOutput.ReadOnly = true;
            ctbOutput.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            ctbOutput.Size = new System.Drawing.Size(355, 249);
            ctbOutput.TabIndex = 5;
            // add output textbox to output tab
            tabOutput.Controls.Add(ctbOutput);
            ctbOutput.Dock = DockStyle.Fill;
            mkTabControl1.Controls.Add(tabOutput);
            // 
            // tabTrace
            // 
            tabTrace = new MKTabControl.TabPageEx();
            tabTrace.BackColor = System.Drawing.SystemColors.Window;
            tabTrace.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            tabTrace.ImageIndex = 3;
            tabTrace.Name = "Logging";
            tabTrace.Size = new System.Drawing.Size(645, 373);
            tabTrace.TabIndex = 3;
            tabTrace.Text = "Logging";
            tabTrace.IsClosable = false;

            // trace textbox control
            ctbTrace = new FastColoredTextBox();
            // ctbTrace is set up like ctbScript and is also given to mkTabControl1.SetCTBtrace in
            // OnShown.
            ctbTrace.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            ctbTrace.Dock = DockStyle.Fill;
            ctbTrace.BorderStyle = BorderStyle.Fixed3D;
            ctbTrace.VirtualSpace = true;
            ctbTrace.LeftPadding = 17;
            ctbTrace.Language = FastColoredTextBoxNS.Language.PBScript;
            ctbTrace.AddStyle(new MarkerStyle(new SolidBrush(Color.FromArgb(50, Color.Gray)))); //transparent brush
            ctbTrace.Text = "/* To display debug trace information  */";
            ctbTrace.Text += "\n\r";
            ctbTrace.ClearUndo();
            ctbTrace.Tag = new TbInfo();
            ctbTrace.IsChanged = false;
            ctbTrace.ReadOnly = true;
            ctbTrace.BackColor = Color.FromArgb(224, 224, 224);
            ctbTrace.CaretVisible = false;
            // add trace textbox to logging tab
            tabTrace.Controls.Add(ctbTrace);
            ctbTrace.Dock = DockStyle.Fill;
            mkTabControl1.Controls.Add(tabTrace);

            // 
            // tabMonitor
            // 
            tabMonitor = new MKTabControl.TabPageEx();
            tabMonitor.BackColor = System.Drawing.SystemColors.Window;
            tabMonitor.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            tabMonitor.ImageIndex = 0;
            tabMonitor.Name = "Monitor";
            tabMonitor.Size = new System.Drawing.Size(645, 373);
            tabMonitor.TabIndex = 0;
            tabMonitor.Text = "Monitor";
            tabMonitor.IsClosable = false;

            //monitor datagridview
            this.dgv = new System.Windows.Forms.DataGridView();
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            // The monitor grid has two columns, named Address and Value.
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            // RowCount creates 128 empty rows up front; ReadOnly below keeps the user from editing
            // them.
            this.dgv.RowCount = 128;

            this.dgv.Name = "dgv";
            this.dgv.ReadOnly = true;

            this.dgv.TabIndex = 0;

            // 
            // Column1
            // 
            this.Column1.HeaderText = "Address";
            this.Column1.Name = "Address";
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Value";
            this.Column2.Name = "Value";

            tabMonitor.Controls.Add(this.dgv);
            mkTabControl1.Controls.Add(tabMonitor);
            // Hide Script Tab
            mkTabControl1.HideTab(tabScript);

            // Hide Logging Tab
            mkTabControl1.HideTab(tabTrace);

            // Hide Monitor Tab
            mkTabControl1.HideTab(tabMonitor);

            // Set Property Tab as ActivTab
            mkTabControl1.SelectedTab = tabProperties;
        }

        #endregion InitializeMKTabControl

        protected void OnShown(object sender, EventArgs e)
        {
            // m_bShown makes this set-up run only once, even if the handler is called again.
            if (!m_bShown)
            {
                // The root node and a fresh networkDef exist before sdTree is given the property
                // grid and the panels.
                CreateRootNode(false);
                panelQ.Visible = false;
                panelR.Visible = false;
                // SetControlsToXtree for properties tab
                sdTree.SetControlsToXtree(pgProps, txtOutput);
                // Set command data
                sdTree.SetDataChart(dataChartQ, dataChartR);
                // sdTree receives every view it writes into: the tab control and its Output and
                // Monitor pages, the grid, the command panel, the three text boxes and both query
                // and response panels.
                sdTree.SetCmd(mkTabControl1, tabOutput, dgv, tabMonitor, panelCmd, ctbScript, ref ctbOutput, ctbTrace, panelQ, panelR);
                mkTabControl1.SetCTBtrace(ctbTrace);
                m_bShown = true;
                // Get Text for Logging Tab from Settings form 
                m_oOptions = new formApplicationSettings();
                m_oOptions.FormClosing += new FormClosingEventHandler(formOptions_FormClosing);
                // The closing handler is called directly, with null arguments, so its work also
                // happens once at start-up and not only when the settings form closes.
                formOptions_FormClosing(null, null);
                if (m_oOptions != null)
                {
                    // m_MaxLinesLoggingTabCount is read from the settings form right after the
                    // form is created.
                    m_MaxLinesLoggingTabCount = m_oOptions.GetMaxLinesLoggingTab();
                }
            }
        }

        protected void CreateRootNode(bool isloading = false)
        {
            // networkDef is replaced by a new empty definition, wrapped in a NetworkController and
            // added to sdTree as rootNode. LoadSchemaFile and PopulateTree use rootNode, so this
            // must run before either of them; isloading is passed straight to AddNode.
            networkDef = new NetworkDef();
            NetworkController NodeCont = new NetworkController(networkDef);
            rootNode = sdTree.AddNode(NodeCont, null, isloading);
            pgProperties.SelectedObject = networkDef;
            // Nodes[0] is the new root only because the tree was empty, as it is after
            // sdTree.Clear in ClearAll.
            sdTree.SelectedNode = sdTree.Nodes[0];
        }

        protected void OnNew(object sender, EventArgs e)
        {
            // Both names are cleared, so the next Save goes through Save As and the caption drops
            // the file names.
            schemaFilename = string.Empty;
            m_BuildFileName = string.Empty;
            ClearAll();
            panelQ.Visible = false;
            panelR.Visible = false;
            // ClearAll has already created a new networkDef, so the grid shows the empty
            // definition and its root node is selected.
            pgProperties.SelectedObject = networkDef;
            sdTree.SelectedNode = sdTree.Nodes[0];
        }
        protected void OnOpen(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.RestoreDirectory = true;
            ofd.CheckFileExists = true;
            ofd.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            ofd.Title = "Load Schema";
            DialogResult result = ofd.ShowDialog();
            if (result == DialogResult.OK)
            {
                schemaFilename = ofd.FileName;
                m_BuildFileName = string.Empty;
                // ClearAll runs before LoadSchemaFile so that a root node and its controller exist
                // for the loaded NetworkDef to be attached to. A cancelled dialog changes nothing.
                ClearAll();
                LoadSchemaFile();
            }
        }

        protected void OnSave(object sender, EventArgs e)
        {
            // An empty name means the project was never saved; Save As asks for one. If that
            // dialog is cancelled or its save fails, the name stays empty and nothing is logged
            // below; a failed save under the project's name returns here.
            if (schemaFilename == string.Empty)
            {
                OnSaveAs(sender, e);
            }
            else
            {
                if (!SaveSchemaFile())
                    return;
            }
            // Display notification in Logging tab
            if (!string.IsNullOrEmpty(Path.GetFileName(schemaFilename)))
            {
                ctbScript.IsChanged = false;
                // The save button and menu item follow IsChanged, so both are disabled here until
                // the next edit.
                saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;

                string sMessage = "Script Wizard project: " + Path.GetFileName(schemaFilename) + " saved successfully!";

                if (ctbScript.IsChanged)
                {
                    sMessage += " (Autosave)";
                }

                Log(sMessage, inf);
            }
        }

        protected void OnSaveAs(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.OverwritePrompt = true;
            sfd.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            sfd.Title = "Save Schema";
            DialogResult result = sfd.ShowDialog();
            if (result == DialogResult.OK)
            {
                // The project keeps its old name until a save under the new one succeeds.
                string sOldFilename = schemaFilename;
                schemaFilename = sfd.FileName;
                if (SaveSchemaFile())
                    UpdateCaption();
                else
                    schemaFilename = sOldFilename;
            }
        }

        protected void OnSettings(object sender, EventArgs e)
        {
            // The editor is given the current fieldbus type before it opens modally.
            // SetCommDataToDebugger runs once the dialog closes, whatever it returned, because the
            // result of ShowDialog is not checked.
            m_oConfigEditor.Feldbus = networkDef.FieldbusType;
            m_oConfigEditor.ShowDialog();
            SetCommDataToDebugger();
        }

        protected void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (e.ChangedItem.Label == "Name")
            {
                // A Name edit is copied to the selected node's caption, so the tree and the grid
                // show the same name.
                sdTree.SelectedNode.Text = e.ChangedItem.Value.ToString();
            }
            if (e.ChangedItem.Label == "Address")
            {
                // The node kind is taken from the runtime type name of the instance behind the
                // selected node's Tag. Only an address change on a NodeController is forwarded to
                // sdTree; an Address edit on any other node type is not.
                string Ctype = ((NodeInstance)this.sdTree.SelectedNode.Tag).Instance.GetType().Name;
                if (Ctype == "NodeController")
                {
                    sdTree.OnNodeAdressChanged(e.ChangedItem.Value.ToString());
                }
            }
             //set this tag to true only if the edit is targeting the console screen elements
             if (e.ChangedItem.Label == "Address" || e.ChangedItem.Label == "Name" || e.ChangedItem.Label == "Value"
                || e.ChangedItem.Label == "Length" || e.ChangedItem.Label == "Location")
             {
                // Only edits to Address, Name, Value, Length or Location refresh the command panel
                // text, while the next line marks the project dirty for any property edit.
                ctbScript.IsChanged = true;
                sdTree.UpdatePanelCmdText(false); 
             }
            ctbScript.IsChanged = true;
            //display output content if changed element is FieldbusType
            if (e.ChangedItem.Label == "FieldbusType")
            {
                // txtOutput is shown only while FieldbusType is the edited property; any other
                // edit hides it.
                txtOutput.Visible = true;
                SetTxtOutputText(e.ChangedItem.Label);
            }
            else
            {
                txtOutput.Visible = false;
            }
        }

        private void OnSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            //display output content if selected element is FieldbusType
            if (e.NewSelection.Label == "FieldbusType")
            {
                // The same show and hide rule as in OnPropertyValueChanged, applied when the grid
                // selection moves, so the description follows the selected row.
                txtOutput.Visible = true;
                SetTxtOutputText(e.NewSelection.Label);
            }
            else
            {
                txtOutput.Visible = false;
            }
        }

        /// <summary>
        /// Show Description Text for Properties
        /// </summary>
        /// <param name="sDescText"></param>
        public void SetTxtOutputText(string sDescText)
        {
            // Show Description for FieldbusType Properties 
            if (sDescText == "FieldbusType")
            {
                // The Description attribute of the FieldbusType property serves only as a
                // condition. The text shown comes from the fixed strings below, picked by
                // networkDef.FieldbusType.
                Type type = pgProps.SelectedObject.GetType();
                PropertyDescriptor property = TypeDescriptor.GetProperties(type)["FieldbusType"];
                DescriptionAttribute attribute = property.Attributes
                    .OfType<DescriptionAttribute>()
                    .FirstOrDefault();
                if (attribute != null && networkDef != null)
                {
                    // Matching is exact, so a fieldbus type other than these two leaves the
                    // previous text in txtOutput.
                    if (networkDef.FieldbusType == "Modbus RTU")
                    {
                        txtOutput.Text = "The MODBUS Serial Line protocol is a Master-Slaves protocol. Only one master (at the same time) is connected to the bus, and one or several (247 maximum number) slaves nodes are also connected to the same serial bus. A MODBUS communication is always initiated by the master. The slave nodes will never transmit data without receiving a request from the master node. The slave nodes will never communicate with each other. The master node initiates only one MODBUS transaction at the same time.";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "At the moment four Modbus RTU commands are supported: ";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "0x03 - Read Holding Registers";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "0x04 - Read Input Registers";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "0x06 - Write Single Register";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "0x10 - Write Multiple Registers";
                    }
                    if (networkDef.FieldbusType == "User defined")
                    {
                        txtOutput.Text = "User defined commands could be defined for this art of 'protocol'.";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "A User defined command is a command provided by the user, in a context where the usual assumption is that the command does not belongs to any familiar protocol.";
                        txtOutput.Text += "\r\n";
                        txtOutput.Text += "The user has all the freedom to declare/configure the commands.";
                    }
                }
            }
        }

        protected void UpdateCaption()
        {
            if (!string.IsNullOrEmpty(Path.GetFileName(schemaFilename)))
            {
                // The title is caption plus the file name, plus the build file name when one is
                // set. For example, schemaFilename C:\p\net.xml with no build name gives caption +
                // " - net.xml".
                form.Text = caption + " - " + Path.GetFileName(schemaFilename);

                if (!string.IsNullOrEmpty(m_BuildFileName))
                {
                    string fileInfo = Path.GetFileName(m_BuildFileName);
                    form.Text += " - " + fileInfo;
                }
            }
            else
            {
                // Without a project name the title falls back to a fixed string and the build file
                // name is cleared, so an old one cannot come back in a later caption.
                form.Text = "DORTAZO-Script Wizard";
                m_BuildFileName = string.Empty;
            }
        }

        protected void ClearAll()
        {
            sdTree.Clear();
            // The three text boxes are cleared and the dirty flag reset only in edit mode; in
            // other modes their text stays.
            if (this.m_wizMode == (int)FormWizard.eMode.edit)
            {
                ctbScript.Clear();
                ctbTrace.Clear();
                ctbOutput.Clear();
                ctbScript.IsChanged = false;
                saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
            }
            // UpdateCaption sees the names the caller has already set. sdTree.Clear ran first, so
            // the root from CreateRootNode lands at Nodes[0].
            UpdateCaption();
            CreateRootNode(false);
        }

        protected bool SaveSchemaFile()
        {
            try
            {
                // Overwrites the file with the whole networkDef. The dirty flag and the save
                // buttons are reset, and true returned, only if serialization got through without
                // an exception.
                XmlSerializer serializer = new XmlSerializer(typeof(NetworkDef));
                // StreamWriter creates the file, or truncates an existing one, before the whole
                // definition is written.
                TextWriter writer = new StreamWriter(schemaFilename);
                serializer.Serialize(writer, networkDef);
                writer.Close();

                ctbScript.IsChanged = false;
                saveToolStripButtonX.Enabled = saveToolStripMenuItemX.Enabled = ctbScript.IsChanged;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log(ex.ToString(), err);
                return false;
            }
        }

        protected void LoadSchemaFile()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(NetworkDef));
                StreamReader reader = new StreamReader(schemaFilename);
                // The loaded definition replaces networkDef and is attached to the controller of
                // the existing rootNode, so the root created by ClearAll is reused rather than
                // rebuilt.
                networkDef = (NetworkDef)serializer.Deserialize(reader);
                ((NetworkController)(((NodeInstance)this.rootNode.Tag).Instance)).NetworkDef = networkDef;
                reader.Close();

                // Only after the definition is attached are the child nodes added beneath the
                // root.
                PopulateTree();
            }
            catch (Exception ex)
            {
                // A load failure is shown but not written to the log, unlike a save failure.
                // networkDef then stays the empty one created by ClearAll, and the name is
                // dropped, so a later Save asks for one instead of overwriting the file.
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                schemaFilename = string.Empty;
                UpdateCaption();
            }
        }

        /// <summary>
        /// writes a schema without encryption
        /// </summary>
        public void Write()
        {
            // Write the contents of the schema to the i/o device
            XmlSerializer serializer = new XmlSerializer(typeof(NetworkDef));
            // Serializes like SaveSchemaFile but has no exception handling and does not reset the
            // dirty flag or the save buttons; errors go to the caller.
            TextWriter writer = new StreamWriter(schemaFilename);
            serializer.Serialize(writer, networkDef);
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// reads a schema without encryption
        /// </summary>
        public void Read()
        {
            // Read the contents of the schema from the i/o device
            XmlSerializer serializer = new XmlSerializer(typeof(NetworkDef));
            // Works like LoadSchemaFile but without the catch and without PopulateTree. networkDef
            // is replaced and attached to rootNode, so rootNode must already exist, and the tree
            // is left unchanged.
            TextReader reader = new StreamReader(schemaFilename);
            networkDef = (NetworkDef)serializer.Deserialize(reader);
            ((NetworkController)(((NodeInstance)this.rootNode.Tag).Instance)).NetworkDef = networkDef;
            reader.Close();
        }

        public void WriteEncrypted(string schemaFilename, string EncryptionKey = "")
        {
        }

        public void ReadEncrypted(string schemaFilename, string EncryptionKey = "")
        {
        }

        private RijndaelManaged GetEncryptor(string Key = "", string Salt = "")
        {
            // use machine & user name to create encoding
            Key += Environment.ExpandEnvironmentVariables("%USERNAME%");
            Salt += Environment.ExpandEnvironmentVariables("%COMPUTERNAME%");

            Rfc2898DeriveBytes RGK = new Rfc2898DeriveBytes(Key, Encoding.Unicode.GetBytes(Salt));

            RijndaelManaged RMCrypto = new RijndaelManaged();
            // Key and IV are drawn in turn from one PBKDF2 stream, each sized in bytes as bits
            // divided by 8; with RijndaelManaged's defaults of 256 and 128 bits that is 32 bytes,
            // then 16.
            RMCrypto.Key = RGK.GetBytes(RMCrypto.KeySize / 8);
            RMCrypto.IV = RGK.GetBytes(RMCrypto.BlockSize / 8);

            return RMCrypto;
        }

        private void EncryptFile(string Source, string Target, string EncryptionKey)
        {
            RijndaelManaged RMCrypto = GetEncryptor(EncryptionKey);

            ICryptoTransform ICT = RMCrypto.CreateEncryptor();

            // The whole source file is read into one buffer sized to its length and then written
            // through the CryptoStream.
            FileStream FSInput = new FileStream(Source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] data = new byte[(int)FSInput.Length];
            FSInput.Read(data, 0, (int)FSInput.Length);

            FileStream FSEncrypted = new FileStream(Target, FileMode.Create, FileAccess.Write);
            CryptoStream CSEncrypted = new CryptoStream(FSEncrypted, ICT, CryptoStreamMode.Write);

            CSEncrypted.Write(data, 0, (int)FSInput.Length);
            // FlushFinalBlock writes the final padded block; without it the end of the data would
            // be missing from Target.
            CSEncrypted.FlushFinalBlock();

            // Clear releases the algorithm's key material before the streams are closed.
            RMCrypto.Clear();

            CSEncrypted.Close();
            FSInput.Close();
            FSEncrypted.Close();
        }

        private void DecryptFile(string Source, string Target, string EncryptionKey)
        {
            // GetEncryptor gets the same arguments, so EncryptionKey must equal the key used to
            // encrypt and the run must be under the same user and machine.
            RijndaelManaged RMCrypto = GetEncryptor(EncryptionKey);

            ICryptoTransform ICT = RMCrypto.CreateDecryptor();

            FileStream FSread = new FileStream(Source, FileMode.Open, FileAccess.Read);
            CryptoStream CSread = new CryptoStream(FSread, ICT, CryptoStreamMode.Read);

            // The buffer is sized to the encrypted length, which with padding is never smaller
            // than the plain text. Only the DecryptedCount bytes actually returned are written to
            // Target.
            byte[] data = new byte[(int)FSread.Length];
            int DecryptedCount = CSread.Read(data, 0, (int)FSread.Length);

            FileStream FSDecrypted = new FileStream(Target, FileMode.Create, FileAccess.Write);
            FSDecrypted.Write(data, 0, DecryptedCount);

            FSDecrypted.Flush();

            RMCrypto.Clear();

            CSread.Close();
            FSread.Close();
            FSDecrypted.Close();
        }

        #region Tree management

        protected void PopulateTree()
        {
            // The root caption takes the loaded definition's Name before any children are added.
            rootNode.Text = this.networkDef.Name;

            this.sdTree.Refresh();
            this.sdTree.SuspendLayout();

            // Walks networkDef in nesting order: slaves, then each slave's commands, then each
            // command's queries and responses, then their items. Each definition is wrapped in its
            // controller and added under the node of its parent with isloading true.
            foreach (SlaveDef slaveDef in this.networkDef.Slaves)
            {
                NodeController NodeCont = new NodeController(slaveDef);

                TriStateTreeNode slaveNode = this.sdTree.AddNode(NodeCont, rootNode, true);

                foreach (CommandDef cmdDef in slaveDef.Commands)
                {
                    // add command node
                    CommandController CmdCont = new CommandController(cmdDef);
                    TriStateTreeNode cmdNode = this.sdTree.AddNode(CmdCont, slaveNode, true);
                    foreach (QueryDef QDef in cmdDef.Queries)
                    {
                        // add query node 

                        QueryController QryCont = new QueryController(QDef);
                        TriStateTreeNode qryNode = this.sdTree.AddNode(QryCont, cmdNode, true);
                        string tstring = "";
                        object tobject = null;
                        // Qsum is the item count over the five query lists, and Get_Q_NextItem is
                        // called with positions 1 to Qsum. For example, two bytes and one checksum
                        // give Qsum 3 and calls with 1, 2 and 3; the returned type name picks the
                        // controller, and a name matching none of the five adds no node.
                        int Qsum = QDef.Q_ByteList.Count() + QDef.Q_WordList.Count() + QDef.Q_DWordList.Count() + QDef.Q_RegisterList.Count() + QDef.Q_ChecksumList.Count();
                        for (int index = 1; index <= Qsum; index++)
                        {
                            // These flags are set only inside the loop, so a query with no items
                            // keeps the defaults from AddNode.
                            qryNode.CheckboxVisible = false;
                            qryNode.IsContainer = false;

                            Get_Q_NextItem(QDef, index, out tstring, out tobject);

                            if (tstring == "Q_ByteDef")
                            {
                                Q_ByteController q_byteCont = new Q_ByteController((Q_ByteDef)tobject);
                                TriStateTreeNode q_byteNode = this.sdTree.AddNode(q_byteCont, qryNode, true);
                            }

                            if (tstring == "Q_WordDef")
                            {
                                Q_WordController q_wordCont = new Q_WordController((Q_WordDef)tobject);
                                TriStateTreeNode q_wordNode = this.sdTree.AddNode(q_wordCont, qryNode, true);
                            }

                            if (tstring == "Q_DWordDef")
                            {
                                Q_DWordController q_dwordCont = new Q_DWordController((Q_DWordDef)tobject);
                                TriStateTreeNode q_dwordNode = this.sdTree.AddNode(q_dwordCont, qryNode, true);
                            }

                            if (tstring == "Q_RegisterDef")
                            {
                                Q_RegisterController q_regCont = new Q_RegisterController((Q_RegisterDef)tobject);
                                TriStateTreeNode q_regNode = this.sdTree.AddNode(q_regCont, qryNode, true);
                            }

                            if (tstring == "Q_ChecksumDef")
                            {
                                Q_ChecksumController q_checksumCont = new Q_ChecksumController((Q_ChecksumDef)tobject);
                                TriStateTreeNode q_checksumNode = this.sdTree.AddNode(q_checksumCont, qryNode, true);
                            }
                        }
                    }
                    foreach (ResponseDef RDef in cmdDef.Responses)
                    {
                        // add response node in command
                        ResponseController RspCont = new ResponseController(RDef);
                        TriStateTreeNode rspNode = this.sdTree.AddNode(RspCont, cmdNode, true);
                        string rstring = "";
                        object robject = null;
                        // Same counting and dispatch as for queries, using Get_R_NextItem and the
                        // five R_ item types.
                        int Rsum = RDef.R_ByteList.Count() + RDef.R_WordList.Count() + RDef.R_DWordList.Count() + RDef.R_RegisterList.Count() + RDef.R_ChecksumList.Count();
                        for (int index = 1; index <= Rsum; index++)
                        {
                            rspNode.CheckboxVisible = false;
                            rspNode.IsContainer = false;

                            Get_R_NextItem(RDef, index, out rstring, out robject);

                            if (rstring == "R_ByteDef")
                            {
                                R_ByteController r_byteCont = new R_ByteController((R_ByteDef)robject);
                                TriStateTreeNode r_byteNode = this.sdTree.AddNode(r_byteCont, rspNode, true);
                            }

                            if (rstring == "R_WordDef")
                            {
                                R_WordController r_wordCont = new R_WordController((R_WordDef)robject);
                                TriStateTreeNode r_wordNode = this.sdTree.AddNode(r_wordCont, rspNode, true);
                            }

                            if (rstring == "R_DWordDef")
                            {
                                R_DWordController r_dwordCont = new R_DWordController((R_DWordDef)robject);
                                TriStateTreeNode r_dwordNode = this.sdTree.AddNode(r_dwordCont, rspNode, true);
                            }

                            if (rstring == "R_RegisterDef")
                            {
                                R_RegisterController r_regCont = new R_RegisterController((R_RegisterDef)robject);
                                TriStateTreeNode r_regNode = this.sdTree.AddNode(r_regCont, rspNode, true);
                            }

                            if (rstring == "R_ChecksumDef")
                            {
                                R_ChecksumController r_checksumCont = new R_ChecksumController((R_ChecksumDef)robject);
                                TriStateTreeNode r_checksumNode = this.sdTree.AddNode(r_checksumCont, rspNode, true);
                            }
                        }

                    }
                }
            }
            // DisplayCmdsAndSelectRoot runs once, after the whole tree has been built.
            DisplayCmdsAndSelectRoot();
        }


        #endregion Tree management
    }
}
