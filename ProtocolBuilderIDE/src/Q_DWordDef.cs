/*
 * Describes a constant 32-bit field of a query as string properties, edited in a PropertyGrid and
 * stored as XML attributes. The grid handles Value through UInt32HexTypeConverter. The Value
 * setter also copies ValueRO into the ReadOnly attribute of Value's descriptor, so ValueRO must be
 * set before Value for the grid to lock or unlock the field. ValueRO itself is not saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Description of Q_DWordDef.
	/// </summary>
    [DefaultProperty("Name")]
    public class Q_DWordDef
    {
        #region XML-attributes
        /// <summary>
        /// Empty after construction. It is neither shown in the grid nor serialized.
        /// </summary>
        protected List<Object> list;
        protected String name;
        protected String dataType;
        protected String _value;
        protected Boolean _valueRO;
        protected String colType;
        protected String colNr;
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

        [Category("General"), ReadOnly(true), Browsable(true), DefaultValue("DWord"), Description("The data type for this field."), XmlAttribute("DataType")]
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

        [Category("General"), ReadOnly(false), Browsable(true), DefaultValue("DWord"), Description("Name of a Constant DoubleWord."), XmlAttribute("Name")]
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
        /// RefreshProperties.All makes the grid re-read every descriptor after an edit, so a
        /// ReadOnly flag changed in the setter shows up right away.
        /// </summary>
        [Category("General"), TypeConverter(typeof(UInt32HexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue("0"), Description("Value of a Constant DoubleWord."), RefreshProperties(RefreshProperties.All), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
                //change Value readonly attribute
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];
                // The descriptor is looked up by type rather than by this instance, and the
                // attribute it carries is the object whose flag is rewritten.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)descriptor.Attributes[typeof(ReadOnlyAttribute)];
                // The attribute has no public setter, so reflection writes its private isReadOnly
                // field.
                FieldInfo field = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance); // the field's name under Mono
                // Example: set ValueRO to true, then Value to "0x12345678", and the Value row
                // becomes read-only. Setting ValueRO back to false changes nothing on screen until
                // Value is assigned again.
                field.SetValue(attribute, this.ValueRO);
            }
            get
            {
                return _value;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Boolean ValueRO
        {
            // Only takes effect when Value is next assigned, because only the Value setter reads
            // this flag.
            set
            {
                _valueRO = value;
            }
            get
            {
                return _valueRO;
            }
        }

        [Category("General"), Browsable(false), DefaultValue("DW"), Description("Data type of this object."), ReadOnly(false), XmlAttribute("ColType")]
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

        [Category("General"), Browsable(false), DefaultValue(""), Description("The position of the constant DoubleWord in data."), ReadOnly(false), XmlAttribute("ColNr")]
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
        public Q_DWordDef()
        {
            list = new List<object>();

            dataType = "DWord";
            name = "DWord";
            // Direct field writes skip the setter, so construction never touches the ReadOnly
            // attribute. This text differs from DefaultValue("0"), so it is written to XML.
            _value = "0x00000000";

            //XML data type
            colType = "DW";
            colNr = "1";
        }
        #endregion
    }
}
