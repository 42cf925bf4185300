/*
 * Binds a response definition to a tree node under a command, and serves as the parent that the
 * register and checksum controllers cast to. AddNode appends a new, empty ResponseDef to the
 * parent command's Responses and ignores tag, ds, sSelCmd and child. The delete and insert methods
 * remove or reinsert that same def by reference.
 */
using System.Data;
using System.Windows.Forms;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE
{
	public class ResponseController : XtreeNodeController
	{
		protected CommandDef  commandDef;
		protected ResponseDef responseDef;

		public override string Name
		{
			get { return responseDef.Name; }
			set { responseDef.Name = value; }
		}

		public ResponseDef ResponseDef
		{
			get { return responseDef; }
		}

		public override object Item
		{
			get { return responseDef; }
		}

		public ResponseController()
		{
		}

		public ResponseController(ResponseDef responseDef)
		{
			this.responseDef = responseDef;
		}

		/// <summary>
		/// Picks the list by the item's exact runtime type name and returns the position of that
		/// controller's def in it. A subclass, any other type, or a def not in the list yields -1.
		/// </summary>
		public override int Index(object item)
		{
			string itemName;
			itemName = item.GetType().Name;

			if(itemName == "R_ByteController")
			{
				return responseDef.R_ByteList.IndexOf(((R_ByteController)item).R_ByteDef);
			}
			else if(itemName == "R_WordController")
			{
				return responseDef.R_WordList.IndexOf(((R_WordController)item).R_WordDef);
			}
			else if(itemName == "R_DWordController")
			{
				return responseDef.R_DWordList.IndexOf(((R_DWordController)item).R_DWordDef);
			}
			else if(itemName == "R_RegisterController")
			{
				return responseDef.R_RegisterList.IndexOf(((R_RegisterController)item).R_RegisterDef);
			}
			else if(itemName == "R_ChecksumController")
			{
				return responseDef.R_ChecksumList.IndexOf(((R_ChecksumController)item).R_ChecksumDef);
			}
			return -1;
		}

		/// <summary>
		/// Counts registers only, whatever item is passed.
		/// </summary>
		public int GetCount(object item)
		{
			return responseDef.R_RegisterList.Count;
		}

		public override bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			responseDef = new ResponseDef();

			commandDef.Responses.Add(responseDef);
			return true;
		}

		public override bool DeleteNode(IXtreeNode parentInstance)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			commandDef.Responses.Remove(responseDef);
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			commandDef.Responses.Remove(responseDef);
		}

		public override void InsertNode(IXtreeNode parentInstance, int idx)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			// idx must lie between 0 and the count of Responses, or Insert throws.
			commandDef.Responses.Insert(idx, responseDef);
		}

		public override void Select(TreeNode tn)
		{
			PBScriptEditor.Properties.SelectedObject = responseDef;
		}
	}
}
