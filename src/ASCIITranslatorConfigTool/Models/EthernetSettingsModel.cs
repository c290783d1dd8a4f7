/*
 * Holds the network connection settings (address, port and connection type, all kept as strings)
 * in observable properties for editing. The model can be created empty, copied from another model,
 * or loaded from ASCIIEvents.EthernetSettings. GetVxEthernetSettings converts it back, writing
 * null for any field that fails HasValue.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class EthernetSettingsModel : SeObservableObject
    {
        private string _address;
        private string _connectionType;
        private string _port;

        public EthernetSettingsModel()
        {
            Address = string.Empty;
            Port = string.Empty;
            ConnectionType = string.Empty;
        }

        /// <summary>
        /// A field-by-field copy of another model, which must not be null.
        /// </summary>
        public EthernetSettingsModel(EthernetSettingsModel ethernetSettings)
        {
            Address = ethernetSettings.Address;
            Port = ethernetSettings.Port;
            ConnectionType = ethernetSettings.ConnectionType;
        }

        /// <summary>
        /// Loads from the serialized settings as they are, so fields may be null here until they
        /// are edited.
        /// </summary>
        public EthernetSettingsModel(ASCIIEvents.EthernetSettings ethernetSettings)
        {
            Address = ethernetSettings.Address;
            Port = ethernetSettings.Port;
            ConnectionType = ethernetSettings.ConnectionType;
        }

        #region Public Properties

        public string Address
        {
            get => _address;
            set => Set(ref _address, value);
        }

        public string ConnectionType
        {
            get => _connectionType;
            set => Set(ref _connectionType, value);
        }

        public string Port
        {
            get => _port;
            set => Set(ref _port, value);
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Each string that fails HasValue is exported as null rather than as its current text.
        /// </summary>
        public ASCIIEvents.EthernetSettings GetVxEthernetSettings()
        {
            return new ASCIIEvents.EthernetSettings
            {
                Address = Address.HasValue() ? Address : null,
                Port = Port.HasValue() ? Port : null,
                ConnectionType = ConnectionType.HasValue() ? ConnectionType : null,
            };
        }

        #endregion Public Methods
    }
}
