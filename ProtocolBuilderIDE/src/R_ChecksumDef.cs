/*
 * Describes one checksum field of a protocol as a set of XML attributes, and it is edited through
 * a property grid. The Value property holds one of four fixed algorithm names. Setting Value also
 * rewrites the help text that the grid shows for that property, using reflection, so the text
 * describes the algorithm that was chosen. ColType and ColNr are hidden from the grid but are
 * still serialized.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ProtocolBuilderIDE
{
    [DefaultProperty("Name")]
    public class R_ChecksumDef
    {
        protected string name;

        /// <summary>
        /// The fixed algorithm names, held as objects. The list is marked XmlIgnore, so every
        /// instance rebuilds it in the constructor instead of reading it from XML.
        /// </summary>
        protected System.Collections.Generic.List<object> checksumList;

        protected string _value;

        protected string dataType;
        
        protected string colType;

        protected string colNr;

        /// <summary>
        /// XmlSerializer leaves out an attribute whose value equals its DefaultValue. DataType
        /// ("Checksum") and ColType ("C") match their defaults here, so they are not written while
        /// unchanged. Name, Value and ColNr have a DefaultValue of "", so they are written unless
        /// they are set to empty.
        /// </summary>
        public R_ChecksumDef()
        {
            checksumList = new List<object>();
            checksumList.Add("CRC16");
            checksumList.Add("BCC0");
            checksumList.Add("BCC1");
            checksumList.Add("BCC2");
            dataType = "Checksum";
            name = "Checksum";
            _value = "CRC16";
            colType = "C";
            colNr = "1";
		}

        [XmlIgnore]
        [Browsable(false)]
        public List<object> ChecksumList
        {
            get { return checksumList; }
        }

        [Description("The data type for this field.")]
        [DefaultValue("Checksum")]
        [Browsable(true)]
        [XmlAttribute("DataType")]
        [ReadOnly(true)]
        [Category("General")]
        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        [Description("Error checking field is the result of a Cyclical Redundancy Checking (CRC) calculation that is performed on the message contents.")]
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("General")]
        [XmlAttribute("Name")]
        [DefaultValue("")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [ReadOnly(false)]
        [Description("Calculating a Checksum 16 with 0xA001 polynomial. At first is the Low-Byte transported, after that the High-Byte.")]
        [DefaultValue("")]
        [TypeConverter(typeof(R_ChecksumConverter))]
        [Browsable(true)]
        [Category("General")]
        [XmlAttribute("Value")]
        public string Value
        {
            get {return _value; }
            set {_value = value;
            
            // The descriptor is looked up by type, not by instance. The rewritten description
            // therefore applies to the Value property of every R_ChecksumDef, not only to this
            // one.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];

            // PropertyDescriptor exposes Description as read-only, so the text is written into the
            // private "description" field that MemberDescriptor declares.
            System.Reflection.FieldInfo fieldToChange = typeof(System.ComponentModel.MemberDescriptor).GetField("description", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            // The comparisons are exact and case-sensitive. Any other value, including null,
            // leaves the previous description in place.
            if (_value == "CRC16")
            {
                fieldToChange.SetValue(descriptor, "Calculating a Checksum 16 with 0xA001 polynomial. At first is the Low-Byte transported, after that the High-Byte.");
            }
            if (_value == "BCC0")
            {
                fieldToChange.SetValue(descriptor, "The Checksum is calculated as zero minus the sum of the Data Bytes, using unsigned arithmetic.");
            }
            if (_value == "BCC1")
            {
                fieldToChange.SetValue(descriptor, "The Checksum of all the recived bytes will have be bite-wise negation.");
            }
            if (_value == "BCC2")
            {
                fieldToChange.SetValue(descriptor, "The Checksum is calculated as the addition of all received bytes.");
            }



            }
        }

        /// <summary>
        /// ColType and ColNr are hidden from the grid but are still serialized as attributes.
        /// </summary>
        [XmlAttribute("ColType")]
        [ReadOnly(false)]
        [Browsable(false)]
        [DefaultValue("C")]
        [Category("General")]
        [Description("Data type of this object.")]
        public string ColType
        {
            get { return colType; }
            set { colType = value; }
        }

        [XmlAttribute("ColNr")]
        [Description("The position of the constant Word in data.")]
        [Browsable(false)]
        [Category("General")]
        [DefaultValue("")]
        [ReadOnly(false)]
        public string ColNr
        {
            get { return colNr; }
            set { colNr = value; }
        }

    }

}
