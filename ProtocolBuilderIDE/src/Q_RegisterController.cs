/*
 * Connects one Q_RegisterDef to a tree node and keeps the Q_RegisterList of the parent
 * QueryController's QueryDef in step with edits to the tree. Name, Value, ColType, Length,
 * Location, ColNr and DataType read and write the def directly. AddNode builds a new def from the
 * child NodeDef and appends it. DeleteNode and AutoDeleteNode remove the def, and InsertNode puts
 * it back at an index. Each of these reads the QueryDef again from the parent.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;
using System.Reflection;
using System.Data;

namespace ProtocolBuilderIDE
{
	public class Q_RegisterController : XtreeNodeController
	{
		#region properties

		#region properties

		protected QueryDef queryDef;
		protected Q_RegisterDef q_RegisterDef;

		public override string Name
		{
			get
			{
				return q_RegisterDef.Name;
			}

			set
			{
				q_RegisterDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return q_RegisterDef.Value;
			}

			set
			{
				q_RegisterDef.Value = value;
			}
		}

		public override string ColType
		{
			get
			{
				return q_RegisterDef.ColType;
			}

			set
			{
				q_RegisterDef.ColType = value;
			}
		}


		public override string Length
		{
			get
			{
				return q_RegisterDef.Length;
			}

			set
			{
				q_RegisterDef.Length = value;
			}
		}

		public override string Location
		{
			get
			{
				return q_RegisterDef.Location;
			}

			set
			{
				q_RegisterDef.Location = value;
			}
		}


		public override string ColNr
		{
			get
			{
				return q_RegisterDef.ColNr;
			}

			set
			{
				q_RegisterDef.ColNr = value;
			}
		}


		public override string DataType
		{
			get
			{
				return q_RegisterDef.DataType;
			}

			set
			{
				q_RegisterDef.DataType = value;
			}
		}
		

		public Q_RegisterDef Q_RegisterDef
		{
			get
			{
				return q_RegisterDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return q_RegisterDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves q_RegisterDef null, so every forwarding property throws until AddNode or the
		/// other constructor supplies a def.
		/// </summary>
		public Q_RegisterController()
		{
		}

		public Q_RegisterController( Q_RegisterDef q_RegisterDef )
		{
			this.q_RegisterDef = q_RegisterDef;
		}

		public override int Index(object item)
		{
			return -1;
		}
		/// <summary>
		/// tag, ds and sSelCmd are not used here. Only the parent and the child NodeDef shape the
		/// new def.
		/// </summary>
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			q_RegisterDef = new Q_RegisterDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the Q_RegisterDef-instance
			foreach (PropertyInfo info in q_RegisterDef.GetType().GetProperties())
			{
				object val = info.GetValue(q_RegisterDef, null);
				// A child field is copied only where the fresh def's property is already non-null
				// with non-empty text. If Length starts null, for instance, child.Length is
				// ignored and Length stays null.
				if (val != null && val.ToString() != string.Empty)
				{
					if (info.Name == "Name" && child.Name != null)
					{
						q_RegisterDef.Name = child.Name;
					}
					if (info.Name == "Value")
					{
						if (child.Value != null)
						{
							q_RegisterDef.Value = child.Value;
						}
					}
					// Length and Location follow the same rule as Value. The child's value wins
					// only if it is non-null and the def's default passed the check above.
					if (info.Name == "Length")
					{
						if (child.Length != null)
						{
							q_RegisterDef.Length = child.Length;
						}
					}
					if (info.Name == "Location")
					{
						if (child.Location != null)
						{
							q_RegisterDef.Location = child.Location;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						q_RegisterDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						q_RegisterDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						q_RegisterDef.DataType = child.DataType;
					}
				}
			}
			// Appended last, so the new register def goes to the end of the query's list.
			queryDef.Q_RegisterList.Add(q_RegisterDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_RegisterList.Remove( q_RegisterDef );
			return true;
		}

		/// <summary>
		/// Does the same removal as DeleteNode but reports no result. parentInstance must still be
		/// a QueryController.
		/// </summary>
		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
				queryDef = ((QueryController)parentInstance).QueryDef;
				queryDef.Q_RegisterList.Remove(q_RegisterDef);
		}

		/// <summary>
		/// Reinserts the def this controller already holds at idx in the parent's register list.
		/// </summary>
		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			queryDef = ((QueryController)parentInstance).QueryDef;
			queryDef.Q_RegisterList.Insert( idx , q_RegisterDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = q_RegisterDef;
		}
		#endregion methods
	}
}
