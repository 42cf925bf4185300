/*
 * Binds one double-word field definition of a query to a tree node. The node's name, value,
 * read-only flag, column type and column number read and write straight through to the wrapped
 * Q_DWordDef. AddNode builds a new def from a NodeDef and appends it to the parent query's
 * Q_DWordList. DeleteNode and AutoDeleteNode take it out again, and InsertNode puts it back at a
 * given position. Every one of these list calls first takes the query from the parent
 * QueryController, so a parent of any other type makes the cast throw.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;
using System.Reflection;
using System.Data;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Controller for a double-word field in a query; its def lives in the parent QueryDef's
	/// Q_DWordList.
	/// </summary>
	public class Q_DWordController : XtreeNodeController
	{
		#region properties

		/// <summary>
		/// Refreshed from the parent node by every add, delete and insert call; in a controller
		/// made by a constructor it stays null until one of those runs.
		/// </summary>
		protected QueryDef queryDef;
		/// <summary>
		/// The wrapped def that every property reads and writes, so it must be set by the
		/// constructor or AddNode before those properties are used.
		/// </summary>
		protected Q_DWordDef q_DWordDef;

		#region properties

		public override string Name
		{
			get
			{
				return q_DWordDef.Name;
			}

			set
			{
				q_DWordDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return q_DWordDef.Value;
			}

			set
			{
				q_DWordDef.Value = value;
			}
		}

		public override bool ValueRO
		{
			get
			{
				return q_DWordDef.ValueRO;
			}

			set
			{
				q_DWordDef.ValueRO = value;
			}
		}


		public override string ColType
		{
			get
			{
				return q_DWordDef.ColType;
			}

			set
			{
				q_DWordDef.ColType = value;
			}
		}


		public override string ColNr
		{
			get
			{
				return q_DWordDef.ColNr;
			}

			set
			{
				q_DWordDef.ColNr = value;
			}
		}
		
		public Q_DWordDef Q_DWordDef
		{
			get
			{
				return q_DWordDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return q_DWordDef; }
		}
		#endregion properties
		#region methods

		public Q_DWordController()
		{
		}

		public Q_DWordController( Q_DWordDef q_DWordDef )
		{
			this.q_DWordDef = q_DWordDef;
		}

		/// <summary>
		/// Returns -1 for any item, since nothing is looked up below this node.
		/// </summary>
		public override int Index(object item)
		{
			return - 1;
		}
		/// <summary>
		/// parentInstance must be a QueryController; the def is appended to Q_DWordList after
		/// the copy loop.
		/// </summary>
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			q_DWordDef = new Q_DWordDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the Q_DWordDef-instance
			foreach (PropertyInfo info in q_DWordDef.GetType().GetProperties())
			{
				// Only properties that already hold a non-empty value on the fresh def are filled
				// from child; a property that starts null or empty keeps that value.
				object val = info.GetValue(q_DWordDef, null);
				if (val != null && val.ToString() != string.Empty)
				{
					if (info.Name == "Name")
					{
						string sEndian = string.Empty;
						string sDataType = string.Empty;
						string sColType = string.Empty;
						string sColNr = string.Empty;

						string sTable = sSelCmd + "_Q";
						DataRow dr = ds.Tables[sTable].Rows[0];
						sColType = dr.ItemArray[1].ToString(); // "ColType":
						dr = ds.Tables[sTable].Rows[1];
						sColNr = dr.ItemArray[1].ToString(); // "ColNr":
						dr = ds.Tables[sTable].Rows[2];
						sDataType = dr.ItemArray[1].ToString(); // "DataType":

						q_DWordDef.Name = child.Name;
					}
					if (info.Name == "Value")
					{
						// ValueRO is copied whenever this branch runs, while Value keeps its
						// starting value when child.Value is null.
						q_DWordDef.ValueRO = child.ValueRO;
						if (child.Value != null)
						{
							q_DWordDef.Value = child.Value;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						q_DWordDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						q_DWordDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						q_DWordDef.DataType = child.DataType;
					}
				}
			}
			// The def is appended only after all copies, so it enters the list already filled; it
			// always lands at the end, and InsertNode is the way to place it elsewhere.
			queryDef.Q_DWordList.Add(q_DWordDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_DWordList.Remove( q_DWordDef );
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_DWordList.Remove(q_DWordDef);
		}

		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_DWordList.Insert( idx , q_DWordDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = q_DWordDef;
		}
		#endregion methods
	}
}
