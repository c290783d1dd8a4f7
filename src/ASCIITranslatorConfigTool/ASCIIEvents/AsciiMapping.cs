using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The MonitorToCellMap.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("MonitorToCellMap")]
    public class MonitorToCellMap
    {
        [XmlElement("MonitorToCell")]
        public MonitorToCell[] monitorToCellMap { get; set; }
    }

    public class MonitorToCell
    {
        public int ASCIIMonitor { get; set; }
        public int VxMonitor { get; set; }
        public int VxCell { get; set; }
    }

    /// <summary>
    ///     The PresetMapping.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("PresetMapping")]
    public class PresetMapping
    {
        [XmlElement("PresetMap")]
        public PresetMap[] presetMap { get; set; }
    }

    public class PresetMap
    {
        public string PresetString { get; set; }
        public int ASCIINumber { get; set; }

        [XmlArray("Cameras")]
        [XmlArrayItem("Camera")]
        public int[] cameras { get; set; }
    }

    /// <summary>
    ///     The StringToAlarmMap.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("StringToAlarmMap")]
    public class StringToAlarmMap
    {
        [XmlElement("StringToAlarm")]
        public StringToAlarm[] stringToAlarmMap { get; set; }
    }

    public class StringToAlarm
    {
        public string ASCIIString { get; set; }
        public int ASCIIAlarm { get; set; }
        public int AlarmState { get; set; }
    }
}
