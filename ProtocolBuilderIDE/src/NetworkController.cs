/*
 * Exposes a NetworkDef under the fixed name "Network" and refuses changes to the tree's structure.
 * AddNode and DeleteNode return false, AutoDeleteNode and InsertNode throw XmlTreeException, and
 * MoveTo reports success without changing anything.
 */
using System;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE
{
	public class NetworkController : XtreeNodeController
	{
		#region properties

		protected NetworkDef networkDef;

		public NetworkDef NetworkDef
		{
			get { return networkDef; }
			set
			{
				networkDef = value;
			}
		}

		public override string Name
		{
			get
			{
				return "Network";
			}

			// A rename is ignored, so the getter keeps returning the same fixed text.
			set
			{
			}
		}

		public override object Item
		{
			get { return networkDef; }
		}
		#endregion properties
		#region methods
		public NetworkController()
		{
		}

		public NetworkController( NetworkDef networkDef )
		{
			this.networkDef = networkDef;
		}

		/// <summary>
		/// item must be a NodeController or the cast throws. The result is the position of its
		/// SlaveDef in networkDef.Slaves.
		/// </summary>
		public override int Index(object item)
		{
			return networkDef.Slaves.IndexOf( ((NodeController)item).SlaveDef );
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			return false;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			return false;
		}

		public override void AutoDeleteNode( IXtreeNode parentInstance )
		{
			throw new XmlTreeException( "Calling AutoDeleteNode for NetworkController is not permitted." );
		}

		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			throw new XmlTreeException( "Calling InsertNode for NetworkController is not permitted." );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = networkDef;
		}

		/// <summary>
		/// Returns true but changes neither parent nor networkDef.
		/// </summary>
		public override bool MoveTo(IXtreeNode newParent, IXtreeNode oldParent, int idx)
		{
			return true;
		}
		#endregion methods
	}
}
