using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ConfigEditor
{
	/// <summary>
	/// Settings of the serial link between PC and device. Created once and reused: each showing
	/// loads the kept choice into the boxes, OK keeps the boxes' choice and writes it to the
	/// registry (PB\Com = "0", PB\RS\...), anything else leaves the kept choice as it was.
	/// </summary>
	public class frmConfigEditor : System.Windows.Forms.Form
	{
		public enum BaudRates { br110, br300, br600, br1200, br2400, br4800, br9600, br19200, br38400, br57600, br115200 }
		public enum Parities { None, Even, Odd }
		public enum StopBits { sb1, sb2 }

		public struct _comPortSettings
		{
			public BaudRates enBaud_p;
			public Parities enParity_p;
			public StopBits enStopBit_p;
		}

		/// <summary>
		/// Registry company key under which SetCommDataToDebugger reads the link settings.
		/// </summary>
		public const string RegistryCompany = "DORTAZO";

		/// <summary>
		/// True: the device is reached over a serial link (the only link offered here).
		/// </summary>
		public bool m_bSerial = true;

		private string m_sComPort = String.Empty;
		private _comPortSettings m_settings;
		private string m_sFeldbus = String.Empty;

		private System.Windows.Forms.Label lblFeldbus;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblBaud;
		private System.Windows.Forms.Label lblParity;
		private System.Windows.Forms.Label lblStopBits;
		private System.Windows.Forms.ComboBox cbPort;
		private System.Windows.Forms.ComboBox cbBaud;
		private System.Windows.Forms.ComboBox cbParity;
		private System.Windows.Forms.ComboBox cbStopBits;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Defaults: the first listed port, 9600 baud, no parity, one stop bit.
		/// </summary>
		public frmConfigEditor()
		{
			InitializeComponent();
			foreach (BaudRates b in Enum.GetValues(typeof(BaudRates)))
				cbBaud.Items.Add(b.ToString().Substring(2));
			cbParity.Items.AddRange(Enum.GetNames(typeof(Parities)));
			cbStopBits.Items.AddRange(new object[] { "1", "2" });
			string[] ports = SerialPort.GetPortNames();
			if (ports.Length > 0)
				m_sComPort = ports[0];
			m_settings.enBaud_p = BaudRates.br9600;
			m_settings.enParity_p = Parities.None;
			m_settings.enStopBit_p = StopBits.sb1;
		}

		/// <summary>
		/// The kept port name; may be read from worker threads.
		/// </summary>
		public string ComPort
		{
			get { return m_sComPort; }
		}

		public _comPortSettings GetGomPortSettings()
		{
			return m_settings;
		}

		/// <summary>
		/// Fieldbus type of the loaded network ("Modbus RTU", "User defined"), shown in the dialog.
		/// </summary>
		public string Feldbus
		{
			get { return m_sFeldbus; }
			set
			{
				m_sFeldbus = value ?? String.Empty;
				lblFeldbus.Text = "Fieldbus: " + m_sFeldbus;
			}
		}

		/// <summary>
		/// Takes the registry strings ("COM3", "9600", "Even", "1") as the kept choice; an empty or
		/// unknown string leaves that setting as it is. Touches no control, so any thread may call it.
		/// </summary>
		public void InitializeRS(string port, string baud, string parity, string stopBits)
		{
			if (!String.IsNullOrEmpty(port))
				m_sComPort = port;
			if (Enum.IsDefined(typeof(BaudRates), "br" + baud))
				m_settings.enBaud_p = (BaudRates)Enum.Parse(typeof(BaudRates), "br" + baud);
			if (!String.IsNullOrEmpty(parity) && Enum.IsDefined(typeof(Parities), parity))
				m_settings.enParity_p = (Parities)Enum.Parse(typeof(Parities), parity);
			if (stopBits == "1" || stopBits == "2")
				m_settings.enStopBit_p = stopBits == "1" ? StopBits.sb1 : StopBits.sb2;
		}

		/// <summary>
		/// True when the kept port is listed but another process holds it open.
		/// </summary>
		public bool IsPortOpen
		{
			get
			{
				if (Array.IndexOf(SerialPort.GetPortNames(), m_sComPort) < 0)
					return false;
				try
				{
					using (SerialPort p = new SerialPort(m_sComPort))
					{
						p.Open();
						p.Close();
					}
				}
				catch (UnauthorizedAccessException)
				{
					return true;
				}
				catch
				{
				}
				return false;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblFeldbus = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblBaud = new System.Windows.Forms.Label();
            this.lblParity = new System.Windows.Forms.Label();
            this.lblStopBits = new System.Windows.Forms.Label();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.cbBaud = new System.Windows.Forms.ComboBox();
            this.cbParity = new System.Windows.Forms.ComboBox();
            this.cbStopBits = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFeldbus
            // 
            this.lblFeldbus.AutoSize = true;
            this.lblFeldbus.Location = new System.Drawing.Point(12, 12);
            this.lblFeldbus.Name = "lblFeldbus";
            this.lblFeldbus.Text = "Fieldbus: ";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(12, 44);
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "Port:";
            // 
            // cbPort
            // 
            this.cbPort.Location = new System.Drawing.Point(100, 41);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(160, 21);
            this.cbPort.TabIndex = 2;
            // 
            // lblBaud
            // 
            this.lblBaud.AutoSize = true;
            this.lblBaud.Location = new System.Drawing.Point(12, 71);
            this.lblBaud.Name = "lblBaud";
            this.lblBaud.Text = "Baud rate:";
            // 
            // cbBaud
            // 
            this.cbBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBaud.Location = new System.Drawing.Point(100, 68);
            this.cbBaud.Name = "cbBaud";
            this.cbBaud.Size = new System.Drawing.Size(160, 21);
            this.cbBaud.TabIndex = 4;
            // 
            // lblParity
            // 
            this.lblParity.AutoSize = true;
            this.lblParity.Location = new System.Drawing.Point(12, 98);
            this.lblParity.Name = "lblParity";
            this.lblParity.Text = "Parity:";
            // 
            // cbParity
            // 
            this.cbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParity.Location = new System.Drawing.Point(100, 95);
            this.cbParity.Name = "cbParity";
            this.cbParity.Size = new System.Drawing.Size(160, 21);
            this.cbParity.TabIndex = 6;
            // 
            // lblStopBits
            // 
            this.lblStopBits.AutoSize = true;
            this.lblStopBits.Location = new System.Drawing.Point(12, 125);
            this.lblStopBits.Name = "lblStopBits";
            this.lblStopBits.Text = "Stop bits:";
            // 
            // cbStopBits
            // 
            this.cbStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStopBits.Location = new System.Drawing.Point(100, 122);
            this.cbStopBits.Name = "cbStopBits";
            this.cbStopBits.Size = new System.Drawing.Size(160, 21);
            this.cbStopBits.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(104, 160);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(185, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            // 
            // frmConfigEditor
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(272, 195);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbStopBits);
            this.Controls.Add(this.lblStopBits);
            this.Controls.Add(this.cbParity);
            this.Controls.Add(this.lblParity);
            this.Controls.Add(this.cbBaud);
            this.Controls.Add(this.lblBaud);
            this.Controls.Add(this.cbPort);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.lblFeldbus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings...";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Each showing starts from the kept choice and the ports present now, so a cancelled
		/// change is gone the next time.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Visible)
			{
				cbPort.Items.Clear();
				cbPort.Items.AddRange(SerialPort.GetPortNames());
				cbPort.Text = m_sComPort;
				cbBaud.SelectedIndex = (int)m_settings.enBaud_p;
				cbParity.SelectedIndex = (int)m_settings.enParity_p;
				cbStopBits.SelectedIndex = (int)m_settings.enStopBit_p;
			}
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Keeps the boxes' choice and stores it where SetCommDataToDebugger reads it.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_sComPort = cbPort.Text.Trim();
			m_settings.enBaud_p = (BaudRates)cbBaud.SelectedIndex;
			m_settings.enParity_p = (Parities)cbParity.SelectedIndex;
			m_settings.enStopBit_p = (StopBits)cbStopBits.SelectedIndex;
			RegistryUtilityNS.RegistryUtility r = new RegistryUtilityNS.RegistryUtility(RegistryCompany);
			r[@"PB\Com"] = "0";
			r[@"PB\RS\Port"] = m_sComPort;
			r[@"PB\RS\Baud"] = cbBaud.Text;
			r[@"PB\RS\Parity"] = cbParity.Text;
			r[@"PB\RS\StopBits"] = cbStopBits.Text;
		}
	}
}
