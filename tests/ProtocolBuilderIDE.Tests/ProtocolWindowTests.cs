using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using ColoredTextBoxNS;
using ConfigEditor;
using DataChartNS;
using ManagedScriptCompiler;
using Microsoft.Win32;
using MK.Controls;
using MK.Windows.Forms;
using RegistryUtilityNS;
using ScriptDbg;
using TraceInterface;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// The protocol window's run: a script generated from the tree, compiled and run on the device
	/// stand-in, traced as the window's trace loop does (charts of the selected command, marks in the
	/// tree), a changed protocol that needs a new download, and the link settings from the registry.
	/// </summary>
	public class ProtocolWindowTests : IDisposable
	{
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "ProtocolWindowTests" + Guid.NewGuid().ToString("N"));
		readonly XTree m_tree = new XTree();
		readonly NetworkDef m_net = new NetworkDef();
		readonly ColoredTextBox m_script = new ColoredTextBox();
		readonly DataChart m_chartQ = new DataChart(), m_chartR = new DataChart();
		readonly ScriptDebugger m_debugger = new ScriptDebugger();
		ColoredTextBox m_output = new ColoredTextBox();

		public ProtocolWindowTests()
		{
			Directory.CreateDirectory(m_dir);
			m_tree.AddNode(new NetworkController(m_net), null, false);
			m_tree.SetDataChart(m_chartQ, m_chartR);
			m_tree.SetCmd(null, null, null, null, new Panel(), m_script, ref m_output, null, null, null);
		}

		public void Dispose()
		{
			m_debugger.RemoveConnection();
			m_tree.Dispose();
			Directory.Delete(m_dir, true);
		}

		static FieldInfo EditorField(string name)
		{
			return typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}

		/// <summary>The protocol window's form without its window, with the fields the called code reads.</summary>
		static PBScriptEditor Form(params object[] fields)
		{
			PBScriptEditor form = (PBScriptEditor)FormatterServices.GetUninitializedObject(typeof(PBScriptEditor));
			GC.SuppressFinalize(form);
			for (int i = 0; i < fields.Length; i += 2)
				EditorField((string)fields[i]).SetValue(form, fields[i + 1]);
			return form;
		}

		TreeNode AddCommand(int slave, string text)
		{
			while (m_tree.Nodes[0].Nodes.Count < slave)
			{
				m_tree.AddChild(m_tree.Nodes[0], XTree.RootDef.Nodes[0]);
				m_net.Slaves.Last().Address = slave.ToString();
			}
			return m_tree.AddChild(m_tree.Nodes[0].Nodes[slave - 1], XTree.Templates.First(t => t.Text.StartsWith(text)));
		}

		/// <summary>Generate Script and the compile of BuildScriptX: the .pbs written, the .bin beside it.</summary>
		string Build()
		{
			m_tree.OnGenerateScript(new[] { "1", "38400", "even", "1" }, new[] { "0x0000", "0x0000", "0x0000", "10", "50", "Simple" });
			string pbs = Path.Combine(m_dir, "p.pbs");
			File.WriteAllText(pbs, m_script.Text);
			Assert.Equal(0, new CManagedCompiler().compileScript(pbs, 2));
			return Path.ChangeExtension(pbs, ".bin");
		}

		void Download(string bin)
		{
			string[] ports = SerialPort.GetPortNames();
			Assert.True(ports.Length > 0, "The device needs a serial port listed by SerialPort.GetPortNames().");
			m_debugger.setComm(ports[0], 9600, 0, 0);
			Assert.True(m_debugger.setBinFile(bin));
		}

		/// <summary>
		/// The protocol window's trace loop for cycles cycles: an entry with data goes to LogWizard,
		/// each one but empty or jump data to DisplayRunningCommandX; returns the words charted per cycle.
		/// </summary>
		List<string[]> Trace(PBScriptEditor form, int cycles)
		{
			MethodInfo logWizard = typeof(PBScriptEditor).GetMethod("LogWizard", BindingFlags.Instance | BindingFlags.NonPublic);
			int first = m_script.Text.Split('\n').Select(l => l.Trim()).ToList().IndexOf("send(q1);") + 1;
			var charted = new List<string[]>();
			for (int i = 0; i < 200 && charted.Count < cycles; i++)
			{
				Thread.Sleep(20);
				foreach (CDbgTraceInformation e in m_debugger.getTrace() ?? new List<CDbgTraceInformation>())
				{
					if (e.row == first && m_chartR.Data.Count > 0)
						charted.Add(m_chartR.Data.ToArray());
					if (e.TraceSide != null && (e.TraceSide == "" || e.ScriptSide.Contains("Jump")))
						continue;
					if (e.TraceSide != null)
						logWizard.Invoke(form, new object[] { e.row, e.col, e.TraceSide, null });
					m_tree.DisplayRunningCommandX(e.row);
				}
			}
			return charted;
		}

		[Fact]
		public void GeneratedProtocolRuns_TheSelectedCommandsAnswerIsChartedAndItsCommandsMarked()
		{
			TreeNode holding = AddCommand(1, "0x03");
			TreeNode input = AddCommand(2, "0x04");
			Download(Build());
			m_tree.UpdateCmdIndex(input);
			PBScriptEditor form = Form("sdTree", m_tree, "dataChartQ", m_chartQ, "dataChartR", m_chartR);

			List<string[]> charted = Trace(form, 3);
			Assert.Equal(3, charted.Count);
			// The answer 02 04 04 hi lo hi lo crc crc as words; the unpaired last byte is dropped.
			Assert.All(charted, w => Assert.Equal(4, w.Length));
			Assert.All(charted, w => Assert.Equal("0x0204", w[0]));
			Assert.Equal(m_chartR.Data, m_chartQ.Data);
			// Input registers count the answered frames: the values change from cycle to cycle.
			Assert.Equal(3, charted.Select(w => w[1] + w[2]).Distinct().Count());
			Assert.Equal(CheckState.Checked, ((TriStateTreeNode)holding).CheckState);
			Assert.Equal(CheckState.Checked, ((TriStateTreeNode)input).CheckState);

			// Another command empties the charts until its own data comes.
			m_tree.UpdateCmdIndex(holding);
			Assert.Empty(m_chartR.Data);
		}

		[Fact]
		public void AChecksumSwitchedToBcc0_IsAMismatchUntilDownloaded_ThenItsErrorPathMarksIt()
		{
			TreeNode read = AddCommand(1, "0x03");
			string bin = Build();
			Download(bin);
			Assert.True(m_debugger.debugEnable(bin));

			m_net.Slaves[0].Commands[0].Queries[0].Q_ChecksumList[0].Value = "BCC0";
			Assert.Equal(bin, Build());
			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xFA);", m_script.Text);
			Assert.False(m_debugger.debugEnable(bin));

			Download(bin);
			Trace(Form("sdTree", m_tree, "dataChartQ", m_chartQ, "dataChartR", m_chartR), 2);
			Assert.Equal(CheckState.Indeterminate, ((TriStateTreeNode)read).CheckState);
			Assert.Equal(System.Drawing.Color.Red, read.ForeColor);
		}

		[Fact]
		public void SetCommDataToDebugger_TheRegistryOverridesTheDialogOnlyWhenComIsZero()
		{
			string[] paths = { @"PB\Com", @"PB\RS\Port", @"PB\RS\Baud", @"PB\RS\Parity", @"PB\RS\StopBits" };
			RegistryUtility reg = new RegistryUtility(frmConfigEditor.RegistryCompany);
			object[] saved = paths.Select(p => reg[p]).ToArray();
			try
			{
				frmConfigEditor dialog = new frmConfigEditor();
				dialog.InitializeRS("COM1", "9600", "None", "1");
				ToolStripStatusLabel label = new ToolStripStatusLabel();
				PBScriptEditor form = Form("m_oConfigEditor", dialog, "m_oScriptDebugger", m_debugger, "toolStripStatusLabel9", label, "m_sExe", "x.exe");
				MethodInfo set = typeof(PBScriptEditor).GetMethod("SetCommDataToDebugger", BindingFlags.Instance | BindingFlags.NonPublic);
				Func<string, object> link = n => typeof(ScriptDebugger).GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_debugger);

				Write(paths, new[] { "0", "COM9", "19200", "Odd", "2" });
				Assert.True((bool)set.Invoke(form, null));
				Assert.Equal("COM9", link("m_port"));
				Assert.Equal((int)frmConfigEditor.BaudRates.br19200, link("m_baud"));
				Assert.Equal((int)frmConfigEditor.Parities.Odd, link("m_parity"));
				Assert.Equal((int)frmConfigEditor.StopBits.sb2, link("m_stopBits"));
				Assert.Equal(" 19200, Odd, 2", label.Text);
				Assert.Equal("COM9", dialog.ComPort);

				// Any other value of PB\Com keeps what the dialog holds; the label shows only separators.
				dialog.InitializeRS("COM1", "9600", "None", "1");
				Write(paths, new[] { "1", "COM9", "19200", "Odd", "2" });
				Assert.True((bool)set.Invoke(form, null));
				Assert.Equal("COM1", link("m_port"));
				Assert.Equal((int)frmConfigEditor.BaudRates.br9600, link("m_baud"));
				Assert.Equal(" , , ", label.Text);
				dialog.Dispose();
			}
			finally
			{
				Write(paths, saved);
			}
		}

		/// <summary>Sets the values under the code's key; null deletes one.</summary>
		static void Write(string[] paths, object[] values)
		{
			for (int i = 0; i < paths.Length; i++)
			{
				int cut = paths[i].LastIndexOf('\\');
				using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"Software\" + frmConfigEditor.RegistryCompany + @"\" + paths[i].Substring(0, cut)))
				{
					if (values[i] != null) k.SetValue(paths[i].Substring(cut + 1), values[i]);
					else k.DeleteValue(paths[i].Substring(cut + 1), false);
				}
			}
		}

		[Fact]
		public void ShowTab_BeforeTheSelectedPage_ThenSelectingItShowsItsContent()
		{
			using (Form f = new Form())
			{
				var tabs = new MKTabControl.MKTabControl();
				TabPage props = new TabPage("Properties"), script = new TabPage("Script"), output = new TabPage("Output");
				tabs.TabPages.AddRange(new[] { props, script, output });
				f.Controls.Add(tabs);
				f.Show();
				tabs.HideTab(script);
				tabs.SelectedTab = output;
				// GenerateScript: the Script tab back and brought forward.
				tabs.ShowTab(script);
				tabs.SelectedTab = script;
				Assert.Same(script, tabs.SelectedTab);
				Assert.True(script.Visible);
				Assert.False(output.Visible);
			}
		}
	}
}
