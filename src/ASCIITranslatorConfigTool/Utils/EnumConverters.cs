/*
 * Converts between the text and numbers stored in the settings XML and the enums the tool edits,
 * falling back to a default whenever a stored value matches nothing. Connection type and parity
 * match enum names ignoring case, baud rate and data bits match each option's Description, and
 * stop bits use fixed words.
 */
using System;
using Dranetia.Phoenix.Common.Extensions;

namespace ASCIITranslatorConfigTool.Utils
{
    /// <summary>
    ///     Converts the service settings between the values ASCIIEventServerSettings.xml holds and their enums.
    /// </summary>
    public static class EnumConverters
    {
        public static EthernetConnectionTypes GetConnectionType(string connectionType)
        {
            // Case is ignored, so "tcp" gives TCP; a null or unknown string also gives TCP.
            return Enum.TryParse(connectionType, true, out EthernetConnectionTypes type) ? type : EthernetConnectionTypes.TCP;
        }

        public static string GetConnectionTypeString(EthernetConnectionTypes connectionType) => connectionType.ToString();

        public static SerialParityOptions GetSerialParity(string parity)
        {
            return Enum.TryParse(parity, true, out SerialParityOptions option) ? option : SerialParityOptions.None;
        }

        public static string GetSerialParityString(SerialParityOptions parity) => parity.ToString();

        /// <summary>
        /// A number whose text matches no option's Description falls back to BaudRate9600.
        /// </summary>
        public static BaudRateOptions GetBaudRate(int baudRate) => GetOption(baudRate, BaudRateOptions.BaudRate9600);

        /// <summary>
        /// Reverses GetBaudRate by parsing the option's Description; int.Parse throws
        /// FormatException if that text is not a whole number.
        /// </summary>
        public static int GetBaudRateNumber(BaudRateOptions baudRate) => int.Parse(baudRate.GetDescription());

        public static DataBitOptions GetDataBit(int dataBits) => GetOption(dataBits, DataBitOptions.DataBit8);

        public static int GetDataBitNumber(DataBitOptions dataBit) => int.Parse(dataBit.GetDescription());

        public static StopBitOptions GetStopBit(string stopBits)
        {
            // Matching is exact and case-sensitive: "Two" gives StopBit2, but "two", "One" or null
            // all give StopBit1.
            switch (stopBits)
            {
                case "OnePointFive":
                    return StopBitOptions.StopBit15;
                case "Two":
                    return StopBitOptions.StopBit2;
                default:
                    return StopBitOptions.StopBit1;
            }
        }

        /// <summary>
        /// StopBit1 and any other value write "One", which GetStopBit reads back as StopBit1.
        /// </summary>
        public static string GetStopBitString(StopBitOptions stopBit)
        {
            switch (stopBit)
            {
                case StopBitOptions.StopBit15:
                    return "OnePointFive";
                case StopBitOptions.StopBit2:
                    return "Two";
                default:
                    return "One";
            }
        }

        /// <summary>
        ///     The option whose [Description] is the number, else the fallback
        /// </summary>
        private static T GetOption<T>(int number, T fallback) where T : Enum
        {
            // Compares each Description as text with number.ToString(), so 8 is matched against
            // "8"; the first match in the order Enum.GetValues returns wins.
            foreach (T option in Enum.GetValues(typeof(T)))
            {
                if (option.GetDescription() == number.ToString())
                    return option;
            }

            return fallback;
        }
    }
}
