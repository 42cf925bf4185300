using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Tree controller for one slave ("Node"); it edits the SlaveDef held in the network's Slaves
	/// list.
	/// </summary>
	public class NodeController : XtreeNodeController
	{
		#region properties

		protected NetworkDef networkDef;
		protected SlaveDef slaveDef;

		public override string Name
		{
			get
			{
				return slaveDef.Name;
			}

			set
			{
				slaveDef.Name = value;
			}
		}

		public SlaveDef SlaveDef
		{
			get
			{
				return slaveDef;
			}
		}

		public override object Item
		{
			get { return slaveDef; }
		}
		#endregion properties
		#region methods

		public NodeController()
		{
		}

		public NodeController( SlaveDef slaveDef )
		{
			this.slaveDef = slaveDef;
		}

		/// <summary>
		/// item must be a CommandController; its command's position in Commands is returned.
		/// </summary>
		public override int Index(object item)
		{
			return slaveDef.Commands.IndexOf( ((CommandController)item).CommandDef );
		}
		/// <summary>
		/// parentInstance must be the NetworkController, or the cast throws; the new SlaveDef goes to
		/// the end of Slaves.
		/// </summary>
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			networkDef = ((NetworkController)parentInstance).NetworkDef;
			slaveDef = new SlaveDef();
			networkDef.Slaves.Add(slaveDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			networkDef = ((NetworkController)parentInstance).NetworkDef;
			networkDef.Slaves.Remove( slaveDef );
			return true;
		}

		public override void AutoDeleteNode( IXtreeNode parentInstance )
		{
			networkDef = ((NetworkController)parentInstance).NetworkDef;
			networkDef.Slaves.Remove( slaveDef );
		}

		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			networkDef = ((NetworkController)parentInstance).NetworkDef;
			networkDef.Slaves.Insert( idx , slaveDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = slaveDef;
		}
		#endregion methods
	}
}
