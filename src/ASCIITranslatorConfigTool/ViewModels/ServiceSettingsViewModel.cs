/*
 * Backs a settings screen: it copies the event server settings, the ASCII command config and the
 * local settings from the located ISettingsService into bindable properties, then writes edited
 * values back through separate save commands for serial port, Ethernet, responses, general options
 * and Vx credentials. LoadSettings runs once, in the constructor, after the two settings-service
 * events are subscribed; after that only those events refresh the service status and the Has* file
 * flags. Save and test commands check their inputs first, set an Is*Invalid flag and return on the
 * first failure, and editing the matching property clears that flag again.
 */
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using System;
using System.Net;
using System.Text.RegularExpressions;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using Prism.Commands;
using static VxSdkNet.Results;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// Handlers assign values directly onto the settings objects exposed by SettingsService and
    /// then call the matching save method. A handler that stops on invalid input returns before any
    /// of those assignments, so nothing is changed for that call.
    /// </summary>
    internal class ServiceSettingsViewModel : CommonViewModelBase
    {
        #region Fields
        /// <summary>
        /// Backing fields for the bindable properties below; apart from their initializers, each is
        /// written only through its property, so Set raises the change notification.
        /// </summary>
        private string _ackResponse;
        private bool _areResponsesEnabled;
        private BaudRateOptions _baudRate;
        private DataBitOptions _dataBit;
        private LogLevels _debugLevel;
        private string _defaultSituationPrefix;
        private string _ethernetAddress;
        private EthernetConnectionTypes _ethernetConnectionType;
        private string _ethernetPort;
        /// <summary>
        /// The Has* flags mirror the SettingsService flags of the same name and are refreshed both
        /// in LoadSettings and on every ConfigFileUpdated event.
        /// </summary>
        private bool _hasAlarmConfiguration;
        private bool _hasASCIICommandConfig;
        private bool _hasASCIIEventServerSettings;
        private bool _hasASCIIScripts;
        private bool _hasCustomSituations;
        private bool _hasMonitorToCellMap;
        private bool _hasPresetMapping;
        private bool _hasSerialPortNames;
        private bool _hasStringToAlarmMap;
        private bool _isCommandConsoleTabVisible;
        private bool _isConnectionFailed;
        private bool _isConnectionSuccessful;
        private bool _isEthernetAddressInvalid;
        private bool _isEthernetEnabled;
        private bool _isGracePeriodActive;
        private bool _isLicenseExpired;
        private bool _isPortNameInvalid;
        private bool _isSerialPortEnabled;
        private bool _isStartButtonEnabled;
        private bool _isStopButtonEnabled;
        private bool _isTestConnectionInProgress;
        private bool _isTryPresetIndexEnabled;
        private bool _isVxCoreAddressInvalid;
        private bool _isVxPasswordInvalid;
        private bool _isVxUsernameInvalid;
        private string _nackResponse;
        private string _portName;
        private SerialParityOptions _serialParity;
        /// <summary>
        /// Holds the status text reported by the settings service; the code compares it only with
        /// the literals Running and Stopped, so any other text leaves both the start and stop
        /// buttons disabled.
        /// </summary>
        private string _serviceStatus;
        private string _serviceVersion = string.Empty;
        private string _startServiceLabel;
        private StopBitOptions _stopBit;
        /// <summary>
        /// LoadSettings skips assigning VxCoreAddress when the stored address is empty or equals
        /// one fixed literal, so this empty value then remains and the save and test commands flag
        /// it invalid.
        /// </summary>
        private string _vxCoreAddress = string.Empty;
        /// <summary>
        /// Stays 0 until LoadSettings copies the stored port; it is written back unchanged, with no
        /// range check, by the Vx save and test commands.
        /// </summary>
        private int _vxCorePort;
        private string _vxLoginStatus = string.Empty;
        private string _vxUsername = string.Empty;
        #endregion

        /// <summary>
        /// The handlers must be attached before LoadSettings, because the loaded values depend on
        /// the same service instance those events report on.
        /// </summary>
        public ServiceSettingsViewModel()
        {
            // After the first read in LoadSettings, only this event updates ServiceStatus, which
            // is why StartServiceLabel and the button flags are recomputed in both places.
            SettingsService.ServiceStatusChanged += SettingsServiceOnServiceStatusChanged;
            // Only the Has* file flags are refreshed on a config update; values the user is
            // editing on screen are left untouched.
            SettingsService.ConfigFileUpdated += SettingsServiceOnConfigFileUpdated;

            //Commands
            SaveSerialPortSettingsCommand = new DelegateCommand(ExecuteSaveSerialPortSettingsCommand);
            SaveEthernetSettingsCommand = new DelegateCommand(ExecuteSaveEthernetSettingsCommand);
            SaveAsciiServiceSettingsCommand = new DelegateCommand(ExecuteSaveAsciiServiceSettingsCommand);
            // Both Vx commands take the password box itself as their parameter and share a
            // CanExecute that always returns true, so the buttons never disable; the password is
            // read from MaskedText only at execution time.
            SaveVxSettingsCommand = new RelayCommand<IHaveMaskedText>(ExecuteSaveVxSettingsCommand, CanExecuteSaveVxSettingsCommand);
            StartServiceCommand = new DelegateCommand(ExecuteStartServiceCommand);
            StopServiceCommand = new DelegateCommand(ExecuteStopServiceCommand);
            TestVxSettingsCommand = new RelayCommand<IHaveMaskedText>(ExecuteTestVxSettingsCommand, CanExecuteSaveVxSettingsCommand);
            SaveResponseSettingsCommand = new DelegateCommand(ExecuteSaveResponseSettingsCommand);

            // Load Configuration Files
            LoadSettings();
        }

        #region Properties
        public DelegateCommand SaveAsciiServiceSettingsCommand { get; }

        public DelegateCommand SaveEthernetSettingsCommand { get; }

        public DelegateCommand SaveResponseSettingsCommand { get; }

        public DelegateCommand SaveSerialPortSettingsCommand { get; }

        public RelayCommand<IHaveMaskedText> SaveVxSettingsCommand { get; }

        public DelegateCommand StartServiceCommand { get; }

        public DelegateCommand StopServiceCommand { get; }

        public RelayCommand<IHaveMaskedText> TestVxSettingsCommand { get; }

        /// <summary>
        /// Each access resolves the service from ServiceLocator again; an edit made through one
        /// access is seen by a later access only if the locator returns the same instance.
        /// </summary>
        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

        /// <summary>
        /// Supplies the confirmation dialogs for starting, restarting and stopping the service, and
        /// the error dialog shown when one of those calls throws.
        /// </summary>
        public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

        public string AckResponse
        {
            get { return _ackResponse; }
            set { Set(ref _ackResponse, value); }
        }

        public bool AreResponsesEnabled
        {
            get { return _areResponsesEnabled; }
            set { Set(ref _areResponsesEnabled, value); }
        }

        public BaudRateOptions BaudRate
        {
            get { return _baudRate; }
            set { Set(ref _baudRate, value); }
        }

        /// <summary>
        /// Computed value: true when the serial port is enabled, or when Ethernet is enabled with a
        /// connection type other than TCP. For example, with Ethernet enabled on TCP and the serial
        /// port disabled, the result is false. Because it has no setter, the three setters it
        /// depends on raise its notification by name.
        /// </summary>
        public bool CanEnableResponses => IsSerialPortEnabled || (IsEthernetEnabled && EthernetConnectionType != EthernetConnectionTypes.TCP);

        public DataBitOptions DataBit
        {
            get { return _dataBit; }
            set { Set(ref _dataBit, value); }
        }

        public LogLevels DebugLevel
        {
            get { return _debugLevel; }
            set { Set(ref _debugLevel, value); }
        }

        public string DefaultSituationPrefix
        {
            get { return _defaultSituationPrefix; }
            set { Set(ref _defaultSituationPrefix, value); }
        }

        public string EthernetAddress
        {
            get { return _ethernetAddress; }
            set
            {
                // Any edit clears the invalid marker; only a rejected Ethernet save sets it again.
                Set(ref _ethernetAddress, value);
                IsEthernetAddressInvalid = false;
            }
        }

        public EthernetConnectionTypes EthernetConnectionType
        {
            get { return _ethernetConnectionType; }
            set
            {
                Set(ref _ethernetConnectionType, value);
                // Raised by hand because CanEnableResponses has no backing field and depends on
                // this value.
                NotifyPropertyChanged("CanEnableResponses");
            }
        }

        public string EthernetPort
        {
            get { return _ethernetPort; }
            set { Set(ref _ethernetPort, value); }
        }

        public bool HasAlarmConfiguration
        {
            get { return _hasAlarmConfiguration; }
            set { Set(ref _hasAlarmConfiguration, value); }
        }

        public bool HasASCIICommandConfig
        {
            get { return _hasASCIICommandConfig; }
            set { Set(ref _hasASCIICommandConfig, value); }
        }

        public bool HasASCIIEventServerSettings
        {
            get { return _hasASCIIEventServerSettings; }
            set { Set(ref _hasASCIIEventServerSettings, value); }
        }

        public bool HasASCIIScripts
        {
            get { return _hasASCIIScripts; }
            set { Set(ref _hasASCIIScripts, value); }
        }

        public bool HasCustomSituations
        {
            get { return _hasCustomSituations; }
            set { Set(ref _hasCustomSituations, value); }
        }

        public bool HasMonitorToCellMap
        {
            get { return _hasMonitorToCellMap; }
            set { Set(ref _hasMonitorToCellMap, value); }
        }

        public bool HasPresetMapping
        {
            get { return _hasPresetMapping; }
            set { Set(ref _hasPresetMapping, value); }
        }

        public bool HasSerialPortNames
        {
            get { return _hasSerialPortNames; }
            set { Set(ref _hasSerialPortNames, value); }
        }

        public bool HasStringToAlarmMap
        {
            get { return _hasStringToAlarmMap; }
            set { Set(ref _hasStringToAlarmMap, value); }
        }

        public bool IsCommandConsoleTabVisible
        {
            get { return _isCommandConsoleTabVisible; }
            set { Set(ref _isCommandConsoleTabVisible, value); }
        }

        public bool IsConnectionFailed
        {
            get { return _isConnectionFailed; }
            set { Set(ref _isConnectionFailed, value); }
        }

        public bool IsConnectionSuccessful
        {
            get { return _isConnectionSuccessful; }
            set { Set(ref _isConnectionSuccessful, value); }
        }

        public bool IsEthernetAddressInvalid
        {
            get { return _isEthernetAddressInvalid; }
            set { Set(ref _isEthernetAddressInvalid, value); }
        }

        public bool IsEthernetEnabled
        {
            get { return _isEthernetEnabled; }
            set
            {
                Set(ref _isEthernetEnabled, value);
                // Keeps CanEnableResponses in step with the Ethernet checkbox.
                NotifyPropertyChanged("CanEnableResponses");
            }
        }

        public bool IsGracePeriodActive
        {
            get { return _isGracePeriodActive; }
            set { Set(ref _isGracePeriodActive, value); }
        }

        public bool IsLicenseExpired
        {
            get { return _isLicenseExpired; }
            set { Set(ref _isLicenseExpired, value); }
        }

        public bool IsPortNameInvalid
        {
            get { return _isPortNameInvalid; }
            set { Set(ref _isPortNameInvalid, value); }
        }

        public bool IsSerialPortEnabled
        {
            get { return _isSerialPortEnabled; }
            set
            {
                Set(ref _isSerialPortEnabled, value);
                // Keeps CanEnableResponses in step with the serial checkbox.
                NotifyPropertyChanged("CanEnableResponses");
            }
        }

        public bool IsStartButtonEnabled
        {
            get { return _isStartButtonEnabled; }
            set { Set(ref _isStartButtonEnabled, value); }
        }

        public bool IsStopButtonEnabled
        {
            get { return _isStopButtonEnabled; }
            set { Set(ref _isStopButtonEnabled, value); }
        }

        public bool IsTestConnectionInProgress
        {
            get { return _isTestConnectionInProgress; }
            set { Set(ref _isTestConnectionInProgress, value); }
        }

        public bool IsTryPresetIndexEnabled
        {
            get { return _isTryPresetIndexEnabled; }
            set { Set(ref _isTryPresetIndexEnabled, value); }
        }

        public bool IsVxCoreAddressInvalid
        {
            get { return _isVxCoreAddressInvalid; }
            set { Set(ref _isVxCoreAddressInvalid, value); }
        }

        public bool IsVxPasswordInvalid
        {
            get { return _isVxPasswordInvalid; }
            set { Set(ref _isVxPasswordInvalid, value); }
        }

        public bool IsVxUsernameInvalid
        {
            get { return _isVxUsernameInvalid; }
            set { Set(ref _isVxUsernameInvalid, value); }
        }

        public string NackResponse
        {
            get { return _nackResponse; }
            set { Set(ref _nackResponse, value); }
        }

        public string PortName
        {
            get { return _portName; }
            set
            {
                Set(ref _portName, value);
                // Clears the marker that the serial save sets when PortName is empty; LoadSettings
                // also passes through here when it fills in a default port name.
                IsPortNameInvalid = false;
            }
        }

        public SerialParityOptions SerialParity
        {
            get { return _serialParity; }
            set { Set(ref _serialParity, value); }
        }

        public string ServiceStatus
        {
            get { return _serviceStatus; }
            set { Set(ref _serviceStatus, value); }
        }

        public string ServiceVersion
        {
            get { return _serviceVersion; }
            set { Set(ref _serviceVersion, value); }
        }

        public string StartServiceLabel
        {
            get { return _startServiceLabel; }
            set { Set(ref _startServiceLabel, value); }
        }

        public StopBitOptions StopBit
        {
            get { return _stopBit; }
            set { Set(ref _stopBit, value); }
        }

        public string VxCoreAddress
        {
            get { return _vxCoreAddress; }
            set
            {
                Set(ref _vxCoreAddress, value);
                // Also runs when the test command writes back the parsed address, so a successful
                // parse clears the marker.
                IsVxCoreAddressInvalid = false;
            }
        }

        public int VxCorePort
        {
            get { return _vxCorePort; }
            set { Set(ref _vxCorePort, value); }
        }

        public string VxLoginStatus
        {
            get { return _vxLoginStatus; }
            set { Set(ref _vxLoginStatus, value); }
        }

        public string VxUsername
        {
            get { return _vxUsername; }
            set
            {
                Set(ref _vxUsername, value);
                // Clears the marker set by the save or test command when the username was empty.
                IsVxUsernameInvalid = false;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Always returns true. Its only effect is to clear IsVxPasswordInvalid when it is queried
        /// and the password box has text; a null box or empty text leaves the flag as it is.
        /// </summary>
        private bool CanExecuteSaveVxSettingsCommand(IHaveMaskedText vxPasswordBox)
        {
            if (!string.IsNullOrEmpty(vxPasswordBox?.MaskedText))
                IsVxPasswordInvalid = false;

            return true;
        }

        /// <summary>
        /// Writes only values that differ from the stored ones, so saving with nothing changed
        /// writes no file. The event server settings can be saved twice in one call, once for
        /// TryPresetIndex and once for DebugLevel, when both have changed.
        /// </summary>
        private async void ExecuteSaveAsciiServiceSettingsCommand()
        {
            //Save ASCIIEventServer Settings
            if (SettingsService.ASCIIEventServerSettings.TryPresetIndex != IsTryPresetIndexEnabled)
            {
                SettingsService.ASCIIEventServerSettings.TryPresetIndex = IsTryPresetIndexEnabled;
                await SettingsService.SaveASCIIEventServerSettings();
            }

            // DebugLevel is stored as an int, so the LogLevels value is compared and assigned
            // through casts in both directions.
            if (SettingsService.ASCIIEventServerSettings.DebugLevel != (int)DebugLevel)
            {
                SettingsService.ASCIIEventServerSettings.DebugLevel = (int)DebugLevel;
                await SettingsService.SaveASCIIEventServerSettings();
            }

            //Save Local Settings
            bool saveLocalSettings = false;

            // Local setting changes are gathered in saveLocalSettings, so the local file is saved
            // at most once, after both checks.
            if (SettingsService.LocalSettings.IsCommandConsoleTabVisible != IsCommandConsoleTabVisible)
            {
                saveLocalSettings = true;
                SettingsService.LocalSettings.IsCommandConsoleTabVisible = IsCommandConsoleTabVisible;
            }

            // Compares the raw entry with the stored value before normalizing it, so an entry that
            // normalizes to the stored prefix is still written again.
            if (SettingsService.LocalSettings.DefaultSituationPrefix != DefaultSituationPrefix)
            {
                saveLocalSettings = true;

                if (!string.IsNullOrEmpty(DefaultSituationPrefix))
                {
                    // Normalizes the prefix: whitespace before a slash is dropped, every slash is
                    // removed, each remaining whitespace run becomes one underscore, and one
                    // trailing slash is appended. For example, "My  Prefix /" becomes "My
                    // Prefix/", then "My  Prefix", then "My_Prefix", and is stored as
                    // "My_Prefix/". Assigning through the property also shows the result on
                    // screen.
                    DefaultSituationPrefix = Regex.Replace(DefaultSituationPrefix, @"\s+/", "/");
                    DefaultSituationPrefix = DefaultSituationPrefix.Replace("/", string.Empty);
                    DefaultSituationPrefix = Regex.Replace(DefaultSituationPrefix, @"\s+", "_");
                    DefaultSituationPrefix += "/";
                }

                // A null or empty entry skips normalization and is stored as is, with no slash
                // appended.
                SettingsService.LocalSettings.DefaultSituationPrefix = DefaultSituationPrefix;
            }

            if (saveLocalSettings)
            {
                await SettingsService.SaveLocalSettings();
            }
        }

        /// <summary>
        /// Disabling Ethernet removes the Ethernet section by setting it to null; enabling it
        /// copies the address, port and connection type into the section. The event server settings
        /// are saved in both cases, but not when the address is rejected.
        /// </summary>
        private async void ExecuteSaveEthernetSettingsCommand()
        {
            if (!IsEthernetEnabled)
            {
                SettingsService.ASCIIEventServerSettings.EthernetSettings = null;
            }
            else
            {
                // The address must be non-empty, match Constants.ValidIpPattern and parse as an
                // IPAddress; the first check that fails stops the save. Unlike the Vx save, the
                // typed text is stored as entered, not the parsed form.
                if (string.IsNullOrEmpty(EthernetAddress) ||
                    !Constants.ValidIpPattern.IsMatch(EthernetAddress) ||
                    !IPAddress.TryParse(EthernetAddress, out IPAddress ethernetAddress))
                {
                    IsEthernetAddressInvalid = true;
                    return;
                }

                // Reuses the existing section so that any other values it holds are kept; a new
                // model is created only when none exists.
                if (SettingsService.ASCIIEventServerSettings.EthernetSettings == null)
                {
                    SettingsService.ASCIIEventServerSettings.EthernetSettings = new EthernetSettingsModel();
                }

                SettingsService.ASCIIEventServerSettings.EthernetSettings.Address = EthernetAddress;
                SettingsService.ASCIIEventServerSettings.EthernetSettings.Port = EthernetPort;
                // The connection type is stored as a string made by EnumConverters, and
                // LoadSettings turns it back with GetConnectionType.
                SettingsService.ASCIIEventServerSettings.EthernetSettings.ConnectionType = EnumConverters.GetConnectionTypeString(EthernetConnectionType);
            }

            await SettingsService.SaveASCIIEventServerSettings();
        }

        /// <summary>
        /// Disabling responses sets the Response section to null; enabling it copies the Ack and
        /// Nack text, which may be null or empty, into a new or existing section. The command
        /// config is then saved in both cases.
        /// </summary>
        private async void ExecuteSaveResponseSettingsCommand()
        {
            if (!AreResponsesEnabled)
            {
                SettingsService.ASCIICommandConfig.Response = null;
            }
            else
            {
                if (SettingsService.ASCIICommandConfig.Response == null)
                {
                    SettingsService.ASCIICommandConfig.Response = new ResponseModel();
                }

                SettingsService.ASCIICommandConfig.Response.Ack = AckResponse;
                SettingsService.ASCIICommandConfig.Response.Nack = NackResponse;
            }

            await SettingsService.SaveASCIICommandConfig();
        }

        /// <summary>
        /// Mirrors the Ethernet save for the serial section. The only input check is that PortName
        /// is non-empty; the parity, baud rate, data bit and stop bit choices are turned into the
        /// stored strings or numbers by EnumConverters.
        /// </summary>
        private async void ExecuteSaveSerialPortSettingsCommand()
        {
            if (!IsSerialPortEnabled)
            {
                SettingsService.ASCIIEventServerSettings.SerialPortSettings = null;
            }
            else
            {
                if (string.IsNullOrEmpty(PortName))
                {
                    IsPortNameInvalid = true;
                    return;
                }

                if (SettingsService.ASCIIEventServerSettings.SerialPortSettings == null)
                {
                    SettingsService.ASCIIEventServerSettings.SerialPortSettings = new SerialPortSettingsModel();
                }

                SettingsService.ASCIIEventServerSettings.SerialPortSettings.PortName = PortName;
                SettingsService.ASCIIEventServerSettings.SerialPortSettings.Parity = EnumConverters.GetSerialParityString(SerialParity);
                SettingsService.ASCIIEventServerSettings.SerialPortSettings.BaudRate = EnumConverters.GetBaudRateNumber(BaudRate);
                SettingsService.ASCIIEventServerSettings.SerialPortSettings.DataBits = EnumConverters.GetDataBitNumber(DataBit);
                SettingsService.ASCIIEventServerSettings.SerialPortSettings.StopBits = EnumConverters.GetStopBitString(StopBit);
            }

            await SettingsService.SaveASCIIEventServerSettings();
        }

        /// <summary>
        /// The checks run in order (address, then username, then password), so only the first
        /// failing field is flagged per click. The stored address is the parsed IPAddress turned
        /// back into a string, not the typed text.
        /// </summary>
        private async void ExecuteSaveVxSettingsCommand(IHaveMaskedText vxPasswordBox)
        {
            if (string.IsNullOrEmpty(VxCoreAddress) || !Constants.ValidIpPattern.IsMatch(VxCoreAddress) || !IPAddress.TryParse(VxCoreAddress, out IPAddress ipAddress))
            {
                IsVxCoreAddressInvalid = true;
                return;
            }

            if (string.IsNullOrEmpty(VxUsername))
            {
                IsVxUsernameInvalid = true;
                return;
            }

            if (string.IsNullOrEmpty(vxPasswordBox?.MaskedText))
            {
                IsVxPasswordInvalid = true;
                return;
            }

            SettingsService.ASCIIEventServerSettings.VxCoreAddress = ipAddress.ToString();
            SettingsService.ASCIIEventServerSettings.VxCorePort = VxCorePort;
            SettingsService.ASCIIEventServerSettings.VxUsername = VxUsername;
            // The password is taken from the box passed as command parameter, not from a property
            // of this view model.
            SettingsService.ASCIIEventServerSettings.VxPassword = vxPasswordBox.MaskedText;

            // The connection is attempted only when the save reports success, and it uses the
            // settings object just written.
            if (await SettingsService.SaveASCIIEventServerSettings())
            {
                await VxService.ConnectToVx(SettingsService.ASCIIEventServerSettings);
            }
        }

        /// <summary>
        /// When the status is Running, the button acts as a restart: it asks for confirmation and
        /// then calls StartService. Any other status starts the service without asking. An
        /// exception from either path is shown in an error dialog that carries its message.
        /// </summary>
        private async void ExecuteStartServiceCommand()
        {
            try
            {
                if (ServiceStatus != "Running")
                {
                    await SettingsService.StartService();
                }
                else
                {
                    DialogButtonModel cancel = new DialogButtonDefaultCancel("Cancel");
                    DialogButtonModel ok = new DialogButtonModel("OK");

                    ConfirmationDialogViewModel inputBox = new ConfirmationDialogViewModel(
                        "Restart Service", "Are you sure want to restart the ASCII VideoXpert Translator Service?", cancel, ok);

                    // GetValueOrDefault treats a dialog closed without a result the same as
                    // Cancel.
                    if (!WindowManager.ShowConfirmationDialog(inputBox).GetValueOrDefault())
                        return;

                    await SettingsService.StartService();
                    // Only the confirmed restart path writes this log entry; a plain start is not
                    // logged here.
                    Log.Info("ASCII VideoXpert Translator Service was restarted by user");
                }
            }
            catch (Exception e)
            {
                ErrorDialogViewModel errorDialog = new ErrorDialogViewModel("Service control failed",
                    "An error occurred while attempting to start the ASCII VideoXpert Translator Service:", e.Message, 500);

                WindowManager.ShowErrorDialog(errorDialog);
            }
        }

        /// <summary>
        /// Always asks for confirmation before stopping. The log line is written only after
        /// StopService returns without throwing.
        /// </summary>
        private async void ExecuteStopServiceCommand()
        {
            try
            {
                DialogButtonModel cancel = new DialogButtonDefaultCancel("Cancel");
                DialogButtonModel ok = new DialogButtonModel("OK");

                ConfirmationDialogViewModel inputBox = new ConfirmationDialogViewModel(
                    "Stop Service", "Are you sure want to stop the ASCII VideoXpert Translator Service?", cancel, ok);

                if (!WindowManager.ShowConfirmationDialog(inputBox).GetValueOrDefault())
                    return;

                await SettingsService.StopService();
                Log.Info("ASCII VideoXpert Translator Service was stopped by user");
            }
            catch (Exception e)
            {
                ErrorDialogViewModel errorDialog = new ErrorDialogViewModel("Service control failed",
                    "An error occurred while attempting to stop the ASCII VideoXpert Translator Service:", e.Message, 500);

                WindowManager.ShowErrorDialog(errorDialog);
            }
        }

        /// <summary>
        /// Runs the same checks as the Vx save, but inside try. The finally block therefore also
        /// runs on an early return: it clears IsTestConnectionInProgress and calls SetLoginStatus
        /// with the current TestConnectionLoginResult, even though no new test ran.
        /// </summary>
        private async void ExecuteTestVxSettingsCommand(IHaveMaskedText vxPasswordBox)
        {
            try
            {
                if (string.IsNullOrEmpty(VxCoreAddress) ||
                    !Constants.ValidIpPattern.IsMatch(VxCoreAddress) ||
                    !IPAddress.TryParse(VxCoreAddress, out IPAddress ipAddress))
                {
                    IsVxCoreAddressInvalid = true;
                    return;
                }

                if (string.IsNullOrEmpty(VxUsername))
                {
                    IsVxUsernameInvalid = true;
                    return;
                }

                if (string.IsNullOrEmpty(vxPasswordBox?.MaskedText))
                {
                    IsVxPasswordInvalid = true;
                    return;
                }

                // Writing the parsed form back through the property also clears
                // IsVxCoreAddressInvalid. The two result flags are reset so that only this run's
                // outcome is shown.
                VxCoreAddress = ipAddress.ToString();
                IsTestConnectionInProgress = true;
                IsConnectionFailed = false;
                IsConnectionSuccessful = false;

                // The test values are assigned onto the settings object that SettingsService
                // exposes; this handler itself never saves them.
                SettingsService.ASCIIEventServerSettings.VxCoreAddress = VxCoreAddress;
                SettingsService.ASCIIEventServerSettings.VxCorePort = VxCorePort;
                SettingsService.ASCIIEventServerSettings.VxUsername = VxUsername;
                SettingsService.ASCIIEventServerSettings.VxPassword = vxPasswordBox.MaskedText;

                IsConnectionSuccessful = await VxService.TestVxConnection(SettingsService.ASCIIEventServerSettings);
                // Exactly one of the two result flags ends up true after a completed test.
                IsConnectionFailed = !IsConnectionSuccessful;
            }
            catch (Exception)
            {
                // Any exception, from validation parsing or from the test itself, is reported as a
                // failed connection.
                IsConnectionFailed = true;
                IsConnectionSuccessful = false;
            }
            finally
            {
                IsTestConnectionInProgress = false;
                SetLoginStatus(VxService.TestConnectionLoginResult);
            }
        }

        /// <summary>
        /// The order of steps matters: AreResponsesEnabled is computed only after the serial and
        /// Ethernet flags are loaded, because CanEnableResponses reads them, and the default port
        /// name is applied only after any stored name has been copied.
        /// </summary>
        private void LoadSettings()
        {
            //Verify LocalConfig Files
            HasAlarmConfiguration = SettingsService.HasAlarmConfiguration;
            HasCustomSituations = SettingsService.HasCustomSituations;
            HasASCIICommandConfig = SettingsService.HasASCIICommandConfig;
            HasASCIIEventServerSettings = SettingsService.HasASCIIEventServerSettings;
            HasASCIIScripts = SettingsService.HasASCIIScripts;
            HasMonitorToCellMap = SettingsService.HasMonitorToCellMap;
            HasPresetMapping = SettingsService.HasPresetMapping;
            HasStringToAlarmMap = SettingsService.HasStringToAlarmMap;

            // General Settings
            ServiceStatus = SettingsService.ServiceStatus;
            ServiceVersion = SettingsService.ServiceVersion;
            // Running gives the Restart label and enables both buttons, Stopped enables only
            // Start, and any other status text disables both.
            StartServiceLabel = ServiceStatus == "Running" ? "Restart" : "Start";
            IsStartButtonEnabled = ServiceStatus == "Stopped" || ServiceStatus == "Running";
            IsStopButtonEnabled = ServiceStatus == "Running";

            // ASCII Event Server Settings
            IsTryPresetIndexEnabled = SettingsService.ASCIIEventServerSettings.TryPresetIndex;
            // Casts the stored int straight to LogLevels, so a number with no matching member is
            // kept as an unnamed enum value.
            DebugLevel = (LogLevels)SettingsService.ASCIIEventServerSettings.DebugLevel;
            VxCorePort = SettingsService.ASCIIEventServerSettings.VxCorePort;

            //ASCII Command Response
            AckResponse = SettingsService.ASCIICommandConfig?.Response?.Ack;
            // The null-conditional chain gives null Ack and Nack when the command config or its
            // Response section is missing.
            NackResponse = SettingsService.ASCIICommandConfig?.Response?.Nack;

            // Local Settings
            IsCommandConsoleTabVisible = SettingsService.LocalSettings.IsCommandConsoleTabVisible;
            DefaultSituationPrefix = SettingsService.LocalSettings.DefaultSituationPrefix;

            // Initialize VxCore Address
            if (!string.IsNullOrEmpty(SettingsService.ASCIIEventServerSettings.VxCoreAddress) && SettingsService.ASCIIEventServerSettings.VxCoreAddress != "10.221.213.232")
                VxCoreAddress = SettingsService.ASCIIEventServerSettings.VxCoreAddress;

            // Initialize Username
            if (!string.IsNullOrEmpty(SettingsService.ASCIIEventServerSettings.VxUsername))
                VxUsername = SettingsService.ASCIIEventServerSettings.VxUsername;

            // Serial Settings
            if (SettingsService.ASCIIEventServerSettings.SerialPortSettings != null)
            {
                // A serial section that is present is taken as the enabled state; its stored
                // strings are turned back into option enums by EnumConverters.
                IsSerialPortEnabled = true;
                PortName = SettingsService.ASCIIEventServerSettings.SerialPortSettings.PortName;
                SerialParity = EnumConverters.GetSerialParity(SettingsService.ASCIIEventServerSettings.SerialPortSettings.Parity);
                BaudRate = EnumConverters.GetBaudRate(SettingsService.ASCIIEventServerSettings.SerialPortSettings.BaudRate);
                DataBit = EnumConverters.GetDataBit(SettingsService.ASCIIEventServerSettings.SerialPortSettings.DataBits);
                StopBit = EnumConverters.GetStopBit(SettingsService.ASCIIEventServerSettings.SerialPortSettings.StopBits);
            }

            // Ethernet Settings
            if (SettingsService.ASCIIEventServerSettings.EthernetSettings != null)
            {
                IsEthernetEnabled = true;
                EthernetAddress = SettingsService.ASCIIEventServerSettings.EthernetSettings.Address;
                EthernetPort = SettingsService.ASCIIEventServerSettings.EthernetSettings.Port;
                EthernetConnectionType = EnumConverters.GetConnectionType(SettingsService.ASCIIEventServerSettings.EthernetSettings.ConnectionType);
            }
            else
            {
                // With no Ethernet section, the port field still shows 5000 and IsEthernetEnabled
                // stays false.
                EthernetPort = "5000";
            }

            // Responses show as enabled only when they are allowed and at least one reply text
            // exists. For example, with the serial port disabled, Ethernet on TCP and an Ack of
            // "OK", the result is false because CanEnableResponses is false.
            AreResponsesEnabled = CanEnableResponses && (!string.IsNullOrEmpty(AckResponse) || !string.IsNullOrEmpty(NackResponse));

            // Port Names
            if (Constants.PortNameOptions != null && Constants.PortNameOptions.Count > 0)
            {
                // This only ever sets the flag to true; when no options exist it keeps its default
                // of false.
                HasSerialPortNames = true;

                // Falls back to the first listed port only when no stored name was loaded.
                if (string.IsNullOrEmpty(PortName))
                    PortName = Constants.PortNameOptions[0];
            }
        }

        /// <summary>
        /// Recomputes the label and button flags with the same rules LoadSettings uses, so the
        /// screen matches the new status.
        /// </summary>
        private void SettingsServiceOnServiceStatusChanged(object sender, string status)
        {
            ServiceStatus = status;
            StartServiceLabel = ServiceStatus == "Running" ? "Restart" : "Start";
            IsStopButtonEnabled = ServiceStatus == "Running";
            IsStartButtonEnabled = ServiceStatus == "Stopped" || ServiceStatus == "Running";
        }

        /// <summary>
        /// Maps a login result to the license flags and a message. All three outputs are reset
        /// first, so a message from an earlier result never lingers, and OK leaves them all
        /// cleared.
        /// </summary>
        private void SetLoginStatus(Value result)
        {
            IsGracePeriodActive = false;
            IsLicenseExpired = false;
            VxLoginStatus = string.Empty;

            if (result == Value.OK)
                return; // Don't display login message for success

            if (result == Value.LicenseExpired)
            {
                IsLicenseExpired = true;
                VxLoginStatus = "Failed to connect to VideoXpert system: License Expired";
            }
            else if (result == Value.LicenseGracePeriodExpired)
            {
                // An expired grace period is reported through the same IsLicenseExpired flag as an
                // expired license; only the message differs.
                IsLicenseExpired = true;
                VxLoginStatus = "Failed to connect to VideoXpert system: License Grace Period Expired";
            }
            else if (result == Value.SdkLicenseGracePeriodActive)
            {
                IsGracePeriodActive = true;
                // The u format prints the expiry as a universal sortable date and time.
                VxLoginStatus = $"License grace period active. Expires: {VxService.TestConnectionGraceLicenseExpirationTime:u}";
            }
            else // Other failures
            {
                // For any other result, the enum member name is turned into the message.
                // Enum.GetName returns null for a value with no named member, and VxLoginStatus
                // then stays empty.
                string resultName = Enum.GetName(typeof(Value), result);

                if (resultName != null)
                {
                    // Inserts a space before each capital letter that starts a new word inside the
                    // name, keeping runs of capitals together. For example, NotAuthorized becomes
                    // "Not Authorized", and InvalidIPAddress becomes "Invalid IP Address", because
                    // IP is matched as one run before the capital A that begins Address.
                    VxLoginStatus = "Failed to connect to VideoXpert system: " + Regex.Replace(resultName,
                        @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1");
                }
            }
        }

        private void SettingsServiceOnConfigFileUpdated(object sender, EventArgs args)
        {
            //Verify LocalConfig Files
            HasAlarmConfiguration = SettingsService.HasAlarmConfiguration;
            // Repeats the file checks at the start of LoadSettings, so the Has* indicators follow
            // config files that change while the screen is open.
            HasCustomSituations = SettingsService.HasCustomSituations;
            HasASCIICommandConfig = SettingsService.HasASCIICommandConfig;
            HasASCIIEventServerSettings = SettingsService.HasASCIIEventServerSettings;
            HasASCIIScripts = SettingsService.HasASCIIScripts;
            HasMonitorToCellMap = SettingsService.HasMonitorToCellMap;
            HasPresetMapping = SettingsService.HasPresetMapping;
            HasStringToAlarmMap = SettingsService.HasStringToAlarmMap;
        }
        #endregion
    }
}
