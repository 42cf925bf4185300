/*
 * Builds the editor window's status strip, two tool strips and main menu strip in code rather than
 * in the designer. Each method creates its items, sets an icon from Properties.Resources and a
 * tooltip or caption, binds Click to handlers defined elsewhere on the form, and adds the finished
 * strip to form.Controls. The tool strips are then moved into tscTop's top panel. The menu method
 * first fills a ContextMenuStrip per menu and then moves those items into the top-level item's
 * drop-down. sdTree, tscTop, form and the copy, cut and paste menu items must already exist before
 * these methods run, because they are used directly while the strips are built.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Drawing;

using System.Windows.Forms;


using MK.Windows.Forms;

namespace ProtocolBuilderIDE
{
	public partial class PBScriptEditor : Form
	{
		#region Status Strip
		
		/// <summary>
		/// Visualizes the COM port in the status strip.
		/// </summary>
		private void VisualizeCOM()
		{
            // The COM indicator item; its inner LoadingLedCommControl is configured separately
            // from the ToolStrip item that hosts it, so both carry their own name, size and text.
            llX = new Comm.LoadLedComm();
            // Right alignment pins the indicator to the far end of the status strip. With AutoSize
            // off, the fixed 12x17 Size below is kept instead of being recomputed from the text.
            llX.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            llX.AutoSize = false;
            llX.LoadingLedCommControl.AccessibleName = "llX";
            llX.LoadingLedCommControl.Location = new System.Drawing.Point(236, 5);
            llX.LoadingLedCommControl.Name = "llX";
            // The inner control is switched on when it is created, so the indicator is lit from
            // the moment the strip appears.
            llX.LoadingLedCommControl.On = true;
            llX.LoadingLedCommControl.Size = new System.Drawing.Size(12, 17);
            llX.LoadingLedCommControl.TabIndex = 1;
            llX.LoadingLedCommControl.Text = "llX";
            // The 5-pixel top margin moves the 17-pixel-high item down inside the 22-pixel strip.
            llX.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            // MergeIndex only matters when ToolStripManager merges this strip with another; the
            // label (3) and indicator (4) keep that relative order.
            llX.MergeIndex = 4;
            llX.Name = "llX";
            llX.Size = new System.Drawing.Size(12, 17);
            llX.Text = "llX";
            
            // The status strip is created after the indicator, so the indicator can be added to it
            // in the same AddRange as the label.
            statusStrip = new global::System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1X = new System.Windows.Forms.ToolStripStatusLabel();
            // Unlike the indicator, the "COM:" label keeps AutoSize on, so its width follows its
            // text.
            this.toolStripStatusLabel1X.MergeIndex = 3;
            this.toolStripStatusLabel1X.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1X.Size = new System.Drawing.Size(34, 17);
            this.toolStripStatusLabel1X.Text = "COM:";            
            this.toolStripStatusLabel1X.AutoSize = true;
            // The label is added before the indicator. Because the indicator is right-aligned, it
            // sits at the opposite end of the strip rather than directly after the label.
            statusStrip.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1X, llX});
            statusStrip.Name = "ssMainX";
            statusStrip.Size = new System.Drawing.Size(1292, 22);
            statusStrip.Text = "statusStrip1X";
            
            // This adds the StatusStrip property, not the statusStrip field assigned above, so
            // what appears on the form depends on what that property returns.
            form.Controls.Add(StatusStrip);
		}
		
		#endregion
		
		#region Tool Strip & Menus
		
		/// <summary>
		/// Adds tool strip.
		/// </summary>
		private void AddTraceToolStrip()
		{
			// The resource manager reads the form's own .resx; GetObject returns object, hence the
			// casts to Image for the three edit menu items.
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBScriptEditor));
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripButton.Image")));
            this.cutToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("cutToolStripButton.Image")));
            this.pasteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pasteToolStripButton.Image")));
			// This builds the trace/log tool strip: start, stop and clear logging, then go to top
			// and go to end.
			tsTrace = new ToolStrip();
            startToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.RightHoverKRBBlue);
            startToolStripButtonX.ToolTipText = "Start Logging";
            // Each button holds its handler as a delegate bound here, so renaming or removing a
            // handler breaks this method at compile time rather than at click time.
            startToolStripButtonX.Click += new System.EventHandler(btStartLog_Click);
            tsTrace.Items.Add(startToolStripButtonX);
            stopToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.Stop);
            stopToolStripButtonX.ToolTipText = "Stop Logging";
            stopToolStripButtonX.Click += new System.EventHandler(btStopLog_Click);
            tsTrace.Items.Add(stopToolStripButtonX);
            clearToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.delete_12x12);
            clearToolStripButtonX.ToolTipText = "Clear Logging";
            clearToolStripButtonX.Click += new System.EventHandler(bnClearAll_Click);
            tsTrace.Items.Add(clearToolStripButtonX);
            // The separator divides the logging controls from the navigation buttons.
            tsTrace.Items.Add(new ToolStripSeparator());
            gototopToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.GoToTop);
            gototopToolStripButtonX.ToolTipText = "Go to Top";
            gototopToolStripButtonX.Click += new System.EventHandler(btGotToTopTA_Click);
            tsTrace.Items.Add(gototopToolStripButtonX);
            gotoendToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.GoToEnd);
            gotoendToolStripButtonX.ToolTipText = "Go to End";
            gotoendToolStripButtonX.Click += new System.EventHandler(btGotToEndTA_Click);
            tsTrace.Items.Add(gotoendToolStripButtonX);
            
            // A control has only one parent, so the next line moves tsTrace out of form.Controls
            // and into the top panel of tscTop. The panel is where the strip finally appears.
            form.Controls.Add(tsTrace);
            tscTop.TopToolStripPanel.Controls.Add(this.tsTrace);
		}
		
		/// <summary>
		/// Adds tool strip.
		/// </summary>
		private void AddMainToolStrip()
		{
			// The same three edit menu images are loaded again here, so whichever strip method
			// runs last sets them.
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBScriptEditor));
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripButton.Image")));
            this.cutToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("cutToolStripButton.Image")));
            this.pasteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pasteToolStripButton.Image")));
            // The main tool strip uses MyToolStrip rather than a plain ToolStrip. The buttons are
            // grouped as file and tree commands, script generation and editing, debugging, and
            // tracing, with separators between the groups.
            ts = new MyToolStrip();
            newToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.FileNew);
            newToolStripButtonX.ToolTipText = "New";
            newToolStripButtonX.Click += new System.EventHandler(OnNew);
			ts.Items.Add(newToolStripButtonX);
            openToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.FileOpen);
            openToolStripButtonX.ToolTipText = "Open";
            openToolStripButtonX.Click += new System.EventHandler(OnOpen);
			ts.Items.Add(openToolStripButtonX);
            saveToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.FileSave);
            saveToolStripButtonX.ToolTipText = "Save";
            // The Save button is created disabled. The Save menu item is a separate object that is
            // also created disabled, so enabling saving means enabling each of them.
            saveToolStripButtonX.Enabled = false;
            saveToolStripButtonX.Click += new System.EventHandler(OnSave);
			ts.Items.Add(saveToolStripButtonX);
            collapseToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.collapse);
            collapseToolStripButtonX.ToolTipText = "Collapse";
            // The tree buttons bind to methods on sdTree itself. If sdTree is null here, creating
            // the delegate throws a NullReferenceException before any button is added.
            collapseToolStripButtonX.Click += new System.EventHandler(sdTree.OnCollapse);
			ts.Items.Add(collapseToolStripButtonX);
            expandToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.expand);
            expandToolStripButtonX.ToolTipText = "Expand";
            expandToolStripButtonX.Click += new System.EventHandler(sdTree.OnExpand);
			ts.Items.Add(expandToolStripButtonX);
            expandAllToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.ExpandAll);
            expandAllToolStripButtonX.ToolTipText = "Expand All";
            expandAllToolStripButtonX.Click += new System.EventHandler(sdTree.OnExpandAll);
			ts.Items.Add(expandAllToolStripButtonX);
			// Separator between the file/tree group and the script generation group.
			ts.Items.Add(new ToolStripSeparator());
            generateToolStripButtonX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.wizardSmall);
            generateToolStripButtonX.ToolTipText = "Generate Script";
            generateToolStripButtonX.Click += new System.EventHandler(OnGenerateScript);
			ts.Items.Add(generateToolStripButtonX);
            toolStripButtonGotoEditorX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.editor);
            toolStripButtonGotoEditorX.ToolTipText = "Open in Script Editor";
            // The same handler is bound to "Open Script in Editor" in the Script menu, so the
            // button and the menu item behave the same.
            toolStripButtonGotoEditorX.Click += new System.EventHandler(toolStripButtonGotoEditorX_ClickX);
			ts.Items.Add(toolStripButtonGotoEditorX);
			ts.Items.Add(new ToolStripSeparator());
            toolStripButtonRunX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.DebugStart);
            toolStripButtonRunX.ToolTipText = "Start Debugging";
            toolStripButtonRunX.Click += new System.EventHandler(toolStripButtonRun_ClickX);
			ts.Items.Add(toolStripButtonRunX);
            toolStripButtonDebugRunX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.connect);
            toolStripButtonDebugRunX.ToolTipText = "Start Without Downloading";
            toolStripButtonDebugRunX.Click += new System.EventHandler(toolStripButtonDebugRun_ClickX);
			ts.Items.Add(toolStripButtonDebugRunX);
            // The toolbar stop button binds m_mniDebugStopT_ClickX, while the Debug menu's stop
            // item binds m_mniDebugStop_ClickX, so the two stop commands run different handlers.
            m_mniDebugStopTX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.DebugStop);
            m_mniDebugStopTX.ToolTipText = "Stop Debugging";
            m_mniDebugStopTX.Click += new System.EventHandler(m_mniDebugStopT_ClickX);
			ts.Items.Add(m_mniDebugStopTX);
            toolStripButtonDebugResetX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.button2_Image);
            toolStripButtonDebugResetX.ToolTipText = "Reset Device";
            // Reset shares m_mniDebugReset_ClickX with the Debug menu's Ctrl+F12 item.
            toolStripButtonDebugResetX.Click += new System.EventHandler(m_mniDebugReset_ClickX);
			ts.Items.Add(toolStripButtonDebugResetX);
            ts.Items.Add(new ToolStripSeparator());
			// The tracing buttons use the same three handlers as the Trace menu items, which also
			// have Alt shortcuts.
			tsb_StartSingleTracingX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.DebugStepOver);
            tsb_StartSingleTracingX.ToolTipText="Start Single Tracing";
            tsb_StartSingleTracingX.Click += new System.EventHandler(m_mniStartSingleTracing_ClickX);
            ts.Items.Add(tsb_StartSingleTracingX);
            tsb_StartContinousTracingX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.multiTrace);
            tsb_StartContinousTracingX.ToolTipText = "Start Continuous Tracing";
            tsb_StartContinousTracingX.Click += new System.EventHandler(m_mniStartContinousTracing_ClickX);
            ts.Items.Add(tsb_StartContinousTracingX);
            tsb_stopTracingX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.stoptrace);
            tsb_stopTracingX.ToolTipText = "Stop Tracing";
            tsb_stopTracingX.Click += new System.EventHandler(m_mnistopTracing_ClickX);
            ts.Items.Add(tsb_stopTracingX);
            // The settings button is built and wired but hidden below. Settings stays reachable
            // from File > Settings..., which binds OnSettings instead of this button's handler.
            toolStripButtonConfigEditorX = new ToolStripButton(ProtocolBuilderIDE.Properties.Resources.settings);
            toolStripButtonConfigEditorX.ToolTipText = "Settings...";
            toolStripButtonConfigEditorX.Click += new System.EventHandler(toolStripButtonConfigEditor_ClickX);
			ts.Items.Add(toolStripButtonConfigEditorX);
			toolStripButtonConfigEditorX.Visible = false;
            // As with the trace strip, this first Add is undone by the next line, which reparents
            // ts into the top tool strip panel.
            form.Controls.Add(ts);
            tscTop.TopToolStripPanel.Controls.Add(ts);
		}
		
		/// <summary>
		/// Adds the main menu strip.
		/// </summary>
		private void AddMainMenuStrip()
		{
			// Docking the menu strip to the top places it along the form's top edge. Its position
			// among other top-docked controls follows their order in form.Controls.
			ms = new MenuStrip();
			ms.Dock = DockStyle.Top;
			
            // The ContextMenuStrip is only a staging collection: items are built in it and then
            // moved into the File item's drop-down, leaving it empty.
            File_MenuStrip = new ContextMenuStrip();
            // This constructor takes text, image, click handler and name, so "&File" is also the
            // item's Name; the ampersand makes Alt+F the mnemonic.
            File_StripMenuItem = new ToolStripMenuItem("&File",null,null,"&File");
			ms.Items.Add(File_StripMenuItem);
            newToolStripMenuItemX = new ToolStripMenuItem("&New",ProtocolBuilderIDE.Properties.Resources.FileNew);
			// Ctrl+N, Ctrl+O and Ctrl+S below use Control as the modifier. The Trace menu reuses S
			// with Alt, so Ctrl+S saves and Alt+S starts single tracing.
			newToolStripMenuItemX.ShortcutKeys = Keys.N | Keys.Control;
			newToolStripMenuItemX.Click += new EventHandler(OnNew);
			File_MenuStrip.Items.Add(newToolStripMenuItemX);
            openToolStripMenuItemX = new ToolStripMenuItem("&Open...",ProtocolBuilderIDE.Properties.Resources.FileOpen);
			openToolStripMenuItemX.ShortcutKeys = Keys.O | Keys.Control;
			openToolStripMenuItemX.Click += new EventHandler(OnOpen);
			File_MenuStrip.Items.Add(openToolStripMenuItemX);
            saveToolStripMenuItemX = new ToolStripMenuItem("&Save",ProtocolBuilderIDE.Properties.Resources.FileSave);
			saveToolStripMenuItemX.ShortcutKeys = Keys.S | Keys.Control;
			// Disabled from the start, in the same way as the toolbar Save button.
			saveToolStripMenuItemX.Enabled = false;
			saveToolStripMenuItemX.Click += new EventHandler(OnSave);
			File_MenuStrip.Items.Add(saveToolStripMenuItemX);
            // Save As has neither an icon nor a shortcut, and it starts enabled, unlike Save.
            saveAsToolStripMenuItemX = new ToolStripMenuItem("Save &As...");
			saveAsToolStripMenuItemX.Click += new EventHandler(OnSaveAs);
			File_MenuStrip.Items.Add(saveAsToolStripMenuItemX);
			File_MenuStrip.Items.Add(new ToolStripSeparator());
            // The ampersand before t makes T the mnemonic key for Settings...
            m_mniScriptCongifurationEditorX = new ToolStripMenuItem("Se&ttings...", ProtocolBuilderIDE.Properties.Resources.settings);
			m_mniScriptCongifurationEditorX.Click+= new EventHandler(OnSettings);
			File_MenuStrip.Items.Add(m_mniScriptCongifurationEditorX);
            m_mniOptionsX = new ToolStripMenuItem("O&ptions...", ProtocolBuilderIDE.Properties.Resources.AppOption);
			m_mniOptionsX.Click+= new EventHandler(m_mniOptions_ClickX);
			File_MenuStrip.Items.Add(m_mniOptionsX);
			File_MenuStrip.Items.Add(new ToolStripSeparator());
            // Alt+F4 is set as the Exit item's shortcut and runs quitToolStripMenuItem_Click.
            exitToolStripMenuItemX = new ToolStripMenuItem("E&xit");
			exitToolStripMenuItemX.Click += new EventHandler(quitToolStripMenuItem_Click);
			exitToolStripMenuItemX.ShortcutKeys = Keys.F4 | Keys.Alt;
			File_MenuStrip.Items.Add(exitToolStripMenuItemX);
			
			// The items filled in above move into the menu item's own drop-down.
			File_StripMenuItem.DropDownItems.AddRange(File_MenuStrip.Items.Cast<ToolStripItem>().ToArray()); // Mono fires shortcuts only of DropDownItems
			
			
            Build_MenuStrip = new ContextMenuStrip();
            // The Script menu item is held in a local variable, unlike File, Debug and Trace,
            // which are stored in fields.
            ToolStripMenuItem tsmiBuildX = new ToolStripMenuItem("&Script", null, null, "&Script");
			ms.Items.Add(tsmiBuildX);
            m_mniGenerateScriptX = new ToolStripMenuItem("&Generate Script", ProtocolBuilderIDE.Properties.Resources.wizardSmall);
			m_mniGenerateScriptX.ShortcutKeys = Keys.G | Keys.Control;
			m_mniGenerateScriptX.Click+= new EventHandler(OnGenerateScript);
			Build_MenuStrip.Items.Add(m_mniGenerateScriptX);
            m_mniOpenInScriptEditorX = new ToolStripMenuItem("Open Script in &Editor", ProtocolBuilderIDE.Properties.Resources.editor);
			m_mniOpenInScriptEditorX.ShortcutKeys = Keys.E | Keys.Control;
			m_mniOpenInScriptEditorX.Click+= new EventHandler(toolStripButtonGotoEditorX_ClickX);
			Build_MenuStrip.Items.Add(m_mniOpenInScriptEditorX);
			// ToArray takes a snapshot first. Each item added to DropDownItems is removed from
			// Build_MenuStrip.Items, so copying straight from the live collection would change it
			// while it is still being read.
			tsmiBuildX.DropDownItems.AddRange(Build_MenuStrip.Items.Cast<ToolStripItem>().ToArray()); // Mono fires shortcuts only of DropDownItems
			
			// The Debug menu uses F5 to start, F6 to start without downloading, Ctrl+End to stop
			// and Ctrl+F12 to reset.
			Debug_MenuStrip = new ContextMenuStrip();
            Debug_StripMenuItem = new ToolStripMenuItem("&Debug", null, null, "&Debug");
			ms.Items.Add(Debug_StripMenuItem);
            m_mniDebugStartX = new ToolStripMenuItem("Star&t Debugging", ProtocolBuilderIDE.Properties.Resources.DebugStart1);
			m_mniDebugStartX.ShortcutKeys = Keys.F5;
			m_mniDebugStartX.Click+= new EventHandler(toolStripButtonRun_ClickX);
			Debug_MenuStrip.Items.Add(m_mniDebugStartX);
            m_mniDebugRunX = new ToolStripMenuItem("Start &Without Downloading", ProtocolBuilderIDE.Properties.Resources.connect);
			m_mniDebugRunX.ShortcutKeys = Keys.F6;
			m_mniDebugRunX.Click+= new EventHandler(toolStripButtonDebugRun_ClickX);
			Debug_MenuStrip.Items.Add(m_mniDebugRunX);
            m_mniDebugStopX = new ToolStripMenuItem("Sto&p Debugging", ProtocolBuilderIDE.Properties.Resources.DebugStop);
			m_mniDebugStopX.ShortcutKeys = Keys.End | Keys.Control;
			m_mniDebugStopX.Click+= new EventHandler(m_mniDebugStop_ClickX);
			Debug_MenuStrip.Items.Add(m_mniDebugStopX);
			
			// The separator divides the start and stop commands from the device reset command.
			Debug_MenuStrip.Items.Add(new ToolStripSeparator());
            m_mniDebugResetX = new ToolStripMenuItem("&Reset Device", ProtocolBuilderIDE.Properties.Resources.button2_Image);
			m_mniDebugResetX.ShortcutKeys = Keys.F12 | Keys.Control;
			m_mniDebugResetX.Click+= new EventHandler(m_mniDebugReset_ClickX);
			Debug_MenuStrip.Items.Add(m_mniDebugResetX);
			
			Debug_StripMenuItem.DropDownItems.AddRange(Debug_MenuStrip.Items.Cast<ToolStripItem>().ToArray()); // Mono fires shortcuts only of DropDownItems
			
			// The Trace menu's three items use Alt+S, Alt+C and Alt+P and share their handlers
			// with the matching toolbar buttons.
			Trace_MenuStrip = new ContextMenuStrip();
            Trace_StripMenuItem = new ToolStripMenuItem("&Trace", null, null, "&Trace");
			ms.Items.Add(Trace_StripMenuItem);
            m_mniStartSingleTracingX = new ToolStripMenuItem("Start &Single Tracing", ProtocolBuilderIDE.Properties.Resources.DebugStepOver);
            m_mniStartSingleTracingX.ShortcutKeys = Keys.S | Keys.Alt;
            m_mniStartSingleTracingX.Click += new System.EventHandler(m_mniStartSingleTracing_ClickX);
			Trace_MenuStrip.Items.Add(m_mniStartSingleTracingX);
            m_mniStartContinousTracingX = new ToolStripMenuItem("Start &Continuous Tracing", ProtocolBuilderIDE.Properties.Resources.multiTrace);
            m_mniStartContinousTracingX.ShortcutKeys = Keys.C | Keys.Alt;
            m_mniStartContinousTracingX.Click += new System.EventHandler(m_mniStartContinousTracing_ClickX);
			Trace_MenuStrip.Items.Add(m_mniStartContinousTracingX);
            // "Stop Tracing" has no ampersand, so it has no mnemonic letter; Alt+P is its only key
            // binding.
            m_mnistopTracingX = new ToolStripMenuItem("Stop Tracing", ProtocolBuilderIDE.Properties.Resources.stoptrace);
            m_mnistopTracingX.ShortcutKeys = Keys.P | Keys.Alt;
            m_mnistopTracingX.Click += new System.EventHandler(m_mnistopTracing_ClickX);
			Trace_MenuStrip.Items.Add(m_mnistopTracingX);
			Trace_StripMenuItem.DropDownItems.AddRange(Trace_MenuStrip.Items.Cast<ToolStripItem>().ToArray()); // Mono fires shortcuts only of DropDownItems
            // The menu strip is added last, after its four top-level items (File, Script, Debug,
            // Trace) have been filled.
            form.Controls.Add(ms);
		}
		#endregion
	}
}
