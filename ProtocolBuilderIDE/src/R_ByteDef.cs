/*
 * Describes a constant one-byte field of a response as string properties for PropertyGrid editing
 * and XML attributes. The grid edits Value through ByteHexTypeConverter. Every assignment to Value
 * also pushes ValueRO into the ReadOnly attribute of Value's descriptor, so ValueRO has to be set
 * first for the grid to lock the field. ValueRO is kept out of XML.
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
	/// Description of R_ByteDef.
	/// </summary>
    [DefaultProperty("Name")]
    public class R_ByteDef
    {
        #region XML-attributes
        /// <summary>
        /// Created empty and never filled here. XmlIgnore and Browsable(false) on its property hide
        /// it.
        /// </summary>
        protected List<Object> list;
        protected String dataType;
        protected String colType;
        protected String colNr;
        protected String name;
        protected String _value;
        protected Boolean _valueRO;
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

        [Category("General"), ReadOnly(true), Browsable(true), DefaultValue("Byte"), Description("The data type for this field."), XmlAttribute("DataType")]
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

        [Category("General"), ReadOnly(false), Browsable(true), DefaultValue("Byte"), Description("The name of this Byte field."), XmlAttribute("Name")]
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
        /// After an edit, RefreshProperties.All has the grid rebuild its rows, so a read-only flag
        /// written by the setter becomes visible.
        /// </summary>
        [Category("General"), TypeConverter(typeof(ByteHexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue("0"), Description("Definition of a Constant Byte Value."), RefreshProperties(RefreshProperties.All), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
                //change Value readonly attribute
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];
                // The attribute is taken from the descriptor found by type, not from this
                // particular object.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)descriptor.Attributes[typeof(ReadOnlyAttribute)];
                FieldInfo field = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance); // the field's name under Mono
                // The flag written is whatever ValueRO holds at this moment. Example: ValueRO
                // true, then Value "0x7F", locks the row. Setting ValueRO to false afterwards has
                // no effect until Value is set again.
                field.SetValue(attribute, this.ValueRO);
            }
            get
            {
                return _value;
            }
        }

        [Category("General"), Browsable(false), DefaultValue("B"), Description("Data type of this object."), ReadOnly(false), XmlAttribute("ColType")]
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
        /// <summary>
        /// XmlIgnore keeps the flag out of the file, so after a load it is false unless a caller
        /// sets it before assigning Value.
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
        public R_ByteDef()
        {
            list = new List<object>();

            dataType = "Byte";
            name = "Byte";
            // Written to the field, so the setter and its ReadOnly update do not run while
            // constructing. "0x00" differs from DefaultValue("0"), so it is saved.
            _value = "0x00";

            //XML data type
            colType = "B";
            colNr = "1";
        }
        #endregion

    }

}
