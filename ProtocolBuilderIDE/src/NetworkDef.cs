// Network/SlaveDef/CommandDef/QueryDef/ResponseDef/QueryFieldDef/ResponseFieldDef

using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Describes the root network for the property grid and for XML: its fieldbus type, the serial
    /// port settings (port, baudrate, parity, stop bits), three counter addresses, timing limits
    /// and an error handling mode, plus the slaves on the network. Each choice property stores the
    /// selected text in a string, and a matching list, excluded from XML, holds the fixed choices
    /// that the constructor fills. WaitTime and ReceiveTimeout check the range of each new value
    /// and report bad input in a message box instead of throwing. The slave list is hidden from the
    /// grid but is saved as child elements.
    /// </summary>
    [DefaultProperty("Name")]
     public class NetworkDef
    {
        // -----------------------------------------------------------------------------------

        #region Public Properties

        [Browsable(false)]
        public List<SlaveDef> Slaves
        {
            // The property has no setter, so XmlSerializer appends loaded slaves to this list; it
            // must exist before loading, which the constructor ensures.
            get { return slaves; }
        }
        // -----------------------------------------------------------------------------------
        #region Name ...

        protected string name;
        [Category("General"),
        Description("The network name. Right-click on the network and select <Add Node> to create a slave device."),
        XmlAttribute("Name"),
        ReadOnly(false), DefaultValue("Network"),
        Browsable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        #endregion
        #region Fieldbus ...
        /// <summary>
        /// The fieldbus text is stored as a plain string, so a value loaded from XML is kept even
        /// if it is not one of the listed entries.
        /// </summary>
        protected List<object> fieldbusList;
        protected string fieldbusType;

        [Category("Fieldbus"),
        Description("The type of supported communication protocols."),
        XmlAttribute("Fieldbus Type"),
        ReadOnly(false),
        DefaultValue(""),
        TypeConverter(typeof(FieldbusConverter)),
        Browsable(true)]
        public string FieldbusType
        {
            get { return fieldbusType; }
            set { fieldbusType = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the fixed choices out of the saved file, so every instance gets them
        /// only from the constructor.
        /// </summary>
        [Browsable(false),
        XmlIgnore]
        public List<object> FieldbusList
        {
            get { return fieldbusList; }
        }

        /// <summary>
        /// The value is stored as text, such as "1", and the fixed choices are in portList.
        /// </summary>
        protected string port;
        protected List<object> portList;

        // Not "Port": Mono's property grid drops a category holding a property of the same name.
        [Category("Serial Port"),
        Description("The network Port."),
        XmlAttribute("Port"),
        ReadOnly(false),
        DefaultValue("1"),
        TypeConverter(typeof(PortConverter)),
        Browsable(true)]
        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        [Browsable(false),
        XmlIgnore]
        public List<object> PortList
        {
            get { return portList; }
        }

        #endregion
        #region Baudrate ...

        protected string baudrate;
        protected List<object> baudrateList;

        /// <summary>
        /// Saved as text such as "38400"; XmlSerializer omits the attribute when it equals this
        /// DefaultValue, and on load the constructor's "38400" then stands.
        /// </summary>
        [Category("Serial Port"),
        Description("The network Baudrate."),
        XmlAttribute("Baudrate"),
        ReadOnly(false),
        DefaultValue("38400"),
        TypeConverter(typeof(BaudrateConverter)),
        Browsable(true)]
        public string Baudrate
        {
            get { return baudrate; }
            set { baudrate = value; } 
        }

        [Browsable(false),
        XmlIgnore]
        public List<object> BaudrateList
        {
            get { return baudrateList; }
        }

        #endregion
        #region Parity ...

        /// <summary>
        /// The stored text is one of the lowercase entries in parityList, such as "even", unless
        /// other text was loaded or set from code.
        /// </summary>
        protected string parity;
        protected List<object> parityList;

        [Category("Serial Port"),
        Description("The network Parity."),
        XmlAttribute("Parity"),
        ReadOnly(false),
        DefaultValue("even"),
        TypeConverter(typeof(ParityConverter)),
        Browsable(true)]
        public string Parity
        {
            get { return parity; }
            set { parity = value; } 
        }

        [Browsable(false),
        XmlIgnore]
        public List<object> ParityList
        {
            get { return parityList; }
        }

        #endregion
        #region Stop bits ...
        protected string stopBits;
        protected List<object> stopBitsList;

        [Category("Serial Port"),
        Description("The network number of stop bits."),
        XmlAttribute("StopBits"),
        ReadOnly(false),
        DefaultValue("1"),
        TypeConverter(typeof(StopBitsConverter)),
        Browsable(true)]
        public string StopBits
        {
            get { return stopBits; }
            set { stopBits = value; } 
        }

        [Browsable(false),
        XmlIgnore]
        public List<object> StopBitsList
        {
            get { return stopBitsList; }
        }
        #endregion
        #region LoopCounterAddress ...

        protected string loopCounterAddress;

        /// <summary>
        /// The address is kept as a hex string such as "0x0000" and is not parsed here; checking
        /// and formatting are left to UInt16HexTypeConverter.
        /// </summary>
        [Category("Handling"),
        Description("Memory address for the loop counter. A Zero value deactivates the counter."),
        XmlAttribute("LoopCounterAddress"),
        ReadOnly(false), DefaultValue("0x0000"),
        TypeConverter(typeof(UInt16HexTypeConverter)),
        Browsable(true)]
        public string LoopCounterAddress
        {
            get { return loopCounterAddress; }
            set { loopCounterAddress = value; }
        }
        #endregion
        #region ErrorCounterAddress ...

        protected string errorCounterAddress;

        [Category("Handling"),
        Description("Memory address for the error counter. A Zero value deactivates the counter."),
        XmlAttribute("ErrorCounterAddress"),
        ReadOnly(false),
        DefaultValue("0x0000"),
        TypeConverter(typeof(UInt16HexTypeConverter)),
        Browsable(true)]
        public string ErrorCounterAddress
        {
            get { return errorCounterAddress; }
            set { errorCounterAddress = value; }
        }
        #endregion
        #region FatalCounterAddress ...

        protected string fatalCounterAddress;

        [Category("Handling"),
        Description("Memory address for the fatal counter. A Zero value deactivates the counter."),
        XmlAttribute("FatalCounterAddress"),
        ReadOnly(false),
        DefaultValue("0x0000"),
        TypeConverter(typeof(UInt16HexTypeConverter)),
        Browsable(true)]
        public string FatalCounterAddress
        {
            get { return fatalCounterAddress; }
            set { fatalCounterAddress = value; }
        }
        #endregion
        #region WaitTime ...
        protected string waitTime;

        [Category("Handling"),
        Description("Time to wait... Range: 0-10000"),
        XmlAttribute("WaitTime"),
        ReadOnly(false),
        DefaultValue("10"),
        Browsable(true)]
        public string WaitTime
        {
            get { return waitTime; }
            set
            {
                // The current value is parsed before the try, so the existing waitTime must
                // already parse as an Int16 or the setter throws before checking the new value.
                Int16 r = Convert.ToInt16(waitTime);
                try
                {
                    // Convert.ToInt16 takes decimal text only: "0050" gives 50 and is stored
                    // exactly as typed, while "0x10" or "40000" throws and is handled by the catch
                    // below.
                    r = Convert.ToInt16(value);
                    // An out-of-range number, such as "-5" or "20000", only shows the message and
                    // leaves waitTime unchanged.
                    if ((r >= 0) && (r <= 10000))
                    {
                        waitTime = value;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("A valid value expected.: (0 - 10000).",
                                                           "Invalid input",
                                                           MessageBoxButtons.OK,
                                                           MessageBoxIcon.Error);
                    }
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("A valid value expected.: (0 - 10000).",
                                                       "Invalid input",
                                                       MessageBoxButtons.OK,
                                                       MessageBoxIcon.Error);
                    // r still holds the old value parsed above, so the field is written back as
                    // its decimal form, for example "10" stays "10".
                    waitTime = r.ToString();
                }
            }
        }
        #endregion
        #region ReceiveTimeout ...
        protected string receiveTimeout;

        [Category("Handling"),
        Description("Time to wait for receiving a response message. Range: 0-10000"),
        XmlAttribute("ReceiveTimeout"),
        ReadOnly(false),
        DefaultValue("1000"),
        Browsable(true)]
        public string ReceiveTimeout
        {
            get { return receiveTimeout; }
            set
            {
                // As in WaitTime, the old receiveTimeout must parse as an Int16, because this
                // conversion is not inside the try.
                Int16 r = Convert.ToInt16(receiveTimeout);
                try
                {
                    r = Convert.ToInt16(value);
                    // The lower bound is 5, not 0 as for WaitTime; for example "3" shows the
                    // message and the old value, initially "1000", stays.
                    if ((r >= 5) && (r <= 10000))
                    {
                        receiveTimeout = value;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("A valid value expected.: (5 - 10000).",
                                                            "Invalid input",
                                                            MessageBoxButtons.OK,
                                                            MessageBoxIcon.Error);
                    }
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("A valid value expected: '5 - 10000'.",
                                                        "Invalid input",
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Error);
                    // Non-numeric or overflowing input, such as "abc" or "99999", restores the old
                    // value through r, for example "1000".
                    receiveTimeout = r.ToString();
                }
            }
        }
        #endregion
        #region ErrorHandling ...

        /// <summary>
        /// Holds the selected entry of errorHandlingList, "Simple" or "Separate" when chosen from
        /// that list.
        /// </summary>
        protected string errorHandling;
        protected List<object> errorHandlingList;

        [Category("Handling"),
        Description("The request error handling."),
        XmlAttribute("ErrorHandling"),
        ReadOnly(false),
        DefaultValue("Simple"),
        TypeConverter(typeof(ErrorHandlingConverter)),
        Browsable(true)]
        public string ErrorHandling
        {
            get { return errorHandling; }
            set { errorHandling = value; } 
        }

        [Browsable(false),
        XmlIgnore]
        public List<object> ErrorHandlingList
        {
            get { return errorHandlingList; }
        }

        #endregion

        #endregion
        //=========================================================================
        #region Construcor, Verwaltung
        #endregion
        public NetworkDef()
        {
            // All lists are built before any use; properties without a setter depend on this
            // because both the grid and XmlSerializer read them straight away.
            slaves = new List<SlaveDef>();
            name = "Network";

            // Fieldbuscombo setzen...
            fieldbusList = new List<object>();
            // The trailing numbers give each entry's index in the list; "Modbus RTU" at index 0 is
            // also the initial selection below.
            fieldbusList.Add("Modbus RTU");         // 0
            fieldbusList.Add("User defined");       // 1
            fieldbusType = "Modbus RTU";

            // Port combo...
            portList = new List<object>();
            portList.Add("0");                      // 0
            portList.Add("1");                      // 1
            // The initial port "1" is entry 1 of portList and matches the DefaultValue on Port, so
            // an unchanged port is not written to the XML.
            port = "1";

            // Baudrate combo...
            baudrateList = new List<object>();
            // Standard serial rates in ascending order, indexes 0 to 10; the initial "38400" is
            // index 8.
            baudrateList.Add("100");                // 0
            baudrateList.Add("300");                // 1
            baudrateList.Add("600");                // 2
            baudrateList.Add("1200");               // 3
            baudrateList.Add("2400");               // 4
            baudrateList.Add("4800");               // 5
            baudrateList.Add("9600");               // 6
            baudrateList.Add("19200");              // 7
            baudrateList.Add("38400");              // 8
            baudrateList.Add("57600");              // 9
            baudrateList.Add("115200");             // 10

            baudrate = "38400";

            // Parity combo...
            parityList = new List<object>();
            parityList.Add("none");       // 0
            parityList.Add("even");       // 1
            parityList.Add("odd");        // 2
            
            parity = "even";

            // Stop bits combo...
            stopBitsList = new List<object>();
            // Only "0" and "1" are offered; the initial "1" matches the DefaultValue on StopBits.
            stopBitsList.Add("0");            // 0
            stopBitsList.Add("1");            // 1

            stopBits = "1";

            // Error handling combo...
            errorHandlingList = new List<object>();
            errorHandlingList.Add("Simple");            // 0
            errorHandlingList.Add("Separate");          // 1

            errorHandling = "Simple";

            // Each counter address starts at "0x0000", the same text as its DefaultValue, so
            // untouched counters are left out of the saved XML.
            loopCounterAddress = "0x0000";
            errorCounterAddress = "0x0000";
            fatalCounterAddress = "0x0000";
            // Both timing values start inside their ranges, 0 to 10000 and 5 to 10000, so the
            // setters' parsing of the old value succeeds on the first edit.
            waitTime = "10";
            receiveTimeout = "1000";
        }

        protected List<SlaveDef> slaves;
    }
}
