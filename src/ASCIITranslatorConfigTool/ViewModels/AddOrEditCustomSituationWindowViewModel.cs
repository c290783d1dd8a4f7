/*
 * Backs a dialog that creates, edits or duplicates a custom situation. The constructor fills the
 * device list and builds the working Situation: for edit or duplicate it is a new
 * CustomSituationModel built from the passed one, and for create it is a fresh one. The
 * constructor then picks one notification flag from the situation's AckNeeded, Notify and
 * DisplayBanner values. LoadNotificationSettings fills the options that depend on that flag, both
 * at startup and whenever NotificationSelectedCommand runs. SaveCommand validates the fields,
 * writes the form state back into Situation, and closes the window with a true DialogResult.
 */
using ASCIITranslatorConfigTool.Converters;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VxSdkNet;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class AddOrEditCustomSituationWindowViewModel : CommonViewModelBase
    {
        private string _errorText;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isAckSelected;
        private bool _isBannerAckSelected;
        private bool _isBannerSelected;
        /// <summary>
        /// Set before LoadSituationSettings runs, because loading reads it to choose the header and
        /// to strip the type prefix.
        /// </summary>
        private bool _isDuplicate;
        private bool _isEditMode;
        private bool _isNoneSelected;
        private string _nameErrorText;
        private NotificationType _notificationType;
        private PropertyModel _selectedDevice;
        private int _selectedTime;
        private TimeUnits _selectedTimeUnit;
        private bool _shouldAllowSnooze;
        private bool _shouldAutoAck;
        private bool _shouldNotHideCellAlerts;
        private bool _shouldPlaySound;
        private CustomSituationModel _situation;
        private bool _useIntegrationId;
        private ObservableCollection<PropertyModel> _deviceList = new ObservableCollection<PropertyModel>();
        /// <summary>
        /// Only filled when duplicating, where it holds the full source type, including any
        /// "external/" prefix.
        /// </summary>
        private string _originalSituationType = string.Empty;
        private string _situationName = string.Empty;
        private string _situationType = string.Empty;
        /// <summary>
        /// Holds the fixed snooze choices from LoadTimeOptions, each wrapped with an IsSelected
        /// flag that the view toggles.
        /// </summary>
        private SelectionObservableCollection<TimeOptionModel> _snoozeOptions = new SelectionObservableCollection<TimeOptionModel>();

        public AddOrEditCustomSituationWindowViewModel(CustomSituationModel editSituation = null, bool isDuplicate = false)
        {
            // Must come first: LoadSituationSettings and ValidateFields both branch on
            // IsDuplicate.
            IsDuplicate = isDuplicate;
            NotificationSelectedCommand = new RelayCommand(ExecuteNotificationSelectedCommand);
            // Save is allowed only while both error texts are empty; editing the name or type
            // clears its own error, so the command can be enabled again.
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand,
                window => string.IsNullOrEmpty(NameErrorText) && string.IsNullOrEmpty(ErrorText));
            // Order matters: LoadSituationSettings creates Situation and sets exactly one
            // notification flag, and LoadNotificationSettings reads both.
            LoadSituationSettings(editSituation);
            LoadNotificationSettings();
        }

        #region Command Properties

        public RelayCommand NotificationSelectedCommand { get; }
        public RelayCommand<ICloseable> SaveCommand { get; }

        #endregion

        #region Services

        /// <summary>
        /// Resolved from the service locator on every access, so the current registration is used
        /// each time rather than a cached instance.
        /// </summary>
        public static ISettingsService SettingsService
        {
            get { return ServiceLocator.Current.GetInstance<ISettingsService>(); }
        }

        public static IVxService VxService
        {
            get { return ServiceLocator.Current.GetInstance<IVxService>(); }
        }

        #endregion Services

        #region Properties

        public ObservableCollection<PropertyModel> DeviceList
        {
            get { return _deviceList; }
            set { Set(ref _deviceList, value); }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { Set(ref _errorText, value); }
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

        public bool IsAckSelected
        {
            get { return _isAckSelected; }
            set { Set(ref _isAckSelected, value); }
        }

        public bool IsBannerAckSelected
        {
            get { return _isBannerAckSelected; }
            set { Set(ref _isBannerAckSelected, value); }
        }

        public bool IsBannerSelected
        {
            get { return _isBannerSelected; }
            set { Set(ref _isBannerSelected, value); }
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

        public bool IsNoneSelected
        {
            get { return _isNoneSelected; }
            set { Set(ref _isNoneSelected, value); }
        }

        public string NameErrorText
        {
            get { return _nameErrorText; }
            set { Set(ref _nameErrorText, value); }
        }

        public NotificationType Notification
        {
            get { return _notificationType; }
            set { Set(ref _notificationType, value); }
        }

        public string OriginalSituationType
        {
            get { return _originalSituationType; }
            set { Set(ref _originalSituationType, value); }
        }

        public PropertyModel SelectedDevice
        {
            get { return _selectedDevice; }
            set { Set(ref _selectedDevice, value); }
        }

        public int SelectedTime
        {
            get { return _selectedTime; }
            set { Set(ref _selectedTime, value); }
        }

        public TimeUnits SelectedTimeUnit
        {
            get { return _selectedTimeUnit; }
            set { Set(ref _selectedTimeUnit, value); }
        }

        public bool ShouldAllowSnooze
        {
            get { return _shouldAllowSnooze; }
            set { Set(ref _shouldAllowSnooze, value); }
        }

        public bool ShouldAutoAck
        {
            get { return _shouldAutoAck; }
            set { Set(ref _shouldAutoAck, value); }
        }

        public bool ShouldNotHideCellAlerts
        {
            get { return _shouldNotHideCellAlerts; }
            set { Set(ref _shouldNotHideCellAlerts, value); }
        }

        public bool ShouldPlaySound
        {
            get { return _shouldPlaySound; }
            set { Set(ref _shouldPlaySound, value); }
        }

        public CustomSituationModel Situation
        {
            get { return _situation; }
            set { Set(ref _situation, value); }
        }

        public string SituationName
        {
            get { return _situationName; }
            // Clearing the name error here lets SaveCommand's CanExecute pass again after the user
            // edits the name.
            set { Set(ref _situationName, value); NameErrorText = string.Empty; }
        }

        public string SituationType
        {
            get { return _situationType; }
            // Clearing the type error here lets SaveCommand's CanExecute pass again after the user
            // edits the type.
            set { Set(ref _situationType, value); ErrorText = string.Empty; }
        }

        public SelectionObservableCollection<TimeOptionModel> SnoozeOptions
        {
            get { return _snoozeOptions; }
            set { Set(ref _snoozeOptions, value); }
        }

        public bool UseIntegrationId
        {
            get { return _useIntegrationId; }
            set { Set(ref _useIntegrationId, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null list clears every snooze option. A non-null list first clears them all, then
        /// selects each option whose TotalSeconds appears in Situation.GetSnoozeIntervals(); the
        /// set comes from Situation, not from the argument's contents.
        /// </summary>
        private void EnableSnoozeOptions(IList<int> options)
        {
            if (options == null)
            {
                SnoozeOptions.ForEach(so => so.IsSelected = false); //Disable all options
            }
            else
            {
                EnableSnoozeOptions(null); // Disable all options

                var intervals = Situation.GetSnoozeIntervals();
                foreach (var so in SnoozeOptions.Where(so => intervals.Any(si => si == so.Element.TotalSeconds)))
                    so.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs when the user picks a notification type. It reloads the dependent options for the
        /// new type from Situation's saved values, so unsaved edits to those options are replaced.
        /// </summary>
        private void ExecuteNotificationSelectedCommand()
        {
            LoadNotificationSettings();
        }

        /// <summary>
        /// Does nothing without a window. After validation, a failing field returns early and
        /// leaves the window open with the error texts shown.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
                return;

            ValidateFields();

            if (!string.IsNullOrEmpty(NameErrorText) || !string.IsNullOrEmpty(ErrorText))
                return;

            // Only new or duplicated situations get a type written. Any "external/" text is
            // removed before one prefix is added, so "external/door" and "door" both become
            // "external/door". A plain edit keeps the existing type.
            if (!IsEditMode || IsDuplicate)
            {
                if (SituationType.Contains("external/"))
                    SituationType = SituationType.Replace("external/", string.Empty);

                SituationType = "external/" + SituationType;
                Situation.SituationType = SituationType;
            }

            Situation.Name = SituationName;

            // Exactly one of the four flags is expected to be set. If none is, the notification
            // fields of Situation keep their loaded values.
            if (IsNoneSelected)
            {
                Situation.SnoozeIntervals = string.Empty;
                Situation.AckNeeded = false;
                Situation.Notify = false;
                Situation.AutoAcknowledge = -1;
                Situation.ExpandBanner = false;
                Situation.DisplayBanner = false;
                Situation.Audible = false;
            }
            else if (IsBannerSelected)
            {
                Situation.SnoozeIntervals = string.Empty;
                Situation.AckNeeded = false;
                Situation.Notify = true;
                Situation.AutoAcknowledge = GetAutoAckValue();
                Situation.ExpandBanner = ShouldNotHideCellAlerts;
                Situation.DisplayBanner = true;
                Situation.Audible = ShouldPlaySound;
            }
            else if (IsBannerAckSelected)
            {
                // Selected options become their TotalSeconds joined by commas. For example,
                // options of 120 and 600 seconds give "120,600". The string is stored only when
                // snoozing is allowed.
                var intervals = SnoozeOptions.Where(so => so.IsSelected)
                    .Select(si => (int) si.Element.TotalSeconds)
                    .ToList();

                Situation.SnoozeIntervals = ShouldAllowSnooze ? string.Join(",", intervals) : string.Empty;
                Situation.AckNeeded = true;
                Situation.Notify = true;
                // -1 stands for no automatic acknowledgement; it is the same value
                // LoadNotificationSettings tests to turn ShouldAutoAck off.
                Situation.AutoAcknowledge = ShouldAutoAck ? GetAutoAckValue() : -1;
                Situation.ExpandBanner = ShouldNotHideCellAlerts;
                Situation.DisplayBanner = true;
                Situation.Audible = ShouldPlaySound;

            }
            else if (IsAckSelected)
            {
                Situation.SnoozeIntervals = string.Empty;
                Situation.AckNeeded = true;
                Situation.Notify = true;
                Situation.AutoAcknowledge = ShouldAutoAck ? GetAutoAckValue() : -1;
                Situation.ExpandBanner = ShouldNotHideCellAlerts;
                Situation.DisplayBanner = false;
                Situation.Audible = ShouldPlaySound;

            }

            // The integration-id choice takes precedence over the device list. "NONE" clears the
            // source device. Any other device is written only when its id differs from the stored
            // one. A null SelectedDevice leaves the stored device untouched.
            if (UseIntegrationId)
            {
                Situation.SourceDeviceId = "USE_INTEGRATION_ID";
                Situation.SourceDeviceName = "[Integration ID]";
            }
            else if (SelectedDevice != null && SelectedDevice.Value == "NONE")
            {
                Situation.SourceDeviceId = null;
                Situation.SourceDeviceName = null;
            }
            else if (SelectedDevice != null && SelectedDevice.Value != Situation.SourceDeviceId)
            {
                Situation.SourceDeviceId = SelectedDevice.Value;
                Situation.SourceDeviceName = SelectedDevice.Key;
            }

            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Converts the time box and unit into seconds, the inverse of SetAutoAckValue. For
        /// example, 2 with Hours gives 2 * 60 * 60 = 7200. An unrecognised unit yields -1.
        /// </summary>
        private int GetAutoAckValue()
        {
            switch (SelectedTimeUnit)
            {
                case TimeUnits.Seconds:
                    return SelectedTime;
                case TimeUnits.Minutes:
                    return SelectedTime * 60;
                case TimeUnits.Hours:
                    return SelectedTime * 60 * 60;
                case TimeUnits.Days:
                    return SelectedTime * 60 * 60 * 24;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Sets the sound, auto-ack, snooze and banner-expansion controls for the selected
        /// notification type. None clears them all. Only banner-with-acknowledgement can enable
        /// snooze and preselect intervals.
        /// </summary>
        private void LoadNotificationSettings()
        {
            if (IsNoneSelected)
            {
                ShouldPlaySound = false;
                ShouldAutoAck = false;
                ShouldAllowSnooze = false;
                EnableSnoozeOptions(null);
                ShouldNotHideCellAlerts = false;
            }
            else if (IsBannerSelected)
            {
                ShouldPlaySound = Situation.Audible;
                ShouldAutoAck = true;
                SetAutoAckValue(Situation.AutoAcknowledge);
                ShouldAllowSnooze = false;
                EnableSnoozeOptions(null);
                ShouldNotHideCellAlerts = Situation.ExpandBanner;
            }
            else if (IsBannerAckSelected)
            {
                ShouldPlaySound = Situation.Audible;
                // An AutoAcknowledge of -1 turns the auto-ack checkbox off. SetAutoAckValue still
                // fills the time fields so that a default is shown if the user ticks the checkbox.
                ShouldAutoAck = !(Situation.AutoAcknowledge == -1);
                SetAutoAckValue(Situation.AutoAcknowledge);
                ShouldAllowSnooze = Situation.GetSnoozeIntervals().Count > 0;
                EnableSnoozeOptions(Situation.GetSnoozeIntervals());
                ShouldNotHideCellAlerts = Situation.ExpandBanner;
            }
            else if (IsAckSelected)
            {
                ShouldPlaySound = Situation.Audible;
                ShouldAutoAck = !(Situation.AutoAcknowledge == -1);
                SetAutoAckValue(Situation.AutoAcknowledge);
                ShouldAllowSnooze = false;
                EnableSnoozeOptions(null);
                ShouldNotHideCellAlerts = Situation.ExpandBanner;
            }
        }

        /// <summary>
        /// Builds the device list and the working Situation, then derives the single notification
        /// flag. LoadTimeOptions must run before the flags are set, because
        /// LoadNotificationSettings later selects snooze options from that list.
        /// </summary>
        private void LoadSituationSettings(CustomSituationModel editSituation)
        {
            // "None" is always the first entry and the default selection. Its value "NONE" is what
            // the save logic treats as clearing the source device.
            var noneVal = new PropertyModel("None", "NONE");
            SelectedDevice = noneVal;
            DeviceList.Add(noneVal);
            foreach (Device device in VxService.AllDevices)
                DeviceList.Add(new PropertyModel(device.Name, device.Id));

            IsEditMode = editSituation != null;
            if (IsEditMode)
            {
                HeaderText = IsDuplicate ? "Duplicate the Custom Situation" : "Edit the Custom Situation";
                HeaderEmphasisText = editSituation?.SituationType;

                Situation = new CustomSituationModel(editSituation);
                SituationType = Situation?.SituationType;
                SituationName = Situation?.Name;
                // The comparison is case-insensitive on the stored id, because ToUpper is applied
                // before comparing with "USE_INTEGRATION_ID".
                UseIntegrationId = Situation?.SourceDeviceId?.ToUpper() == "USE_INTEGRATION_ID";
                // A duplicate shows its type without the "external/" prefix so the user edits only
                // the part after it. Unless changed, that type then fails the in-use check in
                // ValidateFields.
                if (IsDuplicate && !string.IsNullOrEmpty(Situation?.SituationType))
                {
                    SituationType = Situation.SituationType.Replace("external/", string.Empty);
                    OriginalSituationType = Situation.SituationType;
                }

                // A null SourceDeviceId maps to the "None" entry.
                var device = DeviceList.FirstOrDefault(dev => dev.Value == (Situation.SourceDeviceId ?? "NONE"));
                if (device != null)
                {
                    SelectedDevice = device;
                }
                else if (!UseIntegrationId)
                {
                    var unknownDevice = new PropertyModel(Situation?.SourceDeviceId, Situation?.SourceDeviceId);
                    DeviceList.Add(unknownDevice);
                    SelectedDevice = unknownDevice;
                }
            }
            else
            {
                HeaderText = "Create a new Custom Situation";
                HeaderEmphasisText = null;
                // A new situation starts with Log on and AutoAcknowledge at -1, meaning no
                // auto-ack. Its other flags are left as the model sets them.
                Situation = new CustomSituationModel(null, null, null)
                {
                    Log = true,
                    AutoAcknowledge = -1
                };
                SituationType = SettingsService.LocalSettings.DefaultSituationPrefix;
                // Ensures the prefix ends with exactly one added separator. A prefix "site"
                // becomes "site/", while "site/" is kept as is.
                if (!SettingsService.LocalSettings.DefaultSituationPrefix.EndsWith("/"))
                    SituationType += "/";
            }

            LoadTimeOptions();

            // Fills the time box even before a notification type needs it, so a -1 shows as the
            // default 5 minutes.
            SetAutoAckValue(Situation.AutoAcknowledge);
            ShouldAllowSnooze = !string.IsNullOrEmpty(Situation.SnoozeIntervals);

            // AckNeeded counts only together with Notify. A situation that needs acknowledgement
            // but does not notify is shown as None.
            if (Situation.AckNeeded && Situation.Notify)
            {
                if (Situation.DisplayBanner)
                {
                    Notification = NotificationType.BannerRequiringAcknowledgement;
                    IsBannerAckSelected = true;
                }
                else
                {
                    Notification = NotificationType.Acknowledgement;
                    IsAckSelected = true;
                }
            }
            else if (Situation.Notify)
            {
                Notification = NotificationType.Banner;
                IsBannerSelected = true;
            }
            else
            {
                Notification = NotificationType.None;
                IsNoneSelected = true;
            }
        }

        /// <summary>
        /// Rebuilds the snooze choices in a fixed order of five entries. EnableSnoozeOptions
        /// matches them by TotalSeconds.
        /// </summary>
        private void LoadTimeOptions()
        {
            SnoozeOptions.Clear();
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(1, 0)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(5, 0)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(15, 0)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(30, 0)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(60, 0)));
        }

        /// <summary>
        /// Shows a seconds value in the largest unit that divides it evenly. -1 is displayed as
        /// 300, which is 5 Minutes. 7200 gives 2 Hours, 90 gives 90 Seconds, and 0 gives 0 Days,
        /// because 0 % 86400 is 0.
        /// </summary>
        private void SetAutoAckValue(int autoAck)
        {
            var auto = autoAck == -1 ? 300 : autoAck;
            if (auto % 86400 == 0)
            {
                SelectedTime = auto / 86400;
                SelectedTimeUnit = TimeUnits.Days;
            }
            else if (auto % 3600 == 0)
            {
                SelectedTime = auto / 3600;
                SelectedTimeUnit = TimeUnits.Hours;
            }
            else if (auto % 60 == 0)
            {
                SelectedTime = auto / 60;
                SelectedTimeUnit = TimeUnits.Minutes;
            }
            else
            {
                SelectedTime = auto;
                SelectedTimeUnit = TimeUnits.Seconds;
            }
        }

        /// <summary>
        /// Fills NameErrorText and ErrorText; SaveCommand stops when either is non-empty. Each
        /// failing check overwrites ErrorText, so the last failure wins. The emptiness check runs
        /// last so an empty type reports that rather than the missing separator.
        /// </summary>
        private void ValidateFields()
        {
            NameErrorText = string.Empty; // Clear for later
            ErrorText = string.Empty;

            // A plain edit cannot change the type, so only new and duplicated situations have it
            // checked.
            if (!IsEditMode || IsDuplicate)
            {
                // A few extra checks for New/Duplicate
                if (SituationType.Count(p => p == '/') > 1)
                    ErrorText = "The situation type may only contain one separator (/).";
                else if (SituationType.Count(p => p == '/') == 0)
                    ErrorText = "The situation type must contain a separator (/).";
                else if (SituationType.Contains(' '))
                    ErrorText = "The situation type may not contain spaces.";
                else
                {
                    // Exactly one '/' gives two segments, and each must be non-empty, at most 64
                    // characters, and match ValidNamePattern. For example, "/open" fails on its
                    // empty first segment.
                    foreach (var segment in SituationType.Split('/'))
                    {
                        if (string.IsNullOrEmpty(segment))
                            ErrorText = "Invalid situation type format.";
                        else if (segment.Length > 64)
                            ErrorText = "Each situation type section is limited to 64 characters.";
                        else if (!Constants.ValidNamePattern.IsMatch(segment))
                            ErrorText = "Disallowed characters included.";
                    }
                }

                // See if the situation type is already being translated
                if (SettingsService.CustomSituationList.Any(sit =>
                sit.SituationType.ToLowerInvariant() == "external/" + SituationType.ToLowerInvariant()))
                    ErrorText = "This situation type is already in use.";

                // An empty type also has no separator, so this overrides the separator message set
                // earlier.
                if (string.IsNullOrEmpty(SituationType))
                    ErrorText = "The situation type can not be empty.";
            }

            // Check the name string
            if (!string.IsNullOrWhiteSpace(SituationName) && !Constants.ValidNamePattern.IsMatch(SituationName))
                NameErrorText = "Disallowed characters included.";
            // Checked after the pattern test so a blank or whitespace-only name always reports as
            // empty.
            if (string.IsNullOrWhiteSpace(SituationName))
                NameErrorText = "The situation name can not be empty.";
        }

        #endregion Methods
    }
}
