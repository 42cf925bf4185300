using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using ConfigEditor;
using DataChartNS;
using ManagedScriptCompiler;
using MK.Controls;
using MK.Windows.Forms;
using ScriptDbg;
using TraceInterface;
using WaitWindowNS;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// The protocol window's run: a script generated from the tree, built, downloaded and traced
	/// through the window's own workers and trace display (charts of the selected command, marks in
	/// the tree), a changed protocol that needs a new download, and the link settings from the registry.
	/// </summary>
	public class ProtocolWindowTests : IDisposable
	{
		readonly string m_dir = Path.Combine(Path.GetTempPath(), "ProtocolWindowTests" + Guid.NewGuid().ToString("N"));
		readonly XTree m_tree = new XTree();
		readonly NetworkDef m_net = new NetworkDef();
		readonly FastColoredTextBox m_script = new FastColoredTextBox();
		readonly DataChart m_chartQ = new DataChart(), m_chartR = new DataChart();
		readonly ScriptDebugger m_debugger = new ScriptDebugger();
		readonly ToolStripStatusLabel m_link = new ToolStripStatusLabel();
		readonly object[] m_registry = Helpers.ReadRegistry(Helpers.RsPaths);
		readonly PBScriptEditor m_form;
		FastColoredTextBox m_output = new FastColoredTextBox();

		public ProtocolWindowTests()
		{
			Directory.CreateDirectory(m_dir);
			m_tree.AddNode(new NetworkController(m_net), null, false);
			m_tree.SetDataChart(m_chartQ, m_chartR);
			m_tree.SetCmd(null, null, null, null, new Panel(), m_script, ref m_output, null, null, null);
			// The fields that the markup and the Load handler set, and a script name already chosen.
			string pbs = Path.Combine(m_dir, "p.pbs");
			m_form = Helpers.Form("sdTree", m_tree, "dataChartQ", m_chartQ, "dataChartR", m_chartR, "ctbScript", m_script, "ctbOutput", m_output,
				"mkTabControl1", new MKTabControl.MKTabControl(), "form", new Form { Text = "Protocol - p.pbs" }, "sfdMain", new SaveFileDialog { FileName = pbs },
				"m_BuildFileName", pbs, "ManagedScripCompiler_o", new CManagedCompiler(), "m_oScriptDebugger", m_debugger,
				"m_oConfigEditor", new frmConfigEditor(), "m_sExe", "x.exe", "toolStripStatusLabel9", m_link, "toolStripStatusLabel6", new ToolStripStatusLabel(),
				"saveToolStripButtonX", new ToolStripButton(), "saveToolStripMenuItemX", new ToolStripMenuItem());
			// The dialog's port, unless a test says otherwise.
			Helpers.WriteRegistry(Helpers.RsPaths, new object[] { "1", null, null, null, null });
		}

		public void Dispose()
		{
			m_debugger.RemoveConnection();
			m_tree.Dispose();
			Helpers.WriteRegistry(Helpers.RsPaths, m_registry);
			Directory.Delete(m_dir, true);
		}

		/// <summary>Runs one of the window's workers in the wait window, as its menu handler does.</summary>
		void Worker(string name)
		{
			WaitWindow.Show((EventHandler<WaitWindowEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<WaitWindowEventArgs>), m_form, name), "Please wait...");
		}

		/// <summary>Generate Script, then the build (BuildScriptX) and Start Debugging (WorkerMethod_DebugScriptX).</summary>
		void BuildAndStart()
		{
			m_tree.OnGenerateScript(new[] { "1", "38400", "even", "1" }, new[] { "0x0000", "0x0000", "0x0000", "10", "50", "Simple" });
			Worker("BuildScriptX");
			Assert.True(File.Exists(Path.Combine(m_dir, "p.bin")), m_output.Text);
			Worker("WorkerMethod_DebugScriptX");
		}

		/// <summary>
		/// The trace timer for the given number of polls: what getTrace returned goes through RearangeTrace and
		/// displayTrace; returns the words charted after each poll.
		/// </summary>
		List<string[]> Trace(int polls)
		{
			var charted = new List<string[]>();
			for (int i = 0; i < 200 && charted.Count < polls; i++)
			{
				Thread.Sleep(30);
				List<CDbgTraceInformation> entries = m_debugger.getTrace();
				if (entries == null)
					continue;
				Helpers.Call(m_form, "displayTrace", Helpers.Call(m_form, "RearangeTrace", entries));
				charted.Add(m_chartR.Data.ToArray());
			}
			return charted;
		}

		[Fact]
		public void GeneratedProtocolRuns_TheSelectedCommandsAnswerIsChartedAndItsCommandsMarked()
		{
			TreeNode holding = Helpers.AddCommand(m_tree, m_net, 1, "0x03");
			TreeNode input = Helpers.AddCommand(m_tree, m_net, 2, "0x04");
			BuildAndStart();
			Assert.Contains("Device connected successfully", m_output.Text);
			m_tree.UpdateCmdIndex(input);

			List<string[]> charted = Trace(3);
			Assert.Equal(3, charted.Count);
			// The answer 02 04 04 hi lo hi lo crc crc as words; the unpaired last byte is dropped.
			Assert.All(charted, w => Assert.Equal(4, w.Length));
			Assert.All(charted, w => Assert.Equal("0x0204", w[0]));
			Assert.Equal(m_chartR.Data, m_chartQ.Data);
			// Input registers count the answered frames: the values change from poll to poll.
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
			TreeNode read = Helpers.AddCommand(m_tree, m_net, 1, "0x03");
			BuildAndStart();

			m_net.Slaves[0].Commands[0].Queries[0].Q_ChecksumList[0].Value = "BCC0";
			m_tree.OnGenerateScript(new[] { "1", "38400", "even", "1" }, new[] { "0x0000", "0x0000", "0x0000", "10", "50", "Simple" });
			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xFA);", m_script.Text);
			Worker("BuildScriptX");
			// Start Without Downloading finds the device's program older than the build.
			Worker("WorkerMethod_DebugRunX");
			Assert.Contains("Downloaded script doesn't match...Please compile again the script.", m_output.Text);

			Worker("WorkerMethod_DebugScriptX");
			Trace(2);
			Assert.Equal(CheckState.Indeterminate, ((TriStateTreeNode)read).CheckState);
			Assert.Equal(System.Drawing.Color.Red, read.ForeColor);

			// A build that fails after one that succeeded leaves no binary for the next start to download.
			Worker("BuildScriptX");
			Assert.True((bool)Helpers.Field("m_bSetBinFile").GetValue(m_form));
			m_script.Text = "SECTION_RUN;\n    send(q9);\n";
			Worker("BuildScriptX");
			Assert.False((bool)Helpers.Field("m_bSetBinFile").GetValue(m_form));
		}

		[Fact]
		public void AClickThatActivatesTheWindow_IsReplayedOnTheToolStripButtonUnderIt()
		{
			// As the Load handler: the tool strip in the top panel of a container, then the menu bar above it.
			Form f = (Form)Helpers.Field("form").GetValue(m_form);
			ToolStripContainer top = new ToolStripContainer { Dock = DockStyle.Top, Height = 26 };
			MyToolStrip strip = new MyToolStrip();
			ToolStripButton run = new ToolStripButton("Run");
			bool clicked = false;
			run.Click += delegate { clicked = true; };
			strip.Items.Add(run);
			top.TopToolStripPanel.Controls.Add(strip);
			f.Controls.Add(top);
			f.Controls.Add(new MenuStrip { Dock = DockStyle.Top });
			f.Show();
			Application.DoEvents();
			MyToolStrip.handleFirstClickOnActivatedWZD = true;
			Cursor.Position = strip.PointToScreen(new System.Drawing.Point(run.Bounds.X + run.Width / 2, run.Bounds.Y + run.Height / 2));
			Helpers.Call(m_form, "form_Activated", f, EventArgs.Empty);
			f.Close();
			Assert.True(clicked);
		}

		[Fact]
		public void StartDebugging_TheRegistryOverridesTheDialogOnlyWhenComIsZero()
		{
			Helpers.AddCommand(m_tree, m_net, 1, "0x03");
			// PB\Com other than "0" keeps the dialog's listed port; the label shows only separators.
			BuildAndStart();
			Assert.Equal(" , , ", m_link.Text);
			Assert.Contains("Device connected successfully", m_output.Text);

			// "0": the registry's link, here a port that cannot be opened.
			Helpers.WriteRegistry(Helpers.RsPaths, new[] { "0", "COM_NOT_THERE", "19200", "Odd", "2" });
			string before = m_output.Text;
			Worker("WorkerMethod_DebugScriptX");
			Assert.Equal(" 19200, Odd, 2", m_link.Text);
			Assert.Contains("Access to the port is denied.", m_output.Text.Substring(before.Length));
		}
	}
}
