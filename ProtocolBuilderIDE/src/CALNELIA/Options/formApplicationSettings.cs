/*
 * Options dialog that loads each setting from an ApplicationSettings store into checkboxes, a
 * four-digit count box and the window geometry, then writes them back when it closes. The
 * constructor reads each key, seeds any missing flag key with its field default, keeps the stored
 * text in the matching m_ field and sets the checkbox from it. The CheckedChanged handlers then
 * keep each field at "1" or "0" as the user clicks. Form1_Closing copies the fields, the count
 * text and the size and state into appSettings, and OK then calls SaveConfiguration. GetOptions
 * and GetMaxLinesLoggingTab let the caller read the chosen values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace CALNELIA.Options
{
	/// <summary>
	/// Options dialog; each option is held as "1" or "0" in a string field and written back to the
	/// settings store when the form closes.
	/// </summary>
	public class formApplicationSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// A "1" default means the checkbox starts checked when the key is missing from the store.
		/// </summary>
		private string     m_AutosaveByChanges             = "1";
		private string     m_SaveAsProjectname             = "1";
		/// <summary>
		/// Empty string defaults read as unchecked, because only "1" checks a box.
		/// </summary>
		private string     m_AskOnDelete                   = String.Empty;
		private string     m_ShowTraceTabInfo              = String.Empty;
		private string     m_ShowMonitorTabInfo            = String.Empty;
		private string     m_ShowScriptTabInfoAfterGen     = String.Empty;
		private string     m_MaxLinesLoggingTab            = "1";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Each checkbox mirrors one m_ field through its CheckedChanged handler, which the
		/// designer code wires up.
		/// </summary>
		private System.Windows.Forms.CheckBox cbAutosaveByChanges;
		private System.Windows.Forms.CheckBox cbSaveAsProjectname;
		private System.Windows.Forms.CheckBox cbAskOnDelete;
		private System.Windows.Forms.CheckBox cbShowTraceTabInfo;
		private System.Windows.Forms.CheckBox cbShowMonitorTabInfo;
		private System.Windows.Forms.CheckBox cbShowScriptTabInfoAfterGen;
		private System.Windows.Forms.CheckBox cbMaxLinesLoggingTab;

		/// <summary>
		/// Every read and write of the stored options goes through this instance; it is created in
		/// the constructor and disposed in Dispose.
		/// </summary>
		CALNELIA.Configuration.ApplicationSettings appSettings;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Holds the logging line count, kept apart from the cbMaxLinesLoggingTab flag.
		/// </summary>
		private System.Windows.Forms.MaskedTextBox maskedTextBox1;
		private System.Windows.Forms.ToolTip toolTip1;

		public formApplicationSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Each '0' in the mask is a digit position, so the box holds at most four digits (0 to
			// 9999).
			maskedTextBox1.Mask = "0000";
			// These handlers are attached here rather than in InitializeComponent, so they exist
			// only after the mask is set.
			maskedTextBox1.MaskInputRejected += new MaskInputRejectedEventHandler(maskedTextBox1_MaskInputRejected);
			maskedTextBox1.KeyDown += new KeyEventHandler(maskedTextBox1_KeyDown);

			// This must run before the first GetValue call below.
			appSettings = new CALNELIA.Configuration.ApplicationSettings();

			// Allow Escape (close command)
			this.KeyPreview = true;

			// Initialize configuration data

			// Auto Save
			String value = appSettings.GetValue( "AutosaveByChanges" );
			// A key missing from the store is seeded with the field default so later reads find
			// it.
			if ( value == null )
			{
				value = m_AutosaveByChanges;
				appSettings.SetValue( "AutosaveByChanges", value );
			}
			// The field takes the stored text as it is. Setting Checked fires CheckedChanged only
			// when the state changes. A stored "1" flips the box to checked and the handler writes
			// "1". Any other text leaves the unchecked box unchanged, so no event fires and the
			// field keeps that text until the user clicks.
			m_AutosaveByChanges = value;
			if ( value == "1" )
			{
				this.cbAutosaveByChanges.Checked = true;
			}
			else
			{
				this.cbAutosaveByChanges.Checked = false;
			}

			// Save as Projectname
			value = appSettings.GetValue( "SaveAsProjectname" );
			// By now m_AutosaveByChanges holds the value read above. A missing SaveAsProjectname
			// therefore copies it: if AutosaveByChanges was stored as "0", SaveAsProjectname is
			// seeded with "0".
			if ( value == null )
			{
				// This seeds SaveAsProjectname from the autosave default, so both start as "1".
				value = m_AutosaveByChanges;
				appSettings.SetValue( "SaveAsProjectname", value );
			}
			m_SaveAsProjectname = value;
			if ( value == "1" )
			{
				this.cbSaveAsProjectname.Checked = true;
			}
			else
			{
				this.cbSaveAsProjectname.Checked = false;
			}
			// ask on delete
			value = appSettings.GetValue( "AskOnDelete" );
			if ( value == null )
			{
				value = m_AskOnDelete;
				appSettings.SetValue( "AskOnDelete", value );
			}
			// With the empty default, a missing key is stored as "" and the box stays unchecked.
			// The field stays "" until the box is toggled.
			m_AskOnDelete = value;
			if ( value == "1" )
			{
				this.cbAskOnDelete.Checked = true;
			}
			else
			{
				this.cbAskOnDelete.Checked = false;
			}

			// m_ShowTraceTabInfo
			value = appSettings.GetValue( "ShowTraceTabInfo" );
			if ( value == null )
			{
				value = m_ShowTraceTabInfo;
				appSettings.SetValue( "ShowTraceTabInfo", value );
			}
			m_ShowTraceTabInfo = value;
			if ( value == "1" )
			{
				this.cbShowTraceTabInfo.Checked = true;
			}
			else
			{
				this.cbShowTraceTabInfo.Checked = false;
			}

			// m_ShowScriptTabInfoAfterGen
			value = appSettings.GetValue( "ShowScriptTabInfoAfterGen" );
			if ( value == null )
			{
				value = m_ShowScriptTabInfoAfterGen;
				appSettings.SetValue( "ShowScriptTabInfoAfterGen", value );
			}
			m_ShowScriptTabInfoAfterGen = value;
			if ( value == "1" )
			{
				this.cbShowScriptTabInfoAfterGen.Checked = true;
			}
			else
			{
				this.cbShowScriptTabInfoAfterGen.Checked = false;
			}

			// m_MaxLinesLoggingTab
			value = appSettings.GetValue( "MaxLinesLoggingTab" );
			if ( value == null )
			{
				value = m_MaxLinesLoggingTab;
				appSettings.SetValue( "MaxLinesLoggingTab", value );
			}
			m_MaxLinesLoggingTab = value;
			// The stored line limit is treated as a checkbox flag here; maskedTextBox1 is
			// filled from MaxLinesLoggingTabCount below.
			if ( value == "1" )
			{
				this.cbMaxLinesLoggingTab.Checked = true;
			}
			else
			{
				this.cbMaxLinesLoggingTab.Checked = false;
			}

			// Unlike the flags, a missing count key is not seeded here; it is first written by
			// Form1_Closing.
			value = appSettings.GetValue( "MaxLinesLoggingTabCount" );
			// Both null and "" show "1000". The text is assigned after the mask, so it is checked
			// against the four-digit mask.
			maskedTextBox1.Text = String.IsNullOrEmpty( value ) ? "1000" : value;

			// m_ShowMonitorTabInfo
			value = appSettings.GetValue( "ShowMonitorTabInfo" );
			// The monitor checkbox is hidden in the designer, but its value is still loaded and
			// written back, so a stored setting is kept.
			if ( value == null )
			{
				value = m_ShowMonitorTabInfo;
				appSettings.SetValue( "ShowMonitorTabInfo", value );
			}
			m_ShowMonitorTabInfo = value;
			if ( value == "1" )
			{
				this.cbShowMonitorTabInfo.Checked = true;
			}
			else
			{
				this.cbShowMonitorTabInfo.Checked = false;
			}

			// Get Height and Width
			value = appSettings.GetValue( "Form1.Height" );
			// Size keys are not seeded; when one is missing the designer size stays in place.
			if ( value != null )
			{
				// A stored value that does not parse as an int is reported and the designer size
				// is kept.
				try
				{
					// int.Parse throws on non-numeric or out-of-range text, which the catch below
					// turns into a message.
					this.Height = int.Parse( value );
				}
				catch
				{
					MessageBox.Show( this, "Error getting height value." );
				}
			}

			value = appSettings.GetValue( "Form1.Width" );
			if ( value != null )
			{
				try
				{
					this.Width = int.Parse( value );
				}
				catch
				{
					MessageBox.Show( this, "Error getting width value." );
				}
			}

			// Get Window State
			value = appSettings.GetValue( "Form1.WindowState" );
			if ( value != null )
			{
				try
				{
					// Any int is cast to FormWindowState without a range check, so an out-of-range
					// stored number is not caught here.
					this.WindowState = (FormWindowState)(int.Parse( value ));
				}
				catch
				{
					MessageBox.Show( this, "Error getting window state value." );
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Dispose of Configuration Manager
			appSettings.Dispose();

			// appSettings is disposed before this check, so it is released on every Dispose call,
			// not only when disposing is true.
			if( disposing )
			{
				// components holds the designer-created toolTip1.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns the raw masked text, which may be empty or hold fewer than four digits; callers
		/// must parse it themselves.
		/// </summary>
		public string GetMaxLinesLoggingTab()
		{
			return maskedTextBox1.Text;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CALNELIA.Options.formApplicationSettings));
            this.cbAutosaveByChanges = new System.Windows.Forms.CheckBox();
            this.cbSaveAsProjectname = new System.Windows.Forms.CheckBox();
            this.cbAskOnDelete = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cbShowTraceTabInfo = new System.Windows.Forms.CheckBox();
            this.cbShowMonitorTabInfo = new System.Windows.Forms.CheckBox();
            this.cbShowScriptTabInfoAfterGen = new System.Windows.Forms.CheckBox();
            this.cbMaxLinesLoggingTab = new System.Windows.Forms.CheckBox();
            this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cbAutosaveByChanges
            // 
            this.cbAutosaveByChanges.AutoSize = true;
            this.cbAutosaveByChanges.Location = new System.Drawing.Point(22, 16);
            this.cbAutosaveByChanges.Name = "cbAutosaveByChanges";
            this.cbAutosaveByChanges.Size = new System.Drawing.Size(280, 17);
            this.cbAutosaveByChanges.TabIndex = 7;
            this.cbAutosaveByChanges.Text = "Autosave when data changed. Don\'t ask me to Save.";
            this.cbAutosaveByChanges.UseVisualStyleBackColor = true;
            this.cbAutosaveByChanges.CheckedChanged += new System.EventHandler(this.cbAutosaveByChanges_CheckedChanged);
            // 
            // cbSaveAsProjectname
            // 
            this.cbSaveAsProjectname.AutoSize = true;
            this.cbSaveAsProjectname.Location = new System.Drawing.Point(22, 62);
            this.cbSaveAsProjectname.Name = "cbSaveAsProjectname";
            this.cbSaveAsProjectname.Size = new System.Drawing.Size(295, 17);
            this.cbSaveAsProjectname.TabIndex = 9;
            this.cbSaveAsProjectname.Text = "Save script (.pbs) with same name as project name (.xml).";
            this.cbSaveAsProjectname.UseVisualStyleBackColor = true;
            this.cbSaveAsProjectname.CheckedChanged += new System.EventHandler(this.cbSaveAsProjectname_CheckedChanged);
            // 
            // cbAskOnDelete
            // 
            this.cbAskOnDelete.AutoSize = true;
            this.cbAskOnDelete.Location = new System.Drawing.Point(22, 39);
            this.cbAskOnDelete.Name = "cbAskOnDelete";
            this.cbAskOnDelete.Size = new System.Drawing.Size(146, 17);
            this.cbAskOnDelete.TabIndex = 8;
            this.cbAskOnDelete.Text = "Always ask me on delete.";
            this.cbAskOnDelete.UseVisualStyleBackColor = true;
            this.cbAskOnDelete.CheckedChanged += new System.EventHandler(this.cbAskOnDelete_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(303, 238);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(222, 238);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cbShowTraceTabInfo
            // 
            this.cbShowTraceTabInfo.AutoSize = true;
            this.cbShowTraceTabInfo.Location = new System.Drawing.Point(22, 109);
            this.cbShowTraceTabInfo.Name = "cbShowTraceTabInfo";
            this.cbShowTraceTabInfo.Size = new System.Drawing.Size(303, 17);
            this.cbShowTraceTabInfo.TabIndex = 11;
            this.cbShowTraceTabInfo.Text = "Always display trace logging infos in Logging tab at startup.";
            this.cbShowTraceTabInfo.UseVisualStyleBackColor = true;
            this.cbShowTraceTabInfo.CheckedChanged += new System.EventHandler(this.cbShowTraceTabInfo_CheckedChanged);
            // 
            // cbShowMonitorTabInfo
            // 
            this.cbShowMonitorTabInfo.AutoSize = true;
            this.cbShowMonitorTabInfo.Location = new System.Drawing.Point(22, 215);
            this.cbShowMonitorTabInfo.Name = "cbShowMonitorTabInfo";
            this.cbShowMonitorTabInfo.Size = new System.Drawing.Size(235, 17);
            this.cbShowMonitorTabInfo.TabIndex = 12;
            this.cbShowMonitorTabInfo.Text = "Always display register values in Monitor tab.";
            this.cbShowMonitorTabInfo.UseVisualStyleBackColor = true;
            this.cbShowMonitorTabInfo.Visible = false;
            this.cbShowMonitorTabInfo.CheckedChanged += new System.EventHandler(this.cbShowMonitorTabInfo_CheckedChanged);
            // 
            // cbShowScriptTabInfoAfterGen
            // 
            this.cbShowScriptTabInfoAfterGen.AutoSize = true;
            this.cbShowScriptTabInfoAfterGen.Location = new System.Drawing.Point(22, 86);
            this.cbShowScriptTabInfoAfterGen.Name = "cbShowScriptTabInfoAfterGen";
            this.cbShowScriptTabInfoAfterGen.Size = new System.Drawing.Size(225, 17);
            this.cbShowScriptTabInfoAfterGen.TabIndex = 10;
            this.cbShowScriptTabInfoAfterGen.Text = "Always show generated script in Script tab";
            this.cbShowScriptTabInfoAfterGen.UseVisualStyleBackColor = true;
            this.cbShowScriptTabInfoAfterGen.CheckedChanged += new System.EventHandler(this.cbShowScriptTabInfoAfterGen_CheckedChanged);
            // 
            // cbMaxLinesLoggingTab
            // 
            this.cbMaxLinesLoggingTab.AutoSize = true;
            this.cbMaxLinesLoggingTab.Location = new System.Drawing.Point(22, 133);
            this.cbMaxLinesLoggingTab.Name = "cbMaxLinesLoggingTab";
            this.cbMaxLinesLoggingTab.Size = new System.Drawing.Size(242, 17);
            this.cbMaxLinesLoggingTab.TabIndex = 13;
            this.cbMaxLinesLoggingTab.Text = "Number of Lines in Logging Tab before reset: ";
            this.cbMaxLinesLoggingTab.UseVisualStyleBackColor = true;
            this.cbMaxLinesLoggingTab.CheckedChanged += new System.EventHandler(this.cbMaxLinesLoggingTab_CheckedChanged);
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.BeepOnError = true;
            this.maskedTextBox1.Location = new System.Drawing.Point(265, 132);
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new System.Drawing.Size(75, 20);
            this.maskedTextBox1.TabIndex = 14;
            this.maskedTextBox1.Text = "1000";
            // 
            // formApplicationSettings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(390, 273);
            this.Controls.Add(this.maskedTextBox1);
            this.Controls.Add(this.cbMaxLinesLoggingTab);
            this.Controls.Add(this.cbShowScriptTabInfoAfterGen);
            this.Controls.Add(this.cbShowMonitorTabInfo);
            this.Controls.Add(this.cbShowTraceTabInfo);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cbSaveAsProjectname);
            this.Controls.Add(this.cbAutosaveByChanges);
            this.Controls.Add(this.cbAskOnDelete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formApplicationSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// All loading happens in the constructor, so this handler has nothing left to do.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Closing writes every field to appSettings, so Cancel and Escape also update the
		/// in-memory values; only OK persists them.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			appSettings.SetValue( "AutosaveByChanges", m_AutosaveByChanges );
			appSettings.SetValue( "SaveAsProjectname", m_SaveAsProjectname );
			appSettings.SetValue( "AskOnDelete", m_AskOnDelete );
			appSettings.SetValue( "ShowTraceTabInfo", m_ShowTraceTabInfo );
			appSettings.SetValue( "ShowMonitorTabInfo", m_ShowMonitorTabInfo );
			appSettings.SetValue( "ShowScriptTabInfoAfterGen", m_ShowScriptTabInfoAfterGen );
			appSettings.SetValue( "MaxLinesLoggingTab", m_MaxLinesLoggingTab );
			// The box text is stored without validation. An empty box stores "", which the
			// constructor shows as "1000" the next time.
			appSettings.SetValue( "MaxLinesLoggingTabCount", maskedTextBox1.Text );
			// Height and Width are the outer form size, matching what the constructor assigns on
			// the next open.
			appSettings.SetValue( "Form1.Height", this.Height.ToString() );
			appSettings.SetValue( "Form1.Width", this.Width.ToString() );
			// The state is stored as its integer value, which the constructor casts back to
			// FormWindowState.
			appSettings.SetValue( "Form1.WindowState", ((int)(this.WindowState)).ToString() );
		}
		private void cbAutosaveByChanges_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each CheckedChanged handler normalises its field to "1" or "0", replacing any other
			// text read from the store.
			if (cbAutosaveByChanges.Checked)
				m_AutosaveByChanges = "1";
			else
				m_AutosaveByChanges = "0";
		}

		private void cbSaveAsProjectname_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbSaveAsProjectname.Checked)
				m_SaveAsProjectname = "1";
			else
				m_SaveAsProjectname = "0";
		}

		private void cbAskOnDelete_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbAskOnDelete.Checked)
				m_AskOnDelete = "1";
			else
				m_AskOnDelete = "0";
		}

		private void cbShowTraceTabInfo_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbShowTraceTabInfo.Checked)
				m_ShowTraceTabInfo = "1";
			else
				m_ShowTraceTabInfo = "0";
		}

		private void cbShowScriptTabInfoAfterGen_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbShowScriptTabInfoAfterGen.Checked)
				m_ShowScriptTabInfoAfterGen = "1";
			else
				m_ShowScriptTabInfoAfterGen = "0";
		}

		private void cbShowMonitorTabInfo_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbShowMonitorTabInfo.Checked)
				m_ShowMonitorTabInfo = "1";
			else
				m_ShowMonitorTabInfo = "0";
		}

		private void cbMaxLinesLoggingTab_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbMaxLinesLoggingTab.Checked)
				m_MaxLinesLoggingTab = "1";
			else
				m_MaxLinesLoggingTab = "0";
		}

		/// <summary>
		/// Closing first runs Form1_Closing, which copies the fields into appSettings; saving after
		/// that persists the new values.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
			appSettings.SaveConfiguration( );
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel closes without calling SaveConfiguration, though Form1_Closing still runs and
			// updates appSettings.
			this.Close();
		}

		/// <summary>
		/// KeyPreview is set in the constructor, so Escape reaches this handler even while a child
		/// control has focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Escape goes through Close, so Form1_Closing runs exactly as it does for the buttons.
			if (e.KeyCode == Keys.Escape)
				this.Close();
			base.OnKeyDown (e);
		}
		#endregion
		#region Custom Properties and Methods

		/// <summary>
		/// Returns the current field values as strings; each key is added once, so Add cannot throw
		/// on a duplicate.
		/// </summary>
		public Dictionary<String, String> GetOptions()
		{
			// The count text and the window geometry are not included; the count comes from
			// GetMaxLinesLoggingTab.
			Dictionary<String, String> opts = new Dictionary<string, string>();

			opts.Add("AutosaveByChanges", m_AutosaveByChanges);
			opts.Add("SaveAsProjectname", m_SaveAsProjectname);
			opts.Add("AskOnDelete", m_AskOnDelete);
			opts.Add("ShowTraceTabInfo", m_ShowTraceTabInfo);
			opts.Add("ShowMonitorTabInfo", m_ShowMonitorTabInfo);
			opts.Add("ShowScriptTabInfoAfterGen", m_ShowScriptTabInfoAfterGen);
			// A value can be "" or other stored text if its checkbox was never toggled and the
			// store held no "1".
			opts.Add("MaxLinesLoggingTab", m_MaxLinesLoggingTab);
			
			return opts;
		}
		#endregion

		/// <summary>
		/// Raised for each character the mask rejects; the tooltip explains why the input was
		/// refused.
		/// </summary>
		private void maskedTextBox1_MaskInputRejected(object sender, MaskInputRejectedEventArgs e)
		{
			// A full mask means the rejected key was a fifth digit; any other rejection is a
			// non-digit.
			if (maskedTextBox1.MaskFull == true)
			{
				toolTip1.ToolTipTitle = "Invalid input Entered";
				// The tooltip appears 34 pixels above the box for 4000 ms, and the return stops
				// the second message from replacing it.
				toolTip1.Show("You cannot enter more than 4 digits.", maskedTextBox1, 0, -34, 4000);
				return;
			}

			// A toolTip instance
			toolTip1.ToolTipTitle = "Invalid input Entered";
			toolTip1.Show("You can only add numeric characters (0-9) into the field.", maskedTextBox1, 0, -34, 4000);
		
		}

		/// <summary>
		/// Any key press clears the error tooltip so it does not linger once the user types again.
		/// </summary>
		private void maskedTextBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// Hide takes the same control that Show was anchored to, so the tooltip from either
			// message is removed.
			toolTip1.Hide(maskedTextBox1);
		}



	}
}
