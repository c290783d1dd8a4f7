/*
 * Backs a dialog for creating, editing or duplicating an alarm, holding its name, number and
 * source device as bindable properties. The constructor fills the device list from the VideoXpert
 * service and, for an existing alarm, copies its values into those properties and into a new
 * AlarmModel held in Alarm. The save command validates the name and number against the saved alarm
 * configuration. Only when both error texts stay empty does it write the fields into Alarm, set
 * the window's DialogResult to true and close the window.
 */
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using Dranetia.Phoenix.Common.ViewModel;


namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class AddOrEditAlarmWindowViewModel : CommonViewModelBase
    {
        #region --Private Members--
        private bool _isDuplicate;
        private ObservableCollection<PropertyModel> _deviceList = new ObservableCollection<PropertyModel>();
        private bool _isEditMode;
        private string _headerText;
        private string _headerEmphasisText;
        private bool _useIntegrationId;
        private PropertyModel _selectedDevice;
        private AlarmModel _alarm;
        private string _alarmName;
        private int _alarmNumber;
        private string _nameErrorText;
        private string _numberErrorText;
        private int _originalAlarmNumber;
        #endregion

        #region --Public Members--
        public RelayCommand<ICloseable> SaveCommand { get; private set; }

        /// <summary>
        /// Both services are looked up through the ServiceLocator on every access rather than
        /// stored.
        /// </summary>
        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

        public AlarmModel Alarm
        {
            get { return _alarm; }
            set { Set(ref _alarm, value); }
        }

        public string AlarmName
        {
            get { return _alarmName; }
            // Clearing the error here hides a stale message as soon as the user edits the field.
            set { Set(ref _alarmName, value); NameErrorText = string.Empty; }
        }

        public int AlarmNumber
        {
            get { return _alarmNumber; }
            set { Set(ref _alarmNumber, value); NumberErrorText = string.Empty; }
        }

        public ObservableCollection<PropertyModel> DeviceList
        {
            get { return _deviceList; }
            set { Set(ref _deviceList, value); }
        }


        public string HeaderEmphasisText
        {
            get { return _headerEmphasisText; }
            set { Set(ref _headerEmphasisText, value); }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set { Set(ref _headerText, value); }
        }

        public bool IsDuplicate
        {
            get { return _isDuplicate; }
            set { Set(ref _isDuplicate, value); }
        }

        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { Set(ref _isEditMode, value); }
        }

        public string NameErrorText
        {
            get { return _nameErrorText; }
            set { Set(ref _nameErrorText, value); }
        }

        public string NumberErrorText
        {
            get { return _numberErrorText; }
            set { Set(ref _numberErrorText, value); }
        }

        public PropertyModel SelectedDevice
        {
            get { return _selectedDevice; }
            set { Set(ref _selectedDevice, value); }
        }

        public bool UseIntegrationId
        {
            get { return _useIntegrationId; }
            set { Set(ref _useIntegrationId, value); }
        }

        

        #endregion

        #region --Constructors--

        public AddOrEditAlarmWindowViewModel(AlarmModel editAlarm = null, bool isDuplicate = false)
        {
            // IsDuplicate must be set before LoadSettings, which reads it to choose the header
            // text.
            IsDuplicate = isDuplicate;
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);
            
            LoadSettings(editAlarm);
        }

        
        #endregion

        #region --Command Execution--

        private void ExecuteSaveCommand(ICloseable window)
        {
            // With no window to close, the command does nothing, not even validation.
            if (window is null)
            { return; }

            ValidateFields();
            if (!string.IsNullOrEmpty(NameErrorText) || !string.IsNullOrEmpty(NumberErrorText))
            {
                return;
            }

            // Alarm is the instance built in LoadSettings, not the editAlarm passed in, so only
            // this new object receives the changes.
            Alarm.Name = AlarmName;
            Alarm.Number = AlarmNumber;

            // Integration ID takes priority over any device selection. If no branch matches, such
            // as a null selection or the same device id, the source device is left as loaded.
            if (UseIntegrationId)
            {
                Alarm.SourceDeviceId = "USE_INTEGRATION_ID";
                Alarm.SourceDeviceName = "[Integration ID]";
            }
            else if(SelectedDevice != null && SelectedDevice.Value == "NONE")
            {
                Alarm.SourceDeviceId = null;
                Alarm.SourceDeviceName = null;
            }
            else if (SelectedDevice != null && SelectedDevice.Value != Alarm.SourceDeviceId)
            {
                Alarm.SourceDeviceId = SelectedDevice.Value;
                Alarm.SourceDeviceName = SelectedDevice.Key;
            }

            window.DialogResult = true;
            window.Close();
        }

        #endregion
        #region --Validation methods--

        private void LoadSettings(AlarmModel editAlarm)
        {
            // The "None" entry stands for an alarm with no source device and is the selection for
            // new alarms.
            PropertyModel noneProp = new PropertyModel("None", "NONE");
            this.SelectedDevice = noneProp;
            this.DeviceList.Add(noneProp);
            foreach (VxSdkNet.Device device in VxService.AllDevices)
            {
                this.DeviceList.Add(new PropertyModel(device.Name, device.Id));
            }
            // Defaults to true, so a new alarm starts with integration ID enabled. In edit mode it
            // is recomputed from the stored device id.
            this.UseIntegrationId = true;
            if (editAlarm != null)
            {
                this.IsEditMode = true;
                this.HeaderText = this.IsDuplicate ? "Duplicate the Alarm" : "Edit the Alarm";
                this.HeaderEmphasisText = editAlarm.Name;
                this.AlarmName = editAlarm.Name;
                this.AlarmNumber = editAlarm.Number;
                // Kept apart from AlarmNumber so validation can tell the alarm's own number from
                // other alarms' numbers.
                this._originalAlarmNumber = editAlarm.Number;
                this.Alarm = new AlarmModel(editAlarm);
                // ToUpper makes the sentinel match regardless of case, e.g. "use_integration_id"
                // also counts.
                this.UseIntegrationId = this.Alarm.SourceDeviceId?.ToUpper() == "USE_INTEGRATION_ID";
                // A null device id maps to "NONE", so an alarm without a source selects the None
                // entry.
                var selectedProp = this.DeviceList.FirstOrDefault(dev => dev.Value == (this.Alarm.SourceDeviceId ?? "NONE"));
                if (selectedProp != null)
                {
                    this.SelectedDevice = selectedProp;
                }
                else if (!this.UseIntegrationId)
                {
                    // Device NOT in the system, but not integration ID have to add it
                    PropertyModel invalidDevice = new PropertyModel(this.Alarm?.SourceDeviceId, this.Alarm?.SourceDeviceId);
                    this.DeviceList.Add(invalidDevice);
                    this.SelectedDevice = invalidDevice;
                }
            }
            else
            {
                this.HeaderText = "Create a new Alarm";
                this.HeaderEmphasisText = null;
                this.Alarm = new AlarmModel();
                this.AlarmName = string.Empty;
                this.AlarmNumber = 1;
                // -1 makes the exclusion in ValidateFields skip only alarms numbered -1. Any other
                // existing number then counts as taken.
                this._originalAlarmNumber = -1;
            }
        }


        private void ValidateFields()
        {
            // Both errors are reset first, so messages from an earlier save attempt do not linger.
            this.NameErrorText = string.Empty;
            this.NumberErrorText = string.Empty;
            if (string.IsNullOrEmpty(this.AlarmName))
            {
                this.NameErrorText = "The alarm name can not be empty.";
            }
            // A duplicate keeping its source's number, e.g. 5 copied as 5, fails here. The
            // uniqueness check below excludes 5 and so does not replace this message.
            if (this.IsDuplicate && this._originalAlarmNumber == this.AlarmNumber)
            {
                this.NumberErrorText = "The alarm must be given a new number.";
            }
            // Alarms with the original number are skipped so an edited alarm does not clash with
            // itself. Example: editing alarm 5 and changing it to 7 when 7 exists sets this
            // message, which overrides the duplicate message above.
            if (SettingsService.AlarmConfig.Alarms.Where(dev => dev.Number != this._originalAlarmNumber).Any(dev => dev.Number == this.AlarmNumber))
            {
                this.NumberErrorText = "This alarm number is already in use.";
            }
        }

        #endregion

    }
}
