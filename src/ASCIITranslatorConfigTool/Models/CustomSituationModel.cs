/*
 * Edits one custom situation. Its raw flags (Notify, AckNeeded, DisplayBanner, Audible,
 * ExpandBanner, AutoAcknowledge, SnoozeIntervals) travel to and from ASCIIEvents.CustomSituation,
 * and the model adds derived editing state. Four Is*Selected flags pick a notification mode.
 * LoadNotificationSettings reads that mode together with the raw flags and fills the Should*
 * values, the auto-acknowledge time and unit, and the snooze option selections. Every constructor
 * sets the raw fields first, then a mode flag, then calls LoadTimeOptions before
 * LoadNotificationSettings, because snooze selection works on the options LoadTimeOptions creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASCIIEvents;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Converters;

namespace ASCIITranslatorConfigTool.Models
{
    public class CustomSituationModel : SeObservableObject
    {
        private bool _ackNeeded;
        private bool _audible;
        /// <summary>
        /// -1 means no auto-acknowledgement. In the acknowledgement modes LoadNotificationSettings
        /// turns it into ShouldAutoAck false, and SetAutoAckValue shows it as 300 seconds.
        /// </summary>
        private int _autoAcknowledge;
        private bool _displayBanner;
        private bool _expandBanner;
        private bool _isAckSelected;
        private bool _isBannerAckSelected;
        private bool _isBannerSelected;
        private bool _isNoneSelected;
        private bool _log;
        private NotificationType _notificationType;
        private bool _notify;
        private int _selectedTime;
        private TimeUnits _selectedTimeUnit;
        private ServiceType _serviceType;
        private bool _shouldAllowSnooze;
        private bool _shouldAutoAck;
        private bool _shouldNotHideCellAlerts;
        private bool _shouldPlaySound;
        private string _snoozeIntervals = string.Empty;
        private SelectionObservableCollection<TimeOptionModel> _snoozeOptions = new SelectionObservableCollection<TimeOptionModel>();
        private string _sourceDeviceId = string.Empty;
        private string _sourceDeviceName = string.Empty;
        private string _name = string.Empty;
        /// <summary>
        /// Every constructor assigns Severity, so this 1 is replaced: by 5 for new situations and
        /// by the source's value otherwise.
        /// </summary>
        private int _severity = 1;
        /// <summary>
        /// Holds the last seconds value written by SetAutoAckValue, with -1 already replaced by
        /// 300.
        /// </summary>
        private int _totalSeconds;
        private SituationType _type;
        private string _situationType = string.Empty;

        /// <summary>
        /// Creates a new situation with default flags in None mode; all three arguments are
        /// optional.
        /// </summary>
        public CustomSituationModel(string name = null, string type = null, string serviceType = null)
        {
            AckNeeded = false;
            Audible = false;
            AutoAcknowledge = -1;
            ExpandBanner = true;
            DisplayBanner = true;
            Log = true;
            Notify = false;
            Severity = 5;
            SourceDeviceId = null;
            SourceDeviceName = null;
            // Stored as comma-separated seconds and parsed by GetSnoozeIntervals; "60,300,600"
            // gives 60, 300 and 600.
            SnoozeIntervals = "60,300,600";
            Name = name;
            SituationType = type;
            // Computed from the flags just set: Notify is false, so this is None.
            Notification = GetNotificationType();
            Type = InitializeType(type);
            // Null or an unmatched name falls back to Device.
            ServiceType = GetServiceType(serviceType);

            // None mode makes LoadNotificationSettings clear every Should* flag and all snooze
            // selections.
            IsNoneSelected = true;
            LoadTimeOptions();
            LoadNotificationSettings();
        }

        /// <summary>
        /// Builds the model from an ASCIIEvents.CustomSituation. ServiceType is always Device here,
        /// and the mode flag is derived from the loaded flags.
        /// </summary>
        public CustomSituationModel(ASCIIEvents.CustomSituation serSituation)
        {
            AckNeeded = serSituation.AckNeeded;
            Audible = serSituation.Audible;
            AutoAcknowledge = serSituation.AutoAcknowledge;
            ExpandBanner = serSituation.ExpandBanner;
            DisplayBanner = serSituation.DisplayBanner;
            Log = serSituation.Log;
            Notify = serSituation.Notify;
            Severity = serSituation.Severity;
            SourceDeviceId = serSituation.SourceDeviceId;
            SourceDeviceName = serSituation.SourceDeviceId;
            SnoozeIntervals = serSituation.SnoozeIntervals;
            Name = serSituation.Name;
            SituationType = serSituation.SituationType;
            Notification = GetNotificationType();
            Type = InitializeType(serSituation.SituationType);
            ServiceType = ServiceType.Device;

            // Uses the same rules as GetNotificationType, so the mode flag matches Notification.
            // For example, Notify true, AckNeeded true and DisplayBanner false selects
            // IsAckSelected. Notify false selects None whatever AckNeeded holds.
            if (AckNeeded && Notify)
            {
                if (DisplayBanner) { IsBannerAckSelected = true; }
                else { IsAckSelected = true; }
            }
            else if (Notify) { IsBannerSelected = true; }
            else { IsNoneSelected = true; }

            LoadTimeOptions();
            LoadNotificationSettings();
        }

        /// <summary>
        /// Copies the raw fields through UpdateSituationDetails, then copies the mode flags as they
        /// stand rather than deriving them, so the copy keeps the other model's selection. The
        /// Should* values and snooze selections are then rebuilt on this instance's own option
        /// list. A null argument passes UpdateSituationDetails but throws NullReferenceException at
        /// the first mode flag.
        /// </summary>
        public CustomSituationModel(CustomSituationModel other)
        {
            UpdateSituationDetails(other);

            IsNoneSelected = other.IsNoneSelected;
            IsBannerSelected = other.IsBannerSelected;
            IsBannerAckSelected = other.IsBannerAckSelected;
            IsAckSelected = other.IsAckSelected;
            LoadTimeOptions();
            LoadNotificationSettings();
        }

        public bool AckNeeded
        {
            get => _ackNeeded;
            set => Set(ref _ackNeeded, value, nameof(AckNeeded));
        }

        public bool Audible
        {
            get => _audible;
            set => Set(ref _audible, value, nameof(Audible));
        }

        public int AutoAcknowledge
        {
            get => _autoAcknowledge;
            set => Set(ref _autoAcknowledge, value, nameof(AutoAcknowledge));
        }

        public bool DisplayBanner
        {
            get => _displayBanner;
            set => Set(ref _displayBanner, value, nameof(DisplayBanner));
        }

        public bool ExpandBanner
        {
            get => _expandBanner;
            set => Set(ref _expandBanner, value, nameof(ExpandBanner));
        }

        public bool IsAckSelected
        {
            get => _isAckSelected;
            set => Set(ref _isAckSelected, value, nameof(IsAckSelected));
        }

        public bool IsBannerAckSelected
        {
            get => _isBannerAckSelected;
            set => Set(ref _isBannerAckSelected, value, nameof(IsBannerAckSelected));
        }

        public bool IsBannerSelected
        {
            get => _isBannerSelected;
            set => Set(ref _isBannerSelected, value, nameof(IsBannerSelected));
        }

        public bool IsNoneSelected
        {
            get => _isNoneSelected;
            set => Set(ref _isNoneSelected, value, nameof(IsNoneSelected));
        }

        public bool Log
        {
            get => _log;
            set => Set(ref _log, value, nameof(Log));
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value, nameof(Name));
        }

        public NotificationType Notification
        {
            get => _notificationType;
            set => Set(ref _notificationType, value, nameof(Notification));
        }

        public bool Notify
        {
            get => _notify;
            set => Set(ref _notify, value, nameof(Notify));
        }

        public int SelectedTime
        {
            get => _selectedTime;
            set => Set(ref _selectedTime, value, nameof(SelectedTime));
        }

        public TimeUnits SelectedTimeUnit
        {
            get => _selectedTimeUnit;
            set => Set(ref _selectedTimeUnit, value, nameof(SelectedTimeUnit));
        }

        /// <summary>
        /// Only this class and its subclasses can set it; outside code can only read it.
        /// </summary>
        public ServiceType ServiceType
        {
            get => _serviceType;
            protected set => Set(ref _serviceType, value, nameof(ServiceType));
        }

        public int Severity
        {
            get => _severity;
            set => Set(ref _severity, value, nameof(Severity));
        }

        public bool ShouldAllowSnooze
        {
            get => _shouldAllowSnooze;
            set => Set(ref _shouldAllowSnooze, value, nameof(ShouldAllowSnooze));
        }

        public bool ShouldAutoAck
        {
            get => _shouldAutoAck;
            set => Set(ref _shouldAutoAck, value, nameof(ShouldAutoAck));
        }

        public bool ShouldNotHideCellAlerts
        {
            get => _shouldNotHideCellAlerts;
            set => Set(ref _shouldNotHideCellAlerts, value, nameof(ShouldNotHideCellAlerts));
        }

        public bool ShouldPlaySound
        {
            get => _shouldPlaySound;
            set => Set(ref _shouldPlaySound, value, nameof(ShouldPlaySound));
        }

        public string SituationType
        {
            get => _situationType;
            set => Set(ref _situationType, value, nameof(SituationType));
        }

        public string SnoozeIntervals
        {
            get => _snoozeIntervals;
            set => Set(ref _snoozeIntervals, value, nameof(SnoozeIntervals));
        }

        public SelectionObservableCollection<TimeOptionModel> SnoozeOptions
        {
            get => _snoozeOptions;
            set => Set(ref _snoozeOptions, value, nameof(SnoozeOptions));
        }

        public string SourceDeviceId
        {
            get => _sourceDeviceId;
            set => Set(ref _sourceDeviceId, value, nameof(SourceDeviceId));
        }

        public string SourceDeviceName
        {
            get => _sourceDeviceName;
            set => Set(ref _sourceDeviceName, value, nameof(SourceDeviceName));
        }

        public SituationType Type
        {
            get => _type;
            set => Set(ref _type, value, nameof(Type));
        }

        #region Methods
        /// <summary>
        /// A null list clears every option. Any other list first clears, then selects each option
        /// whose Element.TotalSeconds equals a value freshly parsed by GetSnoozeIntervals. The
        /// list's contents therefore only choose between the two branches. Parsed values with no
        /// matching option are ignored.
        /// </summary>
        private void EnableSnoozeOptions(IList<int> options)
        {
            if (options == null)
            {
                SnoozeOptions.ForEach(so => so.IsSelected = false);
            }
            else
            {
                // Clearing first drops selections from an earlier call that the current intervals
                // no longer contain.
                EnableSnoozeOptions(null);

                var intervals = GetSnoozeIntervals();
                var validIntervals = SnoozeOptions.Where(so => intervals.Any(si => si == so.Element.TotalSeconds));
                foreach (var interval in validIntervals)
                {
                    interval.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Derives the mode from the raw flags, checking Notify first. Notify false gives None.
        /// Notify true with AckNeeded false gives Banner. When both are true, DisplayBanner picks
        /// BannerRequiringAcknowledgement if set and Acknowledgement if not, which is the only case
        /// where DisplayBanner matters.
        /// </summary>
        public NotificationType GetNotificationType()
        {
            if (AckNeeded && Notify)
            {
                if (DisplayBanner) { return NotificationType.BannerRequiringAcknowledgement; }
                else { return NotificationType.Acknowledgement; }
            }
            else if (Notify) { return NotificationType.Banner; }
            return NotificationType.None;
        }

        /// <summary>
        /// Matches the name exactly and case-sensitively. Null, empty or differently cased text
        /// such as "device" takes the default.
        /// </summary>
        private ServiceType GetServiceType(string serviceType)
        {
            switch(serviceType)
            {
                case "AccessPoint": return ServiceType.AccessPoint;
                case "AlarmInput": return ServiceType.AlarmInput;
                case "DataSource": return ServiceType.DataSource;
                case "DataStorage": return ServiceType.DataStorage;
                case "Device": return ServiceType.Device;
                case "Monitor": return ServiceType.Monitor;
                case "RelayOutput": return ServiceType.RelayOutput;
                default: return ServiceType.Device; //most likely service type (will need to be verified if given a device)
            }
        }

        /// <summary>
        /// Splits SnoozeIntervals on commas and converts each part with Convert.ToInt32, which
        /// accepts surrounding spaces as in "60, 300". Null or empty text gives an empty list. A
        /// part that is empty, not a number or out of int range stops parsing. For "60,,300" the
        /// exception is logged and the list keeps only the values before the bad part, here 60.
        /// </summary>
        public List<int> GetSnoozeIntervals()
        {
            var results = new List<int>();

            try
            {
                if (!string.IsNullOrEmpty(SnoozeIntervals))
                {
                    var snoozeIntervals = SnoozeIntervals.Split(',');
                    results.AddRange(snoozeIntervals.Select(snooze => Convert.ToInt32(snooze)));
                }
            }
            catch (Exception e)
            {
                Dranetia.Phoenix.Common.Logging.Log.DebugException("Exception parsing snooze intervals", e);
            }

            return results;
        }

        /// <summary>
        /// Exports the raw fields only. Notification, the mode flags, the Should* values,
        /// SelectedTime and the snooze option selections are not copied, so they reach the export
        /// only through the raw fields they were derived from.
        /// </summary>
        public ASCIIEvents.CustomSituation GetVxCustomSituation()
        {
            return new ASCIIEvents.CustomSituation
            {
                SituationType = SituationType,
                SourceDeviceId = SourceDeviceId,
                Name = Name,
                Severity = Severity,
                Log = Log,
                Notify = Notify,
                DisplayBanner = DisplayBanner,
                ExpandBanner = ExpandBanner,
                Audible = Audible,
                AckNeeded = AckNeeded,
                AutoAcknowledge = AutoAcknowledge,
                SnoozeIntervals = SnoozeIntervals
            };
        }

        /// <summary>
        /// Null or empty text gives Situation. Otherwise the text before the first '/' is trimmed
        /// and parsed ignoring case, so "x / y" parses "x", and text with no '/' is parsed whole.
        /// Text that matches no member gives Unknown. Enum.TryParse also accepts a numeric string.
        /// </summary>
        private SituationType InitializeType(string type)
        {
            if (string.IsNullOrEmpty(type)) { return Dranetia.Phoenix.Common.Model.SituationType.Situation; }
            if (!Enum.TryParse(type.Split('/')[0].Trim(), true, out SituationType t)) { t = Dranetia.Phoenix.Common.Model.SituationType.Unknown; }
            return t;
        }

        /// <summary>
        /// Checks the mode flags in the order None, Banner, BannerAck, Ack and applies the first
        /// one that is set; if none is set, nothing changes. Only the three notifying modes call
        /// SetAutoAckValue, so in None mode SelectedTime and SelectedTimeUnit keep their earlier
        /// values.
        /// </summary>
        public void LoadNotificationSettings()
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
                ShouldPlaySound = Audible;
                // Banner mode always turns auto-acknowledge on, even when AutoAcknowledge is -1,
                // which SetAutoAckValue then shows as 5 minutes.
                ShouldAutoAck = true;
                SetAutoAckValue(AutoAcknowledge);
                ShouldAllowSnooze = false;
                EnableSnoozeOptions(null);
                ShouldNotHideCellAlerts = ExpandBanner;
            }
            else if (IsBannerAckSelected)
            {
                ShouldPlaySound = Audible;
                ShouldAutoAck = AutoAcknowledge != -1;
                SetAutoAckValue(AutoAcknowledge);
                // Snooze is allowed when at least one interval parses. Text such as "abc" gives an
                // empty list and so no snooze.
                ShouldAllowSnooze = GetSnoozeIntervals().Count > 0;
                EnableSnoozeOptions(GetSnoozeIntervals());
                ShouldNotHideCellAlerts = ExpandBanner;
            }
            else if (IsAckSelected)
            {
                ShouldPlaySound = Audible;
                ShouldAutoAck = AutoAcknowledge != -1;
                SetAutoAckValue(AutoAcknowledge);
                ShouldAllowSnooze = false;
                EnableSnoozeOptions(null);
                ShouldNotHideCellAlerts = ExpandBanner;
            }
        }

        /// <summary>
        /// Clears first so that repeated calls leave five options rather than a growing list. The
        /// options are 1, 5, 15, 30 and 60 minutes.
        /// </summary>
        private void LoadTimeOptions()
        {
            SnoozeOptions.Clear();
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(1 /* minute */, 0 /* seconds */)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(5 /* minutes */, 0 /* seconds */)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(15 /* minutes */, 0 /* seconds */)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(30 /* minutes */, 0 /* seconds */)));
            SnoozeOptions.Add(new SelectionItem<TimeOptionModel>(new TimeOptionModel(60 /* minutes */, 0 /* seconds */)));
        }

        /// <summary>
        /// Turns seconds into the largest whole unit: 86400 gives 1 Days, 7200 gives 2 Hours and 90
        /// gives 90 Seconds. -1 becomes 300 and so 5 Minutes. Zero divides evenly by every unit and
        /// comes out as 0 Days.
        /// </summary>
        public void SetAutoAckValue(int autoAck)
        {
            // assume units are seconds if no clean factorization into minutes/hours/days
            _totalSeconds = autoAck == -1 ? 300 : autoAck;

            if (_totalSeconds % (24 * 60 * 60) == 0)
            {
                SelectedTime = _totalSeconds / (24 * 60 * 60);
                SelectedTimeUnit = TimeUnits.Days;
            }
            else if ((_totalSeconds % (60 * 60)) == 0)
            {
                SelectedTime = _totalSeconds / (60 * 60);
                SelectedTimeUnit = TimeUnits.Hours;
            }
            else if ((_totalSeconds % 60) == 0)
            {
                SelectedTime = _totalSeconds / 60;
                SelectedTimeUnit = TimeUnits.Minutes;
            }
            else
            {
                SelectedTime = _totalSeconds;
                SelectedTimeUnit = TimeUnits.Seconds;
            }
        }

        /// <summary>
        /// Copies the raw fields and ServiceType from another model and recomputes Notification and
        /// Type; a null argument is ignored. The mode flags and Should* values are left as they
        /// were, so a caller that wants them refreshed must set the mode and call
        /// LoadNotificationSettings.
        /// </summary>
        public void UpdateSituationDetails(CustomSituationModel situationDetails)
        {
            if (situationDetails == null) { return; }
            Name = situationDetails.Name;
            SituationType = situationDetails.SituationType;
            AckNeeded = situationDetails.AckNeeded;
            Audible = situationDetails.Audible;
            AutoAcknowledge = situationDetails.AutoAcknowledge;
            ExpandBanner = situationDetails.ExpandBanner;
            DisplayBanner = situationDetails.DisplayBanner;
            Log = situationDetails.Log;
            Notify = situationDetails.Notify;
            Severity = situationDetails.Severity;
            SourceDeviceId = situationDetails.SourceDeviceId;
            SourceDeviceName = situationDetails.SourceDeviceName;
            SnoozeIntervals = situationDetails.SnoozeIntervals;
            Notification = GetNotificationType();
            Type = InitializeType(situationDetails.SituationType);
            ServiceType = situationDetails.ServiceType;
        }
        #endregion
    }
}
