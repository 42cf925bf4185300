/*
 * Each test starts from an XTree holding one NetworkController over a fresh NetworkDef. SetCmd
 * wires the tree to a script box, a panel and an output box. The test then adds commands through
 * Helpers.AddCommand and calls OnGenerateScript through Generate. The assertions read the returned
 * text, which is either the script or a message, and compare it with what the boxes and panel show
 * afterwards. Selecting tree nodes then drives m_cmdIndex and the frame label placed in the panel.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using MK.Windows.Forms;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// Generate Script: the PBScript the protocol tree writes, its frames and checksums, and the
	/// Separate layout that the script editor's row scan reads.
	/// </summary>
	public class GenerateTests : IDisposable
	{
		readonly XTree m_tree = new XTree();
		readonly NetworkDef m_net = new NetworkDef();
		/// <summary>
		/// Starts with known text so that the no-command test can show the box was left as it was.
		/// </summary>
		readonly FastColoredTextBox m_script = new FastColoredTextBox { Text = "/* placeholder */" };
		readonly Panel m_panel = new Panel();
		/// <summary>
		/// Not readonly: it goes to SetCmd by ref, and the tests read whichever box that leaves in
		/// the field.
		/// </summary>
		FastColoredTextBox m_output = new FastColoredTextBox();

		public GenerateTests()
		{
			m_tree.AddNode(new NetworkController(m_net), null, false);
			m_tree.SetCmd(null, null, null, null, m_panel, m_script, ref m_output, null, null, null);
		}

		public void Dispose()
		{
			m_tree.Dispose();
		}

		/// <summary>
		/// Only the error-handling value changes between tests; the other settings are fixed
		/// strings passed through as given.
		/// </summary>
		string Generate(string errorHandling)
		{
			return m_tree.OnGenerateScript(new[] { "1", "38400", "even", "1" },
				new[] { "0x0000", "0x0101", "0x0000", "10", "1000", errorHandling });
		}

		/// <summary>
		/// Gives the 1-based row of the first line equal to line, or 0 if there is none. For
		/// example, a match at index 4 of the split gives row 5.
		/// </summary>
		static int Row(string script, string line)
		{
			return script.Split('\n').ToList().IndexOf(line) + 1;
		}

		[Fact]
		public void ReadHoldingRegisters_GivesTheModbusFrameInTheScriptTab()
		{
			TreeNode cmd = Helpers.AddCommand(m_tree, m_net, 1, "0x03");

			string script = Generate("Simple");

			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02,0xC4,0x0B);", script);
			Assert.Contains("send(q1);\nreceive(r1,9);\nifExprError(r1,CRC16) Jump(ERR_1);\nstoreMem(r1,3,0x0000,4);\nSECTION_ERROR;", script);
			// The script box holds the same script, but its line ends may be \r\n, so they are
			// folded to \n before comparing.
			Assert.Equal(script, m_script.Text.Replace("\r\n", "\n"));
			// Selecting the command charts its receive row; the root has none.
			m_tree.SelectedNode = cmd.Nodes[0];
			// m_cmdIndex holds the row as a string: the row of the selected command's receive
			// line.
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
			Helpers.AddCommand(m_tree, m_net, 1, "0x03");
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
			Helpers.AddCommand(m_tree, m_net, 1, "0x03");
			m_net.Slaves[0].Commands[0].Queries[0].Q_ChecksumList[0].Value = rule;

			// Everything before the checksum stays the same for each rule; only the trailing bytes
			// change.
			Assert.Contains("setBuffer(q1,0x01,0x03,0x00,0x00,0x00,0x02," + bytes + ");", Generate("Simple"));
		}

		[Fact]
		public void QueryRegister_IsLoadedFromMemoryAndItsChecksumRecomputed()
		{
			Helpers.AddCommand(m_tree, m_net, 1, "0x10");

			string script = Generate("Simple");

			Assert.Contains("setBuffer(q1,0x01,0x10,0x00,0x00,0x00,0x02,0x04,0x00,0x00,0x00,0x00,", script);
			// Unlike the read, the query's register bytes come from memory at run time, so
			// setChecksum follows loadMem and comes before send.
			Assert.Contains("SECTION_RUN;\nloadMem(q1,7,0x0000,4);\nsetChecksum(q1,CRC16);\nsend(q1);\nreceive(r1,8);", script);
		}

		[Fact]
		public void NoCommand_ReturnsTheMessageAndWritesNoScript()
		{
			// Adds the first kind of child that RootDef lists, which is not a command, so there is
			// still nothing to script.
			m_tree.AddChild(m_tree.Nodes[0], XTree.RootDef.Nodes[0]);

			Assert.Equal("There are no Commands configured!", Generate("Simple"));
			Assert.Equal("/* placeholder */", m_script.Text);
			Assert.Contains("There are no Commands configured!", m_output.Text);
		}

		[Fact]
		public void Separate_OnePairPerCommand_EachEndingWithTheRowThatRunsOnlyAfterItsCheck()
		{
			Helpers.AddCommand(m_tree, m_net, 1, "0x03");
			// One command gives one pair, which the editor reads as Simple.
			Assert.Single(Generate("Separate").Split('\n'), l => l == "SECTION_RUN;");
			Helpers.AddCommand(m_tree, m_net, 1, "0x06");
			Helpers.AddCommand(m_tree, m_net, 2, "0x04");
			string[] lines = Generate("Separate").Split('\n');
			int[] runs = Enumerable.Range(0, lines.Length).Where(i => lines[i] == "SECTION_RUN;").ToArray();
			Assert.Equal(3, runs.Length);
			foreach (int run in runs)
			{
				// Each RUN section is closed by its own ERROR section. Its first row is the send,
				// the check stands two rows above SECTION_ERROR, and the error label comes right
				// after it.
				int error = Array.IndexOf(lines, "SECTION_ERROR;", run);
				Assert.StartsWith("send(q", lines[run + 1]);
				Assert.StartsWith("ifExprError(", lines[error - 2]);
				Assert.StartsWith("label(ERR_", lines[error + 1]);
			}
			// The write has no register to store: its success-only last row is a label.
			Assert.Equal("label(OK_2);", lines[Array.IndexOf(lines, "SECTION_ERROR;", runs[1]) - 1]);
		}
	}
}
