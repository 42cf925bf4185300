/*
 * Binds one checksum definition of a response to a node in the XML tree editor. AddNode builds a
 * new R_ChecksumDef from a NodeDef and appends it to the parent response's checksum list.
 * DeleteNode, AutoDeleteNode and InsertNode remove or reinsert that same def by reference, and
 * Select shows it in the shared property grid. Each of these methods casts its parent argument, so
 * the parent must be a ResponseController, while the scalar properties read and write straight
 * through to the def.
 */
using MK.Windows.Forms.XmlTree;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
	public class R_ChecksumController : XtreeNodeController
	{
		protected ResponseDef   responseDef;
		protected R_ChecksumDef r_ChecksumDef;

		public override string Name
		{
			get { return r_ChecksumDef.Name; }
			set { r_ChecksumDef.Name = value; }
		}
		public override string Value
		{
			get { return r_ChecksumDef.Value; }
			set { r_ChecksumDef.Value = value; }
		}
		public override string ColType
		{
			get { return r_ChecksumDef.ColType; }
			set { r_ChecksumDef.ColType = value; }
		}
		public override string ColNr
		{
			get { return r_ChecksumDef.ColNr; }
			set { r_ChecksumDef.ColNr = value; }
		}
		public R_ChecksumDef R_ChecksumDef
		{
			get { return r_ChecksumDef; }
		}
		public override object Item
		{
			get { return r_ChecksumDef; }
		}

		public R_ChecksumController()
		{
		}

		public R_ChecksumController(R_ChecksumDef r_ChecksumDef)
		{
			this.r_ChecksumDef = r_ChecksumDef;
		}

		/// <summary>
		/// Returns -1 for any item, since this controller keeps no child list.
		/// </summary>
		public override int Index(object item)
		{
			return -1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			r_ChecksumDef = new R_ChecksumDef();

			// A property is copied from child only if the freshly built def already holds a
			// non-null, non-empty value for it; a property the def starts with as null or empty
			// keeps that value whatever child holds.
			foreach (PropertyInfo pi in r_ChecksumDef.GetType().GetProperties())
			{
				object oAttribute;

				oAttribute = pi.GetValue(r_ChecksumDef, null);
				if (oAttribute != null && oAttribute.ToString() != string.Empty)
				{
					if (pi.Name == "Name")
					{
						string sSearch, sString, sResponse;

						sSearch = sString = sResponse = string.Empty;

						sResponse = sSelCmd + "_Q";

						// The table named sSelCmd plus "_Q" must exist and hold at least three
						// rows of at least two columns each, or this indexing throws before Name
						// is set.
						DataRow relrow1 = ds.Tables[sResponse].Rows[0];
						sString = relrow1.ItemArray[1].ToString();

						DataRow relrow2 = ds.Tables[sResponse].Rows[1];
						sString = relrow2.ItemArray[1].ToString();

						DataRow relrow3 = ds.Tables[sResponse].Rows[2];
						sString = relrow3.ItemArray[1].ToString();

						if (child.Name != null)
						{
							r_ChecksumDef.Name = child.Name;
						}
					}
					if (pi.Name == "Value" && child.Value != null)
					{
						r_ChecksumDef.Value = child.Value;
					}
					if (pi.Name == "ColType" && child.ColType != null)
					{
						r_ChecksumDef.ColType = child.ColType;
					}
					if (pi.Name == "ColNr" && child.ColNr != null)
					{
						r_ChecksumDef.ColNr = child.ColNr;
					}
					if (pi.Name == "DataType" && child.DataType != null)
					{
						r_ChecksumDef.DataType = child.DataType;
					}
				}
			}
			responseDef.R_ChecksumList.Add(r_ChecksumDef);
			return true;
		}

		public override bool DeleteNode(IXtreeNode parentInstance)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_ChecksumList.Remove(r_ChecksumDef);
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_ChecksumList.Remove(r_ChecksumDef);
		}

		public override void InsertNode(IXtreeNode parentInstance, int idx)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			// idx is a position in R_ChecksumList; a value below 0 or above its count makes Insert
			// throw.
			responseDef.R_ChecksumList.Insert(idx, r_ChecksumDef);
		}

		public override void Select(TreeNode tn)
		{
			PBScriptEditor.Properties.SelectedObject = r_ChecksumDef;
		}
	}
}
