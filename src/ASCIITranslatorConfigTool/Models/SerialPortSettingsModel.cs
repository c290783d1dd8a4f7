/*
 * Holds serial port settings for editing. The port name, parity and stop bits are kept as strings
 * and the baud rate and data bits as ints. The model can be created empty, copied from another
 * model, or loaded from ASCIIEvents.SerialPortSettings. GetVxSerialPortSettings converts it back.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class SerialPortSettingsModel : SeObservableObject
    {
        private int _baudRate;
        private int _dataBits;
        private string _parity;
        private string _portName;
        private string _stopBits;

        /// <summary>
        /// The defaults are empty strings and a baud rate and data-bit count of 0, which are not
        /// valid port settings until edited.
        /// </summary>
        public SerialPortSettingsModel()
        {
            PortName = string.Empty;
            BaudRate = 0;
            DataBits = 0;
            Parity = string.Empty;
            StopBits = string.Empty;
        }

        /// <summary>
        /// A field-by-field copy of another model, which must not be null.
        /// </summary>
        public SerialPortSettingsModel(SerialPortSettingsModel serialPortSettings)
        {
            PortName = serialPortSettings.PortName;
            BaudRate = serialPortSettings.BaudRate;
            DataBits = serialPortSettings.DataBits;
            Parity = serialPortSettings.Parity;
            StopBits = serialPortSettings.StopBits;
        }

        /// <summary>
        /// Loads the serialized values unchanged; Parity and StopBits stay as text and are not
        /// parsed or checked here.
        /// </summary>
        public SerialPortSettingsModel(ASCIIEvents.SerialPortSettings serialPortSettings)
        {
            PortName = serialPortSettings.PortName;
            BaudRate = serialPortSettings.BaudRate;
            DataBits = serialPortSettings.DataBits;
            Parity = serialPortSettings.Parity;
            StopBits = serialPortSettings.StopBits;
        }

        #region Public Properties

        public int BaudRate
        {
            get => _baudRate;
            set => Set(ref _baudRate, value);
        }

        public int DataBits
        {
            get => _dataBits;
            set => Set(ref _dataBits, value);
        }

        public string Parity
        {
            get => _parity;
            set => Set(ref _parity, value);
        }

        public string PortName
        {
            get => _portName;
            set => Set(ref _portName, value);
        }

        public string StopBits
        {
            get => _stopBits;
            set => Set(ref _stopBits, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// BaudRate and DataBits are always exported, even when 0. PortName, Parity and StopBits
        /// become null when they fail HasValue, so an unset string field is written as null rather
        /// than as text.
        /// </summary>
        public ASCIIEvents.SerialPortSettings GetVxSerialPortSettings()
        {
            return new ASCIIEvents.SerialPortSettings
            {
                PortName = PortName.HasValue() ? PortName : null,
                BaudRate = BaudRate,
                DataBits = DataBits,
                Parity = Parity.HasValue() ? Parity : null,
                StopBits = StopBits.HasValue() ? StopBits : null,
            };
        }
        #endregion
    }
}
