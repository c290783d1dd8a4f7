/*
 * Maps the service settings XML onto plain classes for XmlSerializer: a debug level, the Vx core
 * address, port and credentials, an integration id and port, a preset flag, and nested Ethernet
 * and serial-port settings. Serial Parity and StopBits and the Ethernet ConnectionType stay
 * strings, which EnumConverters turns into enums and back.
 */
using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The ASCIIEventServerSettings.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("ASCIIEventServerSettings")]
    public class ASCIIEventServerSettings
    {
        public int DebugLevel { get; set; }
        public EthernetSettings EthernetSettings { get; set; }
        public string IntegrationId { get; set; }
        public int IntegrationPort { get; set; }
        public SerialPortSettings SerialPortSettings { get; set; }
        public bool TryPresetIndex { get; set; }
        public string VxCoreAddress { get; set; }
        public int VxCorePort { get; set; }
        public string VxPassword { get; set; }
        public string VxUsername { get; set; }
    }

    public class EthernetSettings
    {
        public string Address { get; set; }
        public string ConnectionType { get; set; }
        /// <summary>
        /// Port is read as a string here, unlike the int ports on the root settings.
        /// </summary>
        public string Port { get; set; }
    }

    public class SerialPortSettings
    {
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public string Parity { get; set; }
        public string PortName { get; set; }
        public string StopBits { get; set; }
    }
}
