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
    /// A constant 16-bit word field in a query: a name, a hex text value starting at "0x0000", a
    /// ValueRO flag and hidden column data (ColType "W", ColNr). It mirrors Q_ByteDef, with
    /// UInt16HexTypeConverter in place of the byte converter. Assigning Value writes the current
    /// ValueRO into the ReadOnly attribute of the Value property through reflection, so ValueRO
    /// must be set first to affect that assignment.
    /// </summary>
    [DefaultProperty("Name")]
    public class Q_WordDef
    {
        // -----------------------------------------------------------------------------------

        #region Public Properties

        protected List<object> list;

        /// <summary>
        /// Starts empty and, being XmlIgnore, is never saved or loaded.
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
        /// Read-only in the grid only; XmlSerializer still uses the public setter when loading
        /// "Word".
        /// </summary>
        [Category("General"),
        Description("The data type for this field."),
        XmlAttribute("DataType"),
        ReadOnly(true), DefaultValue("Word"),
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
        Description("Definition of a Word Value."),
        XmlAttribute("Name"),
        ReadOnly(false), DefaultValue("Word"),
        Browsable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
        #region Value ...

        /// <summary>
        /// Text such as "0x0000"; nothing in this class parses or checks the range, that is left to
        /// UInt16HexTypeConverter in the grid.
        /// </summary>
        protected string _value;
        /// <summary>
        /// XmlIgnore on ValueRO means the flag is not kept in the file and starts as false after
        /// loading.
        /// </summary>
        protected bool _valueRO;

        [Category("General"),
        Description("Definition of a Constant Word Value."),
        XmlAttribute("Value"),
        RefreshProperties(RefreshProperties.All),
        ReadOnly(false), DefaultValue("0"),
        TypeConverter(typeof(UInt16HexTypeConverter)),
        Browsable(true)]
        public string Value
        {
            get { return _value; }
            set
            {
                // The value is stored before the attribute is changed, so a failure in the
                // reflection below still leaves the new value in place.
                _value = value;

                // The property descriptor is looked up for the type, so the read-only state set
                // here is shared by every Q_WordDef the grid displays through TypeDescriptor.
                PropertyDescriptor myPD = TypeDescriptor.GetProperties(GetType())["Value"];
                ReadOnlyAttribute myAttributeRO = (ReadOnlyAttribute)myPD.Attributes[typeof(ReadOnlyAttribute)];

                // IsReadOnly has no public setter, so the attribute's private field is found by
                // name instead.
                FieldInfo myFieldInfo = myAttributeRO.GetType().GetField("isReadOnly", BindingFlags.Instance | BindingFlags.NonPublic)
                    ?? myAttributeRO.GetType().GetField("<IsReadOnly>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic); // the field's name under Mono
                // The grid picks up the new read-only state when RefreshProperties.All makes it
                // reload the properties after this set.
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
        #region Col Info  ...

        /// <summary>
        /// "W" is the word tag, compared with "B" in Q_ByteDef; it is hidden in the grid but saved
        /// as an XML attribute.
        /// </summary>
        protected string colType;
        [Category("General"),
        Description("Data type of this object."),
        XmlAttribute("ColType"),
        ReadOnly(false), DefaultValue("W"),
        Browsable(false)]
        public string ColType
        {
            get { return colType; }
            set { colType = value; }
        }

        /// <summary>
        /// The position is kept as text; the constructor starts it at "1".
        /// </summary>
        protected string colNr;
        [Category("General"),
        Description("The position of the constant Word in data."),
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
        #endregion

        //=========================================================================
        #region Construcor, Verwaltung ...
        #endregion
        public Q_WordDef()
        {
            // Every instance starts with the value "0x0000" and ColNr "1". These differ from the
            // DefaultValue texts "0" and "", so both are written to the XML even when unchanged.
            list = new List<object>();

            dataType = "Word";
            name = "Word";
            _value = "0x0000";
            colType = "W";
            colNr = "1";
        }
    }
}
