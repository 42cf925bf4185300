/*
 * Builds protocol trees in memory through XTree and checks that the tree nodes and the NetworkDef
 * model behind them stay in step. Each TreeNode's Tag is a NodeInstance whose controller exposes
 * the column number, value, read-only flag and length the helpers read, and Dump turns a whole
 * subtree into one string so two trees can be compared. Private PBScriptEditor methods such as
 * OnSave, Read, PopulateTree and Get_Q_NextItem are called through Helpers by reflection, after
 * the fields they read have been set on the form. Command templates come from XTree.Templates,
 * keyed by SelCmd.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MK.Windows.Forms;
using MK.Windows.Forms.XmlTree;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
	/// <summary>
	/// The protocol tree: adding, deleting and moving nodes through the controllers, the command
	/// templates, the file round trip as the form rebuilds it, and hex values typed in the grid.
	/// </summary>
	public class TreeTests
	{
		/// <summary>
		/// Casts the Tag, so it throws for a node whose Tag is not a NodeInstance.
		/// </summary>
		static XtreeNodeController Controller(TreeNode n) { return ((NodeInstance)n.Tag).Instance; }
		static NodeDef Template(string key) { return XTree.Templates.Find(t => t.SelCmd == key); }
		/// <summary>
		/// Looks up a child kind by name among those the node's definition allows, and returns null
		/// when the definition has none.
		/// </summary>
		static NodeDef Kind(TreeNode n, string name) { return ((NodeInstance)n.Tag).NodeDef.Nodes.Find(d => d.Name == name); }
		/// <summary>
		/// A query holding Function then CRC gives "Function#1,CRC#2": each child's text and column
		/// number, in tree order.
		/// </summary>
		static string Fields(TreeNode n) { return string.Join(",", n.Nodes.Cast<TreeNode>().Select(x => x.Text + "#" + Controller(x).ColNr)); }

		static string Dump(TreeNode n)
		{
			XtreeNodeController c = Controller(n);
			// Fields are separated by | and children by ; inside parentheses, recursively, so
			// equal strings mean equal structure and equal controller state.
			return n.Text + "[" + c.ColNr + "|" + c.Value + "|" + c.ValueRO + "|" + c.Length + "]("
				+ string.Join(";", n.Nodes.Cast<TreeNode>().Select(Dump)) + ")";
		}

		static XTree NewTree(NetworkDef net, out TreeNode slave)
		{
			XTree tree = new XTree();
			// The root carries a NetworkController for net; the "Node" child added under it is
			// then read back by the tests as net.Slaves[0].
			TreeNode root = tree.AddNode(new NetworkController(net), null, false);
			slave = tree.AddChild(root, Kind(root, "Node"));
			return tree;
		}

		static List<string> QueryOrder(QueryDef q)
		{
			PBScriptEditor form = Helpers.Form();
			List<string> names = new List<string>();
			// Get_Q_NextItem is called for positions 1 up to the total of all five lists; it fills
			// args[2] with the item's type name and args[3] with the item, and reflection copies
			// both back into the array.
			int count = q.Q_ByteList.Count + q.Q_WordList.Count + q.Q_DWordList.Count + q.Q_RegisterList.Count + q.Q_ChecksumList.Count;
			for (int n = 1; n <= count; n++)
			{
				object[] args = { q, n, null, null };
				Helpers.Call(form, "Get_Q_NextItem", args);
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
			// Set directly on the model; the address must come back as "7" after the save and the
			// load.
			net.Slaves[0].Address = "7";
			TreeNode cmd = tree.AddChild(slave, Template("Cmd03"));
			// The Cmd03 template creates Query then Response under the command.
			TreeNode q = cmd.Nodes[0], r = cmd.Nodes[1];
			tree.AddChild(q, Kind(q, "DWord"));
			tree.AddChild(q, Kind(q, "Register"));
			tree.AddChild(r, Kind(r, "Word"));
			tree.AddChild(r, Kind(r, "DWord"));
			tree.AddChild(r, Kind(r, "Byte"));

			string file = Path.GetTempFileName();
			// As File > Save: a save that cannot write reports the error and keeps the protocol marked changed.
			FastColoredTextBoxNS.FastColoredTextBox script = new FastColoredTextBoxNS.FastColoredTextBox(), output = new FastColoredTextBoxNS.FastColoredTextBox();
			// Marked as changed first, so a failed save, which leaves it true, can be told from a
			// successful one, which clears it.
			script.IsChanged = true;
			// schemaFilename is a directory at first, so the write fails: OnSave must show one box
			// and leave the script marked changed.
			PBScriptEditor saver = Helpers.Form("networkDef", net, "schemaFilename", Path.GetDirectoryName(file), "ctbScript", script, "ctbOutput", output,
				"saveToolStripButtonX", new ToolStripButton(), "saveToolStripMenuItemX", new ToolStripMenuItem());
			Assert.Equal(new[] { "Error" }, Helpers.ClosingBoxes(() => Helpers.Call(saver, "OnSave", null, null)));
			Assert.True(script.IsChanged);
			Assert.DoesNotContain("saved successfully", output.Text);
			// With the temp file path the same saver succeeds, which clears IsChanged and writes
			// the success note to output.
			Helpers.Field("schemaFilename").SetValue(saver, file);
			Helpers.Call(saver, "OnSave", null, null);
			Assert.False(script.IsChanged);
			Assert.Contains("saved successfully", output.Text);
			// As OnOpen: a new root, then Read (LoadSchemaFile without its message box) and PopulateTree.
			XTree loaded = new XTree();
			PBScriptEditor form = Helpers.Form("sdTree", loaded, "pgProperties", new PropertyGrid(), "schemaFilename", file);
			Helpers.Call(form, "CreateRootNode", false);
			Helpers.Call(form, "Read");
			Helpers.Call(form, "PopulateTree");
			File.Delete(file);

			Assert.Equal(Dump(tree.Nodes[0]), Dump(loaded.Nodes[0]));
			// Cmd03's Function byte comes back at column 1, value 0x03, read-only, with an empty
			// length.
			Assert.Contains("Function[1|0x03|True|]", Dump(loaded.Nodes[0]));
			NetworkDef back = ((NetworkController)Controller(loaded.Nodes[0])).NetworkDef;
			Assert.Equal("7", back.Slaves[0].Address);
			Assert.Equal("Cmd03", back.Slaves[0].Commands[0].DataType);
			// The response's register field gives its length as four-digit hex text.
			Assert.Equal("0x0004", back.Slaves[0].Commands[0].Responses[0].R_RegisterList[0].Length);
		}

		[Fact]
		public void AddCommandOffersTheFieldbusTemplatesAndAddsTheirFrames()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			// Item 0 of the slave's context menu is Add Command, whose submenu lists the templates
			// for the network's default fieldbus.
			ToolStripMenuItem add = (ToolStripMenuItem)tree.BuildMenu(slave).Items[0];
			Assert.Equal("Add Command", add.Text);
			Assert.Equal(new[] { "0x03 Read Holding Registers", "0x04 Read Input Registers", "0x06 Write Single Register", "0x10 Write Multiple Registers" },
				add.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
			// Index 3 is 0x10 Write Multiple Registers, so the command created is Cmd10.
			add.DropDownItems[3].PerformClick();

			TreeNode cmd = slave.Nodes[0];
			Assert.Equal("Query,Response", string.Join(",", cmd.Nodes.Cast<TreeNode>().Select(n => n.Text)));
			// Column numbers run from 1 in tree order, whatever the field type.
			Assert.Equal("Function#1,Start address#2,Quantity#3,Byte count#4,Registers#5,CRC#6", Fields(cmd.Nodes[0]));
			Assert.Equal("Function#1,Start address#2,Quantity#3,CRC#4", Fields(cmd.Nodes[1]));
			CommandDef def = net.Slaves[0].Commands[0];
			Assert.Equal("Cmd10", def.DataType);
			// The model keeps bytes, words, registers and checksums in separate lists, yet
			// Get_Q_NextItem returns them in the tree's order.
			Assert.Equal(new[] { "Q_ByteDef:Function", "Q_WordDef:Start address", "Q_WordDef:Quantity", "Q_ByteDef:Byte count", "Q_RegisterDef:Registers", "Q_ChecksumDef:CRC" },
				QueryOrder(def.Queries[0]));
			Assert.True(def.Queries[0].Q_ByteList[0].ValueRO);
			Assert.Equal("0x10", def.Queries[0].Q_ByteList[0].Value);
			Assert.Equal("CRC16", def.Responses[0].R_ChecksumList[0].Value);
			// Query and response are single: the command offers neither while both exist.
			Assert.Equal(new[] { "Delete" }, tree.BuildMenu(cmd).Items.Cast<ToolStripItem>().Select(i => i.Text));

			// Changing the fieldbus type changes which templates the next menu offers.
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

			// Node 3 is Byte count; deleting it renumbers the later fields and removes it from
			// Q_ByteList, which is left with Function alone.
			Assert.True(tree.DeleteNode(q.Nodes[3]));
			Assert.Equal("Function#1,Start address#2,Quantity#3,Registers#4,CRC#5", Fields(q));
			Assert.Single(def.Q_ByteList);

			// Moving Quantity to index 0 renumbers every field and also reorders Q_WordList, so
			// Quantity now comes before Start address there.
			Assert.True(tree.MoveNode(q.Nodes[2], 0));
			Assert.Equal("Quantity#1,Function#2,Start address#3,Registers#4,CRC#5", Fields(q));
			Assert.Equal(new[] { "Quantity", "Start address" }, def.Q_WordList.Select(w => w.Name));
			Assert.Equal("Q_WordDef:Quantity,Q_ByteDef:Function,Q_WordDef:Start address,Q_RegisterDef:Registers,Q_ChecksumDef:CRC",
				string.Join(",", QueryOrder(def)));

			TreeNode root = tree.Nodes[0];
			// The root can be neither deleted nor moved; both calls return false.
			Assert.False(tree.DeleteNode(root));
			Assert.False(tree.MoveNode(root, 0));
			// While IsDebuging is set the tree refuses edits: DeleteNode returns false and
			// AddChild returns null.
			tree.IsDebuging = true;
			Assert.False(tree.DeleteNode(q.Nodes[0]));
			Assert.Null(tree.AddChild(q, Kind(q, "Byte")));
			tree.IsDebuging = false;
			// Deleting the whole query empties the command's Queries list, so the command's menu
			// offers Add Query again as its first item.
			Assert.True(tree.DeleteNode(q));
			Assert.Empty(net.Slaves[0].Commands[0].Queries);
			Assert.Equal("Add Query", tree.BuildMenu(slave.Nodes[0]).Items[0].Text);
		}

		[Fact]
		public void NewSlaveAddressShowsInTheCommandFrames()
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			// Reading Handle forces the tree's window handle to be created before any node is
			// selected.
			IntPtr handle = tree.Handle;
			Panel panelCmd = new Panel(), panelQ = new Panel(), panelR = new Panel();
			FastColoredTextBoxNS.FastColoredTextBox output = null;
			// Most arguments are null; the command panel, a text box and the query and response
			// panels that the assertions below read are passed in.
			tree.SetCmd(null, null, null, null, panelCmd, new FastColoredTextBoxNS.FastColoredTextBox(), ref output, null, panelQ, panelR);
			TreeNode cmd = tree.AddChild(slave, Template("Cmd03"));
			// Selecting the query node shows panelQ and leaves panelR hidden.
			tree.SelectedNode = cmd.Nodes[0];
			Assert.True(panelQ.Visible);
			Assert.False(panelR.Visible);

			net.Slaves[0].Address = "17";
			// Address 17 is 0x11, so the Cmd03 frame text starts 11 03, followed by a start
			// address of 00 00 and a quantity of 00 02.
			tree.OnNodeAdressChanged("17");
			// Single throws unless the panel holds exactly one label.
			Label frames = panelCmd.Controls.OfType<Label>().Single();
			Assert.Contains("11 03 00 00 00 02", frames.Text);
		}

		/// <summary>The grid's item for the property named name, below item.</summary>
		static GridItem Item(GridItem item, string name)
		{
			// Depth-first search: returns the first match in grid order, or null when there is
			// none.
			if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == name)
				return item;
			return item.GridItems.Cast<GridItem>().Select(i => Item(i, name)).FirstOrDefault(i => i != null);
		}

		/// <summary>
		/// 4660 is decimal for 0x1234 and is stored as four-digit hex; 0x10000 does not fit in 16
		/// bits and 12ab is refused too, so each of those shows one box and the value goes back to
		/// the 0x0000 passed as the old value.
		/// </summary>
		[Theory]
		[InlineData("4660", "0x1234", null)]
		[InlineData("0x10000", "0x0000", "Invalid input")]
		[InlineData("12ab", "0x0000", "Invalid input")]
		public void HexTextIsStoredInRangeAndRefusedOtherwise(string text, string stored, string message)
		{
			NetworkDef net = new NetworkDef();
			TreeNode slave;
			XTree tree = NewTree(net, out slave);
			using (Form f = new Form())
			{
				PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill };
				f.Controls.Add(grid);
				f.Show();
				// As the Load handler: the static grid the controllers fill, handed to the tree.
				Helpers.Field("pgProps").SetValue(null, grid);
				try
				{
					tree.SetControlsToXtree(grid, null);
					// Nodes[0].Nodes[1] is the query's Start address field, so the grid's selected
					// object becomes the first Q_WordDef.
					tree.SelectedNode = tree.AddChild(slave, Template("Cmd03")).Nodes[0].Nodes[1];
					Q_WordDef start = net.Slaves[0].Commands[0].Queries[0].Q_WordList[0];
					Assert.Same(start, grid.SelectedObject);

					// Mono's grid stores the typed text as it is, then raises PropertyValueChanged.
					GridItem item = grid.SelectedGridItem;
					while (item.Parent != null) item = item.Parent;
					item = Item(item, "Value");
					List<string> shown = Helpers.ClosingBoxes(() =>
					{
						item.PropertyDescriptor.SetValue(start, text);
						// OnPropertyValueChanged is protected, so it is invoked by reflection,
						// with 0x0000 as the old value the event carries.
						typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
							.Invoke(grid, new object[] { new PropertyValueChangedEventArgs(item, "0x0000") });
					});
					Assert.Equal(stored, start.Value);
					Assert.Equal(message, shown.SingleOrDefault());
				}
				finally
				{
					Helpers.Field("pgProps").SetValue(null, null);
				}
			}
		}
	}
}
