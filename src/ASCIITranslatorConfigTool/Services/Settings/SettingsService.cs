/*
 * Loads, holds and saves the translator service's XML configuration files, and watches the Windows
 * service that uses them. Construction finds the service through WMI, which fixes the folder that
 * every file path resolves to. It then loads each file into a model, hands the decrypted server
 * settings to the Vx connection and starts a background poll of the service status. Each Save
 * method serializes one model to its file, updates the matching Has flag and raises
 * ConfigFileUpdated, and a failure shows an error dialog instead of throwing. Credentials are
 * stored protected with machine-scoped DPAPI behind a marker prefix, and Dispose stops the status
 * poll.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Properties;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils.Logging;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Windows;
using ASCIIEvents;
using Log = Dranetia.Phoenix.Common.Logging.Log;


namespace ASCIITranslatorConfigTool.Services.Settings
{
  using Settings = ASCIITranslatorConfigTool.Properties.Settings;

  internal class SettingsService : ISettingsService
  {
    /// <summary>
    /// Prefix that marks a credential as DPAPI-protected. GetASCIIEventServerSettings reads values
    /// without it as plain Base64 text.
    /// </summary>
    private const string StartEncodedString = "!!!";
    /// <summary>
    /// Extra entropy passed to both Protect and Unprotect. A value can only be unprotected with
    /// these same bytes.
    /// </summary>
    private static readonly byte[] Entropy = Encoding.Unicode.GetBytes(@"{ENTROPY-PLACEHOLDER}");
    
    /// <summary>
    /// Static, so every instance shares it. LocateService sets it to the service's install folder;
    /// while it is empty, GetFullPath falls back to the tool's own folder.
    /// </summary>
    private static string _rootPath = string.Empty;

    private bool _doesServiceExist;
    private CancellationTokenSource _monitorServiceStatusCts;
    private Task _monitorServiceStatusTask;
    /// <summary>
    /// Set to true when either loaded credential carries the prefix, and never set back to false.
    /// It chooses how SaveASCIIEventServerSettings cleans the values before protecting them.
    /// </summary>
    private bool _usesEncoding;

    /// <summary>
    /// Holds a ServiceControllerStatus name such as "Running" or "StopPending", or one of "Not
    /// Found", "Starting" or "Restarting".
    /// </summary>
    private string _serviceStatus = "Stopped";

    public ObservableCollection<CustomSituationModel> CustomSituationList { get; } =
      new ObservableCollection<CustomSituationModel>();

    /// <summary>
    /// The order matters. LocateService must set _rootPath before ReloadSettings resolves the file
    /// paths, and the Vx connection needs the credentials that the reload has just decrypted.
    /// </summary>
    public SettingsService()
    {
      SetToolVersion();
      LocateService();
      ReloadSettings();

      VxService.ConnectToVx(ASCIIEventServerSettings);

      MonitorServiceStatus();
    }

    public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

    public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

    public void Dispose()
    {
      // Kept in a local because the poll loop sets the field to null when it exits, which could
      // happen while this method runs.
      CancellationTokenSource monitorServiceStatusCts = _monitorServiceStatusCts;
      monitorServiceStatusCts?.Cancel();
      if (_monitorServiceStatusTask != null)
      {
        // Blocks until the poll loop ends. Cancelling also cuts short its 3-second delay, so the
        // wait is at most one status query.
        Task.WaitAny(_monitorServiceStatusTask);
      }
      monitorServiceStatusCts?.Dispose();
      _monitorServiceStatusTask?.Dispose();
    }

    public event EventHandler<string> ServiceStatusChanged;

    public event EventHandler ConfigFileUpdated;

    public event EventHandler ASCIIEventServerSettingsUpdated;

    public event EventHandler LocalSettingsUpdated;

    public AlarmConfigModel AlarmConfig { get; set; }

    public ASCIICommandConfigurationModel ASCIICommandConfig { get; set; }

    public ASCIIEventServerSettingsModel ASCIIEventServerSettings { get; set; }

    public ASCIIScriptsModel ASCIIScripts { get; set; }

    public MonitorToCellMapModel MonitorToCellMap { get; set; }

    public PresetMappingModel PresetMapping { get; set; }

    public StringToAlarmMapModel StringToAlarmMap { get; set; }

    public LocalSettingsModel LocalSettings { get; set; }

    public bool HasAlarmConfiguration { get; set; }

    public bool HasASCIICommandConfig { get; set; }

    public bool HasASCIIEventServerSettings { get; set; }

    public bool HasASCIIScripts { get; set; }

    public bool HasMonitorToCellMap { get; set; }

    public bool HasPresetMapping { get; set; }

    public bool HasStringToAlarmMap { get; set; }

    public bool HasCustomSituations { get; set; }

    public string ServiceVersion { get; set; }

    public string ToolVersion { get; set; }

    public string ServiceStatus
    {
      get
      {
        return _serviceStatus;
      }

      set
      {
        // Raised only on a real change and before the field is stored, so a handler that reads
        // ServiceStatus still sees the old value. When the monitor loop sets it, the event fires
        // on a thread-pool thread.
        if (_serviceStatus != value)
        {
          ServiceStatusChanged?.Invoke(this, value);
        }
        _serviceStatus = value;
      }
    }

    public Task<bool> SaveASCIIEventServerSettings()
    {
      // Works on a copy, so the in-memory model keeps the plain credentials while only the copy is
      // protected.
      ASCIIEventServerSettingsModel ascii = new ASCIIEventServerSettingsModel(ASCIIEventServerSettings);
      // Both branches write prefixed values when Protect succeeds. Only files that already held
      // prefixed values get CR/LF stripped and whitespace trimmed first. A blank value is written
      // as an empty string.
      if (_usesEncoding)
      {
        ascii.VxUsername = ASCIIEventServerSettings.VxUsername.Replace("\r", "");
        ascii.VxUsername = ascii.VxUsername.Replace("\n", "");
        ascii.VxUsername = ascii.VxUsername.Trim();
        ascii.VxUsername = Encrypt(ascii.VxUsername);
        ascii.VxPassword = ASCIIEventServerSettings.VxPassword.Replace("\r", "");
        ascii.VxPassword = ascii.VxPassword.Replace("\n", "");
        ascii.VxPassword = ascii.VxPassword.Trim();
        ascii.VxPassword = Encrypt(ascii.VxPassword);
      }
      else
      {
        ascii.VxUsername = Encrypt(ASCIIEventServerSettings.VxUsername);
        ascii.VxPassword = Encrypt(ASCIIEventServerSettings.VxPassword);
      }

      // SaveConfiguration has already shown the error dialog, so a failure just returns false
      // without setting the flag or raising events.
      if (!SaveConfiguration(GetFullPath(@"ASCIIEventServerSettings.xml"), ascii))
      {
        return Task.FromResult(false);
      }

      HasASCIIEventServerSettings = true;
      ConfigFileUpdated?.Invoke(this, null);
      ASCIIEventServerSettingsUpdated?.Invoke(this, null);
      return Task.FromResult(true);
    }

    public Task SaveLocalSettings()
    {
      // Stored in the application's Properties.Settings, not in the service folder.
      Settings.Default.DefaultSituationPrefix = LocalSettings.DefaultSituationPrefix;
      Settings.Default.IsCommandConsoleTabVisible = LocalSettings.IsCommandConsoleTabVisible;
      Settings.Default.Save();

      LocalSettingsUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task SaveCustomSituations()
    {
      // Each model is converted into the serializable form. The flag is set to true whenever the
      // write succeeds, even for an empty list.
      CustomSituations customSituations = new CustomSituations
      {
        customSituations = new CustomSituation[CustomSituationList.Count]
      };

      for (int i = 0; i < CustomSituationList.Count; i++)
      {
        customSituations.customSituations[i] = CustomSituationList[i].GetVxCustomSituation();
      }

      if (!SaveConfiguration(GetFullPath(@"CustomSituations.xml"), customSituations))
      {
        return Task.CompletedTask;
      }

      HasCustomSituations = true;
      ConfigFileUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task SaveAlarmConfiguration()
    {
      if (!SaveConfiguration(GetFullPath(@"AlarmConfiguration.xml"), AlarmConfig.GetVxAlarmConfiguration()))
      {
        return Task.CompletedTask;
      }

      HasAlarmConfiguration = true;
      ConfigFileUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task StopService()
    {
      if (!_doesServiceExist)
      {
        ASCIITranslatorConfigTool.Utils.Logging.Log.Error("Windows Service [ASCII Vx Translator Service] not installed");
        return Task.CompletedTask;
      }

      // Addressed by service name, while LocateService matches the display name.
      using (ServiceController serviceController = new ServiceController(@"ASCII Vx Translator Service"))
      {
        try
        {
          serviceController.Stop();
          // WaitForStatus without a timeout blocks the caller until the service reports Stopped.
          serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
        }
        catch (Exception ex)
        {
          // The inner message is appended because ServiceController errors often carry the useful
          // detail there.
          string message = ex.Message;
          if (!string.IsNullOrEmpty(ex.InnerException?.Message))
          {
            message = ex.Message + "\n" + ex.InnerException.Message;
          }

          ErrorDialogViewModel errorModel = new ErrorDialogViewModel("Service control failed",
            "An error occurred stopping the ASCII VideoXpert Translator Service.", message, 500);

          WindowManager.ShowErrorDialog(errorModel);
        }
      }

      return Task.CompletedTask;
    }

    public Task StartService()
    {
      if (!_doesServiceExist)
      {
        ASCIITranslatorConfigTool.Utils.Logging.Log.Error("Windows Service [ASCII Vx Translator Service] not installed");
        return Task.CompletedTask;
      }

      using (ServiceController serviceController = new ServiceController(@"ASCII Vx Translator Service"))
      {
        try
        {
          // Compares against the enum name. A running service is stopped and started again, which
          // reports "Restarting" instead of "Starting".
          if (serviceController.Status.ToString() == "Running")
          {
            ServiceStatus = "Restarting";

            serviceController.Stop();
            serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
            serviceController.Start();
          }
          else
          {
            ServiceStatus = "Starting";
            serviceController.Start();
          }
          // Waits with no timeout. The monitor loop then overwrites the temporary "Starting" or
          // "Restarting" with the real status.
          serviceController.WaitForStatus(ServiceControllerStatus.Running);
        }
        catch (Exception ex)
        {
          string message = ex.Message;
          if (!string.IsNullOrEmpty(ex.InnerException?.Message))
          {
            message = ex.Message + "\n" + ex.InnerException.Message;
          }

          ErrorDialogViewModel errorModel = new ErrorDialogViewModel("Service control failed",
            "An error occurred starting the ASCII VideoXpert Translator Service.", message, 500);

          WindowManager.ShowErrorDialog(errorModel);
        }
      }

      return Task.CompletedTask;
    }

    public Task SaveASCIICommandConfig()
    {
      if (!SaveConfiguration(GetFullPath(@"ASCIICommandConfiguration.xml"), ASCIICommandConfig.GetVxASCIICommandConfiguration()))
      {
        return Task.CompletedTask;
      }

      // Unlike the loaders, the flag reflects content: it needs at least one command and a
      // Response.
      HasASCIICommandConfig = ASCIICommandConfig?.Commands != null && ASCIICommandConfig.Commands.Count > 0 && ASCIICommandConfig?.Response != null;
      ConfigFileUpdated?.Invoke(this, null);

      return Task.CompletedTask;
    }

    public Task SaveASCIIScripts()
    {
      if (!SaveConfiguration(GetFullPath(@"ASCIIScripts.xml"), ASCIIScripts.GetVxASCIIScripts()))
      {
        return Task.CompletedTask;
      }

      HasASCIIScripts = ASCIIScripts?.Scripts != null && ASCIIScripts.Scripts.Count > 0;
      ConfigFileUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task SaveMonitorToCellMap()
    {
      if (!SaveConfiguration(GetFullPath(@"MonitorToCellMap.xml"), MonitorToCellMap.GetVxMonitorToCellMap()))
      {
        return Task.CompletedTask;
      }

      HasMonitorToCellMap = MonitorToCellMap?.MonitorToCells != null && MonitorToCellMap.MonitorToCells.Count > 0;
      ConfigFileUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task SavePresetMapping()
    {
      if (!SaveConfiguration(GetFullPath(@"PresetMapping.xml"), PresetMapping.GetVxPresetMapping()))
      {
        return Task.CompletedTask;
      }

      HasPresetMapping = PresetMapping?.PresetMaps != null && PresetMapping.PresetMaps.Count > 0;
      ConfigFileUpdated?.Invoke(this, null);
      return Task.CompletedTask;
    }

    public Task SaveStringToAlarmMap()
    {
      var path = GetFullPath(@"StringToAlarmMap.xml");
      if (!SaveConfiguration(path, StringToAlarmMap.GetVxStringToAlarmMap()))
      {
        return Task.CompletedTask;
      }

      HasStringToAlarmMap = StringToAlarmMap?.StringToAlarms != null && StringToAlarmMap.StringToAlarms.Count > 0;
      ConfigFileUpdated?.Invoke(this, null);

      // The map is written first and then deleted if it holds no entries, so an empty map leaves
      // no file and the next load reports it as absent. ConfigFileUpdated has already fired by
      // then.
      var fileInfo = new FileInfo(path);
      if (fileInfo.Exists && !HasStringToAlarmMap)
      {
        fileInfo.Delete();
      }
      return Task.CompletedTask;
    }

    private static string Decrypt(string input)
    {
      // Returns null for blank or unprefixed input. If Unprotect throws, it returns the text
      // without its prefix, for example "!!!QUJD" gives "QUJD".
      if (string.IsNullOrWhiteSpace(input))
      {
        Log.Error("Unable to Decrypt, input is not valid");
        return null;
      }
      if (!input.StartsWith(StartEncodedString))
      {
        Log.Error("Unable to Decrypt, string has not been encoded correctly");
        return null;
      }
      // Removes only the first match, which the StartsWith check has placed at the start; "!" has
      // no special meaning in a regex.
      Regex regex = new Regex(StartEncodedString, RegexOptions.IgnoreCase);
      string output = regex.Replace(input, "", 1);
      try
      {
        // LocalMachine scope lets any account on this machine unprotect the value, including the
        // service's own account.
        var bytes = ProtectedData.Unprotect(Convert.FromBase64String(output), Entropy, DataProtectionScope.LocalMachine);
        output = Encoding.Unicode.GetString(bytes);
      }
      catch (Exception ex)
      {
        Log.WarnException(ex, "Threw while Decrypt");
      }
      return output;
    }

    private static string Encrypt(string input)
    {
      string output = string.Empty;

      if (string.IsNullOrWhiteSpace(input))
      {
        Log.Error("Unable to Encrypt, input is not valid");
        return output;
      }
      try
      {
        // Protects the UTF-16 bytes and prefixes the Base64 result. If Protect throws, output is
        // still empty and an empty string is returned.
        output = Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(input), Entropy, DataProtectionScope.LocalMachine));
        output = StartEncodedString + output;
      }
      catch (Exception ex)
      {
        Log.WarnException(ex, "Threw while Encrypt");
      }
      return output;
    }

    public void GetAlarmConfiguration()
    {
      FileInfo fileInfo = new FileInfo(GetFullPath(@"AlarmConfiguration.xml"));
      // The flag follows file existence, so it stays true even when the file fails to parse and a
      // blank model is used.
      HasAlarmConfiguration = fileInfo.Exists;

      AlarmConfiguration alarmConfiguration = GetConfiguration<AlarmConfiguration>(GetFullPath(@"AlarmConfiguration.xml"));
      if (alarmConfiguration == null)
      {
        AlarmConfig = new AlarmConfigModel();
        return;
      }

      AlarmConfig = new AlarmConfigModel(alarmConfiguration);
    }

    public void GetASCIICommandConfiguration()
    {
      FileInfo fileInfo = new FileInfo(GetFullPath(@"ASCIICommandConfiguration.xml"));
      HasASCIICommandConfig = fileInfo.Exists;

      ASCIICommandConfiguration asciiCommandConfiguration = GetConfiguration<ASCIICommandConfiguration>(GetFullPath(@"ASCIICommandConfiguration.xml"));
      if (asciiCommandConfiguration == null)
      {
        ASCIICommandConfig = new ASCIICommandConfigurationModel();
        return;
      }

      ASCIICommandConfig = new ASCIICommandConfigurationModel(asciiCommandConfiguration);
    }

    public void GetASCIIEventServerSettings()
    {
      FileInfo fileInfo = new FileInfo(GetFullPath(@"ASCIIEventServerSettings.xml"));
      HasASCIIEventServerSettings = fileInfo.Exists;

      ASCIIEventServerSettingsModel ascii = GetConfiguration<ASCIIEventServerSettingsModel>(GetFullPath(@"ASCIIEventServerSettings.xml"));
      if (ascii == null)
      {
        ASCIIEventServerSettings = new ASCIIEventServerSettingsModel();
        return;
      }

      ASCIIEventServerSettings = ascii;

      // A value without the prefix is decoded as Base64 of ASCII text. Text that is not valid
      // Base64 makes FromBase64String throw a FormatException out of this method.
      if (ASCIIEventServerSettings.VxUsername.StartsWith(StartEncodedString))
      {
        _usesEncoding = true;
        ASCIIEventServerSettings.VxUsername = Decrypt(ASCIIEventServerSettings.VxUsername);
      }
      else
      {
        byte[] convertedByte = Convert.FromBase64String(ASCIIEventServerSettings.VxUsername);
        ASCIIEventServerSettings.VxUsername = Encoding.ASCII.GetString(convertedByte);
      }
      if (ASCIIEventServerSettings.VxPassword.StartsWith(StartEncodedString))
      {
        _usesEncoding = true;
        ASCIIEventServerSettings.VxPassword = Decrypt(ASCIIEventServerSettings.VxPassword);
      }
      else
      {
        byte[] convertedBytePass = Convert.FromBase64String(ASCIIEventServerSettings.VxPassword);
        ASCIIEventServerSettings.VxPassword = Encoding.ASCII.GetString(convertedBytePass);
      }
    }

    public void GetASCIIScripts()
    {
      ASCIIScripts asciiScripts = GetConfiguration<ASCIIScripts>(GetFullPath(@"ASCIIScripts.xml"));
      if (asciiScripts == null)
      {
        ASCIIScripts = new ASCIIScriptsModel();
        HasASCIIScripts = false;
        return;
      }

      ASCIIScripts = new ASCIIScriptsModel(asciiScripts);
      HasASCIIScripts = ASCIIScripts?.Scripts != null && ASCIIScripts.Scripts.Count > 0;
    }

    private T GetConfiguration<T>(string path)
    {
      // Returns null (default for these class types) when the file is absent, the root is missing
      // or any load or parse step throws.
      object configObj = null;

      try
      {
        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Exists == false)
        {
          return default(T);
        }

        XDocument xmlDocument = XDocument.Load(path);

        // Removes every element whose combined text is empty, parents included, so the serializer
        // treats them as absent and leaves those properties at their defaults. Value ignores
        // attributes, so an element that carries only attributes is removed as well.
        xmlDocument.Descendants().Where(e => string.IsNullOrEmpty(e.Value)).Remove();
     
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (XmlReader reader = xmlDocument.Root?.CreateReader())
        {
          if (reader != null)
          {
            configObj = (T)serializer.Deserialize(reader);
            reader.Close();
          }
        }
      }
      catch (Exception ex)
      {
        // Errors are only traced when the server settings are loaded with a DebugLevel above 0.
        // The ?. lets this work before those settings exist.
        Trace.WriteLineIf(ASCIIEventServerSettings?.DebugLevel > 0, "Failed to load " + typeof(T).Name + ": " + ex.Message);
      }

      return (T)configObj;
    }

    private static string GetCurrentPath()
    {
      return Path.GetDirectoryName(new DirectoryInfo(Assembly.GetExecutingAssembly().Location).FullName);
    }

    private void GetCustomSituations()
    {
      // Cleared first so that a reload replaces the list instead of adding duplicates. An empty
      // array counts as having no custom situations.
      CustomSituationList.Clear();
      HasCustomSituations = false;

      CustomSituations customSituations = GetConfiguration<CustomSituations>(GetFullPath(@"CustomSituations.xml"));
      if (customSituations?.customSituations == null || customSituations.customSituations.Length == 0)
      {
        return;
      }

      HasCustomSituations = true;
      foreach (CustomSituation customSituation in customSituations.customSituations)
      {
        CustomSituationList.Add(new CustomSituationModel(customSituation));
      }
    }

    private static string GetFullPath(string filename)
    {
      // For example, with _rootPath "C:\Svc" the file "PresetMapping.xml" resolves to
      // "C:\Svc\PresetMapping.xml".
      return !string.IsNullOrEmpty(_rootPath) ? _rootPath + @"\" + filename : GetCurrentPath() + @"\" + filename;
    }

    private void GetLocalSettings()
    {
      LocalSettings = new LocalSettingsModel
      {
        DefaultSituationPrefix = Settings.Default.DefaultSituationPrefix,
        IsCommandConsoleTabVisible = Settings.Default.IsCommandConsoleTabVisible
      };
    }

    public void GetMonitorToCellMap()
    {
      MonitorToCellMap monitorToCell = GetConfiguration<MonitorToCellMap>(GetFullPath(@"MonitorToCellMap.xml"));

      if (monitorToCell == null)
      {
        MonitorToCellMap = new MonitorToCellMapModel();
        HasMonitorToCellMap = false;
        return;
      }

      MonitorToCellMap = new MonitorToCellMapModel(monitorToCell);
      HasMonitorToCellMap = MonitorToCellMap?.MonitorToCells != null && MonitorToCellMap.MonitorToCells.Count > 0;
    }

    public void GetPresetMapping()
    {
      PresetMapping presetMapping = GetConfiguration<PresetMapping>(GetFullPath(@"PresetMapping.xml"));

      if (presetMapping == null)
      {
        PresetMapping = new PresetMappingModel();
        HasPresetMapping = false;
        return;
      }

      PresetMapping = new PresetMappingModel(presetMapping);
      HasPresetMapping = PresetMapping?.PresetMaps != null && PresetMapping.PresetMaps.Count > 0;
    }

    public void GetStringToAlarmMap()
    {
      StringToAlarmMap stringToAlarmMap = GetConfiguration<StringToAlarmMap>(GetFullPath(@"StringToAlarmMap.xml"));

      if (stringToAlarmMap == null)
      {
        StringToAlarmMap = new StringToAlarmMapModel();
        HasStringToAlarmMap = false;
        return;
      }

      StringToAlarmMap = new StringToAlarmMapModel(stringToAlarmMap);
      HasStringToAlarmMap = StringToAlarmMap?.StringToAlarms != null && StringToAlarmMap.StringToAlarms.Count > 0;
    }

    private void LocateService()
    {
      // Enumerates every installed service through WMI and keeps the one whose display name
      // matches exactly. If several match, the last one with an existing executable wins.
      using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Service"))
      using (ManagementObjectCollection managementObjects = managementObjectSearcher.Get())
      {
        foreach (ManagementBaseObject managementBaseObject in managementObjects)
        {
          using (managementBaseObject)
          {
            if (string.IsNullOrEmpty((string)managementBaseObject["DisplayName"]) || (string)managementBaseObject["DisplayName"] != "ASCII Vx Translator Service")
            {
              continue;
            }

            // Quotes are stripped from PathName. A path that also carries arguments does not exist
            // as a file, so that entry is skipped.
            string pathName = ((string)managementBaseObject["PathName"]).Replace("\"", string.Empty);
            FileInfo fileInfo = new FileInfo(pathName);
            if (!fileInfo.Exists)
            {
              continue;
            }

            ServiceVersion = FileVersionInfo.GetVersionInfo(pathName).FileVersion ?? string.Empty;
            _rootPath = Path.GetDirectoryName(pathName);
            _doesServiceExist = true;
          }
        }
      }
      // Sets "Not Found" and logs the warning only once. Later polls by the monitor loop return
      // here without logging again.
      if (_doesServiceExist || ServiceStatus == "Not Found")
      {
        return;
      }

      ServiceStatus = "Not Found";
      ASCIITranslatorConfigTool.Utils.Logging.Log.Warn("Unable to locate service status");
    }

    private void MonitorServiceStatus()
    {
      // Guards against a second loop. The field is cleared only when a running loop exits.
      if (_monitorServiceStatusCts != null)
      {
        ASCIITranslatorConfigTool.Utils.Logging.Log.Warn("Unable to start monitor service status, already trying");
        return;
      }
     
      _monitorServiceStatusCts = new CancellationTokenSource();
      _monitorServiceStatusTask = Task.Run(
        async () =>
      {
        while (!_monitorServiceStatusCts.IsCancellationRequested)
        {
          // Until the service is found, each pass searches again, so a service installed later is
          // picked up. After that, the status is read directly.
          if (!_doesServiceExist)
          {
            LocateService();
          }
          else
          {
            using (ServiceController serviceController = new ServiceController(@"ASCII Vx Translator Service"))
            {
              ServiceStatus = serviceController.Status.ToString();
            }
          }

          if (!_monitorServiceStatusCts.IsCancellationRequested)
          {
            // ContinueWith swallows the cancellation exception that Delay throws, so Dispose ends
            // the loop through the while check instead of faulting the task.
            await Task.Delay(TimeSpan.FromSeconds(3), _monitorServiceStatusCts.Token).ContinueWith(delay => { });
          }
        }

        _monitorServiceStatusCts = null;
      });
    }

    private void ReloadSettings()
    {
      // Server settings load first so that later GetConfiguration failures are traced according to
      // their DebugLevel.
      GetASCIIEventServerSettings();
      GetAlarmConfiguration();
      GetASCIICommandConfiguration();
      GetASCIIScripts();
      GetCustomSituations();
      GetMonitorToCellMap();
      GetPresetMapping();
      GetStringToAlarmMap();
      GetLocalSettings();
    }

    private static bool SaveConfiguration(string path, object config)
    {
      try
      { 
        FileInfo fileInfo = new FileInfo(path);
        // Creates a missing folder, so a save can succeed before the service folder holds any
        // files.
        if (fileInfo.Directory?.Exists == false)
        {
          fileInfo.Directory.Create();
        }

        using (XmlTextWriter xml = new XmlTextWriter(fileInfo.FullName, Encoding.UTF8))
        {
          xml.Formatting = System.Xml.Formatting.Indented;

          // Uses the runtime type of config, so any serializable model can be passed as object.
          // The file is overwritten as indented UTF-8.
          XmlSerializer serial = new XmlSerializer(config.GetType());
          serial.Serialize(xml, config);
          xml.Close();
        }

        return true;
      }
      catch (Exception ex)
      {
        // Shows the exception message in a dialog and returns false. Every caller then skips its
        // flag update and its events.
        ErrorDialogViewModel errorModel = new ErrorDialogViewModel("Configuration save failed",
          "An error occurred while attempting to save the configuration:", ex.Message, 500);

        WindowManager.ShowErrorDialog(errorModel);
      }

      return false;
    }

    private void SetToolVersion()
    {
      // Reads the file version of the tool's own assembly, which can be null if the file carries
      // no version resource.
      FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
      ToolVersion = fileVersionInfo.FileVersion;
    }
  }
}
