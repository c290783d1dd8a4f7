/*
 * Declares one object that holds each configuration section of the translator as a settable model,
 * with a boolean Has flag beside eight of them (LocalSettings has none), plus service status and
 * version strings. Each section has its own asynchronous Save method, so callers save sections one
 * at a time. StartService and StopService are also asynchronous. Of the four events, only
 * ServiceStatusChanged carries a payload, a string.
 */
using ASCIITranslatorConfigTool.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ASCIITranslatorConfigTool.Services.Settings
{
    public interface ISettingsService
    {
        AlarmConfigModel AlarmConfig { get; set; }
        ASCIICommandConfigurationModel ASCIICommandConfig { get; set; }
        ASCIIEventServerSettingsModel ASCIIEventServerSettings { get; set; }
        ASCIIScriptsModel ASCIIScripts { get; set; }
        /// <summary>
        /// This property has no setter, so callers change situations by editing this collection in
        /// place. Handlers on its CollectionChanged event therefore keep watching the same
        /// instance.
        /// </summary>
        ObservableCollection<CustomSituationModel> CustomSituationList { get; }
        bool HasAlarmConfiguration { get; set; }
        bool HasASCIICommandConfig { get; set; }
        bool HasASCIIEventServerSettings { get; set; }
        bool HasASCIIScripts { get; set; }
        bool HasCustomSituations { get; set; }
        bool HasMonitorToCellMap { get; set; }
        bool HasPresetMapping { get; set; }
        bool HasStringToAlarmMap { get; set; }
        LocalSettingsModel LocalSettings { get; set; }
        MonitorToCellMapModel MonitorToCellMap { get; set; }
        PresetMappingModel PresetMapping { get; set; }
        string ServiceStatus { get; set; }
        string ServiceVersion { get; set; }
        StringToAlarmMapModel StringToAlarmMap { get; set; }
        string ToolVersion { get; set; }

        event EventHandler ASCIIEventServerSettingsUpdated;
        event EventHandler ConfigFileUpdated;
        event EventHandler LocalSettingsUpdated;
        event EventHandler<string> ServiceStatusChanged;

        Task SaveAlarmConfiguration();
        Task SaveASCIICommandConfig();
        /// <summary>
        /// This is the only save that returns a result, a bool. The other Save methods return a
        /// plain Task.
        /// </summary>
        Task<bool> SaveASCIIEventServerSettings();
        Task SaveASCIIScripts();
        Task SaveCustomSituations();
        Task SaveLocalSettings();
        Task SaveMonitorToCellMap();
        Task SavePresetMapping();
        Task SaveStringToAlarmMap();
        Task StartService();
        Task StopService();
    }
}
