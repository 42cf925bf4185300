/*
 * Connects one R_ByteDef to a tree node and keeps the R_ByteList of the parent
 * ResponseController's ResponseDef in step with edits to the tree. Name, Value, ValueRO, ColType
 * and ColNr pass straight through to the def. AddNode fills a new def from the child NodeDef and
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
	public class R_ByteController : XtreeNodeController
	{
		#region properties

		protected ResponseDef responseDef;
		protected R_ByteDef r_ByteDef;

		#region properties

		public override string Name
		{
			get
			{
				return r_ByteDef.Name;
			}

			set
			{
				r_ByteDef.Name = value;
			}
		}

		public override string Value
		{
			get
			{
				return r_ByteDef.Value;
			}

			set
			{
				r_ByteDef.Value = value;
			}
		}

		public override bool ValueRO
		{
			get
			{
				return r_ByteDef.ValueRO;
			}

			set
			{
				r_ByteDef.ValueRO = value;
			}
		}


		public override string ColType
		{
			get
			{
				return r_ByteDef.ColType;
			}

			set
			{
				r_ByteDef.ColType = value;
			}
		}


		public override string ColNr
		{
			get
			{
				return r_ByteDef.ColNr;
			}

			set
			{
				r_ByteDef.ColNr = value;
			}
		}
		
		public R_ByteDef R_ByteDef
		{
			get
			{
				return r_ByteDef;
			}
		}
		#endregion properties
		public override object Item
		{
			get { return r_ByteDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves r_ByteDef null, so every forwarding property throws until AddNode or the other
		/// constructor supplies a def.
		/// </summary>
		public R_ByteController()
		{
		}

		public R_ByteController( R_ByteDef r_ByteDef )
		{
			this.r_ByteDef = r_ByteDef;
		}

		public override int Index(object item)
		{
			return - 1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			// parentInstance must be a ResponseController or the cast throws. tag, ds and sSelCmd
			// play no part here.
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			r_ByteDef = new R_ByteDef();
			
			//walk thru child node properties, if value is not null, kopy the value into the R_ByteDef-instance
			foreach (PropertyInfo info in r_ByteDef.GetType().GetProperties())
			{
				object val = info.GetValue(r_ByteDef, null);
				// The test looks at the fresh def's default, not at the child. Only properties
				// that start non-null with non-empty text can be overwritten. If Value starts
				// null, neither Value nor ValueRO is copied.
				if (val != null && val.ToString() != string.Empty)
				{
					if (info.Name == "Name" && child.Name != null)
					{
						r_ByteDef.Name = child.Name;
					}
					if (info.Name == "Value")
					{
						// ValueRO is copied even when child.Value is null, because only Value
						// needs a non-null source.
						r_ByteDef.ValueRO = child.ValueRO;
						if (child.Value != null)
						{
							r_ByteDef.Value = child.Value;
						}
					}
					if (info.Name == "ColType" && child.ColType!=null)
					{
						r_ByteDef.ColType = child.ColType;
					}
					if (info.Name == "ColNr" && child.ColNr!=null)
					{
						r_ByteDef.ColNr = child.ColNr;
					}

					if (info.Name == "DataType" && child.DataType!=null)
					{
						r_ByteDef.DataType = child.DataType;
					}
				}
			}
			// Appended last, so the new def ends up at the end of the response's byte list.
			responseDef.R_ByteList.Add(r_ByteDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_ByteList.Remove( r_ByteDef );
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_ByteList.Remove(r_ByteDef);
		}

		/// <summary>
		/// Reinserts the def this controller already holds, so it can be moved between ResponseDefs
		/// by a DeleteNode followed by this call.
		/// </summary>
		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_ByteList.Insert( idx , r_ByteDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = r_ByteDef;
		}
		#endregion methods
	}
}
