// Network/Protocol/Slave/Command/Query/Byte/Word/Register/ResponseDef/QueryFieldDef/ResponseFieldDef

using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// A single byte field of a query, with a name, a hex value such as "0x00", a ValueRO flag and
    /// hidden column info (ColType "B", ColNr). When Value is assigned, its setter uses reflection
    /// to write ValueRO into the ReadOnly attribute of the Value property, so the property grid
    /// shows Value as read-only or editable. The flag must therefore be set before Value to take
    /// effect on that assignment.
    /// </summary>
    [DefaultProperty("Name")]
    public class Q_ByteDef
    {
        // -----------------------------------------------------------------------------------

        #region Public Properties

        protected List<object> list;

        /// <summary>
        /// The list is created empty in the constructor and XmlIgnore keeps it out of the saved
        /// file.
        /// </summary>
        [Browsable(false),
        XmlIgnore]
        public List<object> List
        {
            get { return list; }
        }
        // -----------------------------------------------------------------------------------
        #region DataType ...

        protected string dataType;
        /// <summary>
        /// ReadOnly(true) stops editing in the grid, but the setter stays public so XmlSerializer
        /// can still load "Byte" back.
        /// </summary>
        [Category("General"),
        Description("The data type for this field."),
        XmlAttribute("DataType"),
        ReadOnly(true), DefaultValue("Byte"),
        Browsable(true)]
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }
        #endregion
        #region Name ...

        protected string name;
        [Category("General"),
        Description("The name of this query field."),
        XmlAttribute("Name"),
        ReadOnly(false), DefaultValue("Byte"),
        Browsable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
        #region Value ...

        /// <summary>
        /// Holds the value as text, normally in hex form like "0x00", as formatted by
        /// ByteHexTypeConverter.
        /// </summary>
        protected string _value;
        /// <summary>
        /// Not saved to XML, so after loading it is false unless code sets it.
        /// </summary>
        protected bool _valueRO;

        /// <summary>
        /// RefreshProperties.All makes the grid query the descriptors again after a change, so the
        /// read-only state written in the setter shows up at once.
        /// </summary>
        [Category("General"),
        Description("The Value of this query field."),
        XmlAttribute("Value"),
        ReadOnly(false), DefaultValue("0"), RefreshProperties(RefreshProperties.All),
        TypeConverter(typeof(ByteHexTypeConverter)),
        Browsable(true)]
        public string Value
        {
            get { return _value; }
            set
            {
                // The value is stored first and without checks; the rest of the setter only
                // changes how the grid treats the property.
                _value = value;

                // The descriptor is taken from the type, not from this instance, so the
                // ReadOnlyAttribute changed below belongs to the Value property of Q_ByteDef as
                // described by TypeDescriptor.
                PropertyDescriptor myPD = TypeDescriptor.GetProperties(GetType())["Value"];
                ReadOnlyAttribute myAttributeRO = (ReadOnlyAttribute)myPD.Attributes[typeof(ReadOnlyAttribute)];

                // ReadOnlyAttribute exposes IsReadOnly only through a getter, so its private
                // backing field is looked up by name to overwrite it.
                FieldInfo myFieldInfo = myAttributeRO.GetType().GetField("isReadOnly", BindingFlags.Instance | BindingFlags.NonPublic)
                    ?? myAttributeRO.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic); // the field's name under Mono
                // This uses ValueRO as it is now: for example, setting ValueRO = true and then
                // Value = "0x12" makes Value read-only in the grid, while the reverse order leaves
                // the earlier state.
                myFieldInfo.SetValue(myAttributeRO, ValueRO);
            }
        }

        [Browsable(false),
        XmlIgnore]
        public bool ValueRO
        {
            get { return _valueRO; }
            set { _valueRO = value; }
        }
        #endregion
        #region Col Info ...

        protected string colType;

        /// <summary>
        /// Hidden from the grid but saved; "B" marks this field as a byte, next to the "W" used by
        /// Q_WordDef.
        /// </summary>
        [Category("General"),
        Description("Data type of this object."),
        XmlAttribute("ColType"),
        ReadOnly(false), DefaultValue("B"),
        Browsable(false)]
        public string ColType
        {
            get { return colType; }
            set { colType = value; }
        }

        protected string colNr;

        [Category("General"),
        Description("The Nr. of this Byte field."),
        XmlAttribute("ColNr"),
        ReadOnly(false),
        DefaultValue(""),
        Browsable(false)]
        public string ColNr
        {
            get { return colNr; }
            set { colNr = value; }
        }
        #endregion
        // -----------------------------------------------------------------------------------
        #endregion

        //=========================================================================
        #region Construcor, Verwaltung ...
        #endregion
        public Q_ByteDef()
        {
            // The constructor sets every field to match its DefaultValue except Value and ColNr,
            // whose initial "0x00" and "1" differ from their defaults "0" and "", so those two are
            // always written when saved.
            list = new List<object>();

            dataType = "Byte";
            name = "Byte";
            _value = "0x00";
            colType = "B";
            colNr = "1";
        }
    }
}
