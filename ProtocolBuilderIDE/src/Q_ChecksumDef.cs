/*
 * Describes a checksum field of a query, both for editing in a PropertyGrid and for storage as XML
 * attributes. Q_ChecksumConverter gives the grid a dropdown for Value, filled from the edited
 * instance's ChecksumList. The Value setter rewrites the description the grid shows for Value, so
 * it matches the chosen algorithm name. All persisted state is strings. The constructor sets the
 * defaults, and a load keeps them for any attribute the file leaves out.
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
	/// Description of Q_ChecksumDef.
	/// </summary>
    #region Converter
    class Q_ChecksumConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Returning true makes the grid offer a dropdown. GetStandardValuesExclusive is not
        /// overridden, so the base answer of false applies and the list is offered rather than
        /// enforced.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // context.Instance is the object being edited, so the choices come from that object's
            // own list. With the constructor's entries the dropdown holds CRC16, BCC0, BCC1 and
            // BCC2, in that order.
            List<Object> checksummen = (context.Instance as Q_ChecksumDef).ChecksumList;
            StandardValuesCollection vs = new StandardValuesCollection(checksummen);
            return vs;
        }
    }
    #endregion

    [DefaultProperty("Name")]
    public class Q_ChecksumDef
    {
        #region XML-attributes
        protected String name;
        protected String dataType;
        protected String colType;
        protected String colNr;

        protected String _value;
        /// <summary>
        /// The choices offered for Value. The constructor fills this list, and XmlIgnore on its
        /// property keeps it out of the file.
        /// </summary>
        protected List<Object> checksumList;
        #endregion

        #region Properties
        /// <summary>
        /// Sub items available for this custom object.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public List<Object> ChecksumList
        {
            get
            {
                return checksumList;
            }
        }

        [Category("General"), ReadOnly(true), Browsable(true), DefaultValue("Checksum"), Description("The data type for this field."), XmlAttribute("DataType")]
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

        [Category("General"), ReadOnly(false), Browsable(true), DefaultValue(""), Description("Error checking field is the result of a Cyclical Redundancy Checking (CRC) calculation that is performed on the message contents."), XmlAttribute("Name")]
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

        [Category("General"), TypeConverter(typeof(Q_ChecksumConverter)), ReadOnly(false), Browsable(true), DefaultValue(""), Description("Calculating a Checksum 16 with 0xA001 polynomial. At first is the Low-Byte transported, after that the High-Byte."), XmlAttribute("Value")]
        public String Value
        {
            set
            {
                _value = value;
                // change Value Description
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this.GetType())["Value"];
                // MemberDescriptor keeps its text in a non-public description field. Writing that
                // field through reflection changes what the grid shows under Value. The descriptor
                // is looked up by type, not by this instance.
                FieldInfo field = typeof(MemberDescriptor).GetField("description", BindingFlags.NonPublic | BindingFlags.Instance);
                // Only the four listed names replace the text. Any other value keeps whatever
                // description was set last. For example, choosing BCC1 and then an unlisted name
                // still shows the BCC1 text.
                if (_value == "CRC16") field.SetValue(descriptor, "Calculating a Checksum 16 with 0xA001 polynomial. At first is the Low-Byte transported, after that the High-Byte.");
                if (_value == "BCC0") field.SetValue(descriptor, "The Checksum is calculated as zero minus the sum of the Data Bytes, using unsigned arithmetic.");
                if (_value == "BCC1") field.SetValue(descriptor, "The Checksum of all the recived bytes will have be bite-wise negation.");
                if (_value == "BCC2") field.SetValue(descriptor, "The Checksum is calculated as the addition of all received bytes.");
            }
            get
            {
                return _value;
            }
        }

        [Category("General"), Browsable(false), DefaultValue("C"), Description("Data type of this object."), ReadOnly(false), XmlAttribute("ColType")]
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
        public Q_ChecksumDef()
        {
            checksumList = new List<Object>();
            checksumList.Add("CRC16");
            checksumList.Add("BCC0");
            checksumList.Add("BCC1");
            checksumList.Add("BCC2");

            // DataType and ColType equal their DefaultValue, so XmlSerializer leaves them out of
            // the file, and after a load they hold these constructor values. Name differs from its
            // empty default, so it is written.
            dataType = "Checksum";
            name = "Checksum";
            // This assigns the field directly, so the setter's description update does not run.
            // The declared description already belongs to CRC16.
            _value = "CRC16";

            //XML data type
            colType = "C";
            colNr = "1";
        }
        #endregion
    }

}
