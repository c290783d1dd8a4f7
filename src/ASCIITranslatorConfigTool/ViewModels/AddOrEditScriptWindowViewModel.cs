/*
 * Backs a dialog that creates, edits or duplicates an ASCII translator script: a name, a number
 * and an ordered list of actions. One set of Selected* editor properties serves whichever action
 * is selected in the grid. When the selection moves, the editor values are written back into the
 * action being left, then reloaded from the new one. Monitor and camera choices come from
 * IVxService; PTZ preset and pattern lists are refilled from the chosen camera. Save validates the
 * selected action and then the script fields, copies name, number and actions into Script, and
 * closes the window with DialogResult true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;
using VxSdkNet;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// All action types share one set of editor fields, so only the selected action's values are
    /// live in the editor at any time. The rest are stored on their ActionModel objects.
    /// </summary>
    internal class AddOrEditScriptWindowViewModel : CommonViewModelBase
    {
        private string _actionDescription;
        private ObservableCollection<ActionModel> _actions;
        private string _scriptName;
        private int _scriptNumber;
        private int _camera;
        private int _cell;
        private ObservableCollection<DataSource> _dataSourceList;
        private string _description;
        private string _deviceIp;
        private string _errorText;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isDuplicate;
        private bool _isEditMode;
        private bool _isLiveSelected;
        private bool _isSeekSelected;
        private CellLayouts _layout;
        private int _monitor;
        private ObservableCollection<Monitor> _monitorList;
        private string _nameErrorText;
        private string _numberErrorText;
        /// <summary>
        /// Set only in edit or duplicate mode, to the incoming script's collection. It stays null
        /// for a new script. Edits go to the copies in Actions, not to these objects.
        /// </summary>
        private ObservableCollection<ActionModel> _originalActions;
        /// <summary>
        /// Number of the script being edited, or -1 for a new script. ValidateFields uses it to
        /// skip the script's own entry in the uniqueness check.
        /// </summary>
        private int _originalScriptNumber;
        /// <summary>
        /// Created at declaration, like _presetList, because the selection handler clears both
        /// lists before anything assigns them.
        /// </summary>
        private ObservableCollection<Pattern> _patternList = new ObservableCollection<Pattern>();
        private string _pattern;
        private ObservableCollection<Preset> _presetList = new ObservableCollection<Preset>();
        private string _preset;
        private int _relay;
        private ScriptModel _script;
        private string _secondaryErrorText;
        private ActionModel _selectedAction;
        private DataSource _selectedDataSource;
        private Monitor _selectedMonitor;
        private Pattern _selectedPatternItem;
        private Preset _selectedPresetItem;
        private int _selectedTime;
        private TimeUnits _selectedTimeUnit;
        private bool _state;

        /// <summary>
        /// A null editScript opens the dialog in create mode. With isDuplicate true, an existing
        /// script is copied and must get a new number.
        /// </summary>
        public AddOrEditScriptWindowViewModel(ScriptModel editScript = null, bool isDuplicate = false)
        {
            // Set before LoadSettings, which reads IsDuplicate to pick the header text.
            IsDuplicate = isDuplicate;

            SelectedActionChangedCommand = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(ExecuteSelectedActionChangedCommand);
            ActionSelectedCommand = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(ExecuteActionSelectedCommand);
            PreviewMouseDownCommand = new RelayCommand<System.Windows.Input.MouseButtonEventArgs>(ExecutePreviewMouseDownCommand);
            AddActionCommand = new RelayCommand(ExecuteAddActionCommand);
            // Delete and Duplicate are enabled only while an action is selected, because both work
            // on SelectedAction.
            DeleteActionCommand = new RelayCommand(ExecuteDeleteActionCommand, () => SelectedAction != null);
            DuplicateActionCommand = new RelayCommand(ExecuteDuplicateActionCommand, () => SelectedAction != null);
            // Save is enabled only when every action has a category other than ActionNames.None. A
            // freshly added action that was never given a category blocks it.
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand, window => Actions.All(cmd => cmd.Name != ActionNames.None));
            SelectedPresetCameraChangedCommand = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(ExecuteSelectedPresetCameraChangedCommand);
            SelectedPatternCameraChangedCommand = new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(ExecuteSelectedPatternCameraChangedCommand);

            LoadSettings(editScript);
        }


        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> ActionSelectedCommand { get; }


        public RelayCommand AddActionCommand { get; }


        public RelayCommand DeleteActionCommand { get; }


        public RelayCommand DuplicateActionCommand { get; }


        public RelayCommand<System.Windows.Input.MouseButtonEventArgs> PreviewMouseDownCommand { get; }


        public RelayCommand<ICloseable> SaveCommand { get; }


        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> SelectedActionChangedCommand { get; }


        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> SelectedPatternCameraChangedCommand { get; }


        public RelayCommand<System.Windows.Controls.SelectionChangedEventArgs> SelectedPresetCameraChangedCommand { get; }


        /// <summary>
        /// Resolved through the service locator on every access rather than cached. VxService below
        /// works the same way.
        /// </summary>
        public static ISettingsService SettingsService =>
            ServiceLocator.Current.GetInstance<ISettingsService>();


        public static IVxService VxService =>
            ServiceLocator.Current.GetInstance<IVxService>();


        public string ActionDescription
        {
            get => _actionDescription;
            set => Set(ref _actionDescription, value);
        }


        public ObservableCollection<ActionModel> Actions
        {
            get => _actions;
            set => Set(ref _actions, value);
        }


        /// <summary>
        /// Becomes true only for a selected action whose Name is still None. Once a category is
        /// chosen, the category can no longer be changed from the editor.
        /// </summary>
        public bool CanEditCategory => SelectedAction != null && SelectedAction.Name == ActionNames.None;


        public ObservableCollection<DataSource> DataSourceList
        {
            get => _dataSourceList;
            set => Set(ref _dataSourceList, value);
        }


        public string ErrorText
        {
            get => _errorText;
            set => Set(ref _errorText, value);
        }


        public string HeaderEmphasisText
        {
            get => _headerEmphasisText;
            set => Set(ref _headerEmphasisText, value);
        }


        public string HeaderText
        {
            get => _headerText;
            set => Set(ref _headerText, value);
        }


        public bool IsDuplicate
        {
            get => _isDuplicate;
            set => Set(ref _isDuplicate, value);
        }


        public bool IsEditMode
        {
            get => _isEditMode;
            set => Set(ref _isEditMode, value);
        }


        public bool IsLiveSelected
        {
            get => _isLiveSelected;
            set => Set(ref _isLiveSelected, value);
        }


        public bool IsSeekSelected
        {
            get => _isSeekSelected;
            set => Set(ref _isSeekSelected, value);
        }

        public ObservableCollection<Monitor> MonitorList
        {
            get => _monitorList;
            set => Set(ref _monitorList, value);
        }

        public string NameErrorText
        {
            get => _nameErrorText;
            set => Set(ref _nameErrorText, value);
        }


        public string NumberErrorText
        {
            get => _numberErrorText;
            set => Set(ref _numberErrorText, value);
        }


        public ObservableCollection<ActionModel> OriginalActions
        {
            get => _originalActions;
            set => Set(ref _originalActions, value);
        }


        public ObservableCollection<Pattern> PatternList
        {
            get => _patternList;
            set => Set(ref _patternList, value);
        }


        public ObservableCollection<Preset> PresetList
        {
            get => _presetList;
            set => Set(ref _presetList, value);
        }


        public ScriptModel Script
        {
            get => _script;
            set => Set(ref _script, value);
        }


        /// <summary>
        /// Typing a new name clears any earlier name error, so the message only reflects the last
        /// Save attempt. ScriptNumber does the same for NumberErrorText.
        /// </summary>
        public string ScriptName
        {
            get => _scriptName;
            set
            {
                Set(ref _scriptName, value);
                NameErrorText = string.Empty;
            }
        }


        public int ScriptNumber
        {
            get => _scriptNumber;
            set
            {
                Set(ref _scriptNumber, value);
                NumberErrorText = string.Empty;
            }
        }

        public string SecondaryErrorText
        {
            get => _secondaryErrorText;
            set => Set(ref _secondaryErrorText, value);
        }


        /// <summary>
        /// Also copies the action's description for display. Clearing the selection sets
        /// ActionDescription to null.
        /// </summary>
        public ActionModel SelectedAction
        {
            get => _selectedAction;
            set
            {
                Set(ref _selectedAction, value);
                ActionDescription = value?.ActionDescription;
            }
        }


        /// <summary>
        /// This setter and the other camera, monitor, device, preset and pattern setters clear both
        /// action error texts, so any edit removes the message shown by the last validation.
        /// </summary>
        public int SelectedCameraNumber
        {
            get => _camera;
            set
            {
                Set(ref _camera, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public int SelectedCell
        {
            get => _cell;
            set => Set(ref _cell, value);
        }


        public DataSource SelectedDataSource
        {
            get => _selectedDataSource;
            set
            {
                Set(ref _selectedDataSource, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public string SelectedDescription
        {
            get => _description;
            set => Set(ref _description, value);
        }


        public string SelectedDeviceIp
        {
            get => _deviceIp;
            set
            {
                Set(ref _deviceIp, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public CellLayouts SelectedLayout
        {
            get => _layout;
            set => Set(ref _layout, value);
        }


        public Monitor SelectedMonitor
        {
            get => _selectedMonitor;
            set
            {
                Set(ref _selectedMonitor, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }

        public int SelectedMonitorNumber
        {
            get => _monitor;
            set
            {
                Set(ref _monitor, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public string SelectedPattern
        {
            get => _pattern;
            set
            {
                Set(ref _pattern, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public Pattern SelectedPatternItem
        {
            get => _selectedPatternItem;
            set
            {
                Set(ref _selectedPatternItem, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public string SelectedPreset
        {
            get => _preset;
            set
            {
                Set(ref _preset, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public Preset SelectedPresetItem
        {
            get => _selectedPresetItem;
            set
            {
                Set(ref _selectedPresetItem, value);
                ErrorText = SecondaryErrorText = string.Empty;
            }
        }


        public int SelectedRelay
        {
            get => _relay;
            set => Set(ref _relay, value);
        }


        public bool SelectedState
        {
            get => _state;
            set => Set(ref _state, value);
        }


        public int SelectedTime
        {
            get => _selectedTime;
            set => Set(ref _selectedTime, value);
        }

        public TimeUnits SelectedTimeUnit
        {
            get => _selectedTimeUnit;
            set => Set(ref _selectedTimeUnit, value);
        }

        

        /// <summary>
        /// Runs when a category is picked for SelectedAction and seeds defaults suited to that
        /// category. SelectedAction must be non-null, because its Name and ActionDescription are
        /// read straight away.
        /// </summary>
        private void ExecuteActionSelectedCommand(System.Windows.Controls.SelectionChangedEventArgs args)
        {
            // The first monitor and the first camera serve as defaults. Either is null when its
            // list is empty, and the matching Selected* values are then left untouched.
            var tempDataSource = DataSourceList.FirstOrDefault();
            var tempMonitor = MonitorList.FirstOrDefault();

            ActionDescription = SelectedAction.ActionDescription;

            // Only the fields the chosen category uses are reset. DisplayCamera, for example, gets
            // cell 1, live mode (time 0), the first camera and the first monitor. Categories not
            // listed change nothing.
            switch (SelectedAction.Name)
            {
                case ActionNames.SetLayout:
                    {
                        SelectedLayout = CellLayouts.CellLayout1x1;
                        if (tempMonitor != null)
                        {
                            SelectedMonitor = tempMonitor;
                            SelectedMonitorNumber = tempMonitor.Number;
                        }
                        break;
                    }
                case ActionNames.DisplayCamera:
                    SelectedCell = 1;
                    SelectedTime = 0;
                    IsLiveSelected = true;
                    if (tempDataSource != null)
                    {
                        SelectedDataSource = tempDataSource;
                        SelectedCameraNumber = tempDataSource.Number;
                    }
                    if (tempMonitor != null)
                    {
                        SelectedMonitor = tempMonitor;
                        SelectedMonitorNumber = tempMonitor.Number;
                    }
                    break;

                case ActionNames.DisconnectCamera:
                    {
                        SelectedCell = 1;
                        if (tempMonitor != null)
                        {
                            SelectedMonitor = tempMonitor;
                            SelectedMonitorNumber = tempMonitor.Number;
                        }
                        break;
                    }
                case ActionNames.GoToPreset:
                    SelectedPreset = null;
                    if (tempDataSource != null)
                    {
                        SelectedDataSource = tempDataSource;
                        SelectedCameraNumber = tempDataSource.Number;
                    }
                    break;

                case ActionNames.RunPattern:
                    SelectedPattern = null;
                    if (tempDataSource != null)
                    {
                        SelectedDataSource = tempDataSource;
                        SelectedCameraNumber = tempDataSource.Number;
                    }
                    break;

                case ActionNames.BookMark:
                    SelectedDescription = string.Empty;
                    if (tempDataSource != null)
                    {
                        SelectedDataSource = tempDataSource;
                        SelectedCameraNumber = tempDataSource.Number;
                    }
                    break;
            }
            // CanEditCategory is computed and has no setter, so it is notified by hand. After a
            // category is chosen it turns false.
            NotifyPropertyChanged("CanEditCategory");
        }

        /// <summary>
        /// Adds a blank action and selects it. When an action is already selected, it must pass
        /// ValidateAction first, so a new row cannot be added while the current one shows an error.
        /// </summary>
        private void ExecuteAddActionCommand()
        {
            if (SelectedAction != null)
            {
                ValidateAction(SelectedAction);
                if (!string.IsNullOrEmpty(ErrorText) || !string.IsNullOrEmpty(SecondaryErrorText))
                {
                    return;
                }
            }

            // Selecting the new row also runs the selection-changed handler, which writes the
            // editor values back into the previous action.
            var newAction = new ActionModel();
            Actions.Add(newAction);
            SelectedAction = newAction;
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected action. Declining the dialog leaves
        /// everything as it was.
        /// </summary>
        private void ExecuteDeleteActionCommand()
        {
            if (SelectedAction == null)
            {
                return;
            }

            if (!DialogHelper.ShowDeleteDialog("Action", "the selected action"))
            {
                return;
            }

            // The index is read before SelectedAction is cleared, because clearing it makes
            // SelectedAction null and its position could no longer be looked up.
            var index = Actions.IndexOf(SelectedAction);
            SelectedAction = null;
            Actions.RemoveAt(index);
        }

        /// <summary>
        /// Appends a new ActionModel built from the selected one and selects it. The command's
        /// CanExecute keeps SelectedAction non-null here.
        /// </summary>
        private void ExecuteDuplicateActionCommand()
        {
            var action = new ActionModel(SelectedAction);
            Actions.Add(action);
            SelectedAction = action;
        }

        /// <summary>
        /// Handles preview mouse-down on the action grid. A click is let through only if the
        /// currently selected action passes ValidateAction, which keeps the selection from leaving
        /// an invalid action.
        /// </summary>
        private void ExecutePreviewMouseDownCommand(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Nothing is checked when the event did not come from a DataGrid or no ActionModel is
            // selected in it.
            if (!(e.Source is System.Windows.Controls.DataGrid dg) || !(dg.SelectedItem is ActionModel item))
            {
                return;
            }
            ValidateAction(item);
            if (!string.IsNullOrEmpty(ErrorText) || !string.IsNullOrEmpty(SecondaryErrorText))
            {
                // Marking the preview event handled stops the routed mouse-down, so the grid does
                // not change its selection and the error text stays on screen.
                e.Handled = true;
                return;
            }
            // When the action is valid, a new MouseDown is queued at Input priority and raised on
            // the element that was actually clicked. This happens after the current event has
            // finished, and nothing is forwarded if OriginalSource is not a UIElement.
            dg.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    System.Windows.RoutedEventArgs eventToForward = new System.Windows.Input.MouseButtonEventArgs(e.MouseDevice, 0, e.ChangedButton)
                    {
                        RoutedEvent = System.Windows.UIElement.MouseDownEvent
                    };
                    if (!(e.OriginalSource is System.Windows.UIElement directlyBelowTheClickedElement))
                    {
                        return;
                    }
                    directlyBelowTheClickedElement.RaiseEvent(eventToForward);
                }),
                System.Windows.Threading.DispatcherPriority.Input);


        }

        /// <summary>
        /// Stops at the first failing step: no window, then an invalid selected action, then
        /// invalid script fields. Script is only changed and the window only closed after all
        /// checks pass.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
            {
                return;
            }

            if (SelectedAction != null)
            {
                // The selection handler only writes editor values back when the selection moves.
                // The still-selected action is flushed here before it is validated, or its last
                // edits would be lost.
                UpdateAction(SelectedAction);
                ValidateAction(SelectedAction);
                if (!string.IsNullOrEmpty(ErrorText) || !string.IsNullOrEmpty(SecondaryErrorText))
                {
                    return;
                }
            }

            // ValidateFields sets NameErrorText and NumberErrorText. Either one being non-empty
            // stops the save, and both messages stay visible.
            ValidateFields();
            if (!string.IsNullOrEmpty(NameErrorText) || !string.IsNullOrEmpty(NumberErrorText))
            {
                return;
            }

            // Script is a fresh ScriptModel in create mode and a copy of editScript otherwise. It
            // receives the edited Actions collection itself, not a copy.
            Script.Name = ScriptName;
            Script.Number = ScriptNumber;
            Script.Actions = Actions;

            // Setting DialogResult to true before Close lets the caller tell a save from a cancel.
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Switches the editor from one action to another in three steps: store the editor values
        /// into the deselected action, reset every editor field to defaults, then load the newly
        /// selected action. Storing must come first, or the reset values would be written into the
        /// old action.
        /// </summary>
        private void ExecuteSelectedActionChangedCommand(System.Windows.Controls.SelectionChangedEventArgs args)
        {
            // Only the first removed item is written back. An empty RemovedItems, as on the first
            // selection, skips this step.
            if (args.RemovedItems.Count > 0)
            {
                if (args.RemovedItems[0] is ActionModel action)
                {
                    UpdateAction(action);
                }
            }

            // Defaults used when no action is added, for example after delete clears the
            // selection: monitor, cell, camera and relay 1, a 1x1 layout, state true, and
            // everything else cleared.
            SelectedMonitorNumber = 1;
            SelectedCell = 1;
            SelectedCameraNumber = 1;
            SelectedPreset = null;
            SelectedPattern = null;
            SelectedLayout = CellLayouts.CellLayout1x1;
            SelectedRelay = 1;
            SelectedState = true;
            SelectedDeviceIp = null;
            SelectedDescription = null;
            PresetList.Clear();
            PatternList.Clear();

            // Each value is matched against the lists and falls back in its own way, so an action
            // that names a device missing from the system keeps its number where possible.
            if (args.AddedItems.Count > 0)
            {
                var newAction = args.AddedItems[0] as ActionModel;
                if (newAction != null)
                {
                    // If no monitor has the stored number, SelectedMonitor is cleared but the raw
                    // number is kept. UpdateAction then writes the same number back. For example,
                    // stored monitor 7 with no monitor 7 keeps SelectedMonitorNumber = 7.
                    var mon = MonitorList.FirstOrDefault(monitor => monitor.Number == newAction.Monitor);
                    if (mon != null)
                    {
                        SelectedMonitor = mon;
                        SelectedMonitorNumber = mon.Number;
                    }
                    else
                    {
                        SelectedMonitor = null;
                        SelectedMonitorNumber = newAction.Monitor;
                    }

                    // Cameras fall back differently from monitors. An unknown camera number moves
                    // the selection to the first camera when any exist, and the stored number is
                    // kept only when the camera list is empty.
                    var ds = DataSourceList.FirstOrDefault(dataSource => dataSource.Number == newAction.Camera);
                    if (ds != null)
                    {
                        SelectedDataSource = ds;
                        SelectedCameraNumber = ds.Number;
                    }
                    else if (DataSourceList.Count > 0)
                    {
                        SelectedDataSource = DataSourceList[0];
                        SelectedCameraNumber = DataSourceList[0].Number;
                    }
                    else
                    {
                        SelectedCameraNumber = newAction.Camera;
                    }

                    // Presets are read from SelectedDataSource after it has been set above. Preset
                    // and pattern lists stay empty unless the service is logged in and the camera
                    // is PTZ.
                    PresetList.Clear();
                    UpdatePresets(SelectedDataSource);

                    var p = PresetList.FirstOrDefault(ptzPreset => ptzPreset.Name == newAction.Preset);
                    if (p != null)
                    {
                        SelectedPresetItem = p;
                        SelectedPreset = p.Name;
                    }
                    else if (PresetList.Count > 0)
                    {
                        SelectedPresetItem = PresetList[0];
                        SelectedPreset = PresetList[0].Name;
                    }
                    else
                    {
                        SelectedPreset = newAction.Preset;
                    }

                    PatternList.Clear();
                    UpdatePatterns(SelectedDataSource);

                    // Unlike presets, an unknown pattern name does not fall back to the first list
                    // entry; the stored name is kept as typed text.
                    var pat = PatternList.FirstOrDefault(ptzPattern => ptzPattern.Name == newAction.Pattern);
                    if (pat != null)
                    {
                        SelectedPatternItem = pat;
                        SelectedPattern = pat.Name;
                    }
                    else
                    {
                        SelectedPattern = newAction.Pattern;
                    }

                    // Splits stored seconds into a time and a unit. Zero seconds means live view.
                    SetPreviousSecondsValue(newAction.PreviousSeconds);
                    IsLiveSelected = newAction.PreviousSeconds == 0;
                    // A stored cell or relay of 0 or below is shown as 1.
                    SelectedCell = newAction.Cell > 0 ? newAction.Cell : 1;
                    SelectedLayout = newAction.Layout;
                    SelectedRelay = newAction.Relay > 0 ? newAction.Relay : 1;
                    SelectedState = newAction.State;
                    SelectedDeviceIp = newAction.DeviceIp;
                    SelectedDescription = newAction.Description;
                }
            }

            // SelectedState is notified again after its value has been loaded. CanEditCategory
            // depends on the new selection.
            NotifyPropertyChanged("CanEditCategory");
            NotifyPropertyChanged("SelectedState");
        }

        /// <summary>
        /// Refills the pattern list for a newly chosen camera and preselects its first pattern.
        /// With no pattern, or no camera in AddedItems, the list stays empty and the current
        /// pattern item is kept.
        /// </summary>
        private void ExecuteSelectedPatternCameraChangedCommand(System.Windows.Controls.SelectionChangedEventArgs args)
        {
            PatternList.Clear();
            if (args.AddedItems.Count > 0)
            {
                var datasource = args.AddedItems[0] as DataSource;
                UpdatePatterns(datasource);
            }

            if (PatternList.Count > 0)
            {
                SelectedPatternItem = PatternList[0];
            }
        }

        /// <summary>
        /// Does the same as the pattern handler, for presets.
        /// </summary>
        private void ExecuteSelectedPresetCameraChangedCommand(System.Windows.Controls.SelectionChangedEventArgs args)
        {
            PresetList.Clear();
            if (args.AddedItems.Count > 0)
            {
                var datasource = args.AddedItems[0] as DataSource;
                UpdatePresets(datasource);
            }

            if (PresetList.Count > 0)
            {
                SelectedPresetItem = PresetList[0];
            }
        }

        /// <summary>
        /// Turns the editor's time and unit into seconds. Live mode always gives 0. A negative
        /// SelectedTime counts as positive. For example, 2 with Hours gives 2 * 60 * 60 = 7200.
        /// </summary>
        private int GetPreviousSecondsValue()
        {
            if (IsLiveSelected)
            {
                return 0;
            }
            int selectedTime = Math.Abs(SelectedTime);
            switch (SelectedTimeUnit)
            {
                case TimeUnits.Seconds:
                    return selectedTime;
                case TimeUnits.Minutes:
                    return selectedTime * 60;
                case TimeUnits.Hours:
                    return selectedTime * 60 * 60;
                case TimeUnits.Days:
                    return selectedTime * 60 * 60 * 24;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Fills the dialog from editScript, or prepares an empty script when it is null. Then it
        /// copies the actions and loads monitors and cameras from the video service.
        /// </summary>
        private void LoadSettings(ScriptModel editScript)
        {
            if (editScript != null)
            {
                IsEditMode = true;
                // Kept so that Actions can be built from copies. In create mode OriginalActions
                // stays null and Actions starts empty.
                OriginalActions = editScript.Actions;

                HeaderText = IsDuplicate ? "Duplicate the Script" : "Edit the Script";

                HeaderEmphasisText = editScript.Name;
                ScriptName = editScript.Name;
                ScriptNumber = editScript.Number;
                // Stored in the field, not a property, so the value used by the uniqueness check
                // is never changed by edits to ScriptNumber.
                _originalScriptNumber = editScript.Number;
                Script = new ScriptModel(editScript);
            }
            else
            {
                HeaderText = "Create a new Script";
                HeaderEmphasisText = null;
                Script = new ScriptModel();
                ScriptName = string.Empty;
                ScriptNumber = 1;
                // -1 excludes no script from the uniqueness check unless one is actually numbered
                // -1.
                _originalScriptNumber = -1;
            }

            // Each action is wrapped in a new ActionModel, so cancelling the dialog does not
            // change the objects in editScript.Actions.
            Actions = new ObservableCollection<ActionModel>();
            if (OriginalActions != null)
            {
                foreach (var action in OriginalActions)
                {
                    Actions.Add(new ActionModel(action));
                }
            }

            // Monitors are taken from the service as they are listed. Data sources are limited to
            // those of type Camera.
            MonitorList = new ObservableCollection<Monitor>();
            foreach (var m in VxService.AllMonitors)
            {
                MonitorList.Add(m);
            }

            DataSourceList = new ObservableCollection<DataSource>();
            foreach (var ds in VxService.AllDataSources.Where(ds => ds.Type == DataSource.Types.Camera))
            {
                DataSourceList.Add(ds);
            }
        }

        /// <summary>
        /// Reverses GetPreviousSecondsValue by choosing the largest unit that divides the seconds
        /// exactly. 7200 is not a multiple of 86400 but is a multiple of 3600, so it becomes 2
        /// Hours; 90 becomes 90 Seconds.
        /// </summary>
        private void SetPreviousSecondsValue(int seconds)
        {
            seconds = Math.Abs(seconds);
            IsLiveSelected = false;
            IsSeekSelected = false;
            if (seconds == 0)
            {
                IsLiveSelected = true;
            }
            else
            {
                IsSeekSelected = true;
            }

            // Zero passes the first test, so live mode shows time 0 in Days. This is harmless
            // because GetPreviousSecondsValue returns 0 whenever IsLiveSelected is true.
            if ((seconds % 86400) == 0)
            {
                SelectedTime = seconds / 86400;
                SelectedTimeUnit = TimeUnits.Days;
            }
            else if ((seconds % 3600) == 0)
            {
                SelectedTime = seconds / 3600;
                SelectedTimeUnit = TimeUnits.Hours;
            }
            else if ((seconds % 60) == 0)
            {
                SelectedTime = seconds / 60;
                SelectedTimeUnit = TimeUnits.Minutes;
            }
            else
            {
                SelectedTime = seconds;
                SelectedTimeUnit = TimeUnits.Seconds;
            }
        }

        /// <summary>
        /// Copies the editor state into the given action; the selection and save handlers call it.
        /// For each device it prefers the chosen list item's number or name when that differs from
        /// the action's stored value, and otherwise uses the plain Selected value.
        /// </summary>
        private void UpdateAction(ActionModel action)
        {
            // Example: SelectedMonitor with number 4 and action.Monitor 2 writes 4. If
            // action.Monitor is already 4, or nothing is selected, SelectedMonitorNumber is
            // written instead.
            if (SelectedMonitor != null && action.Monitor != SelectedMonitor.Number)
            {
                action.Monitor = SelectedMonitor.Number;
            }
            else
            {
                action.Monitor = SelectedMonitorNumber;
            }

            // Cameras, presets and patterns follow the same rule as monitors, each with its own
            // item and fallback value.
            if (SelectedDataSource != null && action.Camera != SelectedDataSource.Number)
            {
                action.Camera = SelectedDataSource.Number;
            }
            else
            {
                action.Camera = SelectedCameraNumber;
            }

            if (SelectedPresetItem != null && action.Preset != SelectedPresetItem.Name)
            {
                action.Preset = SelectedPresetItem.Name;
            }
            else
            {
                action.Preset = SelectedPreset;
            }

            if (SelectedPatternItem != null && action.Pattern != SelectedPatternItem.Name)
            {
                action.Pattern = SelectedPatternItem.Name;
            }
            else
            {
                action.Pattern = SelectedPattern;
            }

            // Every remaining field is written back whatever the category, so values from earlier
            // categories stay on the action after a category change.
            action.PreviousSeconds = GetPreviousSecondsValue();
            action.Cell = SelectedCell;
            action.Layout = SelectedLayout;
            action.Relay = SelectedRelay;
            action.State = SelectedState;
            action.DeviceIp = SelectedDeviceIp;
            action.Description = SelectedDescription;
        }

        /// <summary>
        /// Adds the camera's PTZ patterns to PatternList without clearing it, so callers clear the
        /// list first. UpdatePresets does the same for presets.
        /// </summary>
        private void UpdatePatterns(DataSource datasource)
        {
            if (!VxService.IsLoggedIn)
            {
                return;
            }

            // Returns without adding anything when not logged in, when no camera is given, when
            // the camera is not PTZ, or when its controller or list is null.
            if (datasource == null || !datasource.IsPTZ)
            {
                return;
            }

            if (datasource.PTZController?.Patterns == null)
            {
                return;
            }

            foreach (var p in datasource.PTZController.Patterns)
            {
                PatternList.Add(p);
            }
        }

        private void UpdatePresets(DataSource datasource)
        {
            if (!VxService.IsLoggedIn)
            {
                return;
            }

            if (datasource == null || !datasource.IsPTZ)
            {
                return;
            }

            if (datasource.PTZController?.Presets == null)
            {
                return;
            }

            foreach (var p in datasource.PTZController.Presets)
            {
                PresetList.Add(p);
            }
        }

        /// <summary>
        /// Checks the editor values for the given action's category. It writes ErrorText and
        /// SecondaryErrorText, which callers read afterwards. A missing selection counts as an
        /// error only when the list it comes from has entries, so typed values are accepted when
        /// the system offers none.
        /// </summary>
        public void ValidateAction(ActionModel action)
        {
            ErrorText = string.Empty;
            SecondaryErrorText = string.Empty;
            // ErrorText is used for the first field of a category and SecondaryErrorText for the
            // second. DisplayCamera, for example, reports the camera in ErrorText and the monitor
            // in SecondaryErrorText.
            switch (action.Name)
            {
                case ActionNames.SetLayout:
                    if (SelectedMonitor == null && MonitorList.Count > 0)
                    {
                        ErrorText = "The Monitor can not be empty.";
                    }
                    break;

                case ActionNames.DisplayCamera:
                    if (SelectedDataSource == null && DataSourceList.Count > 0)
                    {
                        ErrorText = "The Camera can not be empty.";
                    }
                    if (SelectedMonitor == null && MonitorList.Count > 0)
                    {
                        SecondaryErrorText = "The Monitor can not be empty.";
                    }
                    break;

                case ActionNames.DisconnectCamera:
                    if (SelectedMonitor == null && MonitorList.Count > 0)
                    {
                        ErrorText = "The Monitor can not be empty.";
                    }
                    break;

                // A typed preset name is enough only when no presets are loaded. When presets
                // exist, a list item must be selected even if a name was typed.
                case ActionNames.GoToPreset:
                    if ((PresetList.Count == 0 && string.IsNullOrEmpty(SelectedPreset)))
                    {
                        ErrorText = "The Preset can not be empty.";
                    }
                    if (SelectedPresetItem == null && PresetList.Count > 0)
                    {
                        ErrorText = "The Preset can not be empty.";
                    }
                    if (SelectedDataSource == null && DataSourceList.Count > 0)
                    {
                        SecondaryErrorText = "The Camera can not be empty.";
                    }
                    break;

                // Patterns follow the same two rules as presets, with the camera check placed
                // first.
                case ActionNames.RunPattern:
                    if (SelectedDataSource == null && DataSourceList.Count > 0)
                    {
                        SecondaryErrorText = "The Camera can not be empty.";
                    }
                    if ((PatternList.Count == 0 && string.IsNullOrEmpty(SelectedPattern)))
                    {
                        ErrorText = "The Pattern can not be empty.";
                    }
                    if (SelectedPatternItem == null && PatternList.Count > 0)
                    {
                        ErrorText = "The Pattern can not be empty.";
                    }
                    break;

                case ActionNames.BookMark:
                    if (SelectedDataSource == null && DataSourceList.Count > 0)
                    {
                        ErrorText = "The Camera can not be empty.";
                    }
                    break;
            }
        }

        /// <summary>
        /// Validates the script's name and number. A later check overwrites NumberErrorText, so
        /// only one number message is shown.
        /// </summary>
        private void ValidateFields()
        {
            NameErrorText = string.Empty;
            NumberErrorText = string.Empty;

            if (string.IsNullOrEmpty(ScriptName))
            {
                NameErrorText = "The script name can not be empty.";
            }

            // A duplicate that keeps its source's number fails here. The uniqueness check below
            // skips the original number, so it would not catch this.
            if (IsDuplicate && _originalScriptNumber == ScriptNumber)
            {
                NumberErrorText = "The script must be given a new number.";
            }

            // Compares the number against every saved script except the one being edited. Editing
            // script 5 and keeping 5 passes, while changing it to a number used by another saved
            // script fails. In create mode, with -1, every script is compared.
            if (SettingsService.ASCIIScripts.Scripts.Where(dev => dev.Number != _originalScriptNumber).Any(script => script.Number == ScriptNumber))
            {
                NumberErrorText = "This script number is already in use.";
            }
        }
    }
}
