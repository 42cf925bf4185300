using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using MK.Controls;
using MK.Windows.Forms.XmlTree;

namespace MK.Windows.Forms
{
	/// <summary>
	/// The protocol tree. Each node's Tag is a NodeInstance whose controller keeps the node's model
	/// object in its parent's list. The node types, their popup menus and the command templates come
	/// from the embedded settings/commands.xml. This part holds the editing; XTree.Script.cs holds the
	/// script generation and the run display.
	/// </summary>
	public partial class XTree : MK.Controls.TriStateTreeView
	{
		#region fields

		public DataChartNS.DataChart m_dataChartQ;
		public DataChartNS.DataChart m_dataChartR;
		/// <summary>
		/// Set while the device runs; the tree then refuses adds, deletes, moves and renames.
		/// </summary>
		public bool IsDebuging;

		protected PropertyGrid m_propertyGrid;
		protected MKTabControl.MKTabControl m_tabControl;
		protected DataGridView m_dgv;
		protected MKTabControl.TabPageEx m_tabMonitor;
		protected Panel m_panelCmd;
		protected FastColoredTextBoxNS.FastColoredTextBox m_ctbScript;
		protected FastColoredTextBoxNS.FastColoredTextBox m_ctbOutput;
		protected Panel m_panelQ;
		protected Panel m_panelR;
		protected Dictionary<string, string> m_options;

		ContextMenuStrip m_menu;
		Dictionary<string, string> m_hexValues = new Dictionary<string, string>();
		TreeNode m_dragNode;

		static NodeDef s_rootDef;
		static List<NodeDef> s_templates;
		static DataSet s_tables;
		#endregion fields

		public XTree()
		{
			LabelEdit = true;
			AllowDrop = true;
			HideSelection = false;
		}

		#region node definitions

		/// <summary>
		/// The node types, the root being the Network.
		/// </summary>
		public static NodeDef RootDef
		{
			get { Load(); return s_rootDef; }
		}

		/// <summary>
		/// The command templates, each a Command NodeDef with its query and response as Required.
		/// </summary>
		public static List<NodeDef> Templates
		{
			get { Load(); return s_templates; }
		}

		/// <summary>
		/// The Key_Q tables every controller's AddNode receives.
		/// </summary>
		public static DataSet CommandTables
		{
			get { Load(); return s_tables; }
		}

		static void Load()
		{
			if (s_rootDef != null)
			{
				return;
			}
			Assembly asm = Assembly.GetExecutingAssembly();
			XmlDocument doc = new XmlDocument();
			using (Stream stream = asm.GetManifestResourceStream("ProtocolBuilderIDE.settings.commands.xml"))
			{
				doc.Load(stream);
			}
			s_tables = new DataSet();
			s_tables.ReadXml(new XmlNodeReader(doc.DocumentElement["Tables"]));
			NodeDef root = NodeDef.FromType(doc.DocumentElement["NodeType"], asm);
			NodeDef command = FindDef(root, typeof(ProtocolBuilderIDE.CommandController));
			s_templates = doc.DocumentElement.SelectNodes("Template").Cast<XmlElement>()
				.Select(e => NodeDef.FromTemplate(e, command)).ToList();
			s_rootDef = root;
		}

		static NodeDef FindDef(NodeDef def, Type type)
		{
			if (def.Type == type)
			{
				return def;
			}
			return def.Nodes.Select(n => FindDef(n, type)).FirstOrDefault(n => n != null);
		}
		#endregion node definitions

		#region adding, deleting, moving

		/// <summary>
		/// Adds a node for inst below parent (at the top level when parent is null). When loading,
		/// inst already holds its model object; otherwise (below a parent) inst.AddNode creates it in
		/// the parent's list first.
		/// </summary>
		public TriStateTreeNode AddNode(XtreeNodeController inst, TreeNode parent, bool isLoading)
		{
			return Add(inst, FindDef(RootDef, inst.GetType()), parent, isLoading);
		}

		/// <summary>
		/// The user's add: a new node of def (a node type or a template) below parent, made through its
		/// controller together with the template's query, response and fields. It becomes selected.
		/// </summary>
		public TriStateTreeNode AddChild(TreeNode parent, NodeDef def)
		{
			if (IsDebuging)
			{
				return null;
			}
			TriStateTreeNode tn = Add((XtreeNodeController)Activator.CreateInstance(def.Type), def, parent, false);
			if (tn != null)
			{
				tn.ExpandAll();
				parent.Expand();
				SelectedNode = tn;
				Changed();
			}
			return tn;
		}

		TriStateTreeNode Add(XtreeNodeController inst, NodeDef def, TreeNode parent, bool isLoading)
		{
			if (!isLoading && parent != null)
			{
				string key = def.SelCmd ?? CommandKey(parent);
				if (!inst.AddNode(Instance(parent), def.Name, CommandTables, key, def))
				{
					return null;
				}
				inst.Name = def.Name;
				ProtocolBuilderIDE.CommandController cmd = inst as ProtocolBuilderIDE.CommandController;
				if (cmd != null)
				{
					cmd.CommandDef.DataType = key;
				}
			}
			TriStateTreeNode tn = new TriStateTreeNode();
			tn.Text = inst.Name;
			tn.Tag = new NodeInstance(inst, FindDef(RootDef, inst.GetType()));
			if (inst.ColType != null)
			{
				// Fields carry no run state; their query or response then shows none either, as
				// PopulateTree sets it.
				tn.CheckboxVisible = tn.IsContainer = false;
				TriStateTreeNode frame = parent as TriStateTreeNode;
				if (frame != null)
				{
					frame.CheckboxVisible = frame.IsContainer = false;
				}
			}
			(parent == null ? Nodes : parent.Nodes).Add(tn);
			if (isLoading)
			{
				RestoreValueRO(inst, parent);
			}
			else
			{
				foreach (NodeDef required in def.Required)
				{
					Add((XtreeNodeController)Activator.CreateInstance(required.Type), required, tn, false);
				}
				Renumber(tn);
				if (parent != null)
				{
					Renumber(parent);
				}
			}
			return tn;
		}

		/// <summary>
		/// Deletes node with its model object through the controller, after asking when the option
		/// AskOnDelete is "1". The root is never deleted.
		/// </summary>
		public bool DeleteNode(TreeNode node)
		{
			if (IsDebuging || node == null || node.Parent == null)
			{
				return false;
			}
			if (Option("AskOnDelete") && MessageBox.Show("Delete '" + node.Text + "' and all it holds?", "Delete",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return false;
			}
			TreeNode parent = node.Parent;
			if (!Instance(node).DeleteNode(Instance(parent)))
			{
				return false;
			}
			parent.Nodes.Remove(node);
			Renumber(parent);
			SelectedNode = parent;
			Changed();
			return true;
		}

		/// <summary>
		/// Moves node to position index among its siblings; never the root, never to another parent.
		/// The model follows through MoveTo with the position among the siblings of the same kind,
		/// which is the position in the controller's list.
		/// </summary>
		public bool MoveNode(TreeNode node, int index)
		{
			TreeNode parent = node.Parent;
			if (IsDebuging || parent == null || index < 0 || index >= parent.Nodes.Count || index == node.Index)
			{
				return false;
			}
			Type kind = Instance(node).GetType();
			int idx = parent.Nodes.Cast<TreeNode>().Where(n => n != node).Take(index).Count(n => Instance(n).GetType() == kind);
			if (!Instance(node).MoveTo(Instance(parent), Instance(parent), idx))
			{
				return false;
			}
			parent.Nodes.Remove(node);
			parent.Nodes.Insert(index, node);
			Renumber(parent);
			SelectedNode = node;
			Changed();
			return true;
		}

		/// <summary>
		/// Numbers the fields below node "1".."N" in tree order, the order PopulateTree reads back.
		/// </summary>
		void Renumber(TreeNode node)
		{
			int nr = 0;
			foreach (TreeNode n in node.Nodes)
			{
				XtreeNodeController field = Instance(n);
				if (field.ColType != null)
				{
					field.ColNr = (++nr).ToString();
				}
			}
		}

		/// <summary>
		/// ValueRO is not saved: a loaded field takes it back from its command's template (the key in
		/// CommandDef.DataType), matched by kind and name.
		/// </summary>
		void RestoreValueRO(XtreeNodeController inst, TreeNode parent)
		{
			if (inst.ColType == null || parent == null || parent.Parent == null)
			{
				return;
			}
			ProtocolBuilderIDE.CommandController cmd = Instance(parent.Parent) as ProtocolBuilderIDE.CommandController;
			NodeDef template = cmd == null ? null : Templates.Find(t => t.SelCmd == cmd.CommandDef.DataType);
			NodeDef frame = template == null ? null : template.Required.Find(r => r.Type == Instance(parent).GetType());
			NodeDef field = frame == null ? null : frame.Required.Find(f => f.Type == inst.GetType() && f.Name == inst.Name);
			if (field != null && field.ValueRO)
			{
				inst.ValueRO = true;
			}
		}

		/// <summary>
		/// The template key of the command at or above node (CommandDef.DataType); "UserDefined" when
		/// there is none or it has no table.
		/// </summary>
		string CommandKey(TreeNode node)
		{
			ProtocolBuilderIDE.CommandDef cmd = CommandOf(node);
			return cmd != null && CommandTables.Tables.Contains(cmd.DataType + "_Q") ? cmd.DataType : "UserDefined";
		}

		static XtreeNodeController Instance(TreeNode node)
		{
			NodeInstance ni = node == null ? null : node.Tag as NodeInstance;
			return ni == null ? null : ni.Instance;
		}

		bool Option(string name)
		{
			string value;
			return m_options != null && m_options.TryGetValue(name, out value) && value == "1";
		}

		/// <summary>
		/// After a change of the tree: the project counts as changed and the command text follows.
		/// </summary>
		void Changed()
		{
			if (m_ctbScript != null)
			{
				m_ctbScript.IsChanged = true;
			}
			UpdatePanelCmdText(false);
		}

		public void Clear()
		{
			Nodes.Clear();
			ClearDisplayCmds();
			ShowPanel(m_panelQ, false);
			ShowPanel(m_panelR, false);
		}
		#endregion adding, deleting, moving

		#region menus

		/// <summary>
		/// The node's popup menu, from its node type: an "Add" entry per child type (sub-items for the
		/// templates of the network's fieldbus, when there are any; a single child type only while
		/// missing), then Delete on every node but the root.
		/// </summary>
		public ContextMenuStrip BuildMenu(TreeNode node)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			string fieldbus = ((ProtocolBuilderIDE.NetworkController)Instance(Nodes[0])).NetworkDef.FieldbusType;
			foreach (NodeDef child in ((NodeInstance)node.Tag).NodeDef.Nodes)
			{
				if (child.Single && node.Nodes.Cast<TreeNode>().Any(n => Instance(n).GetType() == child.Type))
				{
					continue;
				}
				ToolStripMenuItem item = new ToolStripMenuItem(child.Popup);
				foreach (NodeDef template in Templates.Where(t => t.Type == child.Type && t.Fieldbus == fieldbus))
				{
					item.DropDownItems.Add(template.Text, null, delegate { AddChild(node, template); });
				}
				if (item.DropDownItems.Count == 0)
				{
					item.Click += delegate { AddChild(node, child); };
				}
				menu.Items.Add(item);
			}
			if (node.Parent != null)
			{
				if (menu.Items.Count > 0)
				{
					menu.Items.Add(new ToolStripSeparator());
				}
				menu.Items.Add("Delete", null, delegate { DeleteNode(node); });
			}
			return menu;
		}

		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);
			if (e.Button == MouseButtons.Right && !IsDebuging)
			{
				SelectedNode = e.Node;
				if (m_menu != null)
				{
					m_menu.Dispose();
				}
				m_menu = BuildMenu(e.Node);
				m_menu.Show(this, e.Location);
			}
		}
		#endregion menus

		#region label edit, drag and drop, selection

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			e.CancelEdit = IsDebuging || e.Node.Parent == null;
			base.OnBeforeLabelEdit(e);
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			// A null label means the edit was abandoned; an empty name is refused.
			if (e.Label == null || e.CancelEdit)
			{
				return;
			}
			if (e.Label.Trim().Length == 0)
			{
				e.CancelEdit = true;
				return;
			}
			Instance(e.Node).Name = e.Label;
			if (m_propertyGrid != null)
			{
				m_propertyGrid.Refresh();
			}
			Changed();
		}

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			m_dragNode = e.Item as TreeNode;
			if (!IsDebuging && m_dragNode != null && m_dragNode.Parent != null)
			{
				DoDragDrop(m_dragNode, DragDropEffects.Move);
			}
			m_dragNode = null;
		}

		/// <summary>
		/// A node may be dropped on a sibling only; it then takes the sibling's place.
		/// </summary>
		TreeNode DropTarget(DragEventArgs e)
		{
			TreeNode target = GetNodeAt(PointToClient(new Point(e.X, e.Y)));
			return m_dragNode != null && target != null && target != m_dragNode && target.Parent == m_dragNode.Parent ? target : null;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			e.Effect = DropTarget(e) != null ? DragDropEffects.Move : DragDropEffects.None;
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			TreeNode target = DropTarget(e);
			if (target != null)
			{
				MoveNode(m_dragNode, target.Index);
			}
		}

		/// <summary>
		/// The selected node's object goes to the property grid (through the controller's Select, once
		/// the grid exists); a query or response shows its chart panel.
		/// </summary>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			XtreeNodeController inst = Instance(e.Node);
			if (inst == null)
			{
				return;
			}
			if (ProtocolBuilderIDE.PBScriptEditor.Properties != null)
			{
				// A Def's Value setter sets the read-only flag of Value for the whole type from that
				// Def's ValueRO; setting it again makes the grid follow the selected field.
				if (inst.Value != null)
				{
					inst.Value = inst.Value;
				}
				inst.Select(e.Node);
			}
			ShowPanel(m_panelQ, inst is ProtocolBuilderIDE.QueryController);
			ShowPanel(m_panelR, inst is ProtocolBuilderIDE.ResponseController);
			UpdateCmdIndex(e.Node);
		}

		static void ShowPanel(Panel panel, bool visible)
		{
			if (panel != null)
			{
				panel.Visible = visible;
			}
		}

		public void OnCollapse(object sender, EventArgs e)
		{
			if (SelectedNode != null)
			{
				SelectedNode.Collapse();
			}
		}

		public void OnExpand(object sender, EventArgs e)
		{
			if (SelectedNode != null)
			{
				SelectedNode.Expand();
			}
		}

		public void OnExpandAll(object sender, EventArgs e)
		{
			if (SelectedNode != null)
			{
				SelectedNode.ExpandAll();
			}
		}
		#endregion label edit, drag and drop, selection

		#region controls and options from the form

		public void SetControlsToXtree(PropertyGrid pg, TextBox txtOutput)
		{
			m_propertyGrid = pg;
			pg.SelectedObjectsChanged += delegate { KeepHexValues(); };
			pg.PropertyValueChanged += OnGridValueChanged;
			KeepHexValues();
		}

		/// <summary>
		/// Mono's grid stores typed text in a string property without asking its converter (and
		/// reports the new value as the old one), so the hex converters rule here: bad text is refused
		/// with the converter's message and the value kept before comes back; good text is stored in
		/// the converter's form.
		/// </summary>
		void OnGridValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			PropertyDescriptor pd = e.ChangedItem.PropertyDescriptor;
			string text = e.ChangedItem.Value as string;
			object owner = m_propertyGrid.SelectedObject;
			string value;
			if (pd == null || text == null || owner == null || !m_hexValues.TryGetValue(pd.Name, out value))
			{
				return;
			}
			try
			{
				value = (string)pd.Converter.ConvertFrom(text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Invalid input", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			if (value != text)
			{
				pd.SetValue(owner, value);
				m_propertyGrid.Refresh();
				UpdatePanelCmdText(false);
			}
			KeepHexValues();
		}

		/// <summary>
		/// Keeps the hex properties' values of the grid's object, to put one back after bad text.
		/// </summary>
		void KeepHexValues()
		{
			m_hexValues.Clear();
			object owner = m_propertyGrid.SelectedObject;
			if (owner != null)
			{
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(owner))
				{
					if (pd.Converter is ProtocolBuilderIDE.HexTypeConverter)
					{
						m_hexValues[pd.Name] = pd.GetValue(owner) as string;
					}
				}
			}
		}

		public void SetDataChart(DataChartNS.DataChart q, DataChartNS.DataChart r)
		{
			m_dataChartQ = q;
			m_dataChartR = r;
		}

		public void SetCmd(MKTabControl.MKTabControl tc, MKTabControl.TabPageEx tabOutput, DataGridView dgv, MKTabControl.TabPageEx tabMonitor,
			Panel panelCmd, FastColoredTextBoxNS.FastColoredTextBox ctbScript, ref FastColoredTextBoxNS.FastColoredTextBox ctbOutput,
			FastColoredTextBoxNS.FastColoredTextBox ctbTrace, Panel panelQ, Panel panelR)
		{
			m_tabControl = tc;
			m_dgv = dgv;
			m_tabMonitor = tabMonitor;
			m_panelCmd = panelCmd;
			m_ctbScript = ctbScript;
			m_ctbOutput = ctbOutput;
			m_panelQ = panelQ;
			m_panelR = panelR;
		}

		public void SetOptions(Dictionary<string, string> options)
		{
			m_options = options;
		}

		/// <summary>
		/// A slave's address changed: what is derived from it (the command frames) is shown again.
		/// </summary>
		public void OnNodeAdressChanged(string newAddress)
		{
			UpdatePanelCmdText(false);
		}
		#endregion controls and options from the form
	}
}
