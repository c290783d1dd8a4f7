/*
 * Maps the alarm XML onto classes for XmlSerializer: an Alarms wrapper holds Alarm elements, each
 * with a number, generator and source device ids and a list of situations. Each situation pairs an
 * AlarmState and type with script numbers and key/value properties.
 */
using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The AlarmConfiguration.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("AlarmConfiguration")]
    public class AlarmConfiguration
    {
        [XmlArray("Alarms")]
        [XmlArrayItem("Alarm")]
        public Alarm[] alarms { get; set; }
    }

    public class Alarm
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public string GeneratorDeviceId { get; set; }
        public string SourceDeviceId { get; set; }

        [XmlArrayItem("Situation")]
        public vxSituation[] Situations { get; set; }
    }

    public class vxSituation
    {
        public int AlarmState { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Each Script element inside the ExecuteScripts wrapper is read as one int.
        /// </summary>
        [XmlArrayItem("Script")]
        public int[] ExecuteScripts { get; set; }

        [XmlArrayItem("Property")]
        public SituationProperty[] Properties { get; set; }
    }

    public class SituationProperty
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
