/*
 * Backs the alarm configuration screen: it shows the selected alarm's off and on situations, with
 * their properties and the scripts they run, and exposes relay commands that open modal dialogs to
 * add, edit, duplicate or delete alarms, situations, properties and scripts. A command whose
 * dialog returns true writes the change into the shared models held by SettingsService and then
 * saves the alarm configuration, plus the custom situation or script list where those changed.
 * Changing the selection in the alarm list runs AlarmSelectionChangedCommand, which rebuilds the
 * script lists and situation type texts. The per-side commands take a bool, where true means the
 * on situation and false the off one. Event handlers keep HasScripts and the alarms' source device
 * names up to date when settings or the device list change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using VxSdkNet;

namespace ASCIITranslatorConfigTool.ViewModels
{
    class AlarmConfigurationViewModel : CommonViewModelBase
    {
        /// <summary>
        /// Each service accessor asks ServiceLocator.Current for the instance on every read instead
        /// of caching it, so the locator must be set up before the constructor runs, because the
        /// constructor already reads SettingsService and VxService.
        /// </summary>
        public static IModalDialogService DialogService
        {
            get { return ServiceLocator.Current.GetInstance<IModalDialogService>(); }
        }

        public static ISettingsService SettingsService
        {
            get { return ServiceLocator.Current.GetInstance<ISettingsService>(); }
        }

        public static IVxService VxService
        {
            get { return ServiceLocator.Current.GetInstance<IVxService>(); }
        }

        public static ICommonGlobalWindowManager WindowManager
        {
            get { return ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>(); }
        }

        /// <summary>
        /// True only when the off type text names a real situation. The selection handler writes
        /// "None" for an empty type, so "None" counts as having no situation here. The
        /// SituationTypeTextOff setter raises the change notice for this property.
        /// </summary>
        public bool HasSituationTypeOff => !String.IsNullOrEmpty(SituationTypeTextOff) && SituationTypeTextOff != "None";

        public bool HasSituationTypeOn => !String.IsNullOrEmpty(SituationTypeTextOn) && SituationTypeTextOn != "None";

        private bool _hasScripts;
        /// <summary>
        /// Records whether the loaded script list has at least one entry. It is computed in the
        /// constructor and again on ConfigFileUpdated, and AddScriptCommand can run only while it
        /// is true.
        /// </summary>
        public bool HasScripts
        {
            get
            {
                return _hasScripts;
            }

            set
            {
                Set(ref _hasScripts, value);
            }
        }

        private AlarmModel _selectedAlarm;
        public AlarmModel SelectedAlarm
        {
            get
            {
                return _selectedAlarm;
            }

            // SelectedPropertiesOff/On are computed from SelectedAlarm, so their change notices
            // are raised here by hand. The script lists and situation type texts are not rebuilt
            // here; ExecuteAlarmSelectionChangedCommand does that.
            set
            {
                Set(ref _selectedAlarm, value);
                NotifyPropertyChanged(nameof(SelectedScriptsOff));
                NotifyPropertyChanged(nameof(SelectedScriptsOn));
                NotifyPropertyChanged(nameof(SelectedPropertiesOff));
                NotifyPropertyChanged(nameof(SelectedPropertiesOn));
            }
        }

        /// <summary>
        /// With no alarm or no off situation selected, each read returns a new empty collection, so
        /// nothing added to it is kept. The commands add to and remove from
        /// situationModel.Properties directly.
        /// </summary>
        public ObservableCollection<PropertyModel> SelectedPropertiesOff => SelectedAlarm?.OffSituation?.Properties ?? new ObservableCollection<PropertyModel>();

        public ObservableCollection<PropertyModel> SelectedPropertiesOn => SelectedAlarm?.OnSituation?.Properties ?? new ObservableCollection<PropertyModel>();

        private PropertyModel _selectedPropertyOff;
        public PropertyModel SelectedPropertyOff
        {
            get
            {
                return _selectedPropertyOff;
            }

            // Only one of the four item selections (off or on property, off or on script) is
            // active at a time. Setting one clears the other three backing fields directly, which
            // avoids calling their setters and so avoids a chain of clearing. It then raises their
            // change notices so the bound lists drop their highlight, and only the edit and delete
            // commands for the active side can run.
            set
            {
                Set(ref _selectedPropertyOff, value);
                _selectedScriptOff = null;
                _selectedScriptOn = null;
                _selectedPropertyOn = null;
                NotifyPropertyChanged(nameof(SelectedScriptOff));
                NotifyPropertyChanged(nameof(SelectedScriptOn));
                NotifyPropertyChanged(nameof(SelectedPropertyOn));
            }
        }

        private PropertyModel _selectedPropertyOn;
        public PropertyModel SelectedPropertyOn
        {
            get
            {
                return _selectedPropertyOn;
            }

            // Same mutual clearing as SelectedPropertyOff, seen from the on-side property.
            set
            {
                Set(ref _selectedPropertyOn, value);
                _selectedScriptOff = null;
                _selectedScriptOn = null;
                _selectedPropertyOff = null;
                NotifyPropertyChanged(nameof(SelectedScriptOff));
                NotifyPropertyChanged(nameof(SelectedScriptOn));
                NotifyPropertyChanged(nameof(SelectedPropertyOff));
            }
        }

        private ScriptModel _selectedScriptOff;
        public ScriptModel SelectedScriptOff
        {
            get
            {
                return _selectedScriptOff;
            }

            // Same mutual clearing rule, for a script in the off list.
            set
            {
                Set(ref _selectedScriptOff, value);
                _selectedScriptOn = null;
                _selectedPropertyOff = null;
                _selectedPropertyOn = null;
                NotifyPropertyChanged(nameof(SelectedScriptOn));
                NotifyPropertyChanged(nameof(SelectedPropertyOff));
                NotifyPropertyChanged(nameof(SelectedPropertyOn));
            }
        }

        private ScriptModel _selectedScriptOn;
        public ScriptModel SelectedScriptOn
        {
            get
            {
                return _selectedScriptOn;
            }

            // Same mutual clearing rule, for a script in the on list.
            set
            {
                Set(ref _selectedScriptOn, value);
                _selectedScriptOff = null;
                _selectedPropertyOff = null;
                _selectedPropertyOn = null;
                NotifyPropertyChanged(nameof(SelectedScriptOff));
                NotifyPropertyChanged(nameof(SelectedPropertyOff));
                NotifyPropertyChanged(nameof(SelectedPropertyOn));
            }
        }

        /// <summary>
        /// Holds the ScriptModel objects that the off situation's ExecuteScripts numbers resolve
        /// to, in the same order. Numbers with no matching script are left out, so positions in
        /// this list and in ExecuteScripts can differ. For that reason the edit command looks up
        /// each index separately.
        /// </summary>
        private ObservableCollection<ScriptModel> _selectedScriptsOff = new ObservableCollection<ScriptModel>();
        public ObservableCollection<ScriptModel> SelectedScriptsOff
        {
            get
            {
                return _selectedScriptsOff;
            }

            set
            {
                Set(ref _selectedScriptsOff, value);
            }
        }

        private ObservableCollection<ScriptModel> _selectedScriptsOn = new ObservableCollection<ScriptModel>();
        public ObservableCollection<ScriptModel> SelectedScriptsOn
        {
            get
            {
                return _selectedScriptsOn;
            }

            set
            {
                Set(ref _selectedScriptsOn, value);
            }
        }

        /// <summary>
        /// Read-only shortcuts to the selected alarm's situations. Both are null while no alarm is
        /// selected, and the situation CanExecute checks test that.
        /// </summary>
        public SituationModel SelectedSituationOff => SelectedAlarm?.OffSituation;

        public SituationModel SelectedSituationOn => SelectedAlarm?.OnSituation;

        private string _situationTypeTextOff;
        public string SituationTypeTextOff
        {
            get
            {
                return _situationTypeTextOff;
            }

            // Also raises HasSituationTypeOff, because that value is computed from this text.
            set
            {
                Set(ref _situationTypeTextOff, value);
                NotifyPropertyChanged(nameof(HasSituationTypeOff));
            }
        }

        private string _situationTypeTextOn;
        public string SituationTypeTextOn
        {
            get
            {
                return _situationTypeTextOn;
            }

            // Also raises HasSituationTypeOn, because that value is computed from this text.
            set
            {
                Set(ref _situationTypeTextOn, value);
                NotifyPropertyChanged(nameof(HasSituationTypeOn));
            }
        }

        public RelayCommand AddAlarmCommand { get; }

        public RelayCommand<bool> AddAlarmSituationCommand { get; }

        public RelayCommand<bool> AddPropertyCommand { get; }

        public RelayCommand<bool> AddScriptCommand { get; }

        public RelayCommand<SelectionChangedEventArgs> AlarmSelectionChangedCommand { get; }

        public RelayCommand<bool> CreateScriptCommand { get; }

        public RelayCommand DeleteAlarmCommand { get; }

        public RelayCommand<bool> DeletePropertyCommand { get; }

        public RelayCommand<bool> DeleteScriptCommand { get; }

        public RelayCommand DuplicateAlarmCommand { get; }

        public RelayCommand EditAlarmCommand { get; }

        public RelayCommand<bool> EditAlarmSituationCommand { get; }

        public RelayCommand<bool> EditPropertyCommand { get; }

        public RelayCommand<bool> EditScriptCommand { get; }

        public AlarmConfigurationViewModel() : base()
        {
            // Subscribes before the commands are built, so both handlers use the services directly
            // and do not depend on the command setup.
            SettingsService.ConfigFileUpdated += SettingsServiceOnConfigFileUpdated;
            VxService.DeviceListUpdated += VxServiceOnDeviceListUpdated;

            // The nullable count compared with 0 gives false when the script list or its container
            // is missing, so AddScriptCommand starts disabled in that case.
            HasScripts = SettingsService.ASCIIScripts?.Scripts?.Count > 0;

            AddAlarmCommand = new RelayCommand(ExecuteAddAlarmCommand);
            // The CanExecute predicates receive the same bool side flag as the command. Adding
            // needs only a selected alarm, and AddScript also needs HasScripts. Editing or
            // deleting a property or script needs the selection on the requested side, so
            // DeletePropertyCommand with true can run only while SelectedPropertyOn is set.
            AddAlarmSituationCommand = new RelayCommand<bool>(ExecuteAddAlarmSituationCommand, isOnState => SelectedAlarm != null);
            AddPropertyCommand = new RelayCommand<bool>(ExecuteAddPropertyCommand, isOnState => SelectedAlarm != null);
            AddScriptCommand = new RelayCommand<bool>(ExecuteAddScriptCommand, isOnState => (SelectedAlarm != null) && HasScripts);
            AlarmSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteAlarmSelectionChangedCommand);
            CreateScriptCommand = new RelayCommand<bool>(ExecuteCreateScriptCommand, isOnState => SelectedAlarm != null);
            DeleteAlarmCommand = new RelayCommand(ExecuteDeleteAlarmCommand, () => SelectedAlarm != null);
            DeletePropertyCommand = new RelayCommand<bool>(ExecuteDeletePropertyCommand, isOnState => isOnState ? SelectedPropertyOn != null : SelectedPropertyOff != null);
            DeleteScriptCommand = new RelayCommand<bool>(ExecuteDeleteScriptCommand, isOnState => isOnState ? SelectedScriptOn != null : SelectedScriptOff != null);
            DuplicateAlarmCommand = new RelayCommand(ExecuteDuplicateAlarmCommand, () => SelectedAlarm != null);
            EditAlarmCommand = new RelayCommand(ExecuteEditAlarmCommand, () => SelectedAlarm != null);
            EditAlarmSituationCommand = new RelayCommand<bool>(ExecuteEditAlarmSituationCommand, isOnState => isOnState ? SelectedSituationOn != null : SelectedSituationOff != null);
            EditPropertyCommand = new RelayCommand<bool>(ExecuteEditPropertyCommand, isOnState => isOnState ? SelectedPropertyOn != null : SelectedPropertyOff != null);
            EditScriptCommand = new RelayCommand<bool>(ExecuteEditScriptCommand, isOnState => isOnState ? SelectedScriptOn != null : SelectedScriptOff != null);
        }

        /// <summary>
        /// Opens the alarm dialog with no source alarm. Only a dialog result of exactly true, not
        /// false or null, adds a new AlarmModel built from the dialog's alarm to the shared list
        /// and saves it.
        /// </summary>
        private void ExecuteAddAlarmCommand()
        {
            var addOrEditAlarm = new AddOrEditAlarmWindowViewModel(null, false);
            var result = DialogService.ShowModalDialog<Windows.AddOrEditAlarmWindow>(addOrEditAlarm, Application.Current.MainWindow);
            if (result != true)
            {
                return;
            }

            SettingsService.AlarmConfig.Alarms.Add(new AlarmModel(addOrEditAlarm.Alarm));
            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Creates a custom situation through a dialog and saves it to the custom situation list.
        /// It then assigns the new situation's type to the chosen side of the selected alarm and
        /// saves the alarm configuration, which is a separate save.
        /// </summary>
        private void ExecuteAddAlarmSituationCommand(bool isOnState)
        {
            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;

            var addOrEditSituationVm = new AddOrEditCustomSituationWindowViewModel(null, false);
            if (DialogService.ShowModalDialog<Windows.AddOrEditCustomSituationWindow>(addOrEditSituationVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            CustomSituationModel newSituation = new CustomSituationModel(addOrEditSituationVm.Situation);
            SettingsService.CustomSituationList.Add(newSituation);
            SettingsService.SaveCustomSituations();

            currentSituation.Type = addOrEditSituationVm.Situation.SituationType;
            SettingsService.SaveAlarmConfiguration();

            // The displayed type text comes from the dialog's SituationType. Setting it raises the
            // matching HasSituationType notice, so the UI shows the situation as present.
            if (isOnState)
            {
                SituationTypeTextOn = addOrEditSituationVm.SituationType;
            }
            else
            {
                SituationTypeTextOff = addOrEditSituationVm.SituationType;
            }
        }

        /// <summary>
        /// Appends a new key/value PropertyModel from the dialog to the chosen side's situation. It
        /// then raises the collection property again so bindings read the getter afresh, and saves.
        /// </summary>
        private void ExecuteAddPropertyCommand(bool isOnState)
        {
            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;

            var addOrEditPropertyVm = new AddOrEditPropertyWindowViewModel(null);
            if (DialogService.ShowModalDialog<Windows.AddOrEditPropertyWindow>(addOrEditPropertyVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            currentSituation.Properties.Add(new PropertyModel(addOrEditPropertyVm.PropertyKey, addOrEditPropertyVm.PropertyValue));
            NotifyPropertyChanged(isOnState ? nameof(SelectedPropertiesOn) : nameof(SelectedPropertiesOff));
            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Returns before any dialog when the script list is known to be empty. Otherwise the user
        /// picks an existing script from the dialog.
        /// </summary>
        private void ExecuteAddScriptCommand(bool isOnState)
        {
            if (SettingsService.ASCIIScripts?.Scripts?.Count == 0)
            {
                return;
            }

            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;

            var selectScriptVm = new SelectScriptWindowViewModel(null);
            if (DialogService.ShowModalDialog<Windows.SelectScriptWindow>(selectScriptVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            // Both lists are updated here. ExecuteScripts holds the numbers that are saved, while
            // the displayed list is rebuilt from those numbers only when the alarm selection
            // changes.
            currentSituation.ExecuteScripts.Add(selectScriptVm.Script.Number);
            if (isOnState)
            {
                SelectedScriptsOn.Add(selectScriptVm.Script);
            }
            else
            {
                SelectedScriptsOff.Add(selectScriptVm.Script);
            }

            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Clears the texts and script lists first, so with no alarm selected both panels are left
        /// empty. Each script number resolves to the first ScriptModel with that Number. Numbers
        /// with no match are left out of the display but stay in ExecuteScripts. For example,
        /// ExecuteScripts [3, 7] with only script 3 defined shows a single entry.
        /// </summary>
        private void ExecuteAlarmSelectionChangedCommand(SelectionChangedEventArgs args)
        {
            SituationTypeTextOff = string.Empty;
            SituationTypeTextOn = string.Empty;
            SelectedScriptsOff.Clear();
            SelectedScriptsOn.Clear();

            if (SelectedAlarm == null)
            {
                return;
            }

            var scripts = SettingsService.ASCIIScripts.Scripts;

            // The null-conditional chain falls back to an empty collection, so a missing situation
            // or script list simply adds nothing.
            foreach (int scriptNumber in SelectedAlarm?.OffSituation?.ExecuteScripts ?? new ObservableCollection<int>())
            {
                var script = scripts.FirstOrDefault(scr => scr.Number == scriptNumber);
                if (script != null)
                {
                    SelectedScriptsOff.Add(script);
                }
            }

            foreach (int scriptNumber in SelectedAlarm?.OnSituation?.ExecuteScripts ?? new ObservableCollection<int>())
            {
                var script = scripts.FirstOrDefault(scr => scr.Number == scriptNumber);
                if (script != null)
                {
                    SelectedScriptsOn.Add(script);
                }
            }

            // The type texts are assigned twice: first the raw type, then "None" in place of null
            // or empty. In that case both HasSituationType flags end up false. Each assignment
            // raises change notices.
            SituationTypeTextOff = SelectedSituationOff?.Type;
            SituationTypeTextOn = SelectedSituationOn?.Type;
            SituationTypeTextOff = string.IsNullOrEmpty(SituationTypeTextOff) ? "None" : SituationTypeTextOff;
            SituationTypeTextOn = string.IsNullOrEmpty(SituationTypeTextOn) ? "None" : SituationTypeTextOn;
        }

        /// <summary>
        /// Builds a new script in a dialog, adds it to the global script list and saves that list
        /// before linking it to the situation. The global list receives a new ScriptModel built
        /// from the dialog's script, while the displayed list receives the dialog's Script object
        /// itself, so the two are separate instances with the same Number.
        /// </summary>
        private void ExecuteCreateScriptCommand(bool isOnState)
        {
            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;

            var addScriptVm = new AddOrEditScriptWindowViewModel(null, false);
            if (DialogService.ShowModalDialog<Windows.AddOrEditScriptWindow>(addScriptVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            SettingsService.ASCIIScripts.Scripts.Add(new ScriptModel(addScriptVm.Script));
            SettingsService.SaveASCIIScripts();
            currentSituation.ExecuteScripts.Add(addScriptVm.Script.Number);
            if (isOnState)
            {
                SelectedScriptsOn.Add(addScriptVm.Script);
            }
            else
            {
                SelectedScriptsOff.Add(addScriptVm.Script);
            }

            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Asks whether to remove the alarm locally or from both places, and reloads the situations
        /// from VxService before deciding. Cancel stops here. Local and Both also clean up the
        /// alarm's off and on situation types, unless another alarm still uses them. The alarm
        /// itself is always removed and saved once the dialog is not cancelled. Any exception is
        /// logged and shown in an error dialog.
        /// </summary>
        private void ExecuteDeleteAlarmCommand()
        {
            try
            {
                var deleteDeviceVm = new DeleteOptionSelectionWindowViewModel(VxService.IsLoggedIn, true, $"the alarm \"{SelectedAlarm.Name}\"", "Alarm");
                // The dialog's return value is ignored; the user's choice is read from
                // deleteDeviceVm.Result afterwards.
                DialogService.ShowModalDialog<Windows.DeleteOptionSelectionWindow>(deleteDeviceVm, null);
                if (deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Cancel)
                {
                    return;
                }

                VxService.GetSituations();

                if (deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Both || deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Local)
                {
                    bool deleteOffSituation = true;
                    bool deleteOnSituation = true;
                    // A situation type is kept if any other alarm uses it on either side. For
                    // example, if another alarm's on type equals the selected alarm's off type,
                    // deleteOffSituation becomes false.
                    var alarms = SettingsService.AlarmConfig.Alarms.Where(dev => dev != SelectedAlarm);
                    if (alarms != null)
                    {
                        foreach (AlarmModel alarm in alarms)
                        {
                            if(alarm.OffSituation.Type == SelectedAlarm.OffSituation.Type || alarm.OnSituation.Type == SelectedAlarm.OffSituation.Type)
                            {
                                deleteOffSituation = false;
                            }

                            if (alarm.OffSituation.Type == SelectedAlarm.OnSituation.Type || alarm.OnSituation.Type == SelectedAlarm.OnSituation.Type)
                            {
                                deleteOnSituation = false;
                            }
                        }
                    }

                    // Only Both deletes the matching situations through VxService. It looks them
                    // up in AllSituations, which GetSituations has just refreshed.
                    if (deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Both)
                    {
                        if (deleteOffSituation)
                        {
                            CustomSituationModel offSituation = VxService.AllSituations.FirstOrDefault(sit => sit.SituationType == SelectedAlarm.OffSituation.Type);
                            if (offSituation != null)
                            {
                                VxService.DeleteSituation(offSituation);
                            }
                        }

                        if (deleteOnSituation)
                        {
                            CustomSituationModel onSituation = VxService.AllSituations.FirstOrDefault(sit => sit.SituationType == SelectedAlarm.OnSituation.Type);
                            if (onSituation != null)
                            {
                                VxService.DeleteSituation(onSituation);
                            }
                        }
                    }

                    // Local and Both remove the first matching entry from the local custom
                    // situation list.
                    if (deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Local || deleteDeviceVm.Result == Utils.DeviceDeleteOptions.Both)
                    {
                        if (deleteOffSituation)
                        {
                            CustomSituationModel offSituation = SettingsService.CustomSituationList.FirstOrDefault(sit => sit.SituationType == SelectedAlarm.OffSituation.Type);
                            if (offSituation != null)
                            {
                                SettingsService.CustomSituationList.Remove(offSituation);
                            }
                        }

                        if (deleteOnSituation)
                        {
                            CustomSituationModel onSituation = SettingsService.CustomSituationList.FirstOrDefault(sit => sit.SituationType == SelectedAlarm.OnSituation.Type);
                            if (onSituation != null)
                            {
                                SettingsService.CustomSituationList.Remove(onSituation);
                            }
                        }
                    }

                    // Runs for both Local and Both, even when nothing was removed from the list.
                    SettingsService.SaveCustomSituations();
                }

                SettingsService.AlarmConfig.Alarms.Remove(SelectedAlarm);
                SettingsService.SaveAlarmConfiguration();
                // Reloads the situations so AllSituations reflects any remote deletions made
                // above.
                VxService.GetSituations();
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "Failed to delete the alarm");
                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete the alarm", ex.Message, 300);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Asks for confirmation by showing the property key, then removes the property from the
        /// chosen side's situation, refreshes the binding and saves. Any exception is logged and
        /// shown in an error dialog.
        /// </summary>
        private void ExecuteDeletePropertyCommand(bool isOnState)
        {
            try
            {
                var propertyModel = isOnState ? SelectedPropertyOn : SelectedPropertyOff;
                var situationModel = isOnState ? SelectedSituationOn : SelectedSituationOff;
                if (!DialogHelper.ShowDeleteDialog(propertyModel.Key))
                {
                    return;
                }

                situationModel.Properties.Remove(propertyModel);
                NotifyPropertyChanged(isOnState ? nameof(SelectedPropertiesOn) : nameof(SelectedPropertiesOff));
                SettingsService.SaveAlarmConfiguration();
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "Failed to delete the property");
                ErrorDialogViewModel viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete the property", ex.Message, 300);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        private void ExecuteDeleteScriptCommand(bool isOnState)
        {
            try
            {
                var scriptCollection = isOnState ? SelectedScriptsOn : SelectedScriptsOff;
                var scriptModel = isOnState ? SelectedScriptOn : SelectedScriptOff;
                var situationModel = isOnState ? SelectedSituationOn : SelectedSituationOff;
                // The confirmation shows the script name, or its number when the name is empty.
                if (!DialogHelper.ShowDeleteDialog(string.IsNullOrEmpty(scriptModel.Name) ? scriptModel.Number.ToString() : scriptModel.Name))
                {
                    return;
                }

                // The display entry is found by the selected object. ExecuteScripts.Remove then
                // removes the first occurrence of the script's number from the saved list.
                int index = scriptCollection.IndexOf(scriptModel);

                situationModel.ExecuteScripts.Remove(scriptModel.Number);
                scriptCollection.RemoveAt(index);
                NotifyPropertyChanged(isOnState ? nameof(SelectedScriptsOn) : nameof(SelectedScriptsOff));
                SettingsService.SaveAlarmConfiguration();
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "Failed to delete the script");
                ErrorDialogViewModel viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete the script", ex.Message, 300);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        /// <summary>
        /// Opens the alarm dialog with the selected alarm as the source and the duplicate flag set.
        /// The result is added as a new AlarmModel, and the selected alarm is left unchanged.
        /// </summary>
        private void ExecuteDuplicateAlarmCommand()
        {
            var addOrEditAlarm = new AddOrEditAlarmWindowViewModel(SelectedAlarm, true);
            var result = DialogService.ShowModalDialog<Windows.AddOrEditAlarmWindow>(addOrEditAlarm, Application.Current.MainWindow);
            if (result != true)
            {
                return;
            }

            SettingsService.AlarmConfig.Alarms.Add(new AlarmModel(addOrEditAlarm.Alarm));
            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Uses the same dialog without the duplicate flag. UpdateAlarmDetails then changes the
        /// existing SelectedAlarm object in place instead of replacing it in the list.
        /// </summary>
        private void ExecuteEditAlarmCommand()
        {
            var addOrEditAlarm = new AddOrEditAlarmWindowViewModel(SelectedAlarm, false);
            var result = DialogService.ShowModalDialog<Windows.AddOrEditAlarmWindow>(addOrEditAlarm, Application.Current.MainWindow);
            if (result != true)
            {
                return;
            }

            SelectedAlarm.UpdateAlarmDetails(addOrEditAlarm.Alarm);
            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Shows the situation type picker titled with the alarm name and side, such as "Door
        /// [ON]". The current situation is preselected before the dialog opens.
        /// </summary>
        private void ExecuteEditAlarmSituationCommand(bool isOnState)
        {
            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;

            var editAlarmVm = new EditAlarmSituationTypeWindowViewModel(currentSituation.Type, $"{SelectedAlarm.Name} [{(isOnState ? "ON" : "OFF")}]");
            editAlarmVm.SetInitialSelection(currentSituation);
            if (DialogService.ShowModalDialog<Windows.EditAlarmSituationTypeWindow>(editAlarmVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            // An empty situation type is stored as it is, but the displayed text below shows
            // "None" for it.
            currentSituation.Type = editAlarmVm.SelectedSituation.SituationType;
            SettingsService.SaveAlarmConfiguration();

            if (isOnState)
            {
                SituationTypeTextOn = string.IsNullOrEmpty(editAlarmVm.SelectedSituation.SituationType) ? "None" : editAlarmVm.SelectedSituation.SituationType;
            }
            else
            {
                SituationTypeTextOff = string.IsNullOrEmpty(editAlarmVm.SelectedSituation.SituationType) ? "None" : editAlarmVm.SelectedSituation.SituationType;
            }
        }

        /// <summary>
        /// Opens the property dialog on the selected property and writes the new key and value back
        /// into the same object. It then raises the collection property again so the list shows the
        /// change, and saves.
        /// </summary>
        private void ExecuteEditPropertyCommand(bool isOnState)
        {
            var propertyModel = isOnState ? SelectedPropertyOn : SelectedPropertyOff;

            var editPropertyVm = new AddOrEditPropertyWindowViewModel(propertyModel);
            if (DialogService.ShowModalDialog<Windows.AddOrEditPropertyWindow>(editPropertyVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            propertyModel.Key = editPropertyVm.PropertyKey;
            propertyModel.Value = editPropertyVm.PropertyValue;
            NotifyPropertyChanged(isOnState ? nameof(SelectedPropertiesOn) : nameof(SelectedPropertiesOff));
            SettingsService.SaveAlarmConfiguration();
        }

        /// <summary>
        /// Swaps the selected script for another one chosen in the dialog, keeping its position in
        /// both lists. For example, ExecuteScripts [3, 5, 9] with 5 replaced by 8 becomes [3, 8,
        /// 9]. If either lookup fails, nothing changes and nothing is saved.
        /// </summary>
        private void ExecuteEditScriptCommand(bool isOnState)
        {
            var currentSituation = isOnState ? SelectedSituationOn : SelectedSituationOff;
            var currentScriptCollection = isOnState ? SelectedScriptsOn : SelectedScriptsOff;
            var scriptModel = isOnState ? SelectedScriptOn : SelectedScriptOff;

            var selectScriptVm = new SelectScriptWindowViewModel(scriptModel);
            if (DialogService.ShowModalDialog<Windows.SelectScriptWindow>(selectScriptVm, Application.Current.MainWindow) != true)
            {
                return;
            }

            int index = currentScriptCollection.IndexOf(scriptModel);
            // IndexOf finds the first occurrence, so when a number appears more than once, the
            // first copy is the one replaced.
            int scriptIndex = currentSituation.ExecuteScripts.IndexOf(scriptModel.Number);
            if (index < 0 || scriptIndex < 0)
            {
                return;
            }

            // Removing and inserting at the same index keeps the order, and raises collection
            // change events that bound lists follow.
            currentSituation.ExecuteScripts.RemoveAt(scriptIndex);
            currentSituation.ExecuteScripts.Insert(scriptIndex, selectScriptVm.Script.Number);
            currentScriptCollection.RemoveAt(index);
            currentScriptCollection.Insert(index, selectScriptVm.Script);

            NotifyPropertyChanged(isOnState ? nameof(SelectedScriptsOn) : nameof(SelectedScriptsOff));
            SettingsService.SaveAlarmConfiguration();
        }

        private void SettingsServiceOnConfigFileUpdated(object sender, EventArgs args)
        {
            // Recomputes the flag after the configuration reloads. The Set call raises a change
            // notice only when the value actually changes.
            HasScripts = SettingsService.ASCIIScripts?.Scripts?.Count > 0;
        }

        /// <summary>
        /// Fills in each alarm's SourceDeviceName from the updated device list, matching on device
        /// Id. An alarm whose source id is "USE_INTEGRATION_ID" gets a fixed label instead. An
        /// alarm whose device is not found keeps its previous name.
        /// </summary>
        private void VxServiceOnDeviceListUpdated(object sender, EventArgs args)
        {
            var devices = VxService.AllDevices;
            foreach (AlarmModel alarm in SettingsService.AlarmConfig.Alarms)
            {
                if(alarm.SourceDeviceId == "USE_INTEGRATION_ID")
                {
                    alarm.SourceDeviceName = "[Integration ID]";
                    continue;
                }

                var dev = devices.FirstOrDefault(d => d.Id == alarm.SourceDeviceId);
                if (dev == null)
                {
                    continue;
                }

                alarm.SourceDeviceName = dev.Name;
            }
        }
    }
}
