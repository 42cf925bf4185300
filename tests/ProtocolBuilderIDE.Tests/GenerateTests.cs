using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ColoredTextBoxNS;
using MK.Controls;
using MK.Windows.Forms;
using MK.Windows.Forms.XmlTree;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// Generate Script: the PBScript the protocol tree writes, its frames and checksums, and the
	/// Simple and Separate layouts as the script editor's row scan and the tree's run marks read them.
	/// </summary>
	public class GenerateTests : IDisposable
	{
		readonly XTree m_tree = new XTree();
		readonly NetworkDef m_net = new NetworkDef();
		readonly ColoredTextBox m_script = new ColoredTextBox { Text = "/* placeholder */" };
		readonly Panel m_panel = new Panel();
		ColoredTextBox m_output = new ColoredTextBox();

		public GenerateTests()
		{
			m_tree.AddNode(new NetworkController(m_net), null, false);
			m_tree.SetCmd(null, null, null, null, m_panel, m_script, ref m_output, null, null, null);
		}

		public void Dispose()
		{
			m_tree.Dispose();
		}

		/// <summary>A command from the template of the menu entry starting with text, on slave number slave (added when new).</summary>
		TreeNode AddCommand(int slave, string text)
		{
			while (m_tree.Nodes[0].Nodes.Count < slave)
			{
				m_tree.AddChild(m_tree.Nodes[0], XTree.RootDef.Nodes[0]);
				m_net.Slaves.Last().Address = slave.ToString();
			}
			return m_tree.AddChild(m_tree.Nodes[0].Nodes[slave - 1], XTree.Templates.First(t => t.Text.StartsWith(text)));
		}

		string Generate(string errorHandling)
		{
			return m_tree.OnGenerateScript(new[] { "1", "38400", "even", "1" },
				new[] { "0x0000", "0x0101", "0x0000", "10", "1000", errorHandling });
		}

		static int Row(string script, string line)
		{
			return script.Split('\n').ToList().IndexOf(line) + 1;
		}

		static FieldInfo EditorField(string name)
		{
			return typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
		}

		static T Field<T>(object o, string name)
		{
			return (T)EditorField(name).GetValue(o);
		}

		/// <summary>The editor's row scan of script, on a form without window (its fields as the constructor sets them).</summary>
		static PBScriptEditor Editor(string script)
		{
			PBScriptEditor form = (PBScriptEditor)FormatterServices.GetUninitializedObject(typeof(PBScriptEditor));
			GC.SuppressFinalize(form);
			EditorField("m_DisplayCmdsSeparate").SetValue(form, new Dictionary<string, int>());
			EditorField("m_DisplayCmdsSimple").SetValue(form, new Dictionary<int, int>());
			foreach (string name in new[] { "m_sCmdEndRow", "m_sCmdStart", "m_sCmdEnd", "m_sLastReceivedRow" })
				EditorField(name).SetValue(form, string.Empty);
			form.GetDisplayDisplayCmds(new ColoredTextBox { Text = script });
			return form;
		}

		[Fact]
		public void ReadHoldingRegisters_GivesTheModbusFrameInTheScriptTab()
		{
			TreeNode cmd = AddCommand(1, "0x03");

			string script = Generate("Simple");

			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0B);", script);
			Assert.Contains("send(q1);\nreceive(r1,9);\nifExprError(r1,CRC16) Jump(ERR_1);\nstoreMem(r1,3,0x0000,4);\nSECTION_ERROR;", script);
			Assert.Equal(script, m_script.Text.Replace("\r\n", "\n"));
			// Selecting the command charts its receive row; the root has none.
			m_tree.SelectedNode = cmd.Nodes[0];
			Assert.Equal(Row(script, "receive(r1,9);").ToString(), m_tree.m_cmdIndex);
			// The Script tab shows the script and, above it, the command's frames.
			Assert.Contains(m_script, m_panel.Controls.Cast<Control>());
			Assert.Equal("Query:    01 03 00 00 00 02 C4 0B\nResponse: 01 03 04 xx xx xx xx CRC16",
				m_panel.Controls.OfType<Label>().Single().Text);
			m_tree.SelectedNode = m_tree.Nodes[0];
			Assert.Equal("", m_tree.m_cmdIndex);
		}

		[Fact]
		public void Frame_FollowsColNrNotListOrder()
		{
			AddCommand(1, "0x03");
			QueryDef q = m_net.Slaves[0].Commands[0].Queries[0];
			// Quantity (0x0002) first, then the start address.
			q.Q_WordList[0].ColNr = "3";
			q.Q_WordList[1].ColNr = "2";

			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x02,0x00,0x00,", Generate("Simple"));
		}

		[Theory]
		[InlineData("CRC16", "0xC4,0x0B")]
		[InlineData("BCC0", "0xFA")]
		[InlineData("BCC1", "0xF9")]
		[InlineData("BCC2", "0x06")]
		public void Checksum_FollowsTheRuleOfTheQueryField(string rule, string bytes)
		{
			AddCommand(1, "0x03");
			m_net.Slaves[0].Commands[0].Queries[0].Q_ChecksumList[0].Value = rule;

			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02," + bytes + ");", Generate("Simple"));
		}

		[Fact]
		public void QueryRegister_IsLoadedFromMemoryAndItsChecksumRecomputed()
		{
			AddCommand(1, "0x10");

			string script = Generate("Simple");

			Assert.Contains("setBuffer(q1,0x01,0x10,0x00,0x00,0x00,0x02,0x04,0x00,0x00,0x00,0x00,", script);
			Assert.Contains("SECTION_RUN;\nloadMem(q1,7,0x0000,4);\nsetChecksum(q1,CRC16);\nsend(q1);\nreceive(r1,8);", script);
		}

		[Fact]
		public void NoCommand_ReturnsTheMessageAndWritesNoScript()
		{
			m_tree.AddChild(m_tree.Nodes[0], XTree.RootDef.Nodes[0]);

			Assert.Equal("There are no Commands configured!", Generate("Simple"));
			Assert.Equal("/* placeholder */", m_script.Text);
			Assert.Contains("There are no Commands configured!", m_output.Text);
		}

		[Fact]
		public void Simple_EveryRunRowIsExpected_AndASkippedRowMarksItsCommand()
		{
			TreeNode read = AddCommand(1, "0x03");
			TreeNode write = AddCommand(2, "0x06");
			string script = Generate("Simple");
			PBScriptEditor editor = Editor(script);
			int run = Row(script, "SECTION_RUN;"), error = Row(script, "SECTION_ERROR;");
			Assert.Equal(Enumerable.Range(run + 1, error - run - 1), Field<Dictionary<int, int>>(editor, "m_DisplayCmdsSimple").Keys);
			// The write has no register to store: its success-only last row is a label.
			Assert.Equal(error - 1, Row(script, "label(OK_2);"));

			// A cycle where the write's answer fails its check: the jump skips label(OK_2).
			string[] cycle = { "send(q1);", "receive(r1,9);", "ifExprError(r1,CRC16) Jump(ERR_1);", "storeMem(r1,3,0x0000,4);",
				"send(q2);", "receive(r2,8);", "ifExprError(r2,CRC16) Jump(ERR_2);", "label(ERR_2);", "incCounter(0x0101);", "send(q1);" };
			foreach (int row in cycle.Select(l => Row(script, l)))
			{
				Assert.NotEqual(0, row);
				editor.DisplayRunningCommandSimple(row);
				m_tree.DisplayRunningCommandX(row);
			}
			Assert.Equal(Row(script, "label(OK_2);"), Field<int>(editor, "m_iFirstErrorLineNew"));
			Assert.Equal(CheckState.Checked, ((TriStateTreeNode)read).CheckState);
			Assert.Equal(CheckState.Indeterminate, ((TriStateTreeNode)write).CheckState);
			Assert.Equal(System.Drawing.Color.Red, write.ForeColor);

			m_tree.UncheckAllNodes();
			Assert.Equal(CheckState.Unchecked, ((TriStateTreeNode)write).CheckState);
			Assert.NotEqual(System.Drawing.Color.Red, write.ForeColor);
		}

		[Fact]
		public void Separate_OnePairPerCommand_AndARowPastABlockMarksItsCommand()
		{
			TreeNode first = AddCommand(1, "0x03");
			// One command gives one pair, which the editor reads as Simple.
			Assert.Single(Generate("Separate").Split('\n'), l => l == "SECTION_RUN;");
			TreeNode second = AddCommand(1, "0x06");
			TreeNode third = AddCommand(2, "0x04");
			string script = Generate("Separate");
			string[] lines = script.Split('\n');
			PBScriptEditor editor = Editor(script);
			Dictionary<string, int> blocks = Field<Dictionary<string, int>>(editor, "m_DisplayCmdsSeparate");
			Assert.Equal(new[] { 1, 2, 3 }, blocks.Values);
			foreach (string key in blocks.Keys)
			{
				int start = int.Parse(key.Split('|')[0]), end = int.Parse(key.Split('|')[1]);
				Assert.Equal("SECTION_RUN;", lines[start - 1]);
				Assert.NotEqual("SECTION_ERROR;", lines[start]);
				Assert.Equal("SECTION_ERROR;", lines[end]);
				// The block's last row runs only when its check passed.
				Assert.StartsWith("ifExprError(", lines[end - 2]);
			}

			string[] cycle = { "send(q1);", "receive(r1,9);", "ifExprError(r1,CRC16) Jump(ERR_1);", "storeMem(r1,3,0x0000,4);",
				"send(q2);", "receive(r2,8);", "ifExprError(r2,CRC16) Jump(ERR_2);", "label(ERR_2);",
				"send(q3);", "receive(r3,9);", "ifExprError(r3,CRC16) Jump(ERR_3);", "storeMem(r3,3,0x0000,4);" };
			bool flagged = false;
			foreach (int row in cycle.Select(l => Row(script, l)))
			{
				editor.DisplayRunningCommandSeparate(row);
				m_tree.DisplayRunningCommandX(row);
				if (Field<bool>(editor, "m_bTraceErrorSeparate") && !flagged)
				{
					flagged = true;
					Assert.Equal(Row(script, "label(OK_2);"), int.Parse(Field<string>(editor, "m_sCmdEnd")));
				}
			}
			Assert.True(flagged);
			Assert.Equal(CheckState.Checked, ((TriStateTreeNode)first).CheckState);
			Assert.Equal(CheckState.Indeterminate, ((TriStateTreeNode)second).CheckState);
			Assert.Equal(CheckState.Checked, ((TriStateTreeNode)third).CheckState);
		}
	}
}
