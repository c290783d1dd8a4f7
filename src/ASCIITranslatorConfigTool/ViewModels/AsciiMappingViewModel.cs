/*
 * Backs a screen that edits three persisted mapping lists: monitor-to-cell mappings, preset maps
 * and string-to-alarm mappings, all held by the settings service. Each list gets add, duplicate,
 * edit, delete and clear-all commands, and each command saves its list straight after changing it.
 * Add, duplicate and edit open a modal add-or-edit window and act only when it does not return
 * false. Delete and clear-all ask for confirmation first, and they log and show any exception in
 * an error dialog. The three selection properties clear one another, so at most one item across
 * the three lists is selected at a time. When the device list is updated, the stored monitor names
 * are refreshed from the current monitor list.
 */
using System.Linq;
using GalaSoft.MvvmLight.Command;

using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Windows;

using CommonServiceLocator;

using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using ASCIITranslatorConfigTool.Windows;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// View model for the mapping lists; it keeps no list of its own and reads and changes the
    /// collections exposed by the settings service.
    /// </summary>
    class AsciiMappingViewModel : CommonViewModelBase
    {
        #region - Fields -

        /// <summary>
        /// Selection in the monitor-to-cell list; the edit, duplicate and delete commands for that
        /// list act on it.
        /// </summary>
        private MonitorToCellModel _selectedMonitorToCellItem;
        /// <summary>
        /// Selection in the preset map list; cleared whenever one of the other two selections is
        /// set.
        /// </summary>
        private PresetMapModel _selectedPresetMapItem;
        /// <summary>
        /// Selection in the string-to-alarm list; cleared whenever one of the other two selections
        /// is set.
        /// </summary>
        private StringToAlarmModel _selectedStringToAlarmItem;

        #endregion - Fields -

        #region - Constructors -

        /// <summary>
        /// Subscribes to device list updates and builds the fifteen commands, five per list.
        /// </summary>
        public AsciiMappingViewModel()
        {
            // The service is resolved here once for the subscription, so the handler runs for the
            // instance returned at construction time.
            VxService.DeviceListUpdated += VxServiceOnDeviceListUpdated;

            AddMonitorToCellCommand = new RelayCommand(ExecuteAddMonitorToCellCommand);
            // The delete, duplicate and edit commands are enabled only while their own list has a
            // selected item, because their handlers read that selection.
            DeleteMonitorToCellCommand = new RelayCommand(ExecuteDeleteMonitorToCellCommand, () => SelectedMonitorToCellItem != null);
            DuplicateMonitorToCellCommand = new RelayCommand(ExecuteDuplicateMonitorToCellCommand, () => SelectedMonitorToCellItem != null);
            EditMonitorToCellCommand = new RelayCommand(ExecuteEditMonitorToCellCommand, () => SelectedMonitorToCellItem != null);
            // Clear-all is enabled only while the list exists and holds at least one entry, as
            // checked by the matching CanExecute method below.
            ClearAllMonitorToCellsCommand = new RelayCommand(ExecuteClearAllMonitorToCellsCommand, CanExecuteClearAllMonitorToCellsCommand);

            // Add needs no selection, so it has no CanExecute condition.
            AddPresetMapCommand = new RelayCommand(ExecuteAddPresetMapCommand);
            DeletePresetMapCommand = new RelayCommand(ExecuteDeletePresetMapCommand, () => SelectedPresetMapItem != null);
            DuplicatePresetMapCommand = new RelayCommand(ExecuteDuplicatePresetMapCommand, () => SelectedPresetMapItem != null);
            EditPresetMapCommand = new RelayCommand(ExecuteEditPresetMapCommand, () => SelectedPresetMapItem != null);
            ClearAllPresetMapsCommand = new RelayCommand(ExecuteClearAllPresetMapsCommand, CanExecuteClearAllPresetMapsCommand);

            AddStringToAlarmCommand = new RelayCommand(ExecuteAddStringToAlarmCommand);
            DeleteStringToAlarmCommand = new RelayCommand(ExecuteDeleteStringToAlarmCommand, () => SelectedStringToAlarmItem != null);
            DuplicateStringToAlarmCommand = new RelayCommand(ExecuteDuplicateStringToAlarmCommand, () => SelectedStringToAlarmItem != null);
            EditStringToAlarmCommand = new RelayCommand(ExecuteEditStringToAlarmCommand, () => SelectedStringToAlarmItem != null);
            ClearAllStringToAlarmsCommand = new RelayCommand(ExecuteClearAllStringToAlarmsCommand, CanExecuteClearAllStringToAlarmsCommand);
        }

        #endregion - Constructors -

        #region - Services -

        /// <summary>
        /// Each of these properties calls the service locator on every access rather than caching
        /// the result.
        /// </summary>
        public static IModalDialogService DialogService => ServiceLocator.Current.GetInstance<IModalDialogService>();
        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();
        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();
        public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

        #endregion - Services -

        #region - Properties -

        public RelayCommand AddMonitorToCellCommand { get; }
        public RelayCommand AddPresetMapCommand { get;  }
        public RelayCommand AddStringToAlarmCommand { get; }

        public RelayCommand ClearAllMonitorToCellsCommand { get; }
        public RelayCommand ClearAllPresetMapsCommand { get;  }
        public RelayCommand ClearAllStringToAlarmsCommand { get;  }

        public RelayCommand DeleteMonitorToCellCommand { get; }
        public RelayCommand DeletePresetMapCommand { get;  }
        public RelayCommand DeleteStringToAlarmCommand { get; }

        public RelayCommand DuplicateMonitorToCellCommand { get; }
        public RelayCommand DuplicatePresetMapCommand { get;  }
        public RelayCommand DuplicateStringToAlarmCommand { get; }

        public RelayCommand EditMonitorToCellCommand { get; }
        public RelayCommand EditPresetMapCommand { get;  }
        public RelayCommand EditStringToAlarmCommand { get; }

        /// <summary>
        /// The other two selections are cleared through their backing fields, not their setters,
        /// because each setter would in turn clear this selection again. Both names are raised by
        /// hand so the bound views drop their highlight, which keeps at most one item selected
        /// across the three lists.
        /// </summary>
        public MonitorToCellModel SelectedMonitorToCellItem
        {
            get => _selectedMonitorToCellItem;
            set
            {
                // Set stores the value and raises the change notification for this property before
                // the other two are cleared.
                Set(ref _selectedMonitorToCellItem, value);

                _selectedPresetMapItem = null;
                _selectedStringToAlarmItem = null;
                NotifyPropertyChanged(nameof(SelectedPresetMapItem));
                NotifyPropertyChanged(nameof(SelectedStringToAlarmItem));
            }
        }

        /// <summary>
        /// Same exclusive-selection pattern as the monitor-to-cell selection, clearing the other
        /// two lists.
        /// </summary>
        public PresetMapModel SelectedPresetMapItem
        {
            get => _selectedPresetMapItem;
            set
            {
                Set(ref _selectedPresetMapItem, value);

                _selectedMonitorToCellItem = null;
                _selectedStringToAlarmItem = null;
                NotifyPropertyChanged(nameof(SelectedMonitorToCellItem));
                NotifyPropertyChanged(nameof(SelectedStringToAlarmItem));
            }
        }

        /// <summary>
        /// Same exclusive-selection pattern, clearing the monitor-to-cell and preset map
        /// selections.
        /// </summary>
        public StringToAlarmModel SelectedStringToAlarmItem
        {
            get => _selectedStringToAlarmItem;
            set
            {
                Set(ref _selectedStringToAlarmItem, value);

                _selectedMonitorToCellItem = null;
                _selectedPresetMapItem = null;
                NotifyPropertyChanged(nameof(SelectedMonitorToCellItem));
                NotifyPropertyChanged(nameof(SelectedPresetMapItem));
            }
        }

        #endregion - Properties -

        #region - Command Functions -

        #region - CanExecute -

        /// <summary>
        /// The null-conditional check stops a missing map from throwing; for example, a map with
        /// zero entries returns false and disables clear-all.
        /// </summary>
        private bool CanExecuteClearAllMonitorToCellsCommand()
        {
            return SettingsService.MonitorToCellMap?.MonitorToCells != null && SettingsService.MonitorToCellMap.MonitorToCells.Count > 0;
        }

        /// <summary>
        /// Returns true only when the preset map list exists and has one or more entries.
        /// </summary>
        private bool CanExecuteClearAllPresetMapsCommand()
        {
            return SettingsService.PresetMapping?.PresetMaps != null && SettingsService.PresetMapping.PresetMaps.Count > 0;
        }

        /// <summary>
        /// Returns true only when the string-to-alarm list exists and has one or more entries.
        /// </summary>
        private bool CanExecuteClearAllStringToAlarmsCommand()
        {
            return SettingsService.StringToAlarmMap?.StringToAlarms != null && SettingsService.StringToAlarmMap.StringToAlarms.Count > 0;
        }

        #endregion - CanExecute -

        #region - Execute -

        /// <summary>
        /// Opens the add window with no source item and adds a new mapping built from what the
        /// window collected.
        /// </summary>
        private void ExecuteAddMonitorToCellCommand()
        {
            var viewModel = new AddOrEditMonitorToCellWindowViewModel(null, false);
            var result = DialogService.ShowModalDialog<AddOrEditMonitorToCellWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            // Only a false result returns early; any other result goes on to add and save the
            // entry.
            if (result == false)
                return;

            // The new model is built from the window's MonitorToCell, and the model instance built
            // here is the one placed in the list.
            var newItem = new MonitorToCellModel(viewModel.MonitorToCell);
            SettingsService.MonitorToCellMap.MonitorToCells.Add(newItem);
            // Saving straight after the add keeps the stored file in step with the list.
            SettingsService.SaveMonitorToCellMap();
        }

        /// <summary>
        /// Same flow as adding a monitor-to-cell mapping, using the preset map window and its
        /// PresetMap.
        /// </summary>
        private void ExecuteAddPresetMapCommand()
        {
            var viewModel = new AddOrEditPresetMapWindowViewModel(null, false);
            var result = DialogService.ShowModalDialog<AddOrEditPresetMapWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            var newItem = new PresetMapModel(viewModel.PresetMap);
            SettingsService.PresetMapping.PresetMaps.Add(newItem);
            SettingsService.SavePresetMapping();
        }

        /// <summary>
        /// Adds a string-to-alarm mapping, first warning the user when the list is empty or
        /// missing, since per the warning text the first entry creates the file that changes the
        /// translator's mode.
        /// </summary>
        private void ExecuteAddStringToAlarmCommand()
        {
            // The warning appears only for the first entry: a missing map, a missing list or a
            // count of zero.
            if (SettingsService.StringToAlarmMap?.StringToAlarms == null || 
                SettingsService.StringToAlarmMap.StringToAlarms.Count == 0)
            {
                var okButton = new DialogButtonModel("OK", null);
                var viewModel = new ConfirmationDialogViewModel("Warning", 
                    "This action will create the StringToAlarmMap.xml file, which will place the ASCII Translator in a mode where it no longer"
                    + " interprets ASCII commands and instead monitors for the ASCII Strings defined here only.", 
                    500,
                    new[] { okButton });

                // If the warning dialog returns false, nothing is added and the add window is
                // never shown.
                var result = WindowManager.ShowConfirmationDialog(viewModel);

                if (result == false)
                    return;
            }

            var addViewModel = new AddOrEditStringToAlarmWindowViewModel(null, false);
            var addResult = DialogService.ShowModalDialog<AddOrEditStringToAlarmWindow>(addViewModel, System.Windows.Application.Current.MainWindow);

            if (addResult == false)
                return;

            // AlarmState is stored as a number: a checked alarm state becomes 1 and an unchecked
            // one 0.
            var newItem = new StringToAlarmModel()
            {
                ASCIIAlarm = addViewModel.AsciiAlarm,
                ASCIIString = addViewModel.AsciiString,
                AlarmState = addViewModel.IsAlarmStateOn ? 1 : 0
            };
            // If the map or its list is null, this call adds nothing, and the save below still
            // runs.
            SettingsService.StringToAlarmMap?.StringToAlarms?.Add(newItem);
            SettingsService.SaveStringToAlarmMap();
        }

        /// <summary>
        /// Clears every monitor-to-cell mapping after the user confirms, then saves the empty list.
        /// </summary>
        private void ExecuteClearAllMonitorToCellsCommand()
        {
            // Any exception from the dialog, the clear or the save is logged and shown in an error
            // dialog instead of being rethrown.
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"all Monitor To Cell mappings");

                if (!deleteConfirmed)
                    return;

                SettingsService.MonitorToCellMap.MonitorToCells.Clear();
                SettingsService.SaveMonitorToCellMap();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete all monitor to cell mappings");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete all monitor to cell mappings", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Same confirm, clear and save flow for the preset map list.
        /// </summary>
        private void ExecuteClearAllPresetMapsCommand()
        {
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"all Preset Maps");

                if (!deleteConfirmed)
                    return;

                SettingsService.PresetMapping.PresetMaps.Clear();
                SettingsService.SavePresetMapping();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete all preset maps");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete all preset maps", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Same confirm, clear and save flow for the string-to-alarm list.
        /// </summary>
        private void ExecuteClearAllStringToAlarmsCommand()
        {
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"all String To Alarm mappings");

                if (!deleteConfirmed)
                    return;

                SettingsService.StringToAlarmMap.StringToAlarms.Clear();
                SettingsService.SaveStringToAlarmMap();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete all string to alarm mappings");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete all string to alarm mappings", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Removes the selected monitor-to-cell mapping after confirmation; the command is enabled
        /// only while a selection exists.
        /// </summary>
        private void ExecuteDeleteMonitorToCellCommand()
        {
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"the selected Monitor To Cell mapping");

                if (!deleteConfirmed)
                    return;

                // The removal matches the selected instance held in the list, then the list is
                // saved.
                SettingsService.MonitorToCellMap.MonitorToCells.Remove(SelectedMonitorToCellItem);
                SettingsService.SaveMonitorToCellMap();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete monitor to cell mapping");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete monitor to cell mapping", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Removes the selected preset map after confirmation and saves the list; errors are logged
        /// and shown.
        /// </summary>
        private void ExecuteDeletePresetMapCommand()
        {
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"the selected Preset Map");

                if (!deleteConfirmed)
                    return;

                SettingsService.PresetMapping.PresetMaps.Remove(SelectedPresetMapItem);
                SettingsService.SavePresetMapping();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete preset map");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete preset map", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Removes the selected string-to-alarm mapping after confirmation and saves the list;
        /// errors are logged and shown.
        /// </summary>
        private void ExecuteDeleteStringToAlarmCommand()
        {
            try
            {
                var deleteConfirmed = DialogHelper.ShowDeleteDialog($"the selected String To Alarm mapping");

                if (!deleteConfirmed)
                    return;

                SettingsService.StringToAlarmMap.StringToAlarms.Remove(SelectedStringToAlarmItem);
                SettingsService.SaveStringToAlarmMap();
            }
            catch (System.Exception error)
            {
                Log.Exception(error, "Failed to delete string to alarm mapping");

                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete string to alarm mapping", error.Message);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Opens the window seeded from the selected mapping with the flag set to true and appends
        /// the result as a separate entry, leaving the selected entry unchanged.
        /// </summary>
        private void ExecuteDuplicateMonitorToCellCommand()
        {
            var viewModel = new AddOrEditMonitorToCellWindowViewModel(SelectedMonitorToCellItem, true);
            var result = DialogService.ShowModalDialog<AddOrEditMonitorToCellWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            // A new model is built from the window's data, so the original and the duplicate are
            // two separate list entries.
            var newItem = new MonitorToCellModel(viewModel.MonitorToCell);
            SettingsService.MonitorToCellMap.MonitorToCells.Add(newItem);
            SettingsService.SaveMonitorToCellMap();
        }

        /// <summary>
        /// Same duplicate flow for preset maps: the selection seeds the window and a new
        /// PresetMapModel is appended.
        /// </summary>
        private void ExecuteDuplicatePresetMapCommand()
        {
            var viewModel = new AddOrEditPresetMapWindowViewModel(SelectedPresetMapItem, true);
            var result = DialogService.ShowModalDialog<AddOrEditPresetMapWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            var newItem = new PresetMapModel(viewModel.PresetMap);
            SettingsService.PresetMapping.PresetMaps.Add(newItem);
            SettingsService.SavePresetMapping();
        }

        /// <summary>
        /// Same duplicate flow for string-to-alarm mappings, building a new model the same way as
        /// the add command.
        /// </summary>
        private void ExecuteDuplicateStringToAlarmCommand()
        {
            var viewModel = new AddOrEditStringToAlarmWindowViewModel(SelectedStringToAlarmItem, true);
            var result = DialogService.ShowModalDialog<AddOrEditStringToAlarmWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            var newItem = new StringToAlarmModel()
            {
                ASCIIAlarm = viewModel.AsciiAlarm,
                ASCIIString = viewModel.AsciiString,
                AlarmState = viewModel.IsAlarmStateOn ? 1 : 0
            };
            SettingsService.StringToAlarmMap.StringToAlarms.Add(newItem);
            SettingsService.SaveStringToAlarmMap();
        }

        /// <summary>
        /// Edits the selected mapping in place: the window is seeded from it with the flag set to
        /// false, and on success its fields are overwritten.
        /// </summary>
        private void ExecuteEditMonitorToCellCommand()
        {
            var viewModel = new AddOrEditMonitorToCellWindowViewModel(SelectedMonitorToCellItem, false);
            var result = DialogService.ShowModalDialog<AddOrEditMonitorToCellWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            // The four fields are written onto the existing instance rather than replacing it, so
            // the list keeps the same object and its position.
            SelectedMonitorToCellItem.ASCIIMonitor = viewModel.MonitorToCell.ASCIIMonitor;
            SelectedMonitorToCellItem.VxMonitor = viewModel.MonitorToCell.VxMonitor;
            SelectedMonitorToCellItem.VxCell = viewModel.MonitorToCell.VxCell;
            SelectedMonitorToCellItem.VxMonitorName = viewModel.MonitorToCell.VxMonitorName;

            // Saved only after all four fields are updated, so the file never holds a half-edited
            // entry from this method.
            SettingsService.SaveMonitorToCellMap();
        }

        /// <summary>
        /// Edits the selected preset map in place, copying ASCIINumber, PresetString and Cameras
        /// from the window's PresetMap, then saves.
        /// </summary>
        private void ExecuteEditPresetMapCommand()
        {
            var viewModel = new AddOrEditPresetMapWindowViewModel(SelectedPresetMapItem, false);
            var result = DialogService.ShowModalDialog<AddOrEditPresetMapWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            SelectedPresetMapItem.ASCIINumber = viewModel.PresetMap.ASCIINumber;
            SelectedPresetMapItem.PresetString = viewModel.PresetMap.PresetString;
            SelectedPresetMapItem.Cameras = viewModel.PresetMap.Cameras;
            SettingsService.SavePresetMapping();
        }

        /// <summary>
        /// Edits the selected string-to-alarm mapping in place, mapping the alarm state flag to 1
        /// or 0, then saves.
        /// </summary>
        private void ExecuteEditStringToAlarmCommand()
        {
            var viewModel = new AddOrEditStringToAlarmWindowViewModel(SelectedStringToAlarmItem, false);
            var result = DialogService.ShowModalDialog<AddOrEditStringToAlarmWindow>(viewModel, System.Windows.Application.Current.MainWindow);

            if (result == false)
                return;

            SelectedStringToAlarmItem.ASCIIAlarm = viewModel.AsciiAlarm;
            SelectedStringToAlarmItem.ASCIIString = viewModel.AsciiString;
            SelectedStringToAlarmItem.AlarmState = viewModel.IsAlarmStateOn ? 1 : 0;
            SettingsService.SaveStringToAlarmMap();
        }

        #endregion - Execute -

        #endregion - Command Functions -

        #region - Event Handlers -

        /// <summary>
        /// Refreshes the stored display names of monitor-to-cell mappings from the current monitor
        /// list.
        /// </summary>
        private void VxServiceOnDeviceListUpdated(object sender, System.EventArgs args)
        {
            var allMonitors = VxService.AllMonitors;

            // This loop reads the monitor-to-cell map directly, so the map and its list must
            // already exist when the event fires.
            foreach (var monitorToCell in SettingsService.MonitorToCellMap.MonitorToCells)
            {
                // Matches on monitor number; for example, a mapping with VxMonitor 3 and monitors
                // numbered 1 and 3 takes the name of the one numbered 3, and the first match wins
                // if numbers repeat.
                var found = allMonitors.FirstOrDefault(dev => (dev.Number == monitorToCell.VxMonitor));

                // When no monitor matches, the mapping keeps the name it already had.
                if (found != null)
                    monitorToCell.VxMonitorName = found.Name;
            }
        }

        #endregion - Event Handlers -
    }
}
