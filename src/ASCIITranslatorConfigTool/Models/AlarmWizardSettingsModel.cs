/*
 * Plain set of bindable settings: four on/off flags, a selected device, a source device id, two
 * situation strings each paired with a preview string, and an integration-id switch. Each property
 * stores its value through Set. No logic here links one property to another, and nothing keeps a
 * preview string in step with its situation string.
 */
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class AlarmWizardSettingsModel : SeObservableObject
    {
        #region Properties

        private bool _isAddDeviceInputNumberPropertyEnabled;
        public bool IsAddDeviceInputNumberPropertyEnabled
        {
            get => _isAddDeviceInputNumberPropertyEnabled;
            set => Set(ref _isAddDeviceInputNumberPropertyEnabled, value);
        }

        private bool _isAddDeviceInputStatePropertyEnabled;
        public bool IsAddDeviceInputStatePropertyEnabled
        {
            get => _isAddDeviceInputStatePropertyEnabled;
            set => Set(ref _isAddDeviceInputStatePropertyEnabled, value);
        }

        private bool _isAddDeviceIpPropertyEnabled;
        public bool IsAddDeviceIpPropertyEnabled
        {
            get => _isAddDeviceIpPropertyEnabled;
            set => Set(ref _isAddDeviceIpPropertyEnabled, value);
        }

        private bool _isAddDeviceTypePropertyEnabled;
        public bool IsAddDeviceTypePropertyEnabled
        {
            get => _isAddDeviceTypePropertyEnabled;
            set => Set(ref _isAddDeviceTypePropertyEnabled, value);
        }

        /// <summary>
        /// Starts null until a device is chosen, so readers must allow for no selection.
        /// </summary>
        private PropertyModel _selectedDevice;
        public PropertyModel SelectedDevice
        {
            get => _selectedDevice;
            set => Set(ref _selectedDevice, value);
        }

        /// <summary>
        /// The situation strings and their previews start as empty strings rather than null.
        /// </summary>
        private string _situationName = string.Empty;
        public string SituationName
        {
            get => _situationName;
            set => Set(ref _situationName, value);
        }

        private string _situationNamePreview = string.Empty;
        public string SituationNamePreview
        {
            get => _situationNamePreview;
            set => Set(ref _situationNamePreview, value);
        }

        private string _situationType = string.Empty;
        public string SituationType
        {
            get => _situationType;
            set => Set(ref _situationType, value);
        }

        private string _situationTypePreview = string.Empty;
        public string SituationTypePreview
        {
            get => _situationTypePreview;
            set => Set(ref _situationTypePreview, value);
        }

        /// <summary>
        /// Unlike the situation strings, this has no initial value and stays null until set.
        /// </summary>
        private string _sourceDeviceId;
        public string SourceDeviceId
        {
            get => _sourceDeviceId;
            set => Set(ref _sourceDeviceId, value);
        }

        private bool _useIntegrationId;
        public bool UseIntegrationId
        {
            get => _useIntegrationId;
            set => Set(ref _useIntegrationId, value);
        }

        #endregion Properties

        #region Class Methods

        /// <summary>
        /// UseIntegrationId is the only setting given a non-default starting value; the four flags
        /// start false.
        /// </summary>
        public AlarmWizardSettingsModel()
        {
            UseIntegrationId = true;
        }

        #endregion Class Methods
    }
}
