/*
 * View model for a script list: it holds the selected script and exposes commands that add,
 * duplicate, edit and delete entries in the settings service's script collection. Add, duplicate
 * and edit open the add-or-edit window modally and write back and save the script settings only
 * when the dialog result is not false. Delete first scans the alarm configuration for situations
 * that execute the selected script's number, and names any such alarms in its confirmation.
 * Services are resolved from the service locator on each access rather than being held in fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using ASCIITranslatorConfigTool.Windows;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;
using ASCIITranslatorConfigTool.Services.Settings;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class ScriptsViewModel : CommonViewModelBase
    {
        private ScriptModel _selectedScript;

        public ScriptsViewModel()
        {
            AddScriptCommand = new RelayCommand(ExecuteAddScriptCommand);
            // Delete, duplicate and edit are enabled only while a script is selected, because
            // their handlers read SelectedScript directly.
            DeleteScriptCommand = new RelayCommand(ExecuteDeleteScriptCommand, () => SelectedScript != null);
            DuplicateScriptCommand = new RelayCommand(ExecuteDuplicateScriptCommand, () => SelectedScript != null);
            EditScriptCommand = new RelayCommand(ExecuteEditScriptCommand, () => SelectedScript != null);
        }


        /// <summary>
        ///     Provides access to the RelayCommand to start the add script window
        /// </summary>
        public RelayCommand AddScriptCommand { get; }

        /// <summary>
        ///     Provides access to the RelayCommand to start deletion of scripts
        /// </summary>
        public RelayCommand DeleteScriptCommand { get; }

        /// <summary>
        ///     Provides access to the RelayCommand to start duplication of a script
        /// </summary>
        public RelayCommand DuplicateScriptCommand { get; }

        /// <summary>
        ///     Provides access to the RelayCommand to start the edit window
        /// </summary>
        public RelayCommand EditScriptCommand { get; }

        /// <summary>
        /// Each read asks ServiceLocator.Current for the instance, so the locator must be set up
        /// before any command runs.
        /// </summary>
        public static IModalDialogService DialogService => ServiceLocator.Current.GetInstance<IModalDialogService>();

        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

        /// <summary>
        /// With no selection a new empty collection is returned on each read, so bindings get an
        /// empty list instead of null.
        /// </summary>
        public ObservableCollection<ActionModel> SelectedActions => SelectedScript?.Actions ?? new ObservableCollection<ActionModel>();

        public ScriptModel SelectedScript
        {
            get { return _selectedScript; }
            set
            {
                Set(ref _selectedScript, value);
                // SelectedActions is derived from SelectedScript and has no setter of its own, so
                // its change must be raised by hand after each assignment.
                NotifyPropertyChanged("SelectedActions");
            }
        }

        private void ExecuteAddScriptCommand()
        {
            // A null source with a false flag opens the window for a new script; on acceptance the
            // dialog's Script is wrapped in a new ScriptModel before being added and saved.
            var viewModel = new AddOrEditScriptWindowViewModel(null, false);
            var result = DialogService.ShowModalDialog<AddOrEditScriptWindow>(viewModel);
            if (result == false)
                return;
            var script = new ScriptModel(viewModel.Script);
            SettingsService.ASCIIScripts.Scripts.Add(script);
            SettingsService.SaveASCIIScripts();
            NotifyPropertyChanged("SelectedActions");
        }

        private void ExecuteDeleteScriptCommand()
        {
            try
            {
                var alarmCheck = false;
                var alarms = SettingsService.AlarmConfig.Alarms;
                var scriptsInUseByAlarms = new List<string>();
                foreach (var alarm in alarms)
                {
                    // An alarm matches when its off or its on situation lists the selected number
                    // in ExecuteScripts, since !All(x != n) equals Any(x == n); an alarm that
                    // matches in both situations is still listed once.
                    if (!alarm.OffSituation.ExecuteScripts.All(script => script != SelectedScript.Number) ||
                        !alarm.OnSituation.ExecuteScripts.All(script => script != SelectedScript.Number))
                    {
                        scriptsInUseByAlarms.Add(alarm.Name);
                        alarmCheck = true;
                    }
                }
                // The name falls back to the number when it is empty: for example, script 7 with
                // no name is shown as "Delete 7".
                var scriptName = string.IsNullOrEmpty(SelectedScript.Name) ? SelectedScript.Number.ToString() : SelectedScript.Name;
                // When alarms reference the script, a bulleted confirmation lists them by name;
                // otherwise the generic delete dialog is shown. Declining either one leaves the
                // collection and file untouched.
                if (alarmCheck)
                {
                    var cancelButton = new DialogButtonDefaultCancel("Cancel", null, null);
                    const bool isDisabled = false;
                    var deleteButton = new DialogButtonModel("Delete", null, null, false, isDisabled);
                    var viewModel = new BulletedListConfirmationDialogViewModel("Delete " + scriptName,
                        $"Are you sure you want to delete this Script?\n" + 
                        $"\n" +
                        $"Warning: This script is in use by the following Alarm(s):", scriptsInUseByAlarms.ToArray(),
                        cancelButton,
                        deleteButton);
                    var result = DialogService.ShowModalDialog<BulletedListConfirmationDialog>(viewModel);

                    if (result == false)
                        return;
                }
                else if (!DialogHelper.ShowDeleteDialog(scriptName))
                    return;
                // Alarms that execute this script number are left as they are; only the script
                // entry is removed and the scripts saved.
                SettingsService.ASCIIScripts.Scripts.Remove(SelectedScript);
                SettingsService.SaveASCIIScripts();
            }
            catch (Exception ex)
            {
                // An exception from the alarm scan, the dialogs, the removal or the save is logged
                // and shown in an error dialog instead of propagating to the command.
                Log.Exception(ex, "Failed to delete Script");
                var viewModel = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete Script", ex.Message, 300);
                WindowManager.ShowErrorDialog(viewModel);
            }
        }

        private void ExecuteDuplicateScriptCommand()
        {
            // The true flag marks duplication: the selected script seeds the window and the result
            // is added as a separate new entry, so the original stays in place.
            var viewModel = new AddOrEditScriptWindowViewModel(SelectedScript, true);
            var result = DialogService.ShowModalDialog<AddOrEditScriptWindow>(viewModel);
            if (result == false)
                return;
            var script = new ScriptModel(viewModel.Script);
            SettingsService.ASCIIScripts.Scripts.Add(script);
            SettingsService.SaveASCIIScripts();
            NotifyPropertyChanged("SelectedActions");
        }

        private void ExecuteEditScriptCommand()
        {
            var viewModel = new AddOrEditScriptWindowViewModel(SelectedScript, false);
            var result = DialogService.ShowModalDialog<AddOrEditScriptWindow>(viewModel);
            if (result == false)
                return;
            // Fields are written onto the existing selected instance rather than replacing it in
            // the collection, so the list item and the selection remain the same object; Actions
            // is reassigned, which is why SelectedActions is raised afterwards.
            SelectedScript.Name = viewModel.Script.Name;
            SelectedScript.Number = viewModel.Script.Number;
            SelectedScript.Actions = viewModel.Script.Actions;
            SettingsService.SaveASCIIScripts();
            NotifyPropertyChanged("SelectedActions");
        }
    }
}
