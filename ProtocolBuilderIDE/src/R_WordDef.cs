/*
 * Describes a constant 16-bit field of a response as string properties for PropertyGrid editing
 * and XML storage. The grid edits Value through UInt16HexTypeConverter. Each assignment to Value
 * also writes ValueRO into the ReadOnly attribute on Value's descriptor, so ValueRO must be set
 * beforehand for the grid to lock the field. The lock flag is not saved.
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
	/// Description of R_WordDef.
	/// </summary>
    [DefaultProperty("Name")]
    public class R_WordDef
    {
        #region XML-attributes
        protected String name;
        protected String dataType;
        protected String colType;
        protected String colNr;
        protected String _value;
        protected bool _valueRO;
        /// <summary>
        /// Empty after construction. It is hidden from the grid and skipped by XmlSerializer.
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

        [Category("General"), ReadOnly(true), Browsable(true), DefaultValue("Word"), Description("The data type for this field."), XmlAttribute("DataType")]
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

        [Category("General"), ReadOnly(false), Browsable(true), DefaultValue("Word"), Description("The name of this Word field."), XmlAttribute("Name")]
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
        /// RefreshProperties.All makes the grid reload all rows after an edit, so a read-only
        /// change made in the setter is shown straight away.
        /// </summary>
        [Category("General"), TypeConverter(typeof(UInt16HexTypeConverter)), ReadOnly(false), Browsable(true), DefaultValue("0"), Description("Definition of a Constant Word Value."), RefreshProperties(RefreshProperties.All), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
                //change Value readonly attribute
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];
                // The descriptor, and so the attribute, is found by type, not by this instance.
                ReadOnlyAttribute attribute = (ReadOnlyAttribute)descriptor.Attributes[typeof(ReadOnlyAttribute)];
                FieldInfo field = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                    ?? attribute.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance); // the field's name under Mono
                // Uses ValueRO as it stands now. Example: ValueRO true, then Value "0x00FF", makes
                // the row read-only. A later change to ValueRO alone does nothing until Value is
                // set again.
                field.SetValue(attribute, this.ValueRO);
            }
            get
            {
                return _value;
            }
        }

        [Category("General"), Browsable(false), DefaultValue("W"), Description("Data type of this object."), ReadOnly(false), XmlAttribute("ColType")]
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
        /// XmlIgnore means a loaded object has false here until a caller sets it.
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
        public R_WordDef()
        {
            list = new List<object>();

            dataType = "Word";
            name = "Word";
            // Set through the field, so the ReadOnly update in the setter is skipped during
            // construction. "0x0000" differs from DefaultValue("0"), so it is written to XML.
            _value = "0x0000";

            //XML data type
            colType = "W";
            colNr = "1";
        }
        #endregion
    }
}
