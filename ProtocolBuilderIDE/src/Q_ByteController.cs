/*
 * Connects one Q_ByteDef to a tree node and keeps the Q_ByteList of the parent QueryController's
 * QueryDef in step with edits to the tree. Name, Value, ValueRO, ColType and ColNr read and write
 * the def directly. AddNode builds a new def from the child NodeDef and appends it. DeleteNode and
 * AutoDeleteNode remove the def, and InsertNode puts it back at an index. Each of these reads the
 * QueryDef from the parent again.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;
using System.Reflection;
using System.Data;

namespace ProtocolBuilderIDE
{
	public class Q_ByteController : XtreeNodeController
	{
		#region properties

		protected QueryDef queryDef;
		protected Q_ByteDef q_ByteDef;

		#region properties

		public override string Name
		{
			get
			{
				return q_ByteDef.Name;
			}

			set
			{
				q_ByteDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return q_ByteDef.Value;
			}

			set
			{
				q_ByteDef.Value = value;
			}
		}

		public override bool ValueRO
		{
			get
			{
				return q_ByteDef.ValueRO;
			}

			set
			{
				q_ByteDef.ValueRO = value;
			}
		}


		public override string ColType
		{
			get
			{
				return q_ByteDef.ColType;
			}

			set
			{
				q_ByteDef.ColType = value;
			}
		}
		 


		public override string ColNr
		{
			get
			{
				return q_ByteDef.ColNr;
			}

			set
			{
				q_ByteDef.ColNr = value;
			}
		}
		  
		public Q_ByteDef Q_ByteDef
		{
			get
			{
				return q_ByteDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return q_ByteDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves q_ByteDef null, so every forwarding property throws until AddNode or the other
		/// constructor supplies a def.
		/// </summary>
		public Q_ByteController()
		{
		}

		public Q_ByteController( Q_ByteDef q_ByteDef )
		{
			this.q_ByteDef = q_ByteDef;
		}

		public override int Index(object item)
		{
			return -1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			q_ByteDef = new Q_ByteDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the Q_ByteDef-instance
			foreach (PropertyInfo info in q_ByteDef.GetType().GetProperties())
			{
				object val = info.GetValue(q_ByteDef, null);
				// A child field is copied only if the fresh def's matching property is already
				// non-null with non-empty text. A property whose default is null or empty keeps
				// that default whatever the child holds. For example, a null default Value also
				// skips the ValueRO copy inside that branch.
				if (val != null && val.ToString() != string.Empty)
				{
					if (info.Name == "Name" && child.Name != null)
					{
						q_ByteDef.Name = child.Name;
					}
					if (info.Name == "Value")
					{
						// ValueRO is taken from the child even when child.Value is null. Only
						// Value itself needs a non-null source.
						q_ByteDef.ValueRO = child.ValueRO;
						if (child.Value != null)
						{
							q_ByteDef.Value = child.Value;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						q_ByteDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						q_ByteDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						q_ByteDef.DataType = child.DataType;
					}
				}
			}
			// Appended last, so the new def lands at the end of the query's list.
			queryDef.Q_ByteList.Add(q_ByteDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			// parentInstance must be a QueryController, or the cast throws before anything is
			// removed.
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_ByteList.Remove( q_ByteDef );
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
				queryDef = ((QueryController)parentInstance).QueryDef;
				queryDef.Q_ByteList.Remove(q_ByteDef);
		}

		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_ByteList.Insert( idx , q_ByteDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = q_ByteDef;
		}
		#endregion methods
	}
}
