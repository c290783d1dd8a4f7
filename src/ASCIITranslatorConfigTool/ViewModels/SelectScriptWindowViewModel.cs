/*
 * Backs a dialog for choosing one of the configured scripts. ScriptList is filled with a
 * ScriptModel for each script in settings. Script is then set to the entry whose Number matches
 * the given script, or to the first entry, or to a new empty ScriptModel, so it is never null
 * after construction. Saving only closes the window with DialogResult true. The expanded flag
 * drives the expander's label.
 */
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class SelectScriptWindowViewModel : CommonViewModelBase
    {
        #region Backing Fields
        private string _expanderText;
        private bool _isEditMode;
        private bool _isExpanded;
        private ScriptModel _script;
        private ObservableCollection<ScriptModel> _scriptList = new ObservableCollection<ScriptModel>();
        #endregion
        /// <summary>
        /// A null script means a fresh selection; a non-null one turns on edit mode and tries to
        /// preselect the matching entry.
        /// </summary>
        public SelectScriptWindowViewModel(ScriptModel script = null)
        {
            foreach (var item in SettingsService.ASCIIScripts.Scripts)
            {
                ScriptList.Add(new ScriptModel(item));
            }

            if (script != null)
            {
                IsEditMode = true;

                // Matching uses only Number, and the selection is the list's own copy rather than
                // the object passed in. If nothing matches, the next step falls back to the first
                // entry.
                var item = ScriptList.FirstOrDefault(s => s.Number == script.Number);
                if(item != null)
                {
                    Script = item;
                }
            }
            if(Script == null && ScriptList.Count > 0)
            {
                Script = ScriptList[0];
            }
            if(Script == null)
            {
                Script = new ScriptModel();
            }
            // Set through the property so ExpanderText also becomes "Show Actions"; otherwise the
            // label would stay null until the first toggle.
            IsExpanded = false;
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);
        }

        #region Interface
        public RelayCommand<ICloseable> SaveCommand { get; }
        public static ISettingsService SettingsService { get { return ServiceLocator.Current.GetInstance<ISettingsService>(); } }

        public string ExpanderText
        {
            get { return _expanderText; }
            set { Set(ref _expanderText, value); }
        }
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { Set(ref _isEditMode, value); }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                Set(ref _isExpanded, value);
                // The label always follows the state: expanded shows "Hide Actions" and collapsed
                // shows "Show Actions".
                ExpanderText = value ? "Hide Actions" : "Show Actions";
            }
        }
        public ScriptModel Script
        {
            get { return _script; }
            set { Set(ref _script, value); }
        }
        public ObservableCollection<ScriptModel> ScriptList
        {
            get { return _scriptList; }
            set { Set(ref _scriptList, value); }
        }

        #endregion
        /// <summary>
        /// Needs nothing beyond a window and a selected Script. Script can only be null here if a
        /// binding cleared it after construction.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if(window == null)
            {
                return;
            }
            if(Script == null)
            {
                return;
            }
            window.DialogResult = true;
            window.Close();
        }

    }
}
