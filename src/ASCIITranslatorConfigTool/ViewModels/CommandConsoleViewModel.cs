/*
 * Drives a test console that connects over serial, TCP or UDP using the stored event-server
 * settings, builds and sends an ASCII command or a configured string, and logs each step with a
 * timestamp to ConsoleText. The constructor subscribes to two settings events and loads the
 * command list and connection settings; those events later reload the same data. The connect
 * command toggles: while IsConnected it closes the transport chosen by IsSerialConnection and
 * EthernetConnectionType, otherwise it opens it, and any Ethernet type other than UDP is handled
 * as TCP. The open transport is held in _serialPort, _tcpClient with _tcpStream, or _udpClient,
 * and a failed send closes it.
 */
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Utils;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Controls;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class CommandConsoleViewModel : CommonViewModelBase
    {
        #region Backing Fields
        private string _asciiString;
        private ObservableCollection<string> _asciiStrings = new ObservableCollection<string>();
        private BaudRateOptions _baudRate;
        private string _commandDelimiter;
        private ObservableCollection<CommandModel> _commands = new ObservableCollection<CommandModel>();
        private string _commandValue;
        private string _consoleText = string.Empty;
        private DataBitOptions _dataBit;
        private string _delimiterErrorText;
        private string _ethernetAddress;
        private EthernetConnectionTypes _ethernetConnectionType;
        private string _ethernetPort;
        /// <summary>
        /// Set after the first connection-settings load so that only that first load can switch the
        /// console into serial mode; later reloads leave the user's choice alone.
        /// </summary>
        private bool _hasLoaded;
        private bool _hasSerialPortNames;
        private bool _hasStringToAlarmMap;
        private bool _isConnected;
        private bool _isEthernetAddressInvalid;
        private bool _isPortNameInvalid;
        private bool _isPositionAfter;
        private bool _isSerialConnection;
        private string _parameterValue;
        private string _portName;
        private IList<string> _portNameOptions;
        private CommandModel _selectedCommand;
        private CommandParameterTypes _selectedParameterType;
        private SerialParityOptions _serialParity;
        private SerialPort _serialPort;
        private StopBitOptions _stopBit;
        private string _stringErrorText;
        private TcpClient _tcpClient;
        /// <summary>
        /// Taken from _tcpClient once it connects and used for every TCP write; it is closed before
        /// its client.
        /// </summary>
        private NetworkStream _tcpStream;
        private UdpClient _udpClient;
        private string _valueErrorText;
        #endregion

        public CommandConsoleViewModel()
        {
            ConnectCommand = new RelayCommand(ExecuteConnectCommand);
            NameSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteNameSelectionChangedCommand);
            ResetCommand = new RelayCommand(ExecuteResetCommand);
            SendCommand = new RelayCommand(ExecuteSendCommand);

            // Config-file changes reload the command lists, and server-settings changes reload the
            // connection fields.
            SettingsService.ConfigFileUpdated += SettingsServiceOnConfigFileUpdated;
            SettingsService.ASCIIEventServerSettingsUpdated += SettingsServiceOnASCIIEventServerSettingsUpdated;

            // Must be set before LoadCommandSettings, because it decides which of the two lists is
            // filled.
            HasStringToAlarmMap = SettingsService.HasStringToAlarmMap;

            LoadCommandSettings();
            LoadConnectionSettings();
        }
        #region Interface

        public RelayCommand ConnectCommand { get; }
        public RelayCommand<SelectionChangedEventArgs> NameSelectionChangedCommand { get; }
        public RelayCommand ResetCommand { get; }
        public RelayCommand SendCommand { get; }

        /// <summary>
        /// Resolved from the service locator on every access, not cached.
        /// </summary>
        public static ISettingsService SettingsService { get { return ServiceLocator.Current.GetInstance<ISettingsService>(); } }

        public string AsciiString
        {
            get { return _asciiString; }
            set
            {
                Set(ref _asciiString, value);
                // Changing the chosen string clears its error text.
                StringErrorText = string.Empty;
            }
        }
        public ObservableCollection<string> AsciiStrings
        {
            get { return _asciiStrings; }
            set
            {
                Set(ref _asciiStrings, value);
                StringErrorText = string.Empty;
            }
        }
        public BaudRateOptions BaudRate
        {
            get { return _baudRate; }
            set { Set(ref _baudRate, value); }
        }
        public string CommandDelimiter
        {
            get { return _commandDelimiter; }
            set
            {
                Set(ref _commandDelimiter, value);
                // Changing the delimiter clears its error text.
                DelimiterErrorText = string.Empty;
            }
        }
        public ObservableCollection<CommandModel> Commands
        {
            get { return _commands; }
            set { Set(ref _commands, value); }
        }
        public string CommandValue
        {
            get { return _commandValue; }
            set
            {
                Set(ref _commandValue, value);
                ValueErrorText = string.Empty;
            }
        }
        public string ConsoleText
        {
            get { return _consoleText; }
            set { Set(ref _consoleText, value); }
        }
        public DataBitOptions DataBit
        {
            get { return _dataBit; }
            set { Set(ref _dataBit, value); }
        }
        public string DelimiterErrorText
        {
            get { return _delimiterErrorText; }
            set { Set(ref _delimiterErrorText, value); }
        }
        public string EthernetAddress
        {
            get { return _ethernetAddress; }
            set
            {
                Set(ref _ethernetAddress, value);
                // Editing the address clears the invalid-address flag.
                IsEthernetAddressInvalid = false;
            }
        }
        public EthernetConnectionTypes EthernetConnectionType
        {
            get { return _ethernetConnectionType; }
            set { Set(ref _ethernetConnectionType, value); }
        }
        public string EthernetPort
        {
            get { return _ethernetPort; }
            set { Set(ref _ethernetPort, value); }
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
        public bool IsConnected
        {
            get { return _isConnected; }
            set { Set(ref _isConnected, value); }
        }
        public bool IsEthernetAddressInvalid
        {
            get { return _isEthernetAddressInvalid; }
            set { Set(ref _isEthernetAddressInvalid, value); }
        }
        public bool IsPortNameInvalid
        {
            get { return _isPortNameInvalid; }
            set { Set(ref _isPortNameInvalid, value); }
        }
        public bool IsPositionAfter
        {
            get { return _isPositionAfter; }
            set { Set(ref _isPositionAfter, value); }
        }
        public bool IsSerialConnection
        {
            get { return _isSerialConnection; }
            set { Set(ref _isSerialConnection, value); }
        }
        public string ParameterValue
        {
            get { return _parameterValue; }
            set { Set(ref _parameterValue, value); }
        }
        public string PortName
        {
            get { return _portName; }
            set { Set(ref _portName, value); }
        }
        public IList<string> PortNameOptions
        {
            get { return _portNameOptions; }
            set { Set(ref _portNameOptions, value); }
        }
        public CommandModel SelectedCommand
        {
            get { return _selectedCommand; }
            set
            {
                Set(ref _selectedCommand, value);
            }
        }
        public CommandParameterTypes SelectedParameterType
        {
            get { return _selectedParameterType; }
            set { Set(ref _selectedParameterType, value); }
        }
        public SerialParityOptions SerialParity
        {
            get { return _serialParity; }
            set { Set(ref _serialParity, value); }
        }
        public StopBitOptions StopBit
        {
            get { return _stopBit; }
            set { Set(ref _stopBit, value); }
        }
        public string StringErrorText
        {
            get { return _stringErrorText; }
            set { Set(ref _stringErrorText, value); }
        }
        public string ValueErrorText
        {
            get { return _valueErrorText; }
            set { Set(ref _valueErrorText, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Can be called when no port is open: it logs only when a port was actually closed, but
        /// always clears IsConnected.
        /// </summary>
        private void CloseSerialPort()
        {
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort = null;
                WriteToConsole("Closed Serial Port Connection");
            }
            IsConnected = false;
        }

        private void CloseTCPClient()
        {
            if (_tcpClient != null)
            {
                // The stream is closed and released before its client.
                if (_tcpStream != null)
                {
                    _tcpStream.Close();
                    _tcpStream = null;
                }
                _tcpClient.Close();
                _tcpClient = null;
                WriteToConsole("Closed TCP Connection");
            }
            IsConnected = false;
        }

        /// <summary>
        /// Like the other close methods, this logs only when a client existed and always clears
        /// IsConnected.
        /// </summary>
        private void CloseUDPClient()
        {
            if (_udpClient != null)
            {
                _udpClient.Close();
                _udpClient = null;
                WriteToConsole("Closed UDP Connection");
            }
            IsConnected = false;
        }

        private void ExecuteConnectCommand()
        {
            // Closing picks the transport from the current IsSerialConnection and
            // EthernetConnectionType values.
            if (IsConnected)
            {
                if (IsSerialConnection)
                {
                    CloseSerialPort();
                }
                else
                {
                    switch (EthernetConnectionType)
                    {
                        case EthernetConnectionTypes.UDP:
                            CloseUDPClient();
                            break;
                        default:
                            CloseTCPClient();
                            break;
                    }
                }
            }
            else
            {
                if (IsSerialConnection)
                {
                    OpenSerialPort();
                }
                else
                {
                    switch (EthernetConnectionType)
                    {
                        case EthernetConnectionTypes.UDP:
                            OpenUDPClient();
                            break;
                        default:
                            OpenTCPClient();
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Only the first newly selected item is used. List items must be CommandModel instances,
        /// because the cast is unchecked.
        /// </summary>
        private void ExecuteNameSelectionChangedCommand(SelectionChangedEventArgs args)
        {
            if (args.AddedItems.Count > 0)
            {
                CommandModel item = (CommandModel)args.AddedItems[0];
                LoadCommandValues(item);
            }
        }
        
        /// <summary>
        /// Reloads the connection fields from settings. While connected this does nothing, because
        /// LoadConnectionSettings returns early.
        /// </summary>
        private void ExecuteResetCommand()
        {
            LoadConnectionSettings();
        }

        /// <summary>
        /// The mapped string is sent as is. Otherwise the command is assembled from the command
        /// value, the parameter value and the delimiter. For example, value "PWR", parameter "5"
        /// and delimiter "\r" give "PWR5\r" when IsPositionAfter is true and "5PWR\r" when it is
        /// false. A command with no parameter has an empty ParameterValue, so it gives "PWR\r"
        /// either way.
        /// </summary>
        private void ExecuteSendCommand()
        {
            string consoleCommand;
            if (HasStringToAlarmMap)
            {
                consoleCommand = AsciiString;
            }
            else
            {
                consoleCommand = IsPositionAfter ? CommandValue + ParameterValue + CommandDelimiter : ParameterValue + CommandValue + CommandDelimiter;
            }
            // The send is logged before the transport is checked, so it is logged even when
            // nothing is connected.
            WriteToConsole("Sending " + ( HasStringToAlarmMap ? "string" : "command" ) + $" {consoleCommand}");
            if (IsSerialConnection)
            {
                try
                {
                    // With no open port the null-conditional makes this a no-op. A write that
                    // throws, for example after the 500 ms write timeout, is logged and the port
                    // is closed.
                    _serialPort?.Write(consoleCommand);
                }
                catch (Exception e)
                {
                    WriteToConsole("Failed to send command", e);
                    CloseSerialPort();
                }
            }
            else
            {
                switch (EthernetConnectionType)
                {
                    case EthernetConnectionTypes.UDP:
                        SendUDPCommand(consoleCommand);
                        break;
                    default:
                        SendTCPCommand(consoleCommand);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the settings enum to System.IO.Ports.Parity; None and any unlisted value become
        /// Parity.None.
        /// </summary>
        private Parity GetParityFromSettings(SerialParityOptions parity)
        {
            switch (parity)
            {
                case SerialParityOptions.Odd:
                    return Parity.Odd;
                case SerialParityOptions.Even:
                    return Parity.Even;
                case SerialParityOptions.Mark:
                    return Parity.Mark;
                case SerialParityOptions.Space:
                    return Parity.Space;
                case SerialParityOptions.None:
                default:
                    return Parity.None;
            }
        }

        /// <summary>
        /// Maps the settings enum to System.IO.Ports.StopBits; any unlisted value becomes
        /// StopBits.None.
        /// </summary>
        private StopBits GetStopBitsFromSettings(StopBitOptions stopBits)
        {
            switch (stopBits)
            {
                case StopBitOptions.StopBit1:
                    return StopBits.One;
                case StopBitOptions.StopBit2:
                    return StopBits.Two;
                case StopBitOptions.StopBit15:
                    return StopBits.OnePointFive;
                default:
                    return StopBits.None;
            }
        }
        /// <summary>
        /// Both lists are cleared, but only the one matching HasStringToAlarmMap is refilled, and
        /// its first entry is selected. When that list comes back empty, AsciiString,
        /// SelectedCommand and the command fields keep their previous values.
        /// </summary>
        private void LoadCommandSettings()
        {
            Commands.Clear();
            AsciiStrings.Clear();

            if (HasStringToAlarmMap)
            {
                foreach (var item in SettingsService.StringToAlarmMap.StringToAlarms)
                {
                    AsciiStrings.Add(item.ASCIIString);
                }
                if (AsciiStrings.Count > 0)
                {
                    AsciiString = AsciiStrings[0];
                }
            }
            else
            {
                foreach (var item in SettingsService.ASCIICommandConfig.Commands)
                {
                    Commands.Add(new CommandModel(item));
                }

                if (Commands.Count > 0)
                {
                    SelectedCommand = Commands[0];
                    // The SelectedCommand setter does not load values, so they are loaded
                    // explicitly here.
                    LoadCommandValues(SelectedCommand);
                }
            }
        }
        /// <summary>
        /// A null command changes nothing. A parameter type of "int" selects Integer; any other
        /// non-empty type selects DateTime; a missing or empty type selects None.
        /// </summary>
        private void LoadCommandValues(CommandModel command)
        {
            if (command == null) return;

            CommandValue = command.Value;
            CommandDelimiter = command.Delimiter;

            if (string.IsNullOrEmpty(command.Parameter?.Type))
            {
                SelectedParameterType = CommandParameterTypes.None;
            }
            else
            {
                SelectedParameterType = command.Parameter.Type == "int" ? CommandParameterTypes.Integer : CommandParameterTypes.DateTime;
            }

            // Cleared first so a previous command's parameter is not carried over when the new one
            // has none.
            ParameterValue = String.Empty;
            switch (SelectedParameterType)
            {
                case CommandParameterTypes.None:
                    // Returns before IsPositionAfter is updated, so it keeps the previous
                    // command's value. This is harmless because ParameterValue is empty.
                    return;
                case CommandParameterTypes.Integer:
                    // An integer parameter starts at its Min value.
                    ParameterValue = command.Parameter?.Min.ToString() ?? "0";
                    break;
                default:
                    // A DateTime parameter starts one minute before the current local time, in the
                    // sortable "s" pattern yyyy-MM-ddTHH:mm:ss.
                    var currentTime = DateTime.Now;
                    currentTime = currentTime.AddMinutes(-1);
                    ParameterValue = currentTime.ToString("s");
                    break;
            }

            // The parameter goes after the command value only when Position is exactly "after";
            // any other value, including null, puts it first.
            IsPositionAfter = command.Parameter?.Position == "after";
        }

        private void LoadConnectionSettings()
        {
            // Returns while connected so a reload cannot change the fields of the live connection.
            if (IsConnected) return;

            if (SettingsService.ASCIIEventServerSettings?.SerialPortSettings != null)
            {
                string portSettingName = SettingsService.ASCIIEventServerSettings.SerialPortSettings.PortName;
                if (!string.IsNullOrEmpty(portSettingName))
                {
                    // Only the first load switches to serial mode, and only when the server has a
                    // serial port name configured.
                    if (!_hasLoaded)
                    {
                        IsSerialConnection = true;
                    }
                    
                    // The port named in the server's serial settings is left out of the choices.
                    // For example, if the options were COM1 to COM3 and the server used COM1, the
                    // list would be COM2 and COM3, with COM2 selected.
                    PortNameOptions = Constants.PortNameOptions.Where(name => name != portSettingName).ToList();
                    if(PortNameOptions.Count > 0)
                    {
                        PortName = PortNameOptions[0];
                        HasSerialPortNames = true;
                    }
                }
                // Parity, baud rate, data bits and stop bits are loaded whenever serial settings
                // exist, even when the port name is empty.
                SerialParity = EnumConverters.GetSerialParity(SettingsService.ASCIIEventServerSettings.SerialPortSettings.Parity);
                BaudRate = EnumConverters.GetBaudRate(SettingsService.ASCIIEventServerSettings.SerialPortSettings.BaudRate);
                DataBit = EnumConverters.GetDataBit(SettingsService.ASCIIEventServerSettings.SerialPortSettings.DataBits);
                StopBit = EnumConverters.GetStopBit(SettingsService.ASCIIEventServerSettings.SerialPortSettings.StopBits);
            }

            if (SettingsService.ASCIIEventServerSettings?.EthernetSettings != null)
            {
                EthernetAddress = SettingsService.ASCIIEventServerSettings.EthernetSettings.Address;
                EthernetPort = SettingsService.ASCIIEventServerSettings.EthernetSettings.Port;
                EthernetConnectionType =
                    EnumConverters.GetConnectionType(SettingsService.ASCIIEventServerSettings.EthernetSettings.ConnectionType);
            }
            else
            {
                // Without Ethernet settings only the port gets a default; the address and
                // connection type keep their current values.
                EthernetPort = "5000";
            }

            if (!_hasLoaded)
            {
                _hasLoaded = true;
            }
        }

        /// <summary>
        /// Any open port is closed first, so opening twice never leaves two ports open. An empty
        /// PortName sets IsPortNameInvalid and returns without connecting. Any exception from
        /// building or opening the port is logged and IsConnected stays false.
        /// </summary>
        private void OpenSerialPort()
        {
            CloseSerialPort();

            try
            {
                if (string.IsNullOrEmpty(PortName))
                {
                    IsPortNameInvalid = true;
                    return;
                }

                _serialPort = new SerialPort()
                {
                    PortName = PortName,
                    BaudRate = EnumConverters.GetBaudRateNumber(BaudRate),
                    DataBits = EnumConverters.GetDataBitNumber(DataBit),
                    Parity = GetParityFromSettings(SerialParity),
                    StopBits = GetStopBitsFromSettings(StopBit),
                    Handshake = Handshake.None,
                    ReadTimeout = 500,
                    WriteTimeout = 500
                };

                _serialPort.Open();
                IsConnected = true;

                // Stop bits are printed with EnumConverters' text for the chosen option, not the
                // SerialPort value.
                WriteToConsole(
                    $"Successfully opened serial port {PortName} | Baud: {_serialPort.BaudRate} | DataBits: {_serialPort.DataBits} | Parity: {_serialPort.Parity} | StopBits: {EnumConverters.GetStopBitString(StopBit)}");
            }
            catch (Exception e)
            {
                WriteToConsole($"Failed to open serial port {PortName}", e);
                IsConnected = false;
            }
        }

        /// <summary>
        /// This TcpClient constructor connects synchronously. A non-numeric port makes
        /// Convert.ToInt32 throw, and any failure, like a refused connection, is caught and logged.
        /// </summary>
        private void OpenTCPClient()
        {
            CloseTCPClient();

            try
            {
                _tcpClient = new TcpClient(EthernetAddress, Convert.ToInt32(EthernetPort));
                WriteToConsole($"Opened TCP Connection {EthernetAddress}:{EthernetPort}");
                IsConnected = true;
                // The stream is taken after IsConnected is set, and SendTCPCommand refuses to
                // write until it exists.
                _tcpStream = _tcpClient.GetStream();
            }
            catch (Exception e)
            {
                WriteToConsole($"Failed to open TCP port {EthernetPort}", e);
            }
        }

        private void OpenUDPClient()
        {
            CloseUDPClient();

            try
            {
                // UDP has no handshake. This constructor only resolves the address and fixes the
                // default remote endpoint, so "Opened" does not mean a listener is present.
                _udpClient = new UdpClient(EthernetAddress, Convert.ToInt32(EthernetPort));
                WriteToConsole($"Opened UDP Connection {EthernetAddress}:{EthernetPort}");
                IsConnected = true;
            }
            catch (Exception e)
            {
                WriteToConsole($"Failed to open UDP port {EthernetPort}", e);
            }
        }

        private void SendTCPCommand(string consoleCommand)
        {
            // Returns without logging when not connected; the caller has already logged "Sending".
            if(_tcpClient == null || _tcpStream == null)
            {
                return;
            }
            try
            {
                // Encoding.ASCII turns any non-ASCII character into '?'. A write failure closes
                // the connection, so the user must reconnect.
                byte[] data = Encoding.ASCII.GetBytes(consoleCommand);
                _tcpStream.Write(data, 0, data.Length);

            }
            catch (Exception e)
            {
                WriteToConsole("Failed to send command", e);
                CloseTCPClient();
            }
        }

        private void SendUDPCommand(string consoleCommand)
        {
            if(_udpClient == null)
            {
                return;
            }
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(consoleCommand);
                // Sends one datagram to the endpoint set in OpenUDPClient. Errors are logged and
                // the client is closed, just as on the TCP path.
                _udpClient.Send(data, data.Length);

            }
            catch (Exception e)
            {
                WriteToConsole("Failed to send command", e);
                CloseUDPClient();
            }
        }

        /// <summary>
        /// Runs the same reload as the reset command, so it is also skipped while connected.
        /// </summary>
        private void SettingsServiceOnASCIIEventServerSettingsUpdated(object sender, EventArgs e)
        {
            LoadConnectionSettings();
        }

        private void SettingsServiceOnConfigFileUpdated(object sender, EventArgs e)
        {
            // The flag is refreshed before the lists are rebuilt, because it selects which list
            // LoadCommandSettings fills.
            HasStringToAlarmMap = SettingsService.HasStringToAlarmMap;

            LoadCommandSettings();
        }
        
        /// <summary>
        /// Appends one line in the form "HH:mm:ss: text." followed by a newline, so the console
        /// text only ever grows.
        /// </summary>
        private void WriteToConsole(string text)
        {
            ConsoleText += $"{DateTime.Now:HH:mm:ss}: {text}.{Environment.NewLine}";
        }

        /// <summary>
        /// Writes the same line as the single-argument overload, then a second timestamped line
        /// with the exception message.
        /// </summary>
        private void WriteToConsole(string text, Exception ex)
        {
            ConsoleText += $"{DateTime.Now:HH:mm:ss}: {text}.{Environment.NewLine}";
            ConsoleText += $"{DateTime.Now:HH:mm:ss}: Exception: {ex.Message}{Environment.NewLine}";
        }

        #endregion
    }
}
