using System;
using System.Windows.Forms;

namespace MK.Windows.Forms.XmlTree
{
	/// <summary>
	/// Held in a tree node's Tag: the node's controller, its node type and the tree node itself.
	/// </summary>
	public class NodeInstance
	{
		public NodeInstance(XtreeNodeController instance, NodeDef nodeDef, TreeNode treeNode)
		{
			Instance = instance;
			NodeDef = nodeDef;
			TreeNode = treeNode;
		}

		public XtreeNodeController Instance { get; private set; }
		public NodeDef NodeDef { get; private set; }
		public TreeNode TreeNode { get; private set; }
	}
}
