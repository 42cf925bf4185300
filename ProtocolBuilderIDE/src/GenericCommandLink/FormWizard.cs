using System;
using System.Windows.Forms;

namespace GenericCommandLink
{
	/// <summary>
	/// Start-up dialog: build a protocol, open the script editor or exit. The choice is read with
	/// GetScriptManagerMode after the dialog has closed; closing it any other way means exit.
	/// </summary>
	public class FormWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// The values are fixed: the form compares edit with 0, the script editor with 1 and
		/// exit with -1.
		/// </summary>
		public enum eMode
		{
			exit = -1,
			edit = 0,
			editor = 1
		}

		private eMode m_mode = eMode.exit;

		private System.Windows.Forms.Label lblQuestion;
		private GenericCmdLinkCtrl cmdEdit;
		private GenericCmdLinkCtrl cmdEditor;
		private GenericCmdLinkCtrl cmdExit;

		public FormWizard()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The chosen mode as an int (eMode values).
		/// </summary>
		public int GetScriptManagerMode()
		{
			return (int)m_mode;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblQuestion = new System.Windows.Forms.Label();
            this.cmdEdit = new GenericCommandLink.GenericCmdLinkCtrl();
            this.cmdEditor = new GenericCommandLink.GenericCmdLinkCtrl();
            this.cmdExit = new GenericCommandLink.GenericCmdLinkCtrl();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new System.Drawing.Point(12, 12);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(150, 13);
            this.lblQuestion.TabIndex = 0;
            this.lblQuestion.Text = "What do you want to do?";
            // 
            // cmdEdit
            // 
            this.cmdEdit.Location = new System.Drawing.Point(12, 36);
            this.cmdEdit.Name = "cmdEdit";
            this.cmdEdit.Note = "Build a Modbus protocol as a tree and generate its script.";
            this.cmdEdit.Size = new System.Drawing.Size(376, 58);
            this.cmdEdit.TabIndex = 1;
            this.cmdEdit.Tag = GenericCommandLink.FormWizard.eMode.edit;
            this.cmdEdit.Text = "Protocol Builder";
            this.cmdEdit.Click += new System.EventHandler(this.cmdLink_Click);
            // 
            // cmdEditor
            // 
            this.cmdEditor.Location = new System.Drawing.Point(12, 100);
            this.cmdEditor.Name = "cmdEditor";
            this.cmdEditor.Note = "Open the script editor to edit, build and debug scripts.";
            this.cmdEditor.Size = new System.Drawing.Size(376, 58);
            this.cmdEditor.TabIndex = 2;
            this.cmdEditor.Tag = GenericCommandLink.FormWizard.eMode.editor;
            this.cmdEditor.Text = "Script Editor";
            this.cmdEditor.Click += new System.EventHandler(this.cmdLink_Click);
            // 
            // cmdExit
            // 
            this.cmdExit.Location = new System.Drawing.Point(12, 164);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Note = "Close the program.";
            this.cmdExit.Size = new System.Drawing.Size(376, 58);
            this.cmdExit.TabIndex = 3;
            this.cmdExit.Tag = GenericCommandLink.FormWizard.eMode.exit;
            this.cmdExit.Text = "Exit";
            this.cmdExit.Click += new System.EventHandler(this.cmdLink_Click);
            // 
            // FormWizard
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdExit;
            this.ClientSize = new System.Drawing.Size(400, 234);
            this.Controls.Add(this.cmdExit);
            this.Controls.Add(this.cmdEditor);
            this.Controls.Add(this.cmdEdit);
            this.Controls.Add(this.lblQuestion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Start";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Each link carries its mode in Tag.
		/// </summary>
		private void cmdLink_Click(object sender, System.EventArgs e)
		{
			m_mode = (eMode)((Control)sender).Tag;
			this.Close();
		}
	}
}
