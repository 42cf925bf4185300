using System;
using System.Data;
using System.Windows.Forms;

namespace MK.Windows.Forms.XmlTree
{
	/// <summary>
	/// What the tree knows of a node's controller; every controller method takes its parent as one.
	/// </summary>
	public interface IXtreeNode
	{
		string Name { get; set; }
		object Item { get; }
		int Index(object item);
		bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child);
		bool DeleteNode(IXtreeNode parentInstance);
		void AutoDeleteNode(IXtreeNode parentInstance);
		void InsertNode(IXtreeNode parentInstance, int idx);
		void Select(TreeNode tn);
		bool MoveTo(IXtreeNode newParent, IXtreeNode oldParent, int idx);
	}

	/// <summary>
	/// Base of the controllers: one controller binds one tree node to its model object (Item) inside
	/// the parent's list. The field properties read null (false) and ignore writes unless a field
	/// controller overrides them.
	/// </summary>
	public abstract class XtreeNodeController : IXtreeNode
	{
		public abstract string Name { get; set; }
		public abstract object Item { get; }

		public virtual string Value { get { return null; } set { } }
		public virtual bool ValueRO { get { return false; } set { } }
		public virtual string ColType { get { return null; } set { } }
		public virtual string ColNr { get { return null; } set { } }
		public virtual string Length { get { return null; } set { } }
		public virtual string Location { get { return null; } set { } }
		public virtual string DataType { get { return null; } set { } }

		/// <summary>
		/// Position of a child's item in this node's list; -1 when it has no fixed position.
		/// </summary>
		public abstract int Index(object item);
		/// <summary>
		/// Creates a new model object from the node definition child and appends it to the parent's list.
		/// </summary>
		public abstract bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child);
		public abstract bool DeleteNode(IXtreeNode parentInstance);
		public abstract void AutoDeleteNode(IXtreeNode parentInstance);
		public abstract void InsertNode(IXtreeNode parentInstance, int idx);
		public abstract void Select(TreeNode tn);

		/// <summary>
		/// Moves the model object: out of the old parent's list, into the new one's at idx.
		/// </summary>
		public virtual bool MoveTo(IXtreeNode newParent, IXtreeNode oldParent, int idx)
		{
			AutoDeleteNode(oldParent);
			InsertNode(newParent, idx);
			return true;
		}
	}
}
