using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MK.Controls;
using MK.Windows.Forms.XmlTree;
using ProtocolBuilderIDE;

namespace MK.Windows.Forms
{
	/// <summary>
	/// Script part of the protocol tree: generates the PBScript from the model, keeps the rows of
	/// every generated command, marks the running commands while debugging, shows the selected
	/// command's frames on the Script tab and the register values on the Monitor tab.
	/// </summary>
	public partial class XTree : MK.Controls.TriStateTreeView
	{
		#region fields

		/// <summary>
		/// The 1-based row (as text) of the selected command's receive statement in the last
		/// generated script; "" when no generated command is selected.
		/// </summary>
		public string m_cmdIndex = string.Empty;

		/// <summary>
		/// Rows of one generated command. Simple: Start..End are its statements, End runs only on
		/// success. Separate: Start is the row of its SECTION_RUN line, End the last row of its RUN
		/// block. Data is the receive row (the send row without a response).
		/// </summary>
		protected class ScriptCmd
		{
			public SlaveDef Slave;
			public CommandDef Def;
			public int Start, End, Data;
		}

		/// <summary>One field of a frame in ColNr order, with its place in the frame.</summary>
		protected class Fld
		{
			public int Nr, Offset, Size;
			public char Kind;
			public string Value, Length, Location;
		}

		protected List<ScriptCmd> m_scriptCmds = new List<ScriptCmd>();
		/// <summary>Simple layout: every RUN row in order; empty for Separate.</summary>
		protected List<int> m_runRows = new List<int>();
		protected bool m_separate;
		protected int m_nextRow;
		protected ScriptCmd m_openCmd;
		protected Label m_lblFrames;
		protected Timer m_monitorTimer;

		#endregion fields

		#region script generation

		/// <summary>
		/// Writes the script of every command that has a query into m_ctbScript and returns it.
		/// serialSettings = { Port, Baudrate, Parity, StopBits }; handlingSettings = { LoopCounterAddress,
		/// ErrorCounterAddress, FatalCounterAddress, WaitTime, ReceiveTimeout, ErrorHandling }.
		/// A counter address of 0 leaves its counter out. "Separate" writes one RUN/ERROR pair per
		/// command (one command: one pair, which the editor reads as Simple).
		/// </summary>
		public string OnGenerateScript(string[] serialSettings, string[] handlingSettings)
		{
			ClearDisplayCmds();
			NetworkDef net = Network();
			var cmds = new List<ScriptCmd>();
			if (net != null)
				foreach (SlaveDef slave in net.Slaves)
					foreach (CommandDef cmd in slave.Commands)
						if (cmd.Queries.Count > 0)
							cmds.Add(new ScriptCmd { Slave = slave, Def = cmd });
			if (cmds.Count == 0)
			{
				const string none = "There are no Commands configured!";
				if (m_ctbOutput != null)
					m_ctbOutput.AppendText(none + "\n");
				return none;
			}

			uint loop = Num(handlingSettings[0]), error = Num(handlingSettings[1]), fatal = Num(handlingSettings[2]);
			m_separate = handlingSettings[5] == "Separate" && cmds.Count > 1;
			var s = new List<string> { "SECTION_CONFIG;" };
			for (int n = 1; n <= cmds.Count; n++)
			{
				s.Add("decl(q" + n + ",buffer);");
				s.Add("decl(r" + n + ",buffer);");
			}
			s.Add(string.Format("setSerial({0},{1},{2},{3});", serialSettings));
			s.Add("setTimeout(" + handlingSettings[4] + ");");
			s.Add("setWaitTime(" + handlingSettings[3] + ");");
			s.Add("");
			s.Add("SECTION_INIT;");
			for (int n = 1; n <= cmds.Count; n++)
			{
				ScriptCmd c = cmds[n - 1];
				s.Add("// " + n + ": " + Clean(c.Slave.Name) + " / " + Clean(c.Def.Name));
				string rule;
				List<byte> q = Frame(c.Slave, Fields(c.Def.Queries[0]), out rule);
				s.Add("setBuffer(q" + n + "," + string.Join(",", q.Select(b => "0x" + b.ToString("X2"))) + ");");
			}
			foreach (uint counter in new[] { loop, error, fatal }.Where(a => a != 0))
				s.Add("setMem(" + Hex4(counter) + ",0);");

			if (!m_separate)
			{
				s.Add("");
				s.Add("SECTION_RUN;");
				int first = s.Count + 1;
				for (int n = 1; n <= cmds.Count; n++)
					Emit(s, cmds[n - 1], n);
				if (loop != 0)
					s.Add("incCounter(" + Hex4(loop) + ");");
				for (int r = first; r <= s.Count; r++)
					m_runRows.Add(r);
				s.Add("SECTION_ERROR;");
				for (int n = 1; n <= cmds.Count; n++)
					s.Add("label(ERR_" + n + ");");
				if (error != 0)
					s.Add("incCounter(" + Hex4(error) + ");");
			}
			else
			{
				for (int n = 1; n <= cmds.Count; n++)
				{
					s.Add("");
					s.Add("SECTION_RUN;");
					int start = s.Count;
					Emit(s, cmds[n - 1], n);
					if (n == cmds.Count && loop != 0)
						s.Add("incCounter(" + Hex4(loop) + ");");
					cmds[n - 1].Start = start;
					cmds[n - 1].End = s.Count;
					s.Add("SECTION_ERROR;");
					s.Add("label(ERR_" + n + ");");
					if (error != 0)
						s.Add("incCounter(" + Hex4(error) + ");");
				}
			}
			s.Add("");
			s.Add("SECTION_FATAL;");
			if (fatal != 0)
				s.Add("incCounter(" + Hex4(fatal) + ");");

			string text = string.Join("\n", s) + "\n";
			m_scriptCmds = cmds;
			foreach (ScriptCmd c in cmds)
				c.Def.CommandIndex = c.Data.ToString();
			if (m_ctbScript != null)
				m_ctbScript.Text = text;
			UpdateCmdIndex(SelectedNode);
			return text;
		}

		/// <summary>
		/// Appends the RUN statements of command n: loadMem and setChecksum for query Register
		/// fields, send, and with a response receive, the check and storeMem for its Register
		/// fields. The last statement runs only on success: without a storeMem it is label(OK_n),
		/// a jump target that does nothing.
		/// </summary>
		protected static void Emit(List<string> s, ScriptCmd c, int n)
		{
			string qRule, rRule;
			List<Fld> q = Fields(c.Def.Queries[0]);
			Frame(c.Slave, q, out qRule);
			c.Start = s.Count + 1;
			foreach (Fld f in q.Where(f => f.Kind == 'R'))
				s.Add(string.Format("loadMem(q{0},{1},{2},{3});", n, f.Offset, Hex4(Num(f.Location)), f.Size));
			if (q.Any(f => f.Kind == 'R') && qRule != null)
				s.Add("setChecksum(q" + n + "," + qRule + ");");
			s.Add("send(q" + n + ");");
			c.Data = s.Count;
			ResponseDef rsp = c.Def.Responses.FirstOrDefault();
			if (rsp != null)
			{
				List<Fld> r = Fields(rsp);
				int len = Frame(c.Slave, r, out rRule).Count;
				if (rRule == null)
				{
					rRule = qRule ?? "CRC16";
					len += rRule == "CRC16" ? 2 : 1;
				}
				s.Add("receive(r" + n + "," + len + ");");
				c.Data = s.Count;
				s.Add("ifExprError(r" + n + "," + rRule + ") Jump(ERR_" + n + ");");
				foreach (Fld f in r.Where(f => f.Kind == 'R'))
					s.Add(string.Format("storeMem(r{0},{1},{2},{3});", n, f.Offset, Hex4(Num(f.Location)), f.Size));
				if (!r.Any(f => f.Kind == 'R'))
					s.Add("label(OK_" + n + ");");
			}
			c.End = s.Count;
		}

		/// <summary>The fields of a query in ColNr order (list order among equal numbers).</summary>
		protected static List<Fld> Fields(QueryDef q)
		{
			var l = q.Q_ByteList.Select(f => NewFld(f.ColNr, 'B', f.Value))
				.Concat(q.Q_WordList.Select(f => NewFld(f.ColNr, 'W', f.Value)))
				.Concat(q.Q_DWordList.Select(f => NewFld(f.ColNr, 'D', f.Value)))
				.Concat(q.Q_RegisterList.Select(f => NewFld(f.ColNr, 'R', null, f.Length, f.Location)))
				.Concat(q.Q_ChecksumList.Select(f => NewFld(f.ColNr, 'C', f.Value)));
			return l.OrderBy(f => f.Nr).ToList();
		}

		/// <summary>The fields of a response in ColNr order (list order among equal numbers).</summary>
		protected static List<Fld> Fields(ResponseDef r)
		{
			var l = r.R_ByteList.Select(f => NewFld(f.ColNr, 'B', f.Value))
				.Concat(r.R_WordList.Select(f => NewFld(f.ColNr, 'W', f.Value)))
				.Concat(r.R_DWordList.Select(f => NewFld(f.ColNr, 'D', f.Value)))
				.Concat(r.R_RegisterList.Select(f => NewFld(f.ColNr, 'R', null, f.Length, f.Location)))
				.Concat(r.R_ChecksumList.Select(f => NewFld(f.ColNr, 'C', f.Value)));
			return l.OrderBy(f => f.Nr).ToList();
		}

		protected static Fld NewFld(string nr, char kind, string value, string length = null, string location = null)
		{
			return new Fld { Nr = (int)Num(nr), Kind = kind, Value = value, Length = length, Location = location };
		}

		/// <summary>
		/// The frame of a slave: its address, then the fields (Byte 1, Word 2 and DWord 4 bytes
		/// big-endian, Register Length zero bytes, a checksum over every byte before it). Sets each
		/// field's Offset and Size; rule is the last checksum field's rule, or null.
		/// </summary>
		protected static List<byte> Frame(SlaveDef slave, List<Fld> fields, out string rule)
		{
			var b = new List<byte> { (byte)Num(slave.Address) };
			rule = null;
			foreach (Fld f in fields)
			{
				f.Offset = b.Count;
				int size = f.Kind == 'B' ? 1 : f.Kind == 'W' ? 2 : f.Kind == 'D' ? 4 : f.Kind == 'R' ? (int)Num(f.Length) : 0;
				uint v = f.Kind == 'R' ? 0 : Num(f.Value);
				for (int k = size - 1; k >= 0; k--)
					b.Add(f.Kind == 'R' ? (byte)0 : (byte)(v >> (8 * k)));
				if (f.Kind == 'C')
				{
					rule = Rule(f.Value);
					b.AddRange(Checksum(b, rule));
				}
				f.Size = b.Count - f.Offset;
			}
			return b;
		}

		/// <summary>
		/// The checksum of data by rule: CRC16 (polynomial 0xA001, start 0xFFFF; low byte, then
		/// high byte), BCC0 zero minus the sum, BCC1 the bit-wise negation of the sum, BCC2 the
		/// sum of the bytes (one byte each).
		/// </summary>
		protected static byte[] Checksum(IList<byte> data, string rule)
		{
			if (rule == "CRC16")
			{
				int crc = 0xFFFF;
				foreach (byte d in data)
				{
					crc ^= d;
					for (int i = 0; i < 8; i++)
						crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
				}
				return new[] { (byte)crc, (byte)(crc >> 8) };
			}
			int sum = data.Sum(d => d);
			return new[] { (byte)(rule == "BCC0" ? -sum : rule == "BCC1" ? ~sum : sum) };
		}

		/// <summary>A checksum field's rule: BCC0, BCC1, BCC2, else CRC16.</summary>
		protected static string Rule(string value)
		{
			return value == "BCC0" || value == "BCC1" || value == "BCC2" ? value : "CRC16";
		}

		/// <summary>A number written as "0x.." hex or decimal text; 0 for anything else.</summary>
		protected static uint Num(string s)
		{
			ulong v;
			return s != null && HexTypeConverter.TryParse(s, out v) ? (uint)v : 0;
		}

		protected static string Hex4(uint v)
		{
			return "0x" + v.ToString("X4");
		}

		/// <summary>A name for a comment line: section names would be counted as markers.</summary>
		protected static string Clean(string name)
		{
			return (name ?? string.Empty).Replace("SECTION_", "SECTION ").Replace('\n', ' ').Replace('\r', ' ');
		}

		/// <summary>The model of the root node, or null without one.</summary>
		protected NetworkDef Network()
		{
			NetworkController nc = Nodes.Count > 0 ? Instance(Nodes[0]) as NetworkController : null;
			return nc == null ? null : nc.NetworkDef;
		}

		/// <summary>The slave holding def, or null.</summary>
		protected SlaveDef SlaveOf(CommandDef def)
		{
			NetworkDef net = Network();
			return net == null || def == null ? null : net.Slaves.FirstOrDefault(x => x.Commands.Contains(def));
		}

		/// <summary>The command of a command node or of a node below it; null otherwise.</summary>
		protected static CommandDef CommandOf(TreeNode node)
		{
			for (; node != null; node = node.Parent)
			{
				CommandController cc = Instance(node) as CommandController;
				if (cc != null)
					return cc.CommandDef;
			}
			return null;
		}

		/// <summary>The tree node of a command, or null.</summary>
		protected TreeNode NodeOf(CommandDef def, TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				CommandController cc = Instance(n) as CommandController;
				TreeNode found = cc != null && cc.CommandDef == def ? n : NodeOf(def, n.Nodes);
				if (found != null)
					return found;
			}
			return null;
		}

		#endregion script generation

		#region run display

		/// <summary>
		/// Sets m_cmdIndex to the receive row of the selected command in the last generated script
		/// ("" when none) and shows its frames. Called on every selection; another command empties
		/// the charts until its own data comes.
		/// </summary>
		public void UpdateCmdIndex(TreeNode selected)
		{
			CommandDef def = CommandOf(selected);
			ScriptCmd c = m_scriptCmds.FirstOrDefault(x => def != null && x.Def == def);
			string index = c == null ? string.Empty : c.Data.ToString();
			if (index != m_cmdIndex)
				foreach (DataChartNS.DataChart chart in new[] { m_dataChartQ, m_dataChartR }.Where(x => x != null))
				{
					chart.SetData(new List<string>());
					chart.RedrawChart();
				}
			m_cmdIndex = index;
			UpdatePanelCmdText(false);
		}

		/// <summary>Forgets the rows of the last script and the run state.</summary>
		public void ClearDisplayCmds()
		{
			m_scriptCmds = new List<ScriptCmd>();
			m_runRows.Clear();
			m_nextRow = 0;
			m_openCmd = null;
			m_cmdIndex = string.Empty;
		}

		/// <summary>Clears the run marks of every node.</summary>
		public void UncheckAllNodes()
		{
			foreach (TreeNode n in Nodes)
				SetState(n, CheckState.Unchecked);
			Uncheck(Nodes);
		}

		/// <summary>Takes the failure colour off every node.</summary>
		protected void Uncheck(TreeNodeCollection nodes)
		{
			foreach (TreeNode n in nodes)
			{
				if (n.ForeColor == Color.Red)
					n.ForeColor = Color.Empty;
				Uncheck(n.Nodes);
			}
		}

		/// <summary>Sets a node's check state (a plain node: checked or not).</summary>
		protected static void SetState(TreeNode n, CheckState state)
		{
			TriStateTreeNode t = n as TriStateTreeNode;
			if (t != null && t.CheckState != state)
				t.CheckState = state;
			else if (t == null && n.Checked != (state == CheckState.Checked))
				n.Checked = state == CheckState.Checked;
		}

		/// <summary>
		/// Marks the command that a traced row tells about. Simple: rows come in the order of the
		/// RUN section; another row than the expected one flags the expected row's command.
		/// Separate: a row inside a block opens its window, the block's last row closes it as OK,
		/// a row past the end while it is open flags the block. A command whose last (success
		/// only) row runs is marked OK.
		/// </summary>
		public void DisplayRunningCommandX(int row)
		{
			ScriptCmd owner = CmdAt(row);
			if (m_separate)
			{
				if (m_openCmd != null && row < m_openCmd.Start)
					m_openCmd = null;
				if (m_openCmd == null)
					m_openCmd = owner;
				if (m_openCmd != null && row > m_openCmd.End)
				{
					Mark(m_openCmd, false);
					m_openCmd = owner;
				}
				if (m_openCmd != null && row == m_openCmd.End)
				{
					Mark(m_openCmd, true);
					m_openCmd = null;
				}
				return;
			}
			if (m_runRows.Count == 0)
				return;
			if (owner != null && row == owner.End)
				Mark(owner, true);
			if (row == m_runRows.Last())
			{
				m_nextRow = m_runRows[0];
				return;
			}
			if (m_nextRow != 0 && row != m_nextRow)
			{
				ScriptCmd expected = CmdAt(m_nextRow);
				if (expected != null)
					Mark(expected, false);
			}
			int i = m_runRows.IndexOf(row);
			if (i >= 0)
				m_nextRow = m_runRows[i + 1];
		}

		/// <summary>The generated command whose rows hold row, or null.</summary>
		protected ScriptCmd CmdAt(int row)
		{
			return m_scriptCmds.FirstOrDefault(c => row >= c.Start && row <= c.End);
		}

		/// <summary>Checked = the command ran OK; Indeterminate and red = it failed.</summary>
		protected void Mark(ScriptCmd c, bool ok)
		{
			TreeNode n = NodeOf(c.Def, Nodes);
			if (n == null)
				return;
			SetState(n, ok ? CheckState.Checked : CheckState.Indeterminate);
			Color color = ok ? Color.Empty : Color.Red;
			if (n.ForeColor != color)
				n.ForeColor = color;
		}

		#endregion run display

		#region command frames and monitor

		/// <summary>
		/// Shows the selected command's query and response frames as hex bytes above the script on
		/// the Script tab (xx = Register bytes filled at run time; a checksum over them is shown
		/// by its rule). The flag is not used (the form passes false).
		/// </summary>
		public void UpdatePanelCmdText(bool b)
		{
			if (m_panelCmd == null || m_ctbScript == null)
				return;
			if (m_lblFrames == null)
			{
				m_lblFrames = new Label { Dock = DockStyle.Top, AutoSize = false, Font = m_ctbScript.Font, BackColor = SystemColors.Window };
				m_ctbScript.Dock = DockStyle.Fill;
				m_panelCmd.Controls.Add(m_ctbScript);
				m_panelCmd.Controls.Add(m_lblFrames);
			}
			CommandDef def = CommandOf(SelectedNode);
			SlaveDef slave = SlaveOf(def);
			var lines = new List<string>();
			if (slave != null)
			{
				foreach (QueryDef q in def.Queries.Take(1))
					lines.Add("Query:    " + FrameText(slave, Fields(q)));
				foreach (ResponseDef r in def.Responses.Take(1))
					lines.Add("Response: " + FrameText(slave, Fields(r)));
			}
			m_lblFrames.Text = string.Join("\n", lines);
			m_lblFrames.Height = lines.Count * (m_lblFrames.Font.Height + 2) + 6;
			m_lblFrames.Visible = lines.Count > 0;
		}

		/// <summary>The frame as hex bytes; Register bytes as xx and a checksum after them as its rule.</summary>
		protected static string FrameText(SlaveDef slave, List<Fld> fields)
		{
			string rule;
			List<string> t = Frame(slave, fields, out rule).Select(x => x.ToString("X2")).ToList();
			foreach (Fld f in fields.Where(x => x.Kind == 'R'))
				for (int k = 0; k < f.Size; k++)
					t[f.Offset + k] = "xx";
			foreach (Fld f in fields.Where(x => x.Kind == 'C').OrderByDescending(x => x.Offset))
				if (t.Take(f.Offset).Contains("xx"))
				{
					t.RemoveRange(f.Offset, f.Size);
					t.Insert(f.Offset, Rule(f.Value));
				}
			return string.Join(" ", t);
		}

		/// <summary>
		/// While the device is being debugged: starts (or keeps running) the timer that shows the
		/// selected command's register values on the Monitor tab and shows that tab; the option
		/// "Always display register values in Monitor tab." also brings it to the front.
		/// </summary>
		public void RestartDataInputThread()
		{
			if (!IsDebuging)
			{
				PauseDataInputThread();
				return;
			}
			if (m_monitorTimer == null)
			{
				m_monitorTimer = new Timer { Interval = 500 };
				m_monitorTimer.Tick += (s, e) => FillMonitor();
			}
			m_monitorTimer.Start();
			if (m_tabControl == null || m_tabMonitor == null)
				return;
			m_tabControl.ShowTab(m_tabMonitor);
			if (Option("ShowMonitorTabInfo"))
				m_tabControl.SelectedTab = m_tabMonitor;
		}

		/// <summary>Stops the Monitor timer; the grid keeps the last values.</summary>
		public void PauseDataInputThread()
		{
			if (m_monitorTimer != null)
				m_monitorTimer.Stop();
		}

		/// <summary>
		/// Fills the Monitor grid from the words charted for the selected command (the received
		/// frame as big-endian words): each response Register field's bytes as words at its
		/// Location + word index.
		/// </summary>
		protected void FillMonitor()
		{
			if (m_dgv == null || m_dataChartR == null)
				return;
			// The chart's words, the list LogWizard gave to SetData.
			List<byte> bytes = m_dataChartR.Data.SelectMany(w => new[] { (byte)(Num(w) >> 8), (byte)Num(w) }).ToList();
			var rows = new List<string[]>();
			CommandDef def = CommandOf(SelectedNode);
			SlaveDef slave = SlaveOf(def);
			if (slave != null && def.Responses.Count > 0)
			{
				string rule;
				List<Fld> r = Fields(def.Responses[0]);
				Frame(slave, r, out rule);
				foreach (Fld f in r.Where(x => x.Kind == 'R'))
					for (int k = 0; 2 * k + 1 < f.Size && f.Offset + 2 * k + 1 < bytes.Count; k++)
						rows.Add(new[] { Hex4(Num(f.Location) + (uint)k), Hex4((uint)(bytes[f.Offset + 2 * k] << 8 | bytes[f.Offset + 2 * k + 1])) });
			}
			for (int i = 0; i < m_dgv.RowCount; i++)
			{
				string[] v = i < rows.Count ? rows[i] : new[] { string.Empty, string.Empty };
				for (int c = 0; c < 2 && c < m_dgv.ColumnCount; c++)
					if (!Equals(m_dgv.Rows[i].Cells[c].Value, v[c]))
						m_dgv.Rows[i].Cells[c].Value = v[c];
			}
		}

		#endregion command frames and monitor
	}
}
