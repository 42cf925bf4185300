/*
 * Supplies the script editor's autocomplete lists, opens script tabs and handles the editor events
 * that track the caret's script section. GetKeywordsFromSettings fills one command dictionary per
 * section from an embedded XML resource. SetSection, run on mouse click and on delayed selection
 * change, sets the shared m_section field, and BuildAutocompleteMenu refills the shared items list
 * from that section's dictionary plus methods, keywords and the variables found by
 * SetUserAutocompleteVariables. CreateTab builds each text box, builds the menu once with
 * m_section reset to None, and keeps the popup in the box's TbInfo tag. Other handlers send serial
 * settings to the debugger, toggle tracepoints and, while debugging, mirror scrolling between m_tb
 * and fctb1.
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Media;
using MyXaml.Core;
using FarsiLibrary.Win;
using FastColoredTextBoxNS;
using Microsoft.CSharp;
using NJFLib.Controls;
using ConfigEditor;

namespace ProtocolBuilderIDE {
	public partial class PBScriptEditor : Form {

		#region AUTOCOMPLETE

		#region DebugData

		/// <summary>
		/// Expands the root node and its first N children, where N is the slave count, so the root
		/// must hold at least that many children. It then shows networkDef in the property grid and
		/// selects the root node.
		/// </summary>
		void DisplayCmdsAndSelectRoot() {
			sdTree.BeginUpdate();
			int N = networkDef.Slaves.Count;
			sdTree.Nodes[0].Expand();
			// Counts down from N and uses index i - 1, so with N = 3 children 2, 1 and 0 are
			// expanded; with N = 0 only the root is expanded.
			for (int i = N; i > 0; i--) {
				sdTree.Nodes[0].Nodes[i - 1].Expand();
			}
			sdTree.ResumeLayout();
			sdTree.EndUpdate();

			pgProperties.SelectedObject = networkDef;
			// set top node as selected
			sdTree.SelectedNode = sdTree.Nodes[0];

		}

		/// <summary>
		/// Finds the query element whose ColNr text equals n, searching the byte, word, dword,
		/// register and checksum lists in that order. The first match wins, so a ColNr repeated
		/// across lists resolves to the earlier list. With no match, sType stays "" and varDef
		/// stays null, and the caller has to check for that.
		/// </summary>
		private void Get_Q_NextItem(QueryDef queryDef, int n, out string sType, out Object varDef) {
			sType = "";
			varDef = null;
			bool bFound = false;
			if (!bFound) {
				foreach (Q_ByteDef element in queryDef.Q_ByteList) {
					// This is an exact string comparison against the decimal text of n, so for n =
					// 3 only a ColNr of "3" matches and "03" does not.
					if (element.ColNr == n.ToString()) {
						sType = "Q_ByteDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			// Each later list is searched only when no earlier list produced a match.
			if (!bFound) {
				foreach (Q_WordDef element in queryDef.Q_WordList) {
					if (element.ColNr == n.ToString()) {
						sType = "Q_WordDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (Q_DWordDef element in queryDef.Q_DWordList) {
					if (element.ColNr == n.ToString()) {
						sType = "Q_DWordDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (Q_RegisterDef element in queryDef.Q_RegisterList) {
					if (element.ColNr == n.ToString()) {
						sType = "Q_RegisterDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (Q_ChecksumDef element in queryDef.Q_ChecksumList) {
					if (element.ColNr == n.ToString()) {
						sType = "Q_ChecksumDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Works like Get_Q_NextItem on the response lists, in the order byte, word, dword,
		/// register, checksum. The first element whose ColNr text equals n wins, and without a
		/// match sType is "" and varDef is null.
		/// </summary>
		private void Get_R_NextItem(ResponseDef responseDef, int n, out string sType, out Object varDef) {
			sType = "";
			varDef = null;
			bool bFound = false;
			if (!bFound) {
				foreach (R_ByteDef element in responseDef.R_ByteList) {
					if (element.ColNr == n.ToString()) {
						sType = "R_ByteDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (R_WordDef element in responseDef.R_WordList) {
					if (element.ColNr == n.ToString()) {
						sType = "R_WordDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (R_DWordDef element in responseDef.R_DWordList) {
					if (element.ColNr == n.ToString()) {
						sType = "R_DWordDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (R_RegisterDef element in responseDef.R_RegisterList) {
					if (element.ColNr == n.ToString()) {
						sType = "R_RegisterDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
			if (!bFound) {
				foreach (R_ChecksumDef element in responseDef.R_ChecksumList) {
					if (element.ColNr == n.ToString()) {
						sType = "R_ChecksumDef";
						varDef = element;
						bFound = true;
						break;
					}
				}
			}
		}
		#endregion DebugData

		#region OTHER FUNCTIONS
		/// <summary>
		/// Sends the serial settings to the script debugger and returns true, or returns false when
		/// the machine reports no serial ports. The config editor supplies the defaults, and
		/// registry values replace them only when PB\Com reads "0".
		/// </summary>
		private bool SetCommDataToDebugger() {
			List<string> myPorts = new List<string>();
			foreach (string s in SerialPort.GetPortNames()) {
				myPorts.Add(s);
			}
			// The method stops here before the registry or the debugger is touched, so the
			// debugger keeps whatever settings it had before.
			if (myPorts.Count == 0) {
				LogFCTB2("Error - SetCommDataToDebugger(): There are no COM Ports detected on this computer...", err);
				return false;
			}
			

			// These defaults come from the config editor, with the enum values cast to int. They
			// are used whenever the registry holds no matching value.
			string com = m_oConfigEditor.ComPort;

			ConfigEditor.frmConfigEditor._comPortSettings comPortSettings_l = m_oConfigEditor.GetGomPortSettings();
			int iBaud = (int)(comPortSettings_l.enBaud_p);
			int iParity = (int)(comPortSettings_l.enParity_p);
			int iStopBit = (int)(comPortSettings_l.enStopBit_p);


				// register file type
				 RegistryUtilityNS.RegistryUtility registryUtility = new RegistryUtilityNS.RegistryUtility(@"DORTAZO");
				 // The .pbs association is written each time settings are sent, before any
				 // registry value is read.
				 registryUtility.Associate(".pbs", "pbsFile", "ext File", "logo.ico", m_sExe);
				String sCom = String.Empty;
				String sBaud = String.Empty;
				String sParity = String.Empty;
				String sStopBit = String.Empty;
				// When PB\Com is missing or is not "0", sCom, sBaud, sParity and sStopBit stay
				// empty. The status label then reads " , , " while the debugger still gets the
				// config editor values.
				if (registryUtility[@"PB\Com"] != null && registryUtility[@"PB\Com"].ToString() == "0") {
					if (registryUtility[@"PB\RS\Port"] != null) {
						sCom = registryUtility[@"PB\RS\Port"].ToString();
						// A stored port name replaces the config editor's port for the debugger
						// call below.
						com = sCom;
					}

					if (registryUtility[@"PB\RS\Baud"] != null) {
					sBaud = registryUtility[@"PB\RS\Baud"].ToString();
						
						// Only the exact rates listed here are mapped. A stored value such as
						// "14400" leaves iBaud at the config editor value, but sBaud still carries
						// "14400" to InitializeRS and to the status label.
						if (sBaud == "110")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br110;
						}
						if (sBaud == "300")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br300;
						}
						if (sBaud == "600")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br600;
						}
						if (sBaud == "1200")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br1200;
						}
						if (sBaud == "2400")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br2400;
						}
						if (sBaud == "4800")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br4800;
						}
						if (sBaud == "9600")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br9600;
						}
						if (sBaud == "19200")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br19200;
						}
						if (sBaud == "38400")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br38400;
						}
						if (sBaud == "57600")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br57600;
						}
						if (sBaud == "115200")
						{
							iBaud = (int)frmConfigEditor.BaudRates.br115200;
						}
					}

					if (registryUtility[@"PB\RS\Parity"] != null) {
						sParity = registryUtility[@"PB\RS\Parity"].ToString();
						// Matching is case-sensitive, so "none" or "EVEN" leave iParity at the
						// config editor value.
						if (sParity == "None")
						{
							iParity = (int)frmConfigEditor.Parities.None;
						}
						if (sParity == "Even")
						{
							iParity = (int)frmConfigEditor.Parities.Even;
						}
						if (sParity == "Odd")
						{
							iParity = (int)frmConfigEditor.Parities.Odd;
						}
					}

					if (registryUtility[@"PB\RS\StopBits"] != null) {
						sStopBit=registryUtility[@"PB\RS\StopBits"].ToString();
						// Only "1" and "2" are mapped, and any other stored text keeps the default
						// stop bits.
						if (sStopBit == "1")
						{
							iStopBit = (int)frmConfigEditor.StopBits.sb1;
						}
						if (sStopBit == "2")
						{
							iStopBit = (int)frmConfigEditor.StopBits.sb2;
						}

					}


					if (m_oConfigEditor != null) {
					
						// The raw registry strings are passed on, and any of them is empty when
						// its key was missing.
						m_oConfigEditor.InitializeRS(sCom, sBaud, sParity, sStopBit);
					}
				}


				if (m_oScriptDebugger != null) {
					// Runs whether or not the registry override happened, so com and the three
					// ints always reach an existing debugger.
					m_oScriptDebugger.setComm(com, iBaud, iParity, iStopBit);
				}

				// The label is built from the registry strings only, so it shows what was read
				// from the registry and not the values in effect.
				toolStripStatusLabel9.Text = " ";
				toolStripStatusLabel9.Text += sBaud;
				toolStripStatusLabel9.Text +=   ", ";
				toolStripStatusLabel9.Text += sParity;
				toolStripStatusLabel9.Text += ", ";
				toolStripStatusLabel9.Text += sStopBit;



				return true;
			
		}

		/// <summary>
		/// Returns the text of c between the first occurrence of a and the first occurrence of b.
		/// For a = "(", b = ")", c = "decl(x,1)": the start is 4 + 1 = 5 and the length is 8 - 4 -
		/// 1 = 3, which gives "x,1". Both strings must occur in c, with b after a, or Substring
		/// throws; SetUserAutocompleteVariables checks this before calling.
		/// </summary>
		public string GetSubstringByString(string a, string b, string c) {
			return c.Substring((c.IndexOf(a) + a.Length), (c.IndexOf(b) - c.IndexOf(a) - a.Length));
		}

		/// <summary>
		/// Rebuilds userVariables from the decl lines that come before the first line starting with
		/// SECTION_INIT. From each line it takes the first comma-separated item inside the
		/// parentheses and adds it once.
		/// </summary>
		private void SetUserAutocompleteVariables() {
			// Search for Variables
			userVariables.Clear();
			var lines = CurrentTB.TextSource.GetLines();

			foreach (var line in lines) {
				if (!string.IsNullOrEmpty(line)) {
					var trimmedLine = line.Trim();

					if (!string.IsNullOrEmpty(trimmedLine)) {
						string firstChars = string.Empty;
						// A trimmed line shorter than 12 characters can't start with SECTION_INIT.
						// The stop only triggers at the start of a line, and any declarations
						// below that line are never read.
						if (trimmedLine.Length >= 12) {
							firstChars = trimmedLine.Substring(0, 12);
							// wenn der Section_INIT erkannt wird, dann soll der Scan aufhoeren
							if (firstChars == "SECTION_INIT") {
								break;
							}
						}
						if (trimmedLine.Length >= 4) {
							firstChars = trimmedLine.Substring(0, 4);
							// The prefix test is case-sensitive and matches any line that starts
							// with "decl".
							if (firstChars == "decl") {
								// extract Variabilen
								int index = trimmedLine.IndexOf(",");
								// Only decl lines containing a comma and a ")" after the "(" are
								// read, so a line still being typed does not reach
								// GetSubstringByString.
								if (index != -1 && trimmedLine.IndexOf(")") > trimmedLine.IndexOf("(")) {
									// For "decl(speed,2)" this yields "speed,2", and the split
									// below keeps "speed".
									string sVariable = GetSubstringByString("(", ")", trimmedLine);
									if (!string.IsNullOrEmpty(sVariable)) {
										sVariable = sVariable.Split(',')[0];
										// The duplicate check uses plain string equality, so
										// "Speed" and "speed" are both kept.
										bool bVariableFound = userVariables.Exists(element => element == sVariable);
										if (!bVariableFound) {
											userVariables.Add(sVariable);
										}
									}
								}
							}
						}

					}
				}
			}


		}


		/// <summary>
		/// Clears and refills the shared items list for the current m_section. The order is section
		/// entries, then methods, keywords, user variables and finally the three spacing and enter
		/// snippets. Snippets appear only in the None section.
		/// </summary>
		private void BuildAutocompleteMenu() {

			items.Clear();

			if (m_section == Section.None) {
				foreach (var item in snippets) {
					items.Add(new SnippetAutocompleteItem(item) { ImageIndex = 1 });
				}
			}
			// Variables are rescanned only in the None section, and only when snippets were added.
			// Other sections reuse the variables from the last scan, for example the one
			// Shift+comma starts in the Config section.
			if (m_section == Section.None) {
				if (items.Count > 0) {
					SetUserAutocompleteVariables();
				}
			}

			if (m_section == Section.Config) {
				foreach (KeyValuePair<string, string> kvp in commands_Config) {
					// The dictionary key becomes the snippet text, and its value becomes the
					// tooltip body. The tooltip title shows the key with every '^' removed, and
					// the Tag string records which section the entry came from.
					DeclarationSnippet configItem = new DeclarationSnippet(kvp.Key);
					configItem.ToolTipTitle = configItem.Text.Replace("^", "");
					configItem.ToolTipText = kvp.Value;
					configItem.Tag = "configItem";
					configItem.ImageIndex = 0;
					items.Add(configItem);
				}
			}

			if (m_section == Section.Init) {
				foreach (KeyValuePair<string, string> kvp in commands_Init) {
					DeclarationSnippet configItem = new DeclarationSnippet(kvp.Key);
					configItem.ToolTipTitle = configItem.Text.Replace("^", "");
					configItem.ToolTipText = kvp.Value;
					configItem.Tag = "initItem";
					configItem.ImageIndex = 0;
					items.Add(configItem);
				}
			}

			if (m_section == Section.Run ) {
				foreach (KeyValuePair<string, string> kvp in commands_Run) {
					DeclarationSnippet configItem = new DeclarationSnippet(kvp.Key);
					configItem.ToolTipTitle = configItem.Text.Replace("^", "");
					configItem.ToolTipText = kvp.Value;
					configItem.Tag = "runItem";
					configItem.ImageIndex = 0;
					items.Add(configItem);
				}
			}

			if (m_section == Section.Error) {
				foreach (KeyValuePair<string, string> kvp in commands_Error) {
					DeclarationSnippet configItem = new DeclarationSnippet(kvp.Key);
					configItem.ToolTipTitle = configItem.Text.Replace("^", "");
					configItem.ToolTipText = kvp.Value;
					configItem.Tag = "errorItem";
					configItem.ImageIndex = 0;
					items.Add(configItem);
				}
			}

			if (m_section == Section.Fatal) {
				foreach (KeyValuePair<string, string> kvp in commands_Fatal) {
					DeclarationSnippet configItem = new DeclarationSnippet(kvp.Key);
					configItem.ToolTipTitle = configItem.Text.Replace("^", "");
					configItem.ToolTipText = kvp.Value;
					configItem.Tag = "fatalItem";
					configItem.ImageIndex = 0;
					items.Add(configItem);
				}
			}


			// Methods, keywords and user variables are added in every section, after the
			// section-specific entries.
			foreach (var item in methods) {
				items.Add(new MethodAutocompleteItem(item) { ImageIndex = 2 });
			}

			foreach (var item in keywords) {
				items.Add(new AutocompleteItem(item));
			}

			foreach (var item in userVariables) {
				AutocompleteItem userVariable = new AutocompleteItem(item);
				// The trailing "*" in the tooltip title sets user variables apart from built-in
				// entries.
				userVariable.ToolTipTitle = item + "*";
				userVariable.ToolTipText = "user defined variable";
				userVariable.Tag = "variable";
				userVariable.ImageIndex = 2;
				items.Add(userVariable);
			}

			//add your own method
			items.Add(new InsertSpaceSnippet());
			// The pattern matches a whole fragment made of a word, one or more of = < > ! :, and
			// another word, such as "x<=5".
			items.Add(new InsertSpaceSnippet(@"^(\w+)([=<>!:]+)(\w+)$"));
			items.Add(new InsertEnterSnippet());
		}

		/// <summary>
		/// Loads the per-section command tables from the embedded resource. Each DataTable name
		/// selects a section, and each row supplies the command in column 0 and the tooltip text in
		/// column 1. Because rows are stored through the indexer, a repeated command overwrites the
		/// earlier one and the last row wins.
		/// </summary>
		void GetKeywordsFromSettings() {
			string directory = Path.GetDirectoryName(Application.ExecutablePath);
			string[] files = Directory.GetFiles(directory, "*.xml");

			Stream fs = null;
			try {
				Assembly myAssembly = Assembly.GetEntryAssembly();
				// Get the embedded resource stream.
				fs = myAssembly.GetManifestResourceStream("ProtocolBuilderIDE.settings.config.xml");
			} catch (Exception ex) {
				MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			try {

				if (fs != null) {
					DataSet dsResult = new DataSet();
					dsResult.ReadXml(fs);

					string sectionTable = null; string cmd = null; string tag = null;
					foreach (DataTable table in dsResult.Tables)
					{
						foreach (var item in table.Rows)
						{
							sectionTable = table.TableName;
							// A DBNull cell gives "" from ToString, so rows with an empty command
							// or tooltip are skipped below. A row with fewer than two columns
							// throws, and the outer catch stops loading all remaining tables.
							cmd = ((System.Data.DataRow)(item)).ItemArray.ElementAt(0).ToString();
							tag = ((System.Data.DataRow)(item)).ItemArray.ElementAt(1).ToString();

							if (cmd != "" && tag != "")
							{
                                switch (sectionTable)
                                {
                                    case "SECTION_CONFIG":
                                        commands_Config[cmd] = tag;
                                        break;
                                    case "SECTION_INIT":
                                        commands_Init[cmd] = tag;
                                        break;
                                    case "SECTION_RUN":
                                        commands_Run[cmd] = tag;
                                        break;
                                    case "SECTION_ERROR":
                                        commands_Error[cmd] = tag;
                                        break;
                                    case "SECTION_FATAL":
                                        commands_Fatal[cmd] = tag;
                                        break;
                                    default:
                                        // The message appears once per row, so an unknown table
                                        // with five valid rows shows five messages.
                                        string txt = string.Format("Section {0} not supportet", sectionTable );
                                        MessageBox.Show(txt, "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        break;
                                }
							}

						}
					}

				}


			}

			catch (Exception ex) {
				MessageBox.Show("Failed to load the configuration file. Reason(" + ex.Message + ")",
					"Application Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}


		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Clears fctb2, then opens an untitled script tab.
			fctb2.Clear();
			CreateTab(null);
		}

		/// <summary>
		/// Builds a text box for fileName, or an empty one when fileName is null, and adds it as a
		/// new selected tab. It hooks up the editor events, builds the autocomplete popup and
		/// stores that popup in the box's TbInfo tag. If any step throws, the user can choose
		/// Retry, which runs CreateTab again with the same file.
		/// </summary>
		private void CreateTab(string fileName)
		{
			try
			{
				var tb = new FastColoredTextBox();
				// m_tb always refers to the most recently created box, and the debug scroll
				// mirroring uses it.
				m_tb = tb;
				tb.Font = new Font("Consolas", 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
				tb.ContextMenuStrip = cmMain;
				tb.Dock = DockStyle.Fill;
				tb.BorderStyle = BorderStyle.Fixed3D;
				tb.VirtualSpace = true;
				tb.LeftPadding = 17;
				tb.Language = Language.PBScript;
				tb.AddStyle(new MarkerStyle(new SolidBrush(Color.FromArgb(50, Color.Gray))));
				tb.CharHeight = 15;
				tb.CharWidth = 7;
				tb.Zoom = 100;
				tb.Zooming = true;
			
				FATabStripItem tsi = new FATabStripItem(fileName != null ? Path.GetFileName(fileName) : "[New Script]", tb);
				tsi.Tag = fileName;
				tsi.Image = global::ProtocolBuilderIDE.Properties.Resources.script;
				if (fileName != null)
					tb.Text = File.ReadAllText(fileName);
				// Undo history is cleared after loading, so the loaded text can't be undone away,
				// and IsChanged is reset so the new tab doesn't count as modified.
				tb.ClearUndo();
				tb.Tag = new TbInfo();
				tb.IsChanged = false;
				tsFiles.AddTab(tsi);
				tsFiles.SelectedItem = tsi;
				tb.Focus();
				// The delayed text and selection handlers fire only after 1000 ms without further
				// changes, which limits how often the object explorer rebuild and word
				// highlighting run.
				tb.DelayedTextChangedInterval = 1000;
				tb.DelayedEventsInterval = 1000;
				tb.KeyDown += new KeyEventHandler(tb_KeyDown);
				tb.TextChangedDelayed += new EventHandler<TextChangedEventArgs>(tb_TextChangedDelayed);
				tb.SelectionChangedDelayed += new EventHandler(tb_SelectionChangedDelayed);
				tb.MouseClick += new MouseEventHandler(tb_MouseClick);
				tb.MouseDoubleClick += new MouseEventHandler(tb_MouseDoubleClick); // fuer Breakpoint
				tb.Scroll += new ScrollEventHandler(m_tb_Scroll);

				tb.ChangedLineColor = changedLineColor;
				if (btHighlightCurrentLine.Checked)
					tb.CurrentLineColor = currentLineColor;
				// This records the current-line colour as it stands after the highlight toggle has
				// been applied.
				DefaultCurrentLineColor = tb.CurrentLineColor;
				tb.HighlightingRangeType = HighlightingRangeType.VisibleRange;
				tb.LineNumberStartValue = 1;
				
				//create autocomplete popup menu
				popupMenu = new AutocompleteMenu(tb);
				popupMenu.Items.ImageList = ilAutocomplete;
				popupMenu.Opening += new EventHandler<CancelEventArgs>(popupMenu_Opening);
			 

				#region AUTOCOMPLETE
				// m_section is shared by all tabs, so a new tab starts with the None-section menu
				// until SetSection runs.
				m_section = Section.None;
				//build autocomplete menu


				BuildAutocompleteMenu();
				popupMenu.Items.SetAutocompleteItems(items);
				// Letters, digits, underscore, dot, colon and = ! < > all count as part of the
				// typed fragment the menu searches with.
				popupMenu.SearchPattern = @"[\w\.:=!<>]";
				(tb.Tag as TbInfo).popupMenu = popupMenu;
				if (fileName != null)
					fctb1_SetEmtyRowCount();


				#endregion AUTOCOMPLETE

				fctb1.Scroll += new ScrollEventHandler(fctb1_Scroll);
				fctb1.MouseUp += new MouseEventHandler(fctb1_MouseUp);

				fctb1.BackColor = Color.FromArgb(15, Color.Lime);
				fctb1.Zooming = false;
			

			} catch (Exception ex) {
				// Each failed attempt asks again, and Cancel leaves without adding a tab.
				if (MessageBox.Show(ex.Message, "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
					CreateTab(fileName);
			}
		}

		/// <summary>
		/// Sizes the tab strip to the panel height. When the splitter is expanded, the width is the
		/// container width minus the split position minus 5: 1000 - 300 - 5 = 695. When it is
		/// collapsed, the width is panel 1's width minus 5.
		/// </summary>
		private void PBScriptEditor_Resize(object sender, EventArgs e) {

			tsFiles.Height = splitContainer1.Panel1.Height;
			if (Splitter1.currentState == SplitterState.Expanded || Splitter1.currentState == SplitterState.Expanding) {
				tsFiles.Width = splitContainer1.Width - Splitter1.SplitPosition-5;
			}

			if (Splitter1.currentState == SplitterState.Collapsed || Splitter1.currentState == SplitterState.Collapsing) {
				tsFiles.Width = splitContainer1.Panel1.Width - 5;
			}
			tsFiles.Invalidate();

		}

		/// <summary>
		/// Applies the same width rules as the resize handler, for whichever state the splitter is
		/// in after the click.
		/// </summary>
		private void Splitter1_Click(object sender, EventArgs e) {
			if (Splitter1.currentState == SplitterState.Collapsed || Splitter1.currentState == SplitterState.Collapsing) {
				tsFiles.Width = splitContainer1.Panel1.Width - 5;
			}
			if (Splitter1.currentState == SplitterState.Expanded || Splitter1.currentState == SplitterState.Expanding) {
				tsFiles.Width = splitContainer1.Width - Splitter1.SplitPosition - 5;
			}
			tsFiles.Invalidate();
		}

		private void Splitter1_Move(object sender, EventArgs e) {
			// The sender has to be a CollapsibleSplitter, because spl is used without a null
			// check.
			NJFLib.Controls.CollapsibleSplitter spl = sender as CollapsibleSplitter;
			tsFiles.Width = splitContainer1.Width - spl.SplitPosition - 5;
			tsFiles.Invalidate();
		}

		/// <summary>
		/// While debugging, copies fctb1's vertical scroll position to the script box so both panes
		/// show the same rows. A new value of 0 is not copied, but the script box is still
		/// repainted.
		/// </summary>
		void fctb1_Scroll(object sender, ScrollEventArgs e) {
			if (m_bDebuging) {
				if (e.NewValue > 0) {
					m_tb.VerticalScroll.Value = e.NewValue;
					m_tb.UpdateScrollbars();
				} m_tb.Invalidate();
			}
		}

		/// <summary>
		/// This is the mirror of fctb1_Scroll: the script box's scroll position is copied to fctb1
		/// while debugging.
		/// </summary>
		void m_tb_Scroll(object sender, ScrollEventArgs e) {
			if (m_bDebuging) {
				if (e.NewValue > 0) {
					fctb1.VerticalScroll.Value = e.NewValue;
					fctb1.UpdateScrollbars();
				}
				fctb1.Invalidate();
			}
		}

		/// <summary>
		/// Cancels opening the menu when the character left of the caret carries the comment
		/// (green) style. If that style isn't registered the index is negative and nothing is
		/// blocked, and at column 0 there is no character to test.
		/// </summary>
		void popupMenu_Opening(object sender, CancelEventArgs e)
		{
			//---block autocomplete menu for comments
			int styleIndex = CurrentTB.GetStyleIndex(CurrentTB.SyntaxHighlighter.GreenStyle);
			if (styleIndex >= 0)
				if (CurrentTB.Selection.Start.iChar > 0)
				{
					var c = CurrentTB[CurrentTB.Selection.Start.iLine][CurrentTB.Selection.Start.iChar - 1];
					// Character styles are stored as bit flags, so the index is turned into its
					// mask and tested with a bitwise AND.
					var mask = Range.ToStyleIndex(styleIndex);
					if ((c.style & mask) != 0)
						e.Cancel = true;
				}
		}

		/// <summary>
		/// Walks upward from the caret line, and the first line containing a SECTION_ marker
		/// decides the section. The match is a plain substring test, so a marker anywhere in a line
		/// counts. If no line above holds a marker, the label is cleared and m_section keeps its
		/// previous value.
		/// </summary>
		private void SetSection(FastColoredTextBox tb)
		{
			int i = tb.Selection.Start.iLine;	 // this is the currently selected line in the text box

			string f = tb.Lines[i];				// this is the entire line
			string s = f;							// this had to be here for some reason..

			// Within one line the markers are tested in the order CONFIG, INIT, RUN, ERROR, FATAL,
			// so a line that holds two markers resolves to the earlier one in that order.
			while (i >= 0)// scan through the file from the current location up
			{
				int index = s.IndexOf("SECTION_CONFIG");	 // if we're in CONFIG section
				if (index >= 0)
				{
					lbWordUnderMouse.Text = "SECTION_CONFIG";
					m_section = Section.Config;
					return;
				}
				index = s.IndexOf("SECTION_INIT");	 // if we're in INIT section
				if (index >= 0)
				{
					lbWordUnderMouse.Text = "SECTION_INIT";
					m_section = Section.Init;
					return;
				}
				index = s.IndexOf("SECTION_RUN");	 // if we're in RUN section
				if (index >= 0)
				{
					lbWordUnderMouse.Text = "SECTION_RUN";
					m_section = Section.Run;
					return;
				}
				index = s.IndexOf("SECTION_ERROR");	 // if we're in ERROR section
				if (index >= 0)
				{
					lbWordUnderMouse.Text = "SECTION_ERROR";
					m_section = Section.Error;
					return;
				}
				index = s.IndexOf("SECTION_FATAL");	 // if we're in FATAL section
				if (index >= 0)
				{
					lbWordUnderMouse.Text = "SECTION_FATAL";
					m_section = Section.Fatal;
					return;
				}
				else
				{
					// The label is cleared for every line without a marker and set again once a
					// marker is found further up.
					lbWordUnderMouse.Text = "";
					i--;	// go up one line then parse
					if (i == -1)
						return;
					f = tb.Lines[i];
					s = f;
				}
			}
		}


		/// <summary>
		/// Recomputes the section on every click so that the next menu rebuild uses the commands
		/// for where the caret now is.
		/// </summary>
		void tb_MouseClick(object sender, MouseEventArgs e) {
			FastColoredTextBox tb = sender as FastColoredTextBox;
			CurrentTB.SelectionColor = Color.FromArgb(60, Color.Blue);

			SetSection(tb); 
		}

		/// <summary>
		/// While debugging, a click in fctb1 moves the script box's caret to the start of the same
		/// line number and paints that line in the debug colour.
		/// </summary>
		void fctb1_MouseUp(object sender, MouseEventArgs e)
		{
			if (m_bDebuging)
			{
				FastColoredTextBox tb = sender as FastColoredTextBox;
				// get row Nr.
				int iRow = tb.Selection.Start.iLine;
				// show line in the editor
				CurrentTB.Selection.Start = new Place(0, iRow);
				CurrentTB.CurrentLineColor = debugLineColor;  
				CurrentTB.Invalidate();

			}
		}

		/// <summary>
		/// A double-click in the left indent toggles a tracepoint on that line. m_TProw is the
		/// 1-based line and m_TPcol is the leading-space count plus one, so index 4 with two
		/// leading spaces gives row 5, column 3. The debugger is told only in Run or Download
		/// status, and a removal is sent as 0, 0.
		/// </summary>
		void tb_MouseDoubleClick(object sender, MouseEventArgs e) {
			FastColoredTextBox tb = sender as FastColoredTextBox;
			if (e.X < tb.LeftIndent) {
				Place p = tb.PointToPlace(e.Location);
				// Testzeile 1
				m_TProw = p.iLine; m_TProw++;
				// Testspalte
				m_TPcol = tb[p.iLine].StartSpacesCount; m_TPcol++;
				if (tb.Tracepoints.Contains(p.iLine)) {
					tb.Tracepoints.Remove(p.iLine);
					if (m_comStatus == ComStatus.Run || m_comStatus == ComStatus.Download ) {
						m_oScriptDebugger.setTracepoint(0, 0, m_iTraceType);
						
					}
				} else {
					tb.Tracepoints.Add(p.iLine);
					if (m_comStatus == ComStatus.Run || m_comStatus == ComStatus.Download ) {
						m_oScriptDebugger.setTracepoint(m_TProw, m_TPcol, m_iTraceType);
						
					}
				}
			}
		}
 
		/// <summary>
		/// Every key press ends with a menu rebuild for the current section. Shift+comma in the
		/// Config section first rescans the variables, and Ctrl+K opens the menu of the current
		/// tab.
		/// </summary>
		void tb_KeyDown(object sender, KeyEventArgs e) {
			if (m_section == Section.Config) {
				// we want the variables..
				if (e.Modifiers == Keys.Shift && e.KeyCode == Keys.Oemcomma) {

					SetUserAutocompleteVariables();
				}
			}

			// The modifiers must equal Control exactly, so Ctrl+Shift+minus does not also trigger
			// this backward step.
			if (e.Modifiers == Keys.Control && e.KeyCode == Keys.OemMinus) {
				//backward
				NavigateBackward();

				e.Handled = true;
			}

			if (e.Modifiers == (Keys.Shift | Keys.Control) && e.KeyCode == Keys.OemMinus) {
				//forward
				NavigateForward();

				e.Handled = true;
			}

			if (e.KeyData == (Keys.K | Keys.Control)) {
				//invoke code completion
				(CurrentTB.Tag as TbInfo).popupMenu.Show(true);

				e.Handled = true;
			}

			BuildAutocompleteMenu();
		}

		/// <summary>
		/// Runs after the selection has been still for the delay. It updates the section, shows the
		/// 1-based line and column (caret at 0,0 shows 1 and 1), stamps the line's visit time and
		/// highlights other visible copies of the word under the caret.
		/// </summary>
		void tb_SelectionChangedDelayed(object sender, EventArgs e) {

			FastColoredTextBox tb = sender as FastColoredTextBox;
			// check context of Cursor for mouseover Help
			SetSection(tb);

			int x = tb.Selection.Start.iLine; x++;
			int y = tb.Selection.Start.iChar; y++;
			toolStripStatusLabel4.Text = x.ToString();
			toolStripStatusLabel8.Text = y.ToString();
			//--remember last visit time
			if (tb.Selection.IsEmpty && tb.Selection.Start.iLine < tb.LinesCount)
				if (lastNavigatedDateTime != tb[tb.Selection.Start.iLine].LastVisit)
				{
					tb[tb.Selection.Start.iLine].LastVisit = DateTime.Now;
					lastNavigatedDateTime = tb[tb.Selection.Start.iLine].LastVisit;
				}
			//--highlight same words
			tb.VisibleRange.ClearStyle(tb.Styles[0]);
			// Highlighting happens only for an empty selection, and the earlier highlights have
			// already been cleared above.
			if (!tb.Selection.IsEmpty)
				return;//user selected diapason
			Range r;
			r = tb.Selection.GetFragment(@"\w");
			string text = r.Text;
			if (text.Length == 0)
				return;
			// The fragment holds only word characters, so placing it between \b anchors matches
			// whole-word occurrences in the visible range only.
			Range[] sameWords = tb.VisibleRange.GetRanges("\\b" + text + "\\b").ToArray();

			// A single match is the word itself, so nothing is highlighted unless it occurs at
			// least twice.
			if (sameWords.Length > 1)
			{
				foreach (var sameWord in sameWords)
				{

					sameWord.SetStyle(tb.Styles[0]);
				}
			}
		}

		void tb_TextChangedDelayed(object sender, TextChangedEventArgs e) {
			FastColoredTextBox tb = sender as FastColoredTextBox;
			// The text is read here on the UI thread, and only the string goes to the thread pool,
			// so the object explorer rebuild never touches the text box.
			string tbText = tb.Text;

			ThreadPool.QueueUserWorkItem(o => ReBuildObjectExplorer(tbText));

			HighlightInvisibleChars(e.ChangedRange);
			CurrentTB.SelectionColor = Color.FromArgb(60, Color.Blue);
		}

		/// <summary>
		/// Restyles only the changed range. When the toggle is on, the pattern marks each line's
		/// last character, the character before a CRLF and every whitespace character.
		/// </summary>
		private void HighlightInvisibleChars(Range range) {
			range.ClearStyle(invisibleCharsStyle);
			if (btInvisibleChars.Checked)
				range.SetStyle(invisibleCharsStyle, @".$|.\r\n|\s");
		}
		#endregion OTHER FUNCTIONS

		#endregion AUTOCOMPLETE
	}
}
