// Network/SlaveDef/CommandDef/QueryDef/ResponseDef/QueryFieldDef/ResponseFieldDef

using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Describes one slave node in the network: a name, comments, a node address checked to be in
    /// the range 1 to 247, and its list of commands. Besides the grid-editable properties, it
    /// offers lookups by command name. These are a first-match search for a CommandDef, the list of
    /// all command names, and the names of the queries or responses of one command. All lookups
    /// compare names with exact, case-sensitive string equality, in list order.
    /// </summary>
    [DefaultProperty("Name")]
    public class SlaveDef
    {
        // -----------------------------------------------------------------------------------

        #region Public Properties

        [Browsable(false)]
        public List<CommandDef> Commands
        {
            // The list has only a getter, so XmlSerializer loads commands by adding them to the
            // list that the constructor creates.
            get { return commands; }
        }
        // -----------------------------------------------------------------------------------
        #region Name ...

        protected string name;
        [Category("General"),
        Description("The name of the slave in the network. Right-click on the slave and select <Add Command> to create a command for this protocol."),
        XmlAttribute("Name"),
        ReadOnly(false),
        DefaultValue("Node"),
        Browsable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
        #region Comments ...

        protected string comments;
        [Category("General"),
        Description("Any useful comments about this slave."),
        XmlAttribute("Comments"),
        ReadOnly(false),
        DefaultValue(""),
        Browsable(true)]
        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }
        #endregion
        #region Address ...

        /// <summary>
        /// The address is stored as decimal text; the constructor starts it at "1".
        /// </summary>
        protected string address;
        [Category("General"),
        Description("Each slave in a network is assigned a unique unit address (Node Address) so that it can be addressed independently from other nodes."),
        XmlAttribute("Node address"),
        ReadOnly(false), DefaultValue("0"),
        Browsable(true)]
        public string Address
        {
            get { return address; }
            set
            {
                // The old address is parsed outside the try, so the current value must parse as an
                // Int32 before any new value is accepted.
                Int32 r = Convert.ToInt32(address);
                try
                {
                    r = Convert.ToInt32(value);
                    // Only values from 1 to 247 are stored, and they are kept as typed, so "007"
                    // is saved as "007"; "0" or "248" only shows the message and the address stays
                    // as it was.
                    if((r >= 1) &&  (r <= 247))
                    {
                        address = value;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("A valid value expected. Number of Slaves: (1 - 247).",
                                                           "Invalid input",
                                                           System.Windows.Forms.MessageBoxButtons.OK,
                                                           System.Windows.Forms.MessageBoxIcon.Error);    
                    }
                }
                catch
                {
                    // Reached when the new text is not a valid Int32, such as "abc" or "1.5".
                    System.Windows.Forms.MessageBox.Show("A valid value expected: '0-9'.",
                                                        "Invalid input",
                                                        System.Windows.Forms.MessageBoxButtons.OK,
                                                        System.Windows.Forms.MessageBoxIcon.Error);
                    // r still holds the old address, so the field is set back to its decimal text,
                    // for example "1".
                    address = r.ToString();
                }
            }
        }
        #endregion

        #endregion

        #region public functions...
        /// <summary>
        /// The search is linear and returns the first command whose Name matches exactly; with
        /// duplicate names the later ones cannot be reached, and no match returns null.
        /// </summary>
        public CommandDef GetNode(string name)
        {
            CommandDef node = null;

            foreach (CommandDef n in commands)
            {
                if (n.Name == name)
                {
                    node = n;
                    break;
                }
            }
            return node;
        }
        // ------------------------------------------------------------------------------
        public string[] GetNodeNames()
        {
            // The array has one entry for each command, in list order; with no commands it is an
            // empty array, not null.
            String[] names = new String[commands.Count];
            int n = 0;

            foreach (CommandDef node in commands)
            {
                names[n++] = node.Name;
            }
            return names;
        }
        // ------------------------------------------------------------------------------
        public string[] GetFieldNamesQ(string nodeName)
        {
            // Stays null when no command has this name, so callers must tell "no command" (null)
            // apart from "command without queries" (empty array).
            string[] names = null;

            foreach (CommandDef node in commands)
            {
                if (node.Name == nodeName)
                {
                    // Sized from the first matching command only; the break below stops before any
                    // later command with the same name.
                    names = new String[node.Queries.Count];
                    int n = 0;

                    foreach(QueryDef qf in node.Queries)
                    {
                        names[n++] = qf.Name;
                    }
                    break;
                }
            }

            // --------
            return names;
        }
        // ------------------------------------------------------------------------------
        public string[] GetFieldNamesR(string nodeName)
        {
            // Null means no command was found; an empty array means the command exists but has no
            // responses.
            string[] names = null;

            foreach (CommandDef node in commands)
            {
                if (node.Name == nodeName)
                {
                    // The response names are copied in list order from the first command whose
                    // name matches.
                    names = new String[node.Responses.Count];
                    int n = 0;

                    foreach (ResponseDef rf in node.Responses)
                    {
                        names[n++] = rf.Name;
                    }
                    break;
                }
            }
            // --------
            return names; 
        }
        #endregion

        //=========================================================================
        #region Construcor, Verwaltung ...

        public SlaveDef()
        {
            // The command list is created here so that GetNode and the other lookups, and
            // XmlSerializer, always find a list, empty at first.
            commands = new List<CommandDef>();
            name = "Node";
            comments = string.Empty;
            // "1" is the lowest address the setter accepts, so a new slave starts with a valid
            // address even though the DefaultValue attribute reads "0".
            address = "1";

        }
        // ------------------------------------------------------------------------------
        #endregion

        protected List<CommandDef> commands;
    }
}
