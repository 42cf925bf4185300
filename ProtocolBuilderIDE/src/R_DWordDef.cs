/*
 * Describes a constant 32-bit field of a response, edited in a PropertyGrid through
 * UInt32HexTypeConverter and stored as XML attributes. Setting Value also copies ValueRO into the
 * ReadOnly attribute of Value's descriptor. Assign ValueRO before Value, or the grid keeps the old
 * lock state. ValueRO is not serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Description of R_DWordDef.
	/// </summary>
    [DefaultProperty("Name")]
    public class R_DWordDef
    {
        #region XML-attributes
        /// <summary>
        /// Empty after construction. Its property is hidden from the grid and from XML.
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
        /// RefreshProperties.All makes the grid re-query descriptors after each edit, so a changed
        /// read-only state is drawn at once.
        /// </summary>
        [Category("General"), TypeConverter(typeof(UInt32HexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue("0"), Description("Value of a Constant DoubleWord."), RefreshProperties(RefreshProperties.All), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
                //change Value readonly attribute
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];
                // The attribute comes from the descriptor looked up by type rather than by this
                // instance.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)descriptor.Attributes[typeof(ReadOnlyAttribute)];
                FieldInfo field = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance); // the field's name under Mono
                // Example: ValueRO false and Value "0x00000001" leave the row editable. Flipping
                // ValueRO to true takes effect only on the next assignment to Value.
                field.SetValue(attribute, this.ValueRO);
            }
            get
            {
                return _value;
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
        /// <summary>
        /// Excluded from XML, so a loaded object starts with false here.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Boolean ValueRO
        {
            set
            {
                _valueRO = value;
            }
            get
            {
                return _valueRO;
            }
        }
        #endregion

        #region Constructors
        public R_DWordDef()
        {
            list = new List<object>();

            dataType = "DWord";
            name = "DWord";
            // This assignment bypasses the setter, so construction does not change the ReadOnly
            // attribute. The value differs from DefaultValue("0"), so it is always written on
            // save.
            _value = "0x00000000";

            //XML data type
            colType = "DW";
            colNr = "1";
        }
        #endregion
    }
}
