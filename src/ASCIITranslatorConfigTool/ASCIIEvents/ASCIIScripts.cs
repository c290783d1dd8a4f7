using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The ASCIIScripts.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("ASCIIScripts")]
    public class ASCIIScripts
    {
        [XmlElement("Script")]
        public Script[] scripts { get; set; }
    }

    public class Script
    {
        public string Name { get; set; }
        public int Number { get; set; }

        [XmlArrayItem("Action")]
        public Action[] Actions { get; set; }
    }

    /// <summary>
    ///     One step of a script; each kind of action writes only the fields it uses.
    /// </summary>
    public class Action
    {
        public string Name { get; set; }
        public string Monitor { get; set; }
        public string Cell { get; set; }
        public string Camera { get; set; }
        public string Layout { get; set; }
        public string Preset { get; set; }
        public string Pattern { get; set; }
        public string PreviousSeconds { get; set; }
        public string Relay { get; set; }
        public string State { get; set; }
        public string DeviceIP { get; set; }
        public string Description { get; set; }
    }
}
