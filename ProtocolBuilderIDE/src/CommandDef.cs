// Network/Slave/CommandDef/QueryDef/ResponseDef/QueryFieldDef/ResponseFieldDef

using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Holds one command of a slave as a record that can be saved as XML and edited in the property
    /// grid. It has a name, free comments, and hidden DataType and CommandIndex strings, plus the
    /// QueryDef and ResponseDef lists that make up the command. The grid shows only Name and
    /// Comments. The two lists are hidden from the grid, but having no XmlIgnore, XmlSerializer
    /// writes them as child elements of the command.
    /// </summary>
    [DefaultProperty("Name")]
    public class CommandDef
    {
        #region Public Properties
        // -----------------------------------------------------------------------------------

        [Browsable(false)]
        public List<QueryDef> Queries
        {
            // The property has no setter, so XmlSerializer adds loaded queries into this existing
            // list, which the constructor must already have created.
            get { return queries; }
        }
        // -----------------------------------------------------------------------------------
        [Browsable(false)]
        public List<ResponseDef> Responses
        {
            get { return responses; }
        }
        // -----------------------------------------------------------------------------------

        #region Name ...

        protected string name;
        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue, and on load
        /// the constructor's value remains; "Command" here matches the name the constructor sets.
        /// </summary>
        [Category("General"),
        Description("The name of this command. A command consists of a query (request) and a response. A client (master) sends a request to a server (slave). The server decodes the request and sends back a response with the requested data or an acknowledgement."),
        XmlAttribute("Name"),
        ReadOnly(false),
        DefaultValue("Command"),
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
        Description("Comments about this command..."),
        XmlAttribute("Comments"),
        ReadOnly(false), DefaultValue(""),
        Browsable(true)]
        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }
        #endregion
        #region DataType ...

        protected string dataType;
        /// <summary>
        /// Browsable(false) keeps this out of the grid, so it changes only from code or from the
        /// loaded XML attribute.
        /// </summary>
        [Category("Data"),
        Description("The data type for this field."),
        XmlAttribute("DataType"),
        ReadOnly(false), DefaultValue(""),
        Browsable(false)]
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }
        #endregion
        #region CommandIndex ...

        protected string commandIndex;
        [Category("Data"),
        Description("The command index."),
        XmlAttribute("CommandIndex"),
        ReadOnly(false), DefaultValue(""),
        Browsable(false)]
        public string CommandIndex
        {
            get { return commandIndex; }
            set { commandIndex = value; }
        }
        #endregion

        #endregion
        //=========================================================================
        #region Construcor, Verwaltung
        #endregion
        public CommandDef()
        {
            // Both lists are created first so that a new command, whether built in code or by
            // XmlSerializer, never exposes a null Queries or Responses.
            queries = new List<QueryDef>();
            responses = new List<ResponseDef>();

            // init...
            comments = string.Empty;
            dataType = "";
            commandIndex = string.Empty;
            name = "Command";
        }

        protected List<QueryDef> queries;
        protected List<ResponseDef> responses;
    }
}
