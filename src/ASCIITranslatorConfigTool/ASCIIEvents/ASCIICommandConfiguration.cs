/*
 * Maps the command configuration XML onto plain classes for XmlSerializer: a Commands element
 * lists each Command, with its name, value, delimiter and one Parameter holding a type,
 * whole-number Min and Max and a position, and a Response element holds the Ack and Nack strings.
 */
using System.Xml.Serialization;

namespace ASCIIEvents
{
    /// <summary>
    ///     The ASCIICommandConfiguration.xml file of the ASCII Vx Translator Service.
    /// </summary>
    [XmlRoot("ASCIICommandConfiguration")]
    public class ASCIICommandConfiguration
    {
        public ASCIICommandConfigurationCommands Commands { get; set; }
        public Response Response { get; set; }
    }

    public class ASCIICommandConfigurationCommands
    {
        /// <summary>
        /// Each repeated Command element directly under Commands goes into this array, with no
        /// extra wrapper element.
        /// </summary>
        [XmlElement("Command")]
        public Command[] Command { get; set; }
    }

    public class Command
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Delimiter { get; set; }
        public Parameter Parameter { get; set; }
    }

    public class Parameter
    {
        public string Type { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
        public string Position { get; set; }
    }

    public class Response
    {
        public string Ack { get; set; }
        public string Nack { get; set; }
    }
}
