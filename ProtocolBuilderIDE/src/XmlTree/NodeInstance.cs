namespace MK.Windows.Forms.XmlTree
{
	/// <summary>
	/// Held in a tree node's Tag: the node's controller and its node type.
	/// </summary>
	public class NodeInstance
	{
		public NodeInstance(XtreeNodeController instance, NodeDef nodeDef)
		{
			Instance = instance;
			NodeDef = nodeDef;
		}

		public XtreeNodeController Instance { get; private set; }
		public NodeDef NodeDef { get; private set; }
	}
}
