using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VxSdkNet;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// A view model for working with the Add/Edit Monitor To Cell Window View in the 'ASCII Mapping' View.
    /// </summary>
    class AddOrEditMonitorToCellWindowViewModel : CommonViewModelBase
    {
        #region Fields

        private int _asciiMonitor;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isDuplicate;
        private bool _isEditMode;
        private MonitorToCellModel _monitorToCell;

        /// <summary>
        /// Nullable so the dropdown can be empty. It stays null whenever MonitorList has no
        /// entries.
        /// </summary>
        private KeyValuePair<int, string>? _selectedMonitor;

        private ObservableCollection<KeyValuePair<int, string>?> _monitorList = new ObservableCollection<KeyValuePair<int, string>?>();

        private int _selectedMonitorNumber;

        private int _vxCell;

        #endregion

        #region Constructor

        /// <summary>
        /// A null editMonitorToCell means create. Otherwise the window edits a copy, or duplicates
        /// the mapping when isDuplicate is set; the argument itself is never changed.
        /// </summary>
        public AddOrEditMonitorToCellWindowViewModel(MonitorToCellModel editMonitorToCell = null, bool isDuplicate = false)
        {
            // Set before LoadSettings, which picks the header text from it.
            IsDuplicate = isDuplicate;

            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);

            // Load any needed settings into the view model.
            LoadSettings(editMonitorToCell);
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command does nothing when it is passed no window.
        /// </summary>
        public RelayCommand<ICloseable> SaveCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// The VideoXpert service instance.
        /// </summary>
        public static IVxService VxService => ServiceLocator.Current.GetInstance<IVxService>();

        /// <summary>
        /// The ASCII Monitor
        /// </summary>
        public int AsciiMonitor
        {
            get => _asciiMonitor;
            set => Set(ref _asciiMonitor, value);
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
        /// Represents the name to a monitor and its ID.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>?> MonitorList
        {
            get => _monitorList;
            set => Set(ref _monitorList, value);
        }

        /// <summary>
        /// The current monitor to cell being created or edited.
        /// </summary>
        public MonitorToCellModel MonitorToCell
        {
            get => _monitorToCell;
            set => Set(ref _monitorToCell, value);
        }

        /// <summary>
        /// Represents the currently selected monitor in the dropdown.
        /// </summary>
        public KeyValuePair<int, string>? SelectedMonitor
        {
            get => _selectedMonitor;
            set => Set(ref _selectedMonitor, value);
        }

        /// <summary>
        /// Represents the ID number of the monitor selected in the dropdown.
        /// </summary>
        public int SelectedMonitorNumber
        {
            get => _selectedMonitorNumber;
            set => Set(ref _selectedMonitorNumber, value);
        }
        
        /// <summary>
        /// The VxCell
        /// </summary>
        public int VxCell
        {
            get => _vxCell;
            set => Set(ref _vxCell, value);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Executes the command to save the monitor to cell creation and/or modifications.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
            {
                return;
            }

            // Writes into the copy made in LoadSettings. The caller takes it from MonitorToCell
            // after DialogResult is true.
            MonitorToCell.ASCIIMonitor = AsciiMonitor;
            MonitorToCell.VxCell = VxCell;

            // If a different monitor has been selected from the dropdown, change the VxMonitor ID and VxMonitorName
            // values based off of the selected monitor combobox value.
            if (SelectedMonitor != null && MonitorToCell.VxMonitor != SelectedMonitor.Value.Key)
            {
                MonitorToCell.VxMonitor = SelectedMonitor.Value.Key;
                MonitorToCell.VxMonitorName = SelectedMonitor.Value.Value;
            }

            // Otherwise, if the selected monitor number textbox value differs, change the VxMonitor ID and
            // VxMonitorName values based off of it.
            else if (MonitorToCell.VxMonitor != SelectedMonitorNumber)
            {
                // Reached when the dropdown is empty or still shows the current monitor. The name
                // becomes the number's text; for example, 12 gives "12".
                MonitorToCell.VxMonitor = SelectedMonitorNumber;
                MonitorToCell.VxMonitorName = SelectedMonitorNumber.ToString();
            }

            // DialogResult true tells the caller that the edit was confirmed; closing without
            // saving leaves it unset.
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Intializes all of the user interface properties using the specified monitor to cell.
        /// </summary>
        private void LoadSettings(MonitorToCellModel editMonitorToCell)
        {
            // If the user is logged into VideoXpert, load the list of available monitors from VideoXpert.
            if (VxService.IsLoggedIn)
            {
                // Only when logged in. Otherwise the list stays empty and only the number textbox
                // supplies the monitor.
                foreach (var mon in VxService.AllMonitors)
                {
                    MonitorList.Add(new KeyValuePair<int, string>(mon.Number, mon.Name));
                }
            }

            if (editMonitorToCell != null)
            {
                IsEditMode = true;

                // Append the emphasis text to the end of the header text.
                HeaderText = IsDuplicate ? "Duplicate the Monitor To Cell Mapping" : "Edit the Monitor To Cell Mapping";

                HeaderEmphasisText = editMonitorToCell.ASCIIMonitor.ToString();

                AsciiMonitor = editMonitorToCell.ASCIIMonitor;

                VxCell = editMonitorToCell.VxCell;

                // Clone the existing monitor to cell mapping as we cannot edit it in a two-way binding context since if
                // the user were to cancel, there would be no way to undo the changes. We will pass our copy back to the
                // calling context if the user confirms the save.
                MonitorToCell = new MonitorToCellModel(editMonitorToCell);

                // Set the currently selected monitor in the dropdown to the mapped monitor ID in VideoXpert and
                // load in the number textbox with the mapped monitor ID.
                var selectedMon = MonitorList.FirstOrDefault(mon => mon.HasValue && mon.Value.Key == editMonitorToCell.VxMonitor);

                // FirstOrDefault over nullable pairs gives null when no monitor matches, so
                // non-null means the mapped monitor was found.
                if (selectedMon != null)
                {
                    SelectedMonitor = selectedMon;
                    SelectedMonitorNumber = selectedMon.Value.Key;
                }
                else
                {
                    // The monitor ID in the config file was stale/invalid. Add it as an option in the dropdown, and
                    // set it to be selected.
                    if (MonitorList.Count > 0)
                    {
                        // Only added when the list has entries. With an empty list the dropdown
                        // stays unselected, and the number textbox alone carries the stale id.
                        KeyValuePair<int, string> unknownMonitor = new KeyValuePair<int, string>(editMonitorToCell.VxMonitor, "Unknown Monitor");
                        MonitorList.Add(unknownMonitor);
                        // Its key equals the mapping's VxMonitor, so saving without a change keeps
                        // the existing VxMonitorName rather than writing "Unknown Monitor".
                        SelectedMonitor = unknownMonitor;
                    }

                    SelectedMonitorNumber = editMonitorToCell.VxMonitor;
                }

                // Returns so the create defaults below do not overwrite the edited values.
                return;
            }

            HeaderText = "Create a new Monitor To Cell Mapping";
            HeaderEmphasisText = null;
            MonitorToCell = new MonitorToCellModel();

            // Select the initial value for the Monitor Number and Monitor Cell.
            AsciiMonitor = 1;
            // New mappings start at ASCII monitor 1, cell 1.
            VxCell = 1;

            // Set the initial values for the combobox Monitor List and text box Monitor Number.
            var firstEntry = MonitorList.FirstOrDefault();
            // firstEntry is null when no monitors were loaded. In that case nothing is selected
            // and SelectedMonitorNumber stays 0.
            if (firstEntry != null)
            {
                SelectedMonitor = firstEntry;
                SelectedMonitorNumber = firstEntry.Value.Key;
            }
        }

        #endregion
    }
}
