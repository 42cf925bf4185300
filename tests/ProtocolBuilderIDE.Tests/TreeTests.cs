using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using MK.Windows.Forms;
using MK.Windows.Forms.XmlTree;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// The protocol tree: adding, deleting and moving nodes through the controllers, the command
	/// templates, the file round trip as the form rebuilds it, and the property converters.
	/// </summary>
	public class TreeTests
	{
		class Context : ITypeDescriptorContext
		{
			public object Instance { get; set; }
			public IContainer Container { get { return null; } }
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}

		static XtreeNodeController C(TreeNode n) { return ((NodeInstance)n.Tag).Instance; }
		static NodeDef Template(string key) { return XTree.Templates.Find(t => t.SelCmd == key); }
		static NodeDef Kind(TreeNode n, string name) { return ((NodeInstance)n.Tag).NodeDef.Nodes.Find(d => d.Name == name); }
		static string Fields(TreeNode n) { return string.Join(",", n.Nodes.Cast<TreeNode>().Select(x => x.Text + "#" + C(x).ColNr)); }

		static string Dump(TreeNode n)
		{
			XtreeNodeController c = C(n);
			return n.Text + "[" + c.ColNr + "|" + c.Value + "|" + c.ValueRO + "|" + c.Length + "]("
				+ string.Join(";", n.Nodes.Cast<TreeNode>().Select(Dump)) + ")";
		}

		static XTree NewTree(NetworkDef net, out TreeNode slave)
		{
			XTree tree = new XTree();
			TreeNode root = tree.AddNode(new NetworkController(net), null, false);
			slave = tree.AddChild(root, Kind(root, "Node"));
			return tree;
		}

		/// <summary>The form's own code on an instance without window: PopulateTree, Get_Q_NextItem.</summary>
		static PBScriptEditor Form()
		{
			PBScriptEditor form = (PBScriptEditor)FormatterServices.GetUninitializedObject(typeof(PBScriptEditor));
			GC.SuppressFinalize(form);
			return form;
		}

		static object Call(object o, string method, params object[] args)
		{
			return typeof(PBScriptEditor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
		}

		static void Set(object o, string field, object value)
		{
			typeof(PBScriptEditor).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
		}

		static List<string> QueryOrder(QueryDef q)
		{
			PBScriptEditor form = Form();
			List<string> names = new List<string>();
			int count = q.Q_ByteList.Count + q.Q_WordList.Count + q.Q_DWordList.Count + q.Q_RegisterList.Count + q.Q_ChecksumList.Count;
			for (int n = 1; n <= count; n++)
			{
				object[] args = { q, n, null, null };
				Call(form, "Get_Q_NextItem", args);
				names.Add((string)args[2] + ":" + (string)args[3].GetType().GetProperty("Name").GetValue(args[3], null));
			}
			return names;
		}

		[Fact]
		public void SavedProtocolOpensAsTheSameTree()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			net.Slaves[0].Address = "7";
			TreeNode cmd = tree.AddChild(slave, Template("Cmd03"));
			TreeNode q = cmd.Nodes[0], r = cmd.Nodes[1];
			tree.AddChild(q, Kind(q, "DWord"));
			tree.AddChild(q, Kind(q, "Register"));
			tree.AddChild(r, Kind(r, "Word"));
			tree.AddChild(r, Kind(r, "DWord"));
			tree.AddChild(r, Kind(r, "Byte"));

			string file = Path.GetTempFileName();
			using (TextWriter writer = new StreamWriter(file))
			{
				new XmlSerializer(typeof(NetworkDef)).Serialize(writer, net);
			}
			// As OnOpen: a new root, then Read (LoadSchemaFile without its message box) and PopulateTree.
			PBScriptEditor form = Form();
			XTree loaded = new XTree();
			Set(form, "sdTree", loaded);
			Set(form, "pgProperties", new PropertyGrid());
			Set(form, "schemaFilename", file);
			Call(form, "CreateRootNode", false);
			Call(form, "Read");
			Call(form, "PopulateTree");
			File.Delete(file);

			Assert.Equal(Dump(tree.Nodes[0]), Dump(loaded.Nodes[0]));
			Assert.Contains("Function[1|0x03|True|]", Dump(loaded.Nodes[0]));
			NetworkDef back = ((NetworkController)C(loaded.Nodes[0])).NetworkDef;
			Assert.Equal("7", back.Slaves[0].Address);
			Assert.Equal("Cmd03", back.Slaves[0].Commands[0].DataType);
			Assert.Equal("0x0004", back.Slaves[0].Commands[0].Responses[0].R_RegisterList[0].Length);
		}

		[Fact]
		public void AddCommandOffersTheFieldbusTemplatesAndAddsTheirFrames()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			ToolStripMenuItem add = (ToolStripMenuItem)tree.BuildMenu(slave).Items[0];
			Assert.Equal("Add Command", add.Text);
			Assert.Equal(new[] { "0x03 Read Holding Registers", "0x04 Read Input Registers", "0x06 Write Single Register", "0x10 Write Multiple Registers" },
				add.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
			add.DropDownItems[3].PerformClick();

			TreeNode cmd = slave.Nodes[0];
			Assert.Equal("Query,Response", string.Join(",", cmd.Nodes.Cast<TreeNode>().Select(n => n.Text)));
			Assert.Equal("Function#1,Start address#2,Quantity#3,Byte count#4,Registers#5,CRC#6", Fields(cmd.Nodes[0]));
			Assert.Equal("Function#1,Start address#2,Quantity#3,CRC#4", Fields(cmd.Nodes[1]));
			CommandDef def = net.Slaves[0].Commands[0];
			Assert.Equal("Cmd10", def.DataType);
			Assert.Equal(new[] { "Q_ByteDef:Function", "Q_WordDef:Start address", "Q_WordDef:Quantity", "Q_ByteDef:Byte count", "Q_RegisterDef:Registers", "Q_ChecksumDef:CRC" },
				QueryOrder(def.Queries[0]));
			Assert.True(def.Queries[0].Q_ByteList[0].ValueRO);
			Assert.Equal("0x10", def.Queries[0].Q_ByteList[0].Value);
			Assert.Equal("CRC16", def.Responses[0].R_ChecksumList[0].Value);
			// Query and response are single: the command offers neither while both exist.
			Assert.Equal(new[] { "Delete" }, tree.BuildMenu(cmd).Items.Cast<ToolStripItem>().Select(i => i.Text));

			net.FieldbusType = "User defined";
			add = (ToolStripMenuItem)tree.BuildMenu(slave).Items[0];
			Assert.Equal(new[] { "User defined" }, add.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
			// Every template key has the table the field controllers read.
			foreach (NodeDef t in XTree.Templates)
			{
				Assert.True(XTree.CommandTables.Tables[t.SelCmd + "_Q"].Rows.Count >= 3);
			}
		}

		[Fact]
		public void DeleteAndMoveKeepTheFieldNumbersInTreeOrder()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			TreeNode q = tree.AddChild(slave, Template("Cmd10")).Nodes[0];
			QueryDef def = net.Slaves[0].Commands[0].Queries[0];

			Assert.True(tree.DeleteNode(q.Nodes[3]));
			Assert.Equal("Function#1,Start address#2,Quantity#3,Registers#4,CRC#5", Fields(q));
			Assert.Single(def.Q_ByteList);

			Assert.True(tree.MoveNode(q.Nodes[2], 0));
			Assert.Equal("Quantity#1,Function#2,Start address#3,Registers#4,CRC#5", Fields(q));
			Assert.Equal(new[] { "Quantity", "Start address" }, def.Q_WordList.Select(w => w.Name));
			Assert.Equal("Q_WordDef:Quantity,Q_ByteDef:Function,Q_WordDef:Start address,Q_RegisterDef:Registers,Q_ChecksumDef:CRC",
				string.Join(",", QueryOrder(def)));

			TreeNode root = tree.Nodes[0];
			Assert.False(tree.DeleteNode(root));
			Assert.False(tree.MoveNode(root, 0));
			tree.IsDebuging = true;
			Assert.False(tree.DeleteNode(q.Nodes[0]));
			Assert.Null(tree.AddChild(q, Kind(q, "Byte")));
			tree.IsDebuging = false;
			Assert.True(tree.DeleteNode(q));
			Assert.Empty(net.Slaves[0].Commands[0].Queries);
			Assert.Equal("Add Query", tree.BuildMenu(slave.Nodes[0]).Items[0].Text);
		}

		[Fact]
		public void NewControllersKeepTheirDefsInTheParentsList()
		{
			NetworkDef net = new NetworkDef();
			NetworkController network = new NetworkController(net);
			NodeController a = new NodeController(), b = new NodeController();
			a.AddNode(network, null, XTree.CommandTables, "Cmd03", null);
			b.AddNode(network, null, XTree.CommandTables, "Cmd03", null);
			Assert.True(b.MoveTo(network, network, 0));
			Assert.Equal(new[] { b.SlaveDef, a.SlaveDef }, net.Slaves);
			Assert.True(a.DeleteNode(network));
			Assert.Equal(new[] { b.SlaveDef }, net.Slaves);

			CommandController cmd = new CommandController();
			cmd.AddNode(b, null, XTree.CommandTables, "Cmd03", null);
			QueryController query = new QueryController();
			query.AddNode(cmd, null, XTree.CommandTables, "Cmd03", null);
			Assert.Same(query.QueryDef, net.Slaves[0].Commands[0].Queries[0]);

			NodeDef preset = new NodeDef { Name = "Serial", Value = "0x12345678", ValueRO = true, ColNr = "2" };
			Q_DWordController dw = new Q_DWordController(), other = new Q_DWordController();
			dw.AddNode(query, null, XTree.CommandTables, "Cmd03", preset);
			other.AddNode(query, null, XTree.CommandTables, "Cmd03", new NodeDef { Name = "DWord" });
			Q_DWordDef d = query.QueryDef.Q_DWordList[0];
			Assert.Equal(new object[] { "Serial", "0x12345678", true, "2" }, new object[] { d.Name, d.Value, d.ValueRO, d.ColNr });
			dw.AutoDeleteNode(query);
			dw.InsertNode(query, 1);
			Assert.Equal(new[] { other.Q_DWordDef, d }, query.QueryDef.Q_DWordList);
			Assert.Equal(1, query.Index(dw));
			query.DeleteNode(cmd);
			Assert.Empty(net.Slaves[0].Commands[0].Queries);
		}

		[Fact]
		public void NewSlaveAddressShowsInTheCommandFrames()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			IntPtr handle = tree.Handle;
			Panel panelCmd = new Panel(), panelQ = new Panel(), panelR = new Panel();
			ColoredTextBoxNS.ColoredTextBox output = null;
			tree.SetCmd(null, null, null, null, panelCmd, new ColoredTextBoxNS.ColoredTextBox(), ref output, null, panelQ, panelR);
			TreeNode cmd = tree.AddChild(slave, Template("Cmd03"));
			tree.SelectedNode = cmd.Nodes[0];
			Assert.True(panelQ.Visible);
			Assert.False(panelR.Visible);

			net.Slaves[0].Address = "17";
			tree.OnNodeAdressChanged("17");
			Label frames = panelCmd.Controls.OfType<Label>().Single();
			Assert.Contains("11 03 00 00 00 02", frames.Text);
		}

		[Fact]
		public void NetworkDropDownsOfferTheDefsLists()
		{
			NetworkDef net = new NetworkDef();
			Context context = new Context { Instance = net };
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(net);
			Assert.Equal(net.FieldbusList, props["FieldbusType"].Converter.GetStandardValues(context).Cast<object>());
			Assert.Equal(net.PortList, props["Port"].Converter.GetStandardValues(context).Cast<object>());
			Assert.Equal(net.BaudrateList, props["Baudrate"].Converter.GetStandardValues(context).Cast<object>());
			Assert.Equal(net.ParityList, props["Parity"].Converter.GetStandardValues(context).Cast<object>());
			Assert.Equal(net.StopBitsList, props["StopBits"].Converter.GetStandardValues(context).Cast<object>());
			Assert.Equal(net.ErrorHandlingList, props["ErrorHandling"].Converter.GetStandardValues(context).Cast<object>());
			Assert.True(props["Port"].Converter.GetStandardValuesSupported(context));
		}

		[Theory]
		[InlineData(typeof(Q_ByteDef), "0x1f", "0x1F")]
		[InlineData(typeof(R_ByteDef), "255", "0xFF")]
		[InlineData(typeof(Q_ByteDef), "0x100", null)]
		[InlineData(typeof(Q_WordDef), "4660", "0x1234")]
		[InlineData(typeof(NetworkDef), "0x10000", null)]
		[InlineData(typeof(R_RegisterDef), "-1", null)]
		[InlineData(typeof(Q_DWordDef), "0xFFFFFFFF", "0xFFFFFFFF")]
		[InlineData(typeof(R_DWordDef), "4294967296", null)]
		[InlineData(typeof(Q_DWordDef), "12ab", null)]
		public void HexValuesAreAcceptedInRangeAndRefusedOtherwise(Type def, string text, string expected)
		{
			string property = def == typeof(NetworkDef) ? "LoopCounterAddress" : def == typeof(R_RegisterDef) ? "Location" : "Value";
			TypeConverter converter = TypeDescriptor.GetProperties(def)[property].Converter;
			if (expected == null)
			{
				Exception e = Assert.ThrowsAny<Exception>(() => converter.ConvertFrom(null, null, text));
				Assert.Contains("not a valid value", e.Message);
			}
			else
			{
				Assert.Equal(expected, converter.ConvertFrom(null, null, text));
			}
		}
	}
}
