/*
 * Holds the server connection and integration settings as observable properties that serialize to
 * XML under the ASCIIEventServerSettings root. A model is built with defaults, copied from another
 * model, or filled from an ASCIIEvents.ASCIIEventServerSettings. GetVxASCIIEventServerSettings
 * turns it back into that type. The Ethernet and serial sections are optional. Each constructor
 * copies a section only when the source has one, and the export passes a missing section through
 * as null.
 */
using System.Xml.Serialization;
using ASCIIEvents;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    [XmlRoot("ASCIIEventServerSettings")]
    public class ASCIIEventServerSettingsModel : SeObservableObject
    {
        private int _debugLevel;
        private EthernetSettingsModel _ethernetSettings;
        private string _integrationId;
        private int _integrationPort;
        private SerialPortSettingsModel _serialPortSettings;
        private string _vxCoreAddress;
        private int _vxCorePort;
        private string _vxPassword;
        private string _vxUsername;
        /// <summary>
        /// Starts true, but every constructor also assigns TryPresetIndex, so the constructors
        /// decide the value.
        /// </summary>
        private bool _tryPresetIndex = true;

        public ASCIIEventServerSettingsModel()
        {
            DebugLevel = 0;
            VxCoreAddress = string.Empty;
            VxCorePort = 443;
            VxUsername = string.Empty;
            VxPassword = string.Empty;
            IntegrationId = "00000000-0000-0000-0000-000000000000";
            IntegrationPort = 9999;
            TryPresetIndex = true;
            // Both sections start absent, and the export then writes null for them rather than
            // empty sections.
            EthernetSettings = null;
            SerialPortSettings = null;
        }

        /// <summary>
        /// Copies another model field by field. Each nested section that is present is rebuilt
        /// through its own copy constructor rather than shared, so the copy and the source hold
        /// different section objects. A null argument throws NullReferenceException on the first
        /// read.
        /// </summary>
        public ASCIIEventServerSettingsModel(ASCIIEventServerSettingsModel settings)
        {
            DebugLevel = settings.DebugLevel;
            VxCoreAddress = settings.VxCoreAddress;
            VxCorePort = settings.VxCorePort;
            VxUsername = settings.VxUsername;
            VxPassword = settings.VxPassword;
            IntegrationId = settings.IntegrationId;
            IntegrationPort = settings.IntegrationPort;
            TryPresetIndex = settings.TryPresetIndex;

            // When the source has no section, the property is never assigned here and stays null.
            if (settings.EthernetSettings != null)
            {
                this.EthernetSettings = new EthernetSettingsModel(settings.EthernetSettings);
            }

            if (settings.SerialPortSettings != null)
            {
                this.SerialPortSettings = new SerialPortSettingsModel(settings.SerialPortSettings);
            }

        }

        /// <summary>
        /// Fills the model from the ASCIIEvents settings type, with the same null handling for the
        /// two sections as the copy constructor.
        /// </summary>
        public ASCIIEventServerSettingsModel(ASCIIEventServerSettings settings)
        {
            DebugLevel = settings.DebugLevel;
            VxCoreAddress = settings.VxCoreAddress;
            VxCorePort = settings.VxCorePort;
            VxUsername = settings.VxUsername;
            VxPassword = settings.VxPassword;
            IntegrationId = settings.IntegrationId;
            IntegrationPort = settings.IntegrationPort;
            TryPresetIndex = settings.TryPresetIndex;

            if (settings.EthernetSettings != null)
            {
                this.EthernetSettings = new EthernetSettingsModel(settings.EthernetSettings);
            }

            if(settings.SerialPortSettings != null)
            {
                this.SerialPortSettings = new SerialPortSettingsModel(settings.SerialPortSettings);
            }
            
        }

        /// <summary>
        /// Each setter below stores its value through the base class Set helper, under the
        /// property's own name.
        /// </summary>
        public int DebugLevel
        {
            get => _debugLevel;
            set => Set(ref _debugLevel, value, nameof(DebugLevel));
        }

        /// <summary>
        /// Element names are given explicitly for the two nested sections. The other public
        /// properties use the serializer's default element name, which is the property name.
        /// </summary>
        [XmlElement("EthernetSettings")]
        public EthernetSettingsModel EthernetSettings
        {
            get => _ethernetSettings;
            set => Set(ref _ethernetSettings, value, nameof(EthernetSettings));
        }

        public string IntegrationId
        {
            get => _integrationId;
            set => Set(ref _integrationId, value, nameof(IntegrationId));
        }

        public int IntegrationPort
        {
            get => _integrationPort;
            set => Set(ref _integrationPort, value, nameof(IntegrationPort));
        }

        [XmlElement("SerialPortSettings")]
        public SerialPortSettingsModel SerialPortSettings
        {
            get => _serialPortSettings;
            set => Set(ref _serialPortSettings, value, nameof(SerialPortSettings));
        }

        public bool TryPresetIndex
        {
            get => _tryPresetIndex;
            set => Set(ref _tryPresetIndex, value, nameof(TryPresetIndex));
        }

        public string VxCoreAddress
        {
            get => _vxCoreAddress;
            set => Set(ref _vxCoreAddress, value, nameof(VxCoreAddress));
        }

        public int VxCorePort
        {
            get => _vxCorePort;
            set => Set(ref _vxCorePort, value, nameof(VxCorePort));
        }

        public string VxPassword
        {
            get => _vxPassword;
            set => Set(ref _vxPassword, value, nameof(VxPassword));
        }

        public string VxUsername
        {
            get => _vxUsername;
            set => Set(ref _vxUsername, value, nameof(VxUsername));
        }

        /// <summary>
        /// Builds a new ASCIIEvents settings object from the current values. The null-conditional
        /// calls leave a section null when this model has none, instead of throwing.
        /// </summary>
        public ASCIIEvents.ASCIIEventServerSettings GetVxASCIIEventServerSettings()
        {
            return new ASCIIEvents.ASCIIEventServerSettings
            {
                DebugLevel = DebugLevel,
                VxCoreAddress = VxCoreAddress,
                VxCorePort = VxCorePort,
                IntegrationId = IntegrationId,
                IntegrationPort = IntegrationPort,
                TryPresetIndex = TryPresetIndex,
                VxUsername = VxUsername,
                VxPassword = VxPassword,
                EthernetSettings = EthernetSettings?.GetVxEthernetSettings(),
                SerialPortSettings = SerialPortSettings?.GetVxSerialPortSettings()
            };
        }
    }
}
