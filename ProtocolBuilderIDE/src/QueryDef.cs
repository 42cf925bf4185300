// Network/Slave/Command/QueryDef/ResponseDef/QueryFieldDef/ResponseFieldDef

using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Represents the query (request) half of a command: a name, comments, a hidden DataType, and
    /// one list for each kind of field (byte, word, double word, register and checksum). Each list
    /// has only a getter and is hidden from the grid but not from XML, so XmlSerializer writes each
    /// list's items as child elements and on load adds them back into the lists the constructor
    /// creates. Field order within a list is kept, but each kind of field is stored in its own
    /// list.
    /// </summary>
    [DefaultProperty("Name")]
    public class QueryDef
    {
        // -----------------------------------------------------------------------------------

        #region Public Properties

        [Browsable(false)]
        public List<Q_ByteDef> Q_ByteList
        {
            // The caller gets the live list, so adding or removing items changes this query
            // directly.
            get { return q_ByteDefList; }
        }
        // -----------------------------------------------------------------------------------
        [Browsable(false)]
        public List<Q_WordDef> Q_WordList
        {
            get { return q_WordDefList; }
        }
        // -----------------------------------------------------------------------------------
        [Browsable(false)]
        public List<Q_DWordDef> Q_DWordList
        {
            get { return q_DWordDefList; }
        }
        // -----------------------------------------------------------------------------------
        [Browsable(false)]
        public List<Q_RegisterDef> Q_RegisterList
        {
            get { return q_RegisterDefList; }
        }
        // -----------------------------------------------------------------------------------
        [Browsable(false)]
        public List<Q_ChecksumDef> Q_ChecksumList
        {
            get { return q_ChecksumDefList; }
        }
        // -----------------------------------------------------------------------------------
        #region Name ...

        protected string name;
        /// <summary>
        /// "Query" matches the constructor's initial name, so a query that keeps that name is saved
        /// without a Name attribute.
        /// </summary>
        [Category("General"),
        Description("The name of the query (request) as part of the command."),
        XmlAttribute("Name"),
        ReadOnly(false), DefaultValue("Query"),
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
        Description("Comments about this query."),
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
        /// Hidden from the grid; it starts as an empty string and is changed only from code or from
        /// the XML.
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

        #endregion
        public QueryDef()
        {
            // Text fields are set to empty or default strings, not left null, so their
            // DefaultValue comparisons and the grid see ordinary text from the start.
            comments = string.Empty;
            dataType = "";
            name = "Query";
            // All five lists must exist before XmlSerializer fills them, because their properties
            // have no setters.
            q_ByteDefList = new List<Q_ByteDef>();
            q_WordDefList = new List<Q_WordDef>();
            q_DWordDefList = new List<Q_DWordDef>();
            q_RegisterDefList = new List<Q_RegisterDef>();
            q_ChecksumDefList = new List<Q_ChecksumDef>();
        }

        protected List<Q_ByteDef> q_ByteDefList;
        protected List<Q_WordDef> q_WordDefList;
        protected List<Q_DWordDef> q_DWordDefList;
        protected List<Q_RegisterDef> q_RegisterDefList;
        protected List<Q_ChecksumDef> q_ChecksumDefList;
    }
}
