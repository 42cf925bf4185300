/*
 * Binds one register definition of a response to a node in the XML tree editor. AddNode builds an
 * R_RegisterDef from a NodeDef, appends it to the parent response's register list and keeps that
 * response, and RecalcColNr then works on the kept list. DeleteNode, AutoDeleteNode and InsertNode
 * remove or reinsert the same def by reference, and Select shows it in the shared property grid.
 * The parent passed to these methods must be a ResponseController.
 */
using System;
using MK.Windows.Forms.XmlTree;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
	public class R_RegisterController : XtreeNodeController
	{
		protected ResponseDef   responseDef;
		protected R_RegisterDef r_RegisterDef;

		public override string Name
		{
			get { return r_RegisterDef.Name; }
			set { r_RegisterDef.Name = value; }
		}
		public override string Value
		{
			get { return r_RegisterDef.Value; }
			set { r_RegisterDef.Value = value; }
		}
		public override string ColType
		{
			get { return r_RegisterDef.ColType; }
			set { r_RegisterDef.ColType = value; }
		}
		public override string Length
		{
			get { return r_RegisterDef.Length; }
			set { r_RegisterDef.Length = value; }
		}
		public override string Location
		{
			get { return r_RegisterDef.Location; }
			set { r_RegisterDef.Location = value; }
		}
		public override string DataType
		{
			get { return r_RegisterDef.DataType; }
			set { r_RegisterDef.DataType = value; }
		}
		public override string ColNr
		{
			get { return r_RegisterDef.ColNr; }
			set { r_RegisterDef.ColNr = value; }
		}
		public R_RegisterDef R_RegisterDef
		{
			get { return r_RegisterDef; }
		}
		public override object Item
		{
			get { return r_RegisterDef; }
		}

		public R_RegisterController()
		{
		}

		public R_RegisterController(R_RegisterDef r_RegisterDef)
		{
			this.r_RegisterDef = r_RegisterDef;
		}

		public override int Index(object item)
		{
			return -1;
		}
		public override bool AddNode(IXtreeNode parentInstance, string tag, DataSet ds, string sSelCmd, NodeDef child)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			r_RegisterDef = new R_RegisterDef();

			// A property is copied from child only if the new def already holds a non-null,
			// non-empty value for it. Unlike the other fields, Name is copied even when child.Name
			// is null.
			foreach (PropertyInfo pi in r_RegisterDef.GetType().GetProperties())
			{
				object oAttribute;
				oAttribute = pi.GetValue(r_RegisterDef, null);
				if (oAttribute != null && oAttribute.ToString() != string.Empty)
				{
					if (pi.Name == "Name")
					{
						r_RegisterDef.Name = child.Name;
					}
					if (pi.Name == "Value" && child.Value != null)
					{
						r_RegisterDef.Value = child.Value;
					}
					if (pi.Name == "Length" && child.Length != null)
					{
						r_RegisterDef.Length = child.Length;
					}
					if (pi.Name == "Location" && child.Location != null)
					{
						r_RegisterDef.Location = child.Location;
					}
					if (pi.Name == "ColType" && child.ColType != null)
					{
						r_RegisterDef.ColType = child.ColType;
					}
					if (pi.Name == "ColNr" && child.ColNr != null)
					{
						r_RegisterDef.ColNr = child.ColNr;
					}
					if (pi.Name == "DataType" && child.DataType != null)
					{
						r_RegisterDef.DataType = child.DataType;
					}
				}
			}
			responseDef.R_RegisterList.Add(r_RegisterDef);
			return true;
		}

		/// <summary>
		/// Finds the first register in responseDef whose ColNr equals the given string, adds one to
		/// it, and returns the new text through sOutColNr, so "3" becomes "4". If the text is not
		/// an integer, a message box is shown and TryParse leaves nTemp at 0, so ColNr becomes "0".
		/// Returns false with an empty sOutColNr when no register matches. responseDef must already
		/// be set by AddNode or one of the other parent-taking methods.
		/// </summary>
		public bool RecalcColNr(string r_RegisterDefColNr, out string sOutColNr)
		{
			bool retVal = false;
			int nTemp;
			string sColNr = string.Empty;
			bool bRet;

			foreach (R_RegisterDef r_reg in responseDef.R_RegisterList)
			{
				if (r_reg.ColNr == r_RegisterDefColNr)
				{
					nTemp = 0;
					bRet = int.TryParse(r_RegisterDefColNr, out nTemp);

					if (bRet == true)
					{
						nTemp++;
					}
					else
					{
						MessageBox.Show("Attempted conversion of r_RegisterDef.ColNr failed.", "Error");
					}
					r_reg.ColNr = nTemp.ToString();
					sColNr = r_reg.ColNr;
					retVal = true;
					// Only the first match changes; later registers with the same ColNr keep it.
					break;
				}
			}

			sOutColNr = sColNr;
			return retVal;
		}

		public override bool DeleteNode(IXtreeNode parentInstance)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_RegisterList.Remove(r_RegisterDef);
			return true;
		}

		public override void AutoDeleteNode(IXtreeNode parentInstance)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_RegisterList.Remove(r_RegisterDef);
		}

		public override void InsertNode(IXtreeNode parentInstance, int idx)
		{
			responseDef = ((ResponseController)parentInstance).ResponseDef;
			responseDef.R_RegisterList.Insert(idx, r_RegisterDef);
		}

		public override void Select(TreeNode tn)
		{
			PBScriptEditor.Properties.SelectedObject = r_RegisterDef;
		}
	}
}
