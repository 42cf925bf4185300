/*
 * Connects one R_DWordDef to a tree node and keeps the R_DWordList of the parent
 * ResponseController's ResponseDef in step with edits to the tree. Name, Value, ValueRO, ColType
 * and ColNr read and write the def directly. AddNode builds a new def from the child NodeDef and
 * appends it. DeleteNode and AutoDeleteNode remove the def, and InsertNode puts it back at an
 * index. Each of these reads the ResponseDef again from the parent.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;
using System.Reflection;
using System.Data;

namespace ProtocolBuilderIDE
{
	public class R_DWordController : XtreeNodeController
	{
		#region properties

		protected ResponseDef responseDef;
		protected R_DWordDef r_DWordDef;

		#region properties

		public override string Name
		{
			get
			{
				return r_DWordDef.Name;
			}

			set
			{
				r_DWordDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return r_DWordDef.Value;
			}

			set
			{
				r_DWordDef.Value = value;
			}
		}

		public override bool ValueRO
		{
			get
			{
				return r_DWordDef.ValueRO;
			}

			set
			{
				r_DWordDef.ValueRO = value;
			}
		}


		public override string ColType
		{
			get
			{
				return r_DWordDef.ColType;
			}

			set
			{
				r_DWordDef.ColType = value;
			}
		}


		public override string ColNr
		{
			get
			{
				return r_DWordDef.ColNr;
			}

			set
			{
				r_DWordDef.ColNr = value;
			}
		}
		
		public R_DWordDef R_DWordDef
		{
			get
			{
				return r_DWordDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return r_DWordDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves r_DWordDef null, so every forwarding property throws until AddNode or the other
		/// constructor supplies a def.
		/// </summary>
		public R_DWordController()
		{
		}

		public R_DWordController( R_DWordDef r_DWordDef )
		{
			this.r_DWordDef = r_DWordDef;
		}

		public override int Index(object item)
		{
			return - 1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			// parentInstance must be a ResponseController, or the cast throws before any def is
			// created.
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			r_DWordDef = new R_DWordDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the R_DWordDef-instance
			foreach (PropertyInfo info in r_DWordDef.GetType().GetProperties())
			{
				object val = info.GetValue(r_DWordDef, null);
				// A property takes the child's value only if the fresh def already holds a
				// non-null value with non-empty text. A property that starts null or empty keeps
				// its default.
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

						// Unlike the other fields, Name is copied without a null check, so a null
						// child.Name replaces the def's default name.
						r_DWordDef.Name = child.Name;
					}
					if (info.Name == "Value")
					{
						// ValueRO comes from the child even when child.Value is null. Value
						// changes only for a non-null source.
						r_DWordDef.ValueRO = child.ValueRO;
						if (child.Value != null)
						{
							r_DWordDef.Value = child.Value;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						r_DWordDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						r_DWordDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						r_DWordDef.DataType = child.DataType;
					}
				}
			}
			// Appended at the end of the response's DWord list.
			responseDef.R_DWordList.Add(r_DWordDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_DWordList.Remove( r_DWordDef );
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			// Same removal as DeleteNode without a result. parentInstance must still be a
			// ResponseController.
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_DWordList.Remove(r_DWordDef);
		}

		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			// Reinserts the def this controller already holds at idx in the parent's DWord list.
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_DWordList.Insert( idx , r_DWordDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = r_DWordDef;
		}
		#endregion methods
	}
}
