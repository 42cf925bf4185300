/*
 * Connects a CommandDef to a tree node and keeps the parent SlaveDef's command list in step with
 * edits to the tree. AddNode creates and appends a new def. DeleteNode and AutoDeleteNode remove
 * the def this controller holds, and InsertNode puts that same def back at a position. Each of
 * these methods reads the SlaveDef again from the parent NodeController.
 */
using System;
using System.Collections.Generic;
using MK.Windows.Forms.XmlTree;

namespace ProtocolBuilderIDE
{
	public class CommandController : XtreeNodeController
	{
		#region properties

		/// <summary>
		/// Set from the parent on every add, delete or insert, so it refers to the last parent that
		/// was handled.
		/// </summary>
		protected SlaveDef slaveDef;
		protected CommandDef commandDef;

		public override string Name
		{
			get
			{
				return commandDef.Name;
			}

			set
			{
				commandDef.Name = value;
			}
		}

		public CommandDef CommandDef
		{
			get
			{
				return commandDef;
			}
		}

		public override object Item
		{
			get { return commandDef; }
		}
		#endregion properties
		#region methods

		/// <summary>
		/// Leaves commandDef null, so Name throws and CommandDef returns null until AddNode runs.
		/// </summary>
		public CommandController()
		{
		}

		public CommandController( CommandDef commandDef )
		{
			this.commandDef = commandDef;
		}

		public override int Index(object item)
		{
			return -1;
		}
		/// <summary>
		/// Ignores tag, ds, sSelCmd and child. parentInstance must be a NodeController or the cast
		/// throws.
		/// </summary>
		public override bool AddNode(IXtreeNode parentInstance, string tag, System.Data.DataSet ds, string sSelCmd, NodeDef child)
		{
			slaveDef = ((NodeController)parentInstance).SlaveDef;
			commandDef = new CommandDef();
			slaveDef.Commands.Add(commandDef);
			return true;
		}

		public override bool DeleteNode( IXtreeNode parentInstance )
		{
			slaveDef = ((NodeController)parentInstance).SlaveDef;
			slaveDef.Commands.Remove( commandDef );
			return true;
		}

		public override void AutoDeleteNode( IXtreeNode parentInstance )
		{
			slaveDef = ((NodeController)parentInstance).SlaveDef;
			slaveDef.Commands.Remove( commandDef );
		}

		/// <summary>
		/// Reinserts the def this controller already holds, so a DeleteNode on one parent followed
		/// by this call moves the same object.
		/// </summary>
		public override void InsertNode( IXtreeNode parentInstance , int idx )
		{
			slaveDef = ((NodeController)parentInstance).SlaveDef;
			slaveDef.Commands.Insert( idx , commandDef );
		}

		public override void Select(System.Windows.Forms.TreeNode tn)
		{
			// show properties of this object
			PBScriptEditor.Properties.SelectedObject = commandDef;
		}
		#endregion methods
	}
}
