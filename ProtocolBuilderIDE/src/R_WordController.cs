/*
 * Binds XML tree nodes to word definitions. R_WordController keeps an R_WordDef inside a
 * response's R_WordList, and Q_WordController keeps a Q_WordDef inside a query's Q_WordList. The
 * node properties pass straight through to the wrapped definition. AddNode builds a new definition
 * from the parsed NodeDef and appends it to the parent's list. DeleteNode and AutoDeleteNode
 * remove it, InsertNode puts it back at a given index, and Select shows it in the editor's shared
 * property grid. The parent passed in must be a ResponseController or a QueryController, or the
 * cast throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE {
	public class R_WordController: XtreeNodeController {
		/// <summary>
		/// Taken from the parent again on every add, delete or insert call rather than once at
		/// construction.
		/// </summary>
		protected ResponseDef  responseDef;
		protected R_WordDef    r_WordDef;

		public override string Name { 
			get { return r_WordDef.Name; }
			set { r_WordDef.Name = value; }
		} 
		
		public override string Value {
			get { return r_WordDef.Value; }             
			set { r_WordDef.Value = value; }           
		} 
		
		public override bool ValueRO {
			get { return r_WordDef.ValueRO; }             
			set { r_WordDef.ValueRO = value; }           
		}

		public override string ColType {
			get { return r_WordDef.ColType; }
			set { r_WordDef.ColType = value; }
		}

		public override string ColNr {
			get { return r_WordDef.ColNr; }
			set { r_WordDef.ColNr = value; }
		}

		public R_WordDef R_WordDef {
			get { return r_WordDef; }
		}
		
		public override object Item {
			get { return r_WordDef; }
		}

		/// <summary>
		/// Leaves r_WordDef null until AddNode runs, so the pass-through properties throw
		/// NullReferenceException before that.
		/// </summary>
		public R_WordController() {
		}
		
		public R_WordController(R_WordDef r_WordDef) {
			this.r_WordDef = r_WordDef;
		}
		
		// called when displaying node
		public override int Index(object item) {
			return -1;
		}

		// called after having created an XML child node and having initialized all its members with XML attributes
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child) {
			responseDef = ((ResponseController) parentInstance).ResponseDef;

			r_WordDef = new R_WordDef();


			// Walks the public properties of the new R_WordDef. A property whose constructor
			// default is null or empty is skipped, so the child's value for that property is not
			// copied.
			foreach(System.Reflection.PropertyInfo pi in r_WordDef.GetType().GetProperties()) {
				object v = pi.GetValue(r_WordDef, null);
				if (v != null && v.ToString() != string.Empty) {
					// The name comes from child.Name. The lookups before it need table sSelCmd +
					// "_Q" to exist with at least three rows and two columns, otherwise they
					// throw.
					if (pi.Name == "Name") {
						string selCMD_Q = sSelCmd + "_Q";
						System.Data.DataRow Zeile = ds.Tables[selCMD_Q].Rows[0];

						string A_Name = Zeile.ItemArray[1].ToString();
						System.Data.DataRow Zeile1 = ds.Tables[selCMD_Q].Rows[1];

						string A_Value = Zeile1.ItemArray[1].ToString();
						System.Data.DataRow Zeile2 = ds.Tables[selCMD_Q].Rows[2];

						string A_NodeName = Zeile2.ItemArray[1].ToString();
						r_WordDef.Name = child.Name;

					}
					if (pi.Name == "Value") {
						// ValueRO is copied unconditionally inside this branch. Value is copied
						// only when the child has one, otherwise the default stays.
						r_WordDef.ValueRO = child.ValueRO;
						if (child.Value != null) r_WordDef.Value = child.Value;
					}
					
					// Each of these is copied only when the child's value is not null. Otherwise
					// the R_WordDef default is kept.
					if (pi.Name == "ColType" && child.ColType != null) r_WordDef.ColType = child.ColType;
					if (pi.Name == "ColNr"   && child.ColNr != null) r_WordDef.ColNr = child.ColNr;
					if (pi.Name == "DataType"   && child.DataType != null) r_WordDef.DataType = child.DataType;
				}
			}
			// Appended at the end, so the list order follows the order of the AddNode calls.
			responseDef.R_WordList.Add(r_WordDef);
			return true;
		}

		public override bool DeleteNode(IXtreeNode parentInstance) {
			responseDef = ((ResponseController) parentInstance).ResponseDef;				
			// List.Remove takes out the first equal entry and does nothing if there is none. A
			// second delete is harmless, and true is returned either way.
			responseDef.R_WordList.Remove(r_WordDef);
			return true;
		}
		
		public override void AutoDeleteNode(IXtreeNode parentInstance) {
			responseDef = ((ResponseController) parentInstance).ResponseDef;			
			responseDef.R_WordList.Remove(r_WordDef);
		}

		public override void InsertNode(IXtreeNode parentInstance, int idx) {
			responseDef = ((ResponseController) parentInstance).ResponseDef;		
			// Throws ArgumentOutOfRangeException when idx is below 0 or above the list count. An
			// idx equal to the count appends.
			responseDef.R_WordList.Insert(idx, r_WordDef);
		}

		public override void Select(TreeNode tn) {
			// The grid edits the same object that sits in R_WordList, so changes show up in the
			// list without copying.
			PBScriptEditor.Properties.SelectedObject = r_WordDef;
		}
	}

	/// <summary>
	/// Mirrors R_WordController, but works against a QueryController parent and its Q_WordList.
	/// </summary>
	public class Q_WordController: XtreeNodeController {
		protected QueryDef  queryDef;
		protected Q_WordDef    q_WordDef;

		public override string Name { 
			get { return q_WordDef.Name; }
			set { q_WordDef.Name = value; }
		} 
		
		public override string Value {
			get { return q_WordDef.Value; }             
			set { q_WordDef.Value = value; }           
		} 
		
		public override bool ValueRO {
			get { return q_WordDef.ValueRO; }             
			set { q_WordDef.ValueRO = value; }           
		}

		public override string ColType {
			get { return q_WordDef.ColType; }
			set { q_WordDef.ColType = value; }
		}

		public override string ColNr {
			get { return q_WordDef.ColNr; }
			set { q_WordDef.ColNr = value; }
		}

		public Q_WordDef Q_WordDef {
			get { return q_WordDef; }
		}
		
		public override object Item {
			get { return q_WordDef; }
		}

		public Q_WordController() {
		}
		
		public Q_WordController(Q_WordDef q_WordDef) {
			this.q_WordDef = q_WordDef;
		}
		
		// called when displaying node
		public override int Index(object item) {
			return -1;
		}

		// called after having created an XML child node and having initialized all its members with XML attributes
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child) {
			queryDef = ((QueryController) parentInstance).QueryDef;

			// A fresh Q_WordDef replaces any definition passed to the constructor.
			q_WordDef = new Q_WordDef();

			// Same copying rule as the response version: a property is copied only when its
			// default is non-empty.
			foreach(System.Reflection.PropertyInfo pi in q_WordDef.GetType().GetProperties()) {
				object v = pi.GetValue(q_WordDef, null);
				if (v != null && v.ToString() != string.Empty) {
					if (pi.Name == "Name") {
						string selCMD_Q = sSelCmd + "_Q";
						// This needs table sSelCmd + "_Q" with at least three rows and two
						// columns.
						System.Data.DataRow Zeile = ds.Tables[selCMD_Q].Rows[0];

						string A_Name = Zeile.ItemArray[1].ToString();
						System.Data.DataRow Zeile1 = ds.Tables[selCMD_Q].Rows[1];

						string A_Value = Zeile1.ItemArray[1].ToString();
						System.Data.DataRow Zeile2 = ds.Tables[selCMD_Q].Rows[2];

						string A_NodeName = Zeile2.ItemArray[1].ToString();
						q_WordDef.Name = child.Name;

					}
					if (pi.Name == "Value") {
						q_WordDef.ValueRO = child.ValueRO;
						// A null child Value keeps the Q_WordDef default.
						if (child.Value != null) q_WordDef.Value = child.Value;
					}
					
					if (pi.Name == "ColType" && child.ColType != null) q_WordDef.ColType = child.ColType;
					if (pi.Name == "ColNr"   && child.ColNr != null) q_WordDef.ColNr = child.ColNr;
					if (pi.Name == "DataType"   && child.DataType != null) q_WordDef.DataType = child.DataType;
				}
			}
			// The new definition always goes to the end of Q_WordList.
			queryDef.Q_WordList.Add(q_WordDef);
			return true;
		}

		public override bool DeleteNode(IXtreeNode parentInstance) {
			queryDef = ((QueryController) parentInstance).QueryDef;				
			// Nothing happens if the definition is not in the list, and true is still returned.
			queryDef.Q_WordList.Remove(q_WordDef);
			return true;
		}
		
		public override void AutoDeleteNode(IXtreeNode parentInstance) {
			queryDef = ((QueryController) parentInstance).QueryDef;			
			queryDef.Q_WordList.Remove(q_WordDef);
		}

		public override void InsertNode(IXtreeNode parentInstance, int idx) {
			queryDef = ((QueryController) parentInstance).QueryDef;		
			// Accepts an idx from 0 to Q_WordList.Count. Any other value throws
			// ArgumentOutOfRangeException.
			queryDef.Q_WordList.Insert(idx, q_WordDef);
		}

		public override void Select(TreeNode tn) {
			// The shared grid displays the instance held in Q_WordList itself.
			PBScriptEditor.Properties.SelectedObject = q_WordDef;
		}
	}

}
