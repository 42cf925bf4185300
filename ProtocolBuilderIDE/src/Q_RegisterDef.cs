/*
 * Describes a register block of a query: a Name plus a Length and a Location. The grid edits
 * Length and Location through UInt16HexTypeConverter. Every field is a string stored as an XML
 * attribute, and the properties only store and return values. Value is hidden from the grid and
 * left null by the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace ProtocolBuilderIDE
{	
	/// <summary>
	/// Description of Q_RegisterDef.
	/// </summary>
    [DefaultProperty("Name")]
    public class Q_RegisterDef
    {
        #region XML-attributes
        protected String name;
        protected String dataType;
        protected String colType;
        protected String colNr;

        protected String _value;
        protected String _length;
        protected String _location;

        /// <summary>
        /// Empty after construction. It is kept out of XML and the grid.
        /// </summary>
        protected List<Object> list;
        #endregion

        #region Properties
        /// <summary>
        /// Sub items available for this custom object.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public List<Object> List
        {
            get
            {
                return list;
            }
        }

        [Category("General"), ReadOnly(false), Browsable(true), DefaultValue(""), Description("The name of this Data field."), XmlAttribute("Name")]
        public String Name
        {
            set
            {
                name = value;
            }
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Stored as text; the converter shapes how the grid shows and parses it, while this class
        /// keeps the string unchanged.
        /// </summary>
        [Category("Data"), TypeConverter(typeof(UInt16HexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue(""), Description("Number of data bytes in this data object."), XmlAttribute("Length")]
        public String Length
        {
            set
            {
                _length = value;
            }
            get
            {
                return _length;
            }
        }

        /// <summary>
        /// Same storage as Length. The constructor starts it at "0x0000", which differs from the
        /// empty default, so it is always written on save.
        /// </summary>
        [Category("Data"), TypeConverter(typeof(UInt16HexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue(""), Description("Where the data should be read from / written to..."), XmlAttribute("Location")]
        public String Location
        {
            set
            {
                _location = value;
            }
            get
            {
                return _location;
            }
        }

        /// <summary>
        /// ReadOnly(true) lets the grid show the type name without editing it. The value "Register"
        /// matches DefaultValue, so it is omitted from XML.
        /// </summary>
        [Category("General"), ReadOnly(true), Browsable(true), DefaultValue("Register"), Description("The data type for this field."), XmlAttribute("DataType")]
        public String DataType
        {
            set
            {
                dataType = value;
            }
            get
            {
                return dataType;
            }
        }

        /// <summary>
        /// Hidden from the grid and not set by the constructor, so it stays null unless a load or a
        /// caller assigns it. XmlSerializer writes no attribute for a null string.
        /// </summary>
        [Category("General"), TypeConverter(typeof(UInt16HexTypeConverter)), ReadOnly(false), Browsable(false), DefaultValue(""), Description("Definition of a Constant Word Value."), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
            }
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// The constructor's "R" matches DefaultValue("R"), so the attribute is left out on save
        /// and restored by the constructor on load.
        /// </summary>
        [Category("General"), Browsable(false), DefaultValue("R"), Description("Data type of this object."), ReadOnly(false), XmlAttribute("ColType")]
        public String ColType
        {
            set
            {
                colType = value;
            }
            get
            {
                return colType;
            }
        }

        [Category("General"), Browsable(false), DefaultValue(""), Description("The position of the constant Word in data."), ReadOnly(false), XmlAttribute("ColNr")]
        public String ColNr
        {
            set
            {
                colNr = value;
            }
            get
            {
                return colNr;
            }
        }
        #endregion

        #region Constructors
        public Q_RegisterDef()
        {
            list = new List<object>();

            dataType = "Register";
            // Differs from the empty DefaultValue of Name, so a new object saves Name="Register".
            name = "Register";

            //XML data type
            colType = "R";
            colNr = "1";

            // Both values differ from their empty DefaultValue, so a new object saves
            // Length="0x0001" and Location="0x0000".
            _length = "0x0001";
            _location = "0x0000";
        }
        #endregion
    }
}
