using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Dranetia.Phoenix.Common.Model;

namespace ASCIITranslatorConfigTool.Utils
{
    public static class Constants
    {
        /// <summary>
        ///     An IPv4 address in dotted decimal form
        /// </summary>
        public static readonly Regex ValidIpPattern =
            new Regex(@"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$");

        /// <summary>
        ///     The characters allowed in a situation name and in each part of a situation type
        /// </summary>
        public static readonly Regex ValidNamePattern = new Regex(@"^[\w .\-]+$");

        /// <summary>
        ///     The situation types a situation list filters by, by index; index 0 shows every type
        /// </summary>
        public static readonly IList<SituationType> SituationTypesFiltering =
            new[] { SituationType.Unknown, SituationType.Situation, SituationType.External };

        /// <summary>
        ///     The serial ports of this computer
        /// </summary>
        public static IList<string> PortNameOptions => SerialPort.GetPortNames();
    }
}
