/*
 * View model for a dialog that picks a situation type for the alarm named in AlarmName. The
 * constructor fills a keyed master list from the settings service's custom situations and wraps it
 * in a ListCollectionView whose filter combines a category index and a name search. Both filter
 * properties refresh that view when set. Save is enabled only while the selected type differs from
 * the original, and it closes the window passed as the command parameter with a true dialog
 * result. SetInitialSelection, called after construction, replaces both original and selection
 * with the first matching visible item.
 */
namespace ASCIITranslatorConfigTool.ViewModels
{
    using ASCIITranslatorConfigTool.Models;
    using ASCIITranslatorConfigTool.Services.Settings;
    using ASCIITranslatorConfigTool.Utils;
    using GalaSoft.MvvmLight.Command;
    using CommonServiceLocator;
    using Dranetia.Phoenix.Common.Collections;
    using Dranetia.Phoenix.Common.Interfaces;
    using Dranetia.Phoenix.Common.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    class EditAlarmSituationTypeWindowViewModel : CommonViewModelBase
    {
        #region Private Fields
      
        private CustomSituationModel _originalSituation;
        private CustomSituationModel _selectedSituation;
        private int _selectedSituationCategoriesTypeIndex;
        private string _filterText = string.Empty;
        private ObservableKeyedList<string, CustomSituationModel> _masterList
        = new ObservableKeyedList<string, CustomSituationModel>(situation => situation.SituationType);
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of EditAlarmSituationTypeWindowViewModel class.
        /// </summary>
        public EditAlarmSituationTypeWindowViewModel(string selectedType, string alarmName)
        {
            AlarmName = alarmName;
            if (!string.IsNullOrEmpty(selectedType))
            {
                // Original and selected are separate instances, so the save check compares their
                // SituationType values rather than references.
                OriginalSituation = new CustomSituationModel(string.Empty, selectedType);
                SelectedSituation = new CustomSituationModel(string.Empty, selectedType);
            }

            // if alarm type doesn't exist in custom situations
            // then show selected type in the list.
            if (SettingsService.CustomSituationList.All(sit => sit.SituationType != selectedType)
                && !string.IsNullOrEmpty(selectedType))
            {
                // Added before the custom situations, so the alarm's current type appears first
                // and stays selectable. Its name is empty, so any non-empty search text hides it,
                // because an empty string's IndexOf of "a" is -1.
                MasterList.Add(
                    new CustomSituationModel(string.Empty, selectedType));
            }
            MasterList.AddRange(SettingsService.CustomSituationList);

            // Live filtering is off, so the filter runs only when the view is refreshed, which the
            // FilterText and category index setters do.
            SituationsView = new ListCollectionView(MasterList)
                                 {
                                     IsLiveFiltering = false,
                                     Filter = item => OnFilter(item)
                                 };

            SaveCommand = new RelayCommand<object>(ExecuteSaveCommand, CanExecuteSaveCommand);
        }
        #endregion


        #region Public Properties
        public ICommand SaveCommand { get; }

        public static ISettingsService SettingsService
          => ServiceLocator.Current.GetInstance<ISettingsService>();
        
        public string AlarmName { get; set; }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                 Set(ref _filterText, value);
                 // Refreshes on every assignment, even when the text is unchanged.
                 SituationsView.Refresh();
            }
        }

        public ObservableKeyedList<string, CustomSituationModel> MasterList
        {
            get { return _masterList; }
            set { Set(ref _masterList, value); }
        }

        public CustomSituationModel OriginalSituation
        {
            get { return _originalSituation; }
            set { Set(ref _originalSituation, value); }
        }

        public CustomSituationModel SelectedSituation
        {
            get { return _selectedSituation; }
            set { Set(ref _selectedSituation, value); }
        }

        public int SelectedSituationCategoriesTypeIndex
        {
            get { return _selectedSituationCategoriesTypeIndex; }
            set
            {
                // Refreshes only when Set reports an actual change of index.
                if (Set(ref _selectedSituationCategoriesTypeIndex, value))
                    SituationsView.Refresh();
            }
        }

        public ICollectionView SituationsView { get; }
        #endregion

        #region Commands and Methods.
        private bool CanExecuteSaveCommand(object window)
        {
            if (SelectedSituation == null)
            {
                return false;
            }

            // With original "A" and selected "A" saving is disabled. With no original, for example
            // when the selected type was empty, any selected type other than the empty string
            // enables it.
            return SelectedSituation.SituationType != (OriginalSituation?.SituationType ?? string.Empty);
        }

        private void ExecuteSaveCommand(object window)
        {
            // The command parameter is expected to be the dialog window; any other value makes
            // saving do nothing.
            if (!(window is ICloseable closeable))
            {
                return;
            }

            closeable.DialogResult = true;
            closeable.Close();
        }

        private bool OnFilter(object item)
        {
            if (!(item is CustomSituationModel situation))
            {
                return true;
            }

            var filterMatch = true;
            // show situation types from type filter index
            if (SelectedSituationCategoriesTypeIndex != 0)
            {
                // Index 0 means every category. Any other index is looked up in
                // Constants.SituationTypesFiltering, so it must lie within that array's range.
                filterMatch = situation.Type
                              == Constants.SituationTypesFiltering[
                                  SelectedSituationCategoriesTypeIndex];
            }

            // search based on text
            if (!string.IsNullOrEmpty(FilterText))
            {
                // Both filters must pass. This test is a case-insensitive substring match, so
                // "fire" matches "Fire alarm".
                filterMatch = filterMatch && situation.Name.IndexOf(_filterText,
                                  StringComparison.CurrentCultureIgnoreCase) >= 0;
            }

            return filterMatch;
        }

        /// <summary>
        /// This method will select the first item of SituationsView
        /// whose situation type matches the type of the given situation.
        /// </summary>
        public void SetInitialSelection(SituationModel selectedSituation)
        {
            // Reads the filtered view, so items hidden by the current filters are not candidates.
            // It matches on SituationType against the given situation's Type.
            var list = SituationsView.Cast<CustomSituationModel>().Where(
                situation => situation.SituationType == selectedSituation.Type);

            // Sets the field directly, so no change notification is raised for OriginalSituation.
            // If nothing matches, both become null, and saving stays disabled.
            _originalSituation = list.FirstOrDefault();
            SelectedSituation = _originalSituation;
        }
        #endregion
    }
}
