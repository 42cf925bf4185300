/*
 * Connects one Q_ChecksumDef to a tree node and keeps the Q_ChecksumList of the parent
 * QueryController's QueryDef in step with edits to the tree. Name, Value, ColType and ColNr pass
 * straight through to the def. AddNode fills a new def from the child NodeDef and appends it.
 * DeleteNode and AutoDeleteNode remove the def, and InsertNode puts it back at an index. Each of
 * these reads the QueryDef again from the parent.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;
using System.Reflection;
using System.Data;

namespace ProtocolBuilderIDE
{
	public class Q_ChecksumController : XtreeNodeController
	{
		#region properties

		protected QueryDef queryDef;
		protected Q_ChecksumDef q_ChecksumDef;

		#region properties

		public override string Name
		{
			get
			{
				return q_ChecksumDef.Name;
			}

			set
			{
				q_ChecksumDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return q_ChecksumDef.Value;
			}

			set
			{
				q_ChecksumDef.Value = value;
			}
		}


		public override string ColType
		{
			get
			{
				return q_ChecksumDef.ColType;
			}

			set
			{
				q_ChecksumDef.ColType = value;
			}
		}


		public override string ColNr
		{
			get
			{
				return q_ChecksumDef.ColNr;
			}

			set
			{
				q_ChecksumDef.ColNr = value;
			}
		}
		
		public Q_ChecksumDef Q_ChecksumDef
		{
			get
			{
				return q_ChecksumDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return q_ChecksumDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves q_ChecksumDef null, so Name, Value, ColType and ColNr throw until AddNode or the
		/// other constructor supplies a def.
		/// </summary>
		public Q_ChecksumController()
		{
		}

		public Q_ChecksumController( Q_ChecksumDef q_ChecksumDef )
		{
			this.q_ChecksumDef = q_ChecksumDef;
		}

		public override int Index(object item)
		{
			return -1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			q_ChecksumDef = new Q_ChecksumDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the Q_ChecksumDef-instance
			foreach (PropertyInfo info in q_ChecksumDef.GetType().GetProperties())
			{
				object val = info.GetValue(q_ChecksumDef, null);
				// The check looks at the new def's own default, not at the child. A property that
				// starts null or with empty text is never overwritten. One that starts with text
				// takes the child's value when that value is non-null.
				if (val != null && val.ToString() != string.Empty)
				{
					if (info.Name == "Name")
					{
						string sTable = sSelCmd + "_Q";
						DataRow dr = ds.Tables[sTable].Rows[0];
						string sColType = dr.ItemArray[1].ToString(); // "ColType":
						dr = ds.Tables[sTable].Rows[1];
						string sColNr = dr.ItemArray[1].ToString(); // "ColNr":
						dr = ds.Tables[sTable].Rows[2];
						string sDataType = dr.ItemArray[1].ToString(); // "DataType":
						if (child.Name != null)
						{
							q_ChecksumDef.Name = child.Name;
						}
					}
					// No ValueRO is copied here. A non-null child Value replaces the default, and
					// a null one leaves it.
					if (info.Name == "Value")
					{
						if (child.Value != null)
						{
							q_ChecksumDef.Value = child.Value;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						q_ChecksumDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						q_ChecksumDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						q_ChecksumDef.DataType = child.DataType;
					}
				}
			}
			// Appended at the end of the query's checksum list.
			queryDef.Q_ChecksumList.Add(q_ChecksumDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			// parentInstance must be a QueryController, or the cast throws before the list is
			// touched.
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_ChecksumList.Remove( q_ChecksumDef );
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
				queryDef = ((QueryController)parentInstance).QueryDef;
				queryDef.Q_ChecksumList.Remove(q_ChecksumDef);
		}

		/// <summary>
		/// Reinserts the def this controller already holds. A DeleteNode on one QueryController
		/// followed by this call therefore moves the same object to position idx of another.
		/// </summary>
		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_ChecksumList.Insert( idx , q_ChecksumDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = q_ChecksumDef;
		}
		#endregion methods
	}
}
