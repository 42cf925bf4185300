/*
 * Binds one QueryDef to a tree node below a command node. The add, delete and insert calls take
 * the CommandDef from the parent CommandController and change its Queries list. Index reports
 * where a child field controller's def sits within the matching list of this query. A parent that
 * is not a CommandController makes the cast throw.
 */
using System.Data;
using System.Windows.Forms;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Tree controller for one QueryDef inside its parent command's Queries list.
	/// </summary>
	public class QueryController : XtreeNodeController
	{
		protected CommandDef commandDef;
		protected QueryDef   queryDef;

		public override string Name
		{
			get { return queryDef.Name; }
			set { queryDef.Name = value; }
		}

		public QueryDef QueryDef
		{
			get { return queryDef; }
		}

		public override object Item
		{
			get { return queryDef; }
		}

		public QueryController()
		{
		}

		public QueryController(QueryDef queryDef)
		{
			this.queryDef = queryDef;
		}

		public override int Index(object item)
		{
			string itemName;
			// Dispatches on the exact runtime type name, so a subclass of a field controller falls
			// through to -1; IndexOf also gives -1 when the def is not in its list.
			itemName = item.GetType().Name;

			if(itemName == "Q_ByteController")
			{
				return queryDef.Q_ByteList.IndexOf(((Q_ByteController)item).Q_ByteDef);
			}
			else if(itemName == "Q_WordController")
			{
				return queryDef.Q_WordList.IndexOf(((Q_WordController)item).Q_WordDef);
			}
			else if(itemName == "Q_DWordController")
			{
				return queryDef.Q_DWordList.IndexOf(((Q_DWordController)item).Q_DWordDef);
			}
			else if(itemName == "Q_RegisterController")
			{
				return queryDef.Q_RegisterList.IndexOf(((Q_RegisterController)item).Q_RegisterDef);
			}
			else if(itemName == "Q_ChecksumController")
			{
				return queryDef.Q_ChecksumList.IndexOf(((Q_ChecksumController)item).Q_ChecksumDef);
			}
			return -1;
		}

		/// <summary>
		/// The parent must be a CommandController, or the cast throws; the new empty QueryDef is
		/// appended to its Queries.
		/// </summary>
		public override bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			// Starts blank; field controllers such as Q_DWordController later append their defs to
			// its lists.
			queryDef = new QueryDef();

			commandDef.Queries.Add(queryDef);
			return true;
		}

		public override bool DeleteNode(IXtreeNode parentInstance)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			commandDef.Queries.Remove(queryDef);
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			commandDef.Queries.Remove(queryDef);
		}

		/// <summary>
		/// idx must lie between 0 and the Queries count, as List.Insert requires.
		/// </summary>
		public override void InsertNode(IXtreeNode parentInstance, int idx)
		{
			commandDef = ((CommandController)parentInstance).CommandDef;
			commandDef.Queries.Insert(idx, queryDef);
		}

		public override void Select(TreeNode tn)
		{
			// Hands the def itself to the shared property grid, so edits made there change the
			// model directly.
			PBScriptEditor.Properties.SelectedObject = queryDef;
		}
	}
}
