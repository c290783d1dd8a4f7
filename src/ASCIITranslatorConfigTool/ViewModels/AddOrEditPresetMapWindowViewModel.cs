using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VxSdkNet;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// A view model for working with the Add/Edit Preset Map Window View in the 'ASCII Mapping' View.
    /// </summary>
    class AddOrEditPresetMapWindowViewModel : CommonViewModelBase
    {
        #region Fields

        private int _asciiNumber;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isDuplicate;
        private bool _isEditMode;
        private PresetMapModel _presetMap;
        private string _presetString;
        private bool _useAllCameras;

        private ObservableCollection<int> _cameraNumbers = new ObservableCollection<int>();
        private SelectionObservableCollection<DataSource> _dataSourceOptions = new SelectionObservableCollection<DataSource>();

        #endregion

        #region Constructor

        /// <summary>
        /// A null editPresetMap means create. Otherwise the window edits a copy, or duplicates the
        /// map when isDuplicate is set.
        /// </summary>
        public AddOrEditPresetMapWindowViewModel(PresetMapModel editPresetMap = null, bool isDuplicate = false)
        {
            // Set before LoadSettings, which picks the header text from it.
            IsDuplicate = isDuplicate;

            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);

            // Load any needed settings into the view model.
            LoadSettings(editPresetMap);
        }

        #endregion

        #region Commands

        public RelayCommand<ICloseable> SaveCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// The VideoXpert service instance.
        /// </summary>
        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

        /// <summary>
        /// The ASCII Number
        /// </summary>
        public int AsciiNumber
        {
            get => _asciiNumber;
            set => Set(ref _asciiNumber, value);
        }

        /// <summary>
        /// A collection of camera numbers that are associated with this preset map.
        /// </summary>
        public ObservableCollection<int> CameraNumbers
        {
            get => _cameraNumbers;
            set => Set(ref _cameraNumbers, value);
        }

        /// <summary>
        /// A collection of data sources/cameras that are loaded on the system and available for use with the
        /// preset maps.
        /// </summary>
        public SelectionObservableCollection<DataSource> DataSourceOptions
        {
            get => _dataSourceOptions;
            set => Set(ref _dataSourceOptions, value);
        }

        /// <summary>
        /// The header emphasis text
        /// </summary>
        public string HeaderEmphasisText
        {
            get => _headerEmphasisText;
            set => Set(ref _headerEmphasisText, value);
        }

        /// <summary>
        /// The header text
        /// </summary>
        public string HeaderText
        {
            get => _headerText;
            set => Set(ref _headerText, value);
        }

        /// <summary>
        /// The IsDuplicate indicator
        /// </summary>
        public bool IsDuplicate
        {
            get => _isDuplicate;
            set => Set(ref _isDuplicate, value);
        }

        /// <summary>
        /// The IsEditMode indicator
        /// </summary>
        public bool IsEditMode
        {
            get => _isEditMode;
            set => Set(ref _isEditMode, value);
        }

        /// <summary>
        /// The current preset map being created or edited.
        /// </summary>
        public PresetMapModel PresetMap
        {
            get => _presetMap;
            set => Set(ref _presetMap, value);
        }

        /// <summary>
        /// The preset string.
        /// </summary>
        public string PresetString
        {
            get => _presetString;
            set => Set(ref _presetString, value);
        }

        /// <summary>
        /// An indicator to use all cameras (no camera filter has been associated with this preset map).
        /// </summary>
        public bool UseAllCameras
        {
            get => _useAllCameras;
            set => Set(ref _useAllCameras, value);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Update the state of the options in the list of data source options available where the options match the
        /// list of provided ints.
        /// </summary>
        /// <param name="options">
        /// The list of options to enable, based on similar unique ID.
        /// </param>
        private void EnableDataSourceOptions(IList<int> options)
        {
            // Null clears every selection. Otherwise all selections are cleared first, then each
            // camera option whose Number appears in CameraNumbers is selected.
            if (options == null)
            {
                // Disable all data source options since it was null.
                DataSourceOptions.ForEach(so => so.IsSelected = false);
            }
            else
            {
                // Disable all to start but check for position just to be overly cautious of changing parameters.
                EnableDataSourceOptions(null);

                // Determine which options are on and enable those options.
                var cameras = CameraNumbers;

                // A camera number with no loaded option selects nothing. Because saving rebuilds
                // Cameras from the selected options, that number is not kept.
                foreach (var so in DataSourceOptions.Where(so => cameras.Any(si => si == so.Element.Number)))
                {
                    so.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Executes the command to save the preset map creation and/or modifications.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
            {
                return;
            }

            // Set the preset map information based off of the updated values.

            PresetMap.ASCIINumber = AsciiNumber ;
            // PresetString is copied as-is, with null or empty text included.
            PresetMap.PresetString = PresetString;

            // Only set the preset map cameras when the user did not indicate to use all cameras as set within the
            // preset map.

            var cameras = DataSourceOptions.Where(so => so.IsSelected).Select(si => si.Element.Number);

            // An empty Cameras list stands for all cameras. With options 3 and 5 selected,
            // UseAllCameras off gives [3, 5] and on gives []. The query runs here, so it reflects
            // the selection at save time.
            PresetMap.Cameras = UseAllCameras
                ? new ObservableCollection<int>()
                : new ObservableCollection<int>(cameras);

            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Loads the list of data source options from the list of all available data sources.
        /// </summary>
        private void LoadDataSourceOptions()
        {
            // Cleared first so that a reload does not duplicate options.
            DataSourceOptions.Clear();

            foreach (var ds in VxService.AllDataSources)
            {
                // Only camera data sources become options; other source types are skipped.
                if (ds.Type == DataSource.Types.Camera)
                {
                    DataSourceOptions.Add(new SelectionItem<DataSource>(ds));
                }
            }
        }

        /// <summary>
        /// Intializes all of the user interface properties using the specifiec preset map.
        /// </summary>
        private void LoadSettings(PresetMapModel editPresetMap)
        {
            // Options must exist before EnableDataSourceOptions can select them.
            LoadDataSourceOptions();

            if (editPresetMap != null)
            {
                IsEditMode = true;

                // Append the emphasis text to the end of the header text.
                HeaderText = IsDuplicate ? "Duplicate the Preset Map" : "Edit the Preset Map";

                HeaderEmphasisText = editPresetMap.ASCIINumber.ToString();

                AsciiNumber = editPresetMap.ASCIINumber;

                PresetString = editPresetMap.PresetString;

                // Set before EnableDataSourceOptions, which matches the options against
                // CameraNumbers.
                CameraNumbers = editPresetMap.Cameras;

                // Clone the existing preset map as we cannot edit it in a two-way binding context since if the user
                // were to cancel, there would be no way to undo the changes. We will pass our copy back to the calling
                // context if the user confirms the save.
                PresetMap = new PresetMapModel(editPresetMap);

                EnableDataSourceOptions(CameraNumbers);

                // Select the initial value for the camera filter radio group based on whether any cameras are
                // selected.
                UseAllCameras = !DataSourceOptions.IsAnySelected;

                // Returns so the create defaults below do not overwrite the edited values.
                return;
            }

            HeaderText = "Create a new Preset Map";
            HeaderEmphasisText = null;
            PresetMap = new PresetMapModel();

            // New preset maps start at ASCII number 1 with an empty preset string and no camera
            // filter.
            AsciiNumber = 1;
            PresetString = string.Empty;

            // Select the initial value for the camera filter radio group.
            UseAllCameras = true;
        }

        #endregion
    }
}
