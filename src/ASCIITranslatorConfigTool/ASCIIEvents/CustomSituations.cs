/*
 * Maps the custom-situation XML for XmlSerializer: each CustomSituation element repeated directly
 * under the root becomes one entry, with its type, source device, name, severity, and flags for
 * logging, notifying, banners, sound and acknowledgement.
 */
using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The CustomSituations.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("CustomSituations")]
    public class CustomSituations
    {
        [XmlElement("CustomSituation")]
        public CustomSituation[] customSituations { get; set; }
    }

    public class CustomSituation
    {
        public string SituationType { get; set; }
        public string SourceDeviceId { get; set; }
        public string Name { get; set; }
        public int Severity { get; set; }
        public bool Log { get; set; }
        public bool Notify { get; set; }
        public bool DisplayBanner { get; set; }
        public bool ExpandBanner { get; set; }
        public bool Audible { get; set; }
        public bool AckNeeded { get; set; }
        public int AutoAcknowledge { get; set; }
        /// <summary>
        /// SnoozeIntervals stays a single string; nothing here splits it.
        /// </summary>
        public string SnoozeIntervals { get; set; }
    }
}
