/*
 * Backs a WPF page that edits the ASCII command list held by the settings service and previews
 * example ASCII strings for the selected command. Add, edit, delete and reset each change
 * SettingsService.ASCIICommandConfig.Commands in place and then call SaveASCIICommandConfig to
 * persist the change. The preview list, PotentialAsciiItems, is rebuilt only by
 * UpdatePotentialAsciiItems, which the Loaded command, the selection-changed command and the edit
 * path call. Every preview key comes from the selected command's Value, Delimiter and
 * Parameter.Position, so SelectedCommand must be set before any formatting helper runs. The
 * services are static properties that resolve through ServiceLocator on each access.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using ASCIIEvents;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.Utils.Logging;
using ASCIITranslatorConfigTool.Windows;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Common.Windows;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// Derives from CommonViewModelBase, whose Set and NotifyPropertyChanged methods raise change
    /// notification for the bound properties below.
    /// </summary>
    internal class AsciiCommandConfigurationViewModel : CommonViewModelBase
    {
        /// <summary>
        /// Mirrors SettingsService.HasStringToAlarmMap. The constructor reads it once, and
        /// SettingsServiceOnConfigFileUpdated refreshes it when the config file changes.
        /// </summary>
        private bool _hasStringToAlarmMap;
        private bool _isEventSettingsPanelExpanded;
        /// <summary>
        /// Created up front and never replaced by this class, so Clear and Add in the preview code
        /// always work on the same non-null instance that the view is bound to.
        /// </summary>
        private ObservableCollection<PropertyModel> _potentialAsciiItems = new ObservableCollection<PropertyModel>();
        /// <summary>
        /// Stays null until ExecuteLoadedCommand picks the first configured command or the view
        /// binds a selection. The delete and edit commands are disabled while it is null.
        /// </summary>
        private CommandModel _selectedCommand;

        /// <summary>
        /// Takes the initial alarm-map flag from the settings service and then subscribes so that
        /// later config file updates keep it current.
        /// </summary>
        public AsciiCommandConfigurationViewModel()
        {
            IsEventSettingsPanelExpanded = true;
            HasStringToAlarmMap          = SettingsService.HasStringToAlarmMap;
            SettingsService.ConfigFileUpdated += SettingsServiceOnConfigFileUpdated;

            AddCommandCommand = new RelayCommand(ExecuteAddCommandCommand);

            // The canExecute predicate keeps delete from running without a selection, because
            // ExecuteDeleteCommandCommand dereferences SelectedCommand.Name straight away.
            DeleteCommandCommand = new RelayCommand(
                ExecuteDeleteCommandCommand,
                () => SelectedCommand != null);

            // Uses the same guard as delete, because the edit path reads and writes properties of
            // SelectedCommand.
            EditCommandCommand = new RelayCommand(
                ExecuteEditCommandCommand,
                () => SelectedCommand != null);

            LoadedCommand                  = new RelayCommand(ExecuteLoadedCommand);
            // The handler takes no argument and reads SelectedCommand itself. The bound selection
            // must therefore already be updated when this command fires, or the preview reflects
            // the previous command.
            CommandSelectionChangedCommand = new RelayCommand(UpdatePotentialAsciiItems);

            ResetToDefaultsCommand = new RelayCommand(ExecuteResetToDefaultsCommand);
        }

        /// <summary>
        /// Command for Adding a command
        /// </summary>
        public RelayCommand AddCommandCommand { get; }

        /// <summary>
        /// Command for Changing the selected command
        /// </summary>
        public RelayCommand CommandSelectionChangedCommand { get; }

        /// <summary>
        /// Command for Deleting a command
        /// </summary>
        public RelayCommand DeleteCommandCommand { get; }

        /// <summary>
        /// Command for Editing a command
        /// </summary>
        public RelayCommand EditCommandCommand { get; }

        /// <summary>
        /// Command for Loading the command
        /// </summary>
        public RelayCommand LoadedCommand { get; }

        /// <summary>
        /// Command for Reset to Defaults
        /// </summary>
        public RelayCommand ResetToDefaultsCommand { get; }

        /// <summary>
        /// Looked up through ServiceLocator on every access instead of being cached, so whatever
        /// instance is registered at call time is the one used.
        /// </summary>
        public static IModalDialogService DialogService => ServiceLocator.Current.GetInstance<IModalDialogService>();

        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public static ICommonGlobalWindowManager WindowManager =>
            ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

        /// <summary>
        /// Whether the config file defines string-to-alarm device names
        /// </summary>
        public bool HasStringToAlarmMap
        {
            get => _hasStringToAlarmMap;
            set => Set(ref _hasStringToAlarmMap, value);
        }

        /// <summary>
        /// Whether the Event Settings Panel is expanded or not
        /// </summary>
        public bool IsEventSettingsPanelExpanded
        {
            get => _isEventSettingsPanelExpanded;
            set => Set(ref _isEventSettingsPanelExpanded, value);
        }

        /// <summary>
        /// Collection of Potential Ascii Items
        /// </summary>
        public ObservableCollection<PropertyModel> PotentialAsciiItems
        {
            get => _potentialAsciiItems;
            set => Set(ref _potentialAsciiItems, value);
        }

        /// <summary>
        /// Currently Selected Command
        /// </summary>
        public CommandModel SelectedCommand
        {
            get => _selectedCommand;
            set => Set(ref _selectedCommand, value);
        }
        /// <summary>
        /// Adds the potential ascii items
        /// </summary>
        /// <param name="descriptionFormat">the description format</param>
        private void AddPotentialAsciiItems(string descriptionFormat)
        {
            // Lists every value when Max and Min are at most 20 apart. For example, CameraMode2x2
            // with Min 1 and Max 4 gives four items, 1 to 4. When Max is below Min, for example
            // Min 5 and Max 3, the difference passes this check but the loop adds nothing.
            if (Math.Abs(SelectedCommand.Parameter.Max - SelectedCommand.Parameter.Min) <= 20)
            {
                for (int i = SelectedCommand.Parameter.Min; i <= SelectedCommand.Parameter.Max; i++)
                {
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(i),
                        string.Format(descriptionFormat, i)));
                }

                return;
            }

            // For wider ranges only the first 20 values are listed, starting at Min. With Min 1
            // and Max 100 this gives 1 through 20. The format string receives only {0}, the
            // current value. SelectedCommand.Parameter must be non-null here, or the method
            // throws.
            for (int i = SelectedCommand.Parameter.Min; i < SelectedCommand.Parameter.Min + 20; i++)
            {
                PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(i),
                    string.Format(descriptionFormat, i)));
            }
        }

        /// <summary>
        /// Adds the potential ascii items as a range
        /// </summary>
        /// <param name="descriptionFormat">the description format</param>
        private void AddPotentialAsciiItemsAsRange(string descriptionFormat)
        {
            // Builds one entry that covers the whole range by joining two formatted keys. With the
            // default SelectMonitor values (Value "M", Delimiter "a", Position "before", Min 1,
            // Max 9999), the key is "1Ma to 9999Ma". The description format receives {0} as Min
            // and {1} as Max.
            string key = FormatAsciiKey(SelectedCommand.Parameter.Min) + " to " +
                         FormatAsciiKey(SelectedCommand.Parameter.Max);
            PotentialAsciiItems.Add(new PropertyModel(key,
                string.Format(descriptionFormat, SelectedCommand.Parameter.Min, SelectedCommand.Parameter.Max)));
        }

        /// <summary>
        /// Execute AddCommand Command
        /// </summary>
        private void ExecuteAddCommandCommand()
        {
            var viewModel = new AddOrEditCommandWindowViewModel(null, false);
            // Shows the add dialog modally, owned by the application's main window. The view model
            // passes null because there is no existing command to edit.
            bool? dialogResult = DialogService.ShowModalDialog<AddOrEditCommandWindow>(viewModel, Application.Current.MainWindow);
            // Only an explicit false result cancels. A null dialog result falls through and the
            // command is still added.
            if (dialogResult == false)
            {
                return;
            }

            // Wraps the dialog's command in a new CommandModel, adds it to the live configuration
            // list and then saves, so the new entry is persisted straight away.
            var command = new CommandModel(viewModel.Command);
            SettingsService.ASCIICommandConfig.Commands.Add(command);
            SettingsService.SaveASCIICommandConfig();
            // This only raises change notification for the property. It does not rebuild the
            // preview items, because the new command is not selected here.
            NotifyPropertyChanged(nameof(PotentialAsciiItems));
        }

        /// <summary>
        /// Execute DeleteCommand Command
        /// </summary>
        private void ExecuteDeleteCommandCommand()
        {
            try
            {
                // Asks for confirmation, showing the description of the command's Name. Declining
                // returns before anything is removed or saved.
                bool result = DialogHelper.ShowDeleteDialog(SelectedCommand.Name.GetDescription());
                if (!result)
                {
                    return;
                }

                // Removes the entry by reference to the selected instance, then persists the
                // change. SelectedCommand is not cleared here.
                SettingsService.ASCIICommandConfig.Commands.Remove(SelectedCommand);
                SettingsService.SaveASCIICommandConfig();
                NotifyPropertyChanged(nameof(PotentialAsciiItems));
            }
            catch (Exception ex)
            {
                // Any failure in the confirmation dialog, the removal or the save ends up here. It
                // is logged and shown in an error dialog instead of being thrown to the caller.
                Log.Exception(ex, "Failed to delete the ascii command");
                var errorDialog = new ErrorDialogViewModel(PhoenixStrings.FailedDialogTitle, "Failed to delete the ascii command",
                    ex.Message);
                WindowManager.ShowErrorDialog(errorDialog);
            }
        }

        /// <summary>
        /// Execute EditCommand Command
        /// </summary>
        private void ExecuteEditCommandCommand()
        {
            // Passes the selected command to the dialog for editing. The results are copied back
            // field by field after the dialog closes, as an explicit false again cancels.
            var viewModel = new AddOrEditCommandWindowViewModel(SelectedCommand, false);
            bool? dialogResult = DialogService.ShowModalDialog<AddOrEditCommandWindow>(viewModel, Application.Current.MainWindow);
            if (dialogResult == false)
            {
                return;
            }

            // Copying the four fields into the existing instance, instead of replacing it, keeps
            // the same object in the Commands list and keeps it as the selection.
            SelectedCommand.Name  = viewModel.Command.Name;
            SelectedCommand.Value = viewModel.Command.Value;
            SelectedCommand.Delimiter = viewModel.Command.Delimiter;
            SelectedCommand.Parameter = viewModel.Command.Parameter;
            SettingsService.SaveASCIICommandConfig();
            // The preview is rebuilt because the Value, Delimiter or Parameter that the keys are
            // built from may have changed.
            UpdatePotentialAsciiItems();
            NotifyPropertyChanged(nameof(PotentialAsciiItems));
        }

        /// <summary>
        /// Execute Loaded Command
        /// </summary>
        private void ExecuteLoadedCommand()
        {
            // A command is auto-selected only when nothing is selected yet, so reloading the page
            // keeps an earlier selection. The null-conditional chain tolerates a missing config or
            // command list, leaving the selection null.
            if (SelectedCommand == null)
            {
                if (SettingsService?.ASCIICommandConfig?.Commands != null &&
                    SettingsService.ASCIICommandConfig.Commands.Count > 0)
                {
                    SelectedCommand = SettingsService.ASCIICommandConfig.Commands[0];
                }
            }

            // This runs even when the selection is still null. UpdatePotentialAsciiItems then
            // returns early and leaves the list as it was.
            UpdatePotentialAsciiItems();
        }

        /// <summary>
        /// Execute ResetToDefaults Command
        /// </summary>
        private void ExecuteResetToDefaultsCommand()
        {
            const string message =
                "Are you sure you want to restore the default Command Configuration?\n\nWarning: This will overwrite any configuration changes that have been made.";
            var cancelButton = new DialogButtonDefaultCancel("Cancel");
            var confirmButton = new DialogButtonModel("Confirm");

            var dialog = new ConfirmationDialogViewModel("Restore Command Configuration", message, new DialogButtonModel[] { cancelButton, confirmButton });
            // Only an explicit false result aborts. Any other result goes on to overwrite the
            // current command list with the defaults.
            bool? result = WindowManager.ShowConfirmationDialog(dialog);
            if (result == false)
            {
                return;
            }

            // The defaults are parsed from embedded XML. Clear followed by AddRange replaces the
            // contents of the existing Commands collection instead of swapping in a new
            // collection.
            var defaultCommands = GetDefaultCommands();
            SettingsService.ASCIICommandConfig.Commands.Clear();
            SettingsService.ASCIICommandConfig.Commands.AddRange(defaultCommands);
            // Selects the first default, which is KeepAlive in the embedded data, before saving.
            // The SelectedCommand setter only raises change notification; it does not rebuild the
            // preview.
            SelectedCommand = SettingsService.ASCIICommandConfig.Commands[0];
            SettingsService.SaveASCIICommandConfig();
            NotifyPropertyChanged(nameof(PotentialAsciiItems));
        }

        /// <summary>
        /// Formats the ascii key based on the position of the integer parameters
        /// </summary>
        /// <param name="i">parameter integer value</param>
        /// <returns>string</returns>
        private string FormatAsciiKey(int? i = null)
        {
            // The null-conditional means that commands without a Parameter use the number-first
            // layout. The check is an exact, case-sensitive match on "after", so "before", other
            // spellings and null all fall to the second format.
            if (SelectedCommand.Parameter?.Position == "after")
            {
                // The number goes after the value. For example, Value "Z", Delimiter "a" and i =
                // 30 give "Z30a".
                return $"{SelectedCommand.Value}{i}{SelectedCommand.Delimiter}";
            }

            // The number goes before the value. For example, SelectCell with i = 3 gives "3Cm".
            // When i is null it renders as empty text, so the parameterless call for KeepAlive
            // gives "va".
            return $"{i}{SelectedCommand.Value}{SelectedCommand.Delimiter}";
        }

        /// <summary>
        /// Formats the ascii key based on the position of the string parameter
        /// </summary>
        /// <param name="param">parameter string value</param>
        /// <returns>string</returns>
        private string FormatAsciiKey(string param)
        {
            // This overload is used for Seek's date text. Unlike the int? overload it reads
            // Parameter.Position without a null check, so the selected command must have a
            // Parameter.
            if (SelectedCommand.Parameter.Position == "after")
            {
                return $"{SelectedCommand.Value}{param}{SelectedCommand.Delimiter}";
            }

            return $"{param}{SelectedCommand.Value}{SelectedCommand.Delimiter}";
        }

        /// <summary>
        /// Gets the default commands.
        /// </summary>
        /// <returns>ObservableCollection of CommandModels</returns>
        public ObservableCollection<CommandModel> GetDefaultCommands()
        {
            // Returns a new collection on each call, built by deserializing the embedded XML and
            // wrapping each Command in a CommandModel.
            var commandCollection = new ObservableCollection<CommandModel>();
            // The XML entities are decoded by the parser, so Play's Value becomes ">" and Rewind's
            // becomes "<<". Seek has Position "after" and no Min or Max. The empty Ack and Nack
            // elements fill the Response part of the deserialized configuration.
            const string XML_DATA =
                @"<ASCIICommandConfiguration><Commands><Command><Name>KeepAlive</Name><Value>v</Value><Delimiter>a</Delimiter></Command><Command><Name>SelectMonitor</Name><Value>M</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9999</Max><Position>before</Position></Parameter></Command><Command><Name>SelectCell</Name><Value>C</Value><Delimiter>m</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>16</Max><Position>before</Position></Parameter></Command><Command><Name>SelectCamera</Name><Value>#</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9999</Max><Position>before</Position></Parameter></Command><Command><Name>NextCamera</Name><Value>+</Value><Delimiter>a</Delimiter></Command><Command><Name>PreviousCamera</Name><Value>-</Value><Delimiter>a</Delimiter></Command><Command><Name>SingleCameraMode</Name><Value>i</Value><Delimiter>a</Delimiter></Command><Command><Name>CameraMode2x2</Name><Value>u</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>4</Max><Position>before</Position></Parameter></Command><Command><Name>CameraMode3x3</Name><Value>o</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9</Max><Position>before</Position></Parameter></Command><Command><Name>CameraMode4x4</Name><Value>x</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>16</Max><Position>before</Position></Parameter></Command><Command><Name>SetCameraLayout</Name><Value>scl</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>20</Max><Position>before</Position></Parameter></Command><Command><Name>Play</Name><Value>&gt;</Value><Delimiter>m</Delimiter></Command><Command><Name>Stop</Name><Value>s</Value><Delimiter>m</Delimiter></Command><Command><Name>Pause</Name><Value>e</Value><Delimiter>m</Delimiter></Command><Command><Name>FastForward</Name><Value>&gt;&gt;</Value><Delimiter>m</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>128</Max><Position>before</Position></Parameter></Command><Command><Name>Rewind</Name><Value>&lt;&lt;</Value><Delimiter>m</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>128</Max><Position>before</Position></Parameter></Command><Command><Name>Seek</Name><Value>Z</Value><Delimiter>a</Delimiter><Parameter><Type>datetime</Type><Position>after</Position></Parameter></Command><Command><Name>ToggleLive</Name><Value>y</Value><Delimiter>m</Delimiter></Command><Command><Name>PanLeft</Name><Value>L</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>64</Max><Position>before</Position></Parameter></Command><Command><Name>PanRight</Name><Value>R</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>64</Max><Position>before</Position></Parameter></Command><Command><Name>TiltUp</Name><Value>U</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>64</Max><Position>before</Position></Parameter></Command><Command><Name>TiltDown</Name><Value>D</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>64</Max><Position>before</Position></Parameter></Command><Command><Name>Zoom</Name><Value>T</Value><Delimiter>a</Delimiter></Command><Command><Name>Wide</Name><Value>W</Value><Delimiter>a</Delimiter></Command><Command><Name>StopPTZ</Name><Value>s</Value><Delimiter>a</Delimiter></Command><Command><Name>ExecutePattern</Name><Value>p</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>99</Max><Position>before</Position></Parameter></Command><Command><Name>GotoPreset</Name><Value>\</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9999</Max><Position>before</Position></Parameter></Command><Command><Name>FocusNear</Name><Value>N</Value><Delimiter>a</Delimiter></Command><Command><Name>FocusFar</Name><Value>F</Value><Delimiter>a</Delimiter></Command><Command><Name>IrisOpen</Name><Value>O</Value><Delimiter>a</Delimiter></Command><Command><Name>IrisClose</Name><Value>C</Value><Delimiter>a</Delimiter></Command><Command><Name>TriggerAlarm</Name><Value>E</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9999</Max><Position>before</Position></Parameter></Command><Command><Name>ClearAlarm</Name><Value>l</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>9999</Max><Position>before</Position></Parameter></Command><Command><Name>Wait</Name><Value>w</Value><Delimiter>a</Delimiter><Parameter><Type>int</Type><Min>1</Min><Max>60</Max><Position>before</Position></Parameter></Command></Commands><Response><Ack></Ack><Nack></Nack></Response></ASCIICommandConfiguration>";

            object defaultCommandsObj;
            // XmlSerializer maps the XML onto ASCIICommandConfiguration. Deserialize throws
            // InvalidOperationException if the text does not match that type's shape.
            var ser = new XmlSerializer(typeof(ASCIICommandConfiguration));
            using (TextReader reader = new StringReader(XML_DATA))
            {
                defaultCommandsObj = ser.Deserialize(reader);
            }

            // The type pattern also rejects null, so an unexpected result yields an empty
            // collection instead of an exception.
            if (!(defaultCommandsObj is ASCIICommandConfiguration defaultCommands))
            {
                return commandCollection;
            }

            // Each deserialized Command is wrapped in a CommandModel in document order, so
            // KeepAlive comes first.
            foreach (ASCIIEvents.Command command in defaultCommands.Commands.Command)
            {
                commandCollection.Add(new CommandModel(command));
            }

            return commandCollection;
        }

        /// <summary>
        /// Called when the Settings Service notifies us that the global config file has been updated
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">eventargs</param>
        private void SettingsServiceOnConfigFileUpdated(object sender, EventArgs args)
        {
            // Refreshes the bound flag from the service whenever the service raises
            // ConfigFileUpdated.
            HasStringToAlarmMap = SettingsService.HasStringToAlarmMap;
        }

        /// <summary>
        /// Updates the Potential Ascii Items
        /// </summary>
        private void UpdatePotentialAsciiItems()
        {
            // Without a selection the existing preview items are kept, not cleared.
            if (SelectedCommand == null)
            {
                return;
            }

            // Clearing first makes each call replace the whole preview. A command name that
            // matches none of the cases below leaves the list empty.
            PotentialAsciiItems.Clear();
            switch (SelectedCommand.Name)
            {
                case CommandNames.KeepAlive:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Returns simple acknowledgement of receiving this message"));
                    break;

                case CommandNames.SelectMonitor:
                    AddPotentialAsciiItemsAsRange(
                        "Selects Monitor {0} to {1} that commands will be addressing");
                    break;

                case CommandNames.SelectCell:
                    AddPotentialAsciiItems(
                        "Selects Cell {0} on the Monitor that commands will be addressing");
                    break;

                // Adds a fixed 0 entry before the range. With the defaults this gives "0#a"
                // followed by "1#a to 9999#a".
                case CommandNames.SelectCamera:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(0),
                        "Disconnects the Camera in the selected Cell of the selected Monitor"));
                    AddPotentialAsciiItemsAsRange("Selects Camera {0} to {1} and displays it in the selected Cell of the selected Monitor");
                    break;

                case CommandNames.NextCamera:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Advances the selected Camera by one and displays it in the selected Cell of the selected Monitor"));
                    break;

                case CommandNames.PreviousCamera:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Decrements the selected Camera by one and displays it in the selected Cell of the selected Monitor"));
                    break;

                case CommandNames.SingleCameraMode:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Change Monitor Layout to 1x1 and select cell 1"));
                    break;

                case CommandNames.CameraMode2x2:
                    AddPotentialAsciiItems(
                        "Change Monitor Layout to 2x2 and select cell {0}");
                    break;

                case CommandNames.CameraMode3x3:
                    AddPotentialAsciiItems(
                        "Change Monitor Layout to 3x3 and select cell {0}");
                    break;

                case CommandNames.CameraMode4x4:
                    AddPotentialAsciiItems(
                        "Change Monitor Layout to 4x4 and select cell {0}");
                    break;

                case CommandNames.SetCameraLayout:
                    // Lists every CellLayouts member and ignores Parameter Min and Max. Each key
                    // number is the member's numeric value plus one, so a member with value 0 is
                    // sent as 1.
                    foreach (CellLayouts layout in Enum.GetValues(typeof(CellLayouts)))
                    {
                        PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey((int) layout + 1),
                            "Change Monitor Layout to " + layout.GetDescription()));
                    }

                    break;

                case CommandNames.Play:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Plays the selected Camera at 1x speed (live)"));
                    break;

                case CommandNames.Stop:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Stops video on the selected Cell of the selected Monitor"));
                    break;

                case CommandNames.Pause:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Changes the play speed to 0 on the selected Cell of the selected Monitor"));
                    break;

                case CommandNames.FastForward:
                    AddPotentialAsciiItemsAsRange(
                        "Changes the play speed from {0}x to {1}x on the selected Cell of the selected Monitor");
                    break;

                case CommandNames.Rewind:
                    AddPotentialAsciiItemsAsRange(
                        "Changes the play speed from -{0}x to -{1}x on the selected Cell of the selected Monitor");
                    break;

                case CommandNames.Seek:
                    // Parses the service version reported by the settings service with
                    // System.Version, which throws on null or malformed text.
                    var version = new Version(SettingsService.ServiceVersion);
                    var seekV3_1 = new Version(3, 1, 0, 0);
                    if (version.CompareTo(seekV3_1) >= 0)
                    {
                        // Falls back to 1 and 9999 when Min or Max is not positive, as with the
                        // embedded Seek default, which has neither. With Position "after", Value
                        // "Z" and Delimiter "a", the key is "Z1a to Z9999a".
                        int commandMin = SelectedCommand.Parameter.Min > 0 ? SelectedCommand.Parameter.Min : 1;
                        int commandMax = SelectedCommand.Parameter.Max > 0 ? SelectedCommand.Parameter.Max : 9999;
                        PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(commandMin) + " to " + FormatAsciiKey(commandMax), $"Seeks the selected Camera on the selected Cell of the selected Monitor from {commandMin} to {commandMax} seconds before live."));
                    }
                    // This entry is added for every version. The "s" format gives a sortable local
                    // timestamp, such as yyyy-MM-ddTHH:mm:ss with no offset, taken five minutes
                    // before now. So the example changes each time the preview is rebuilt.
                    string dateStr = DateTime.Now.AddMinutes(-5).ToString("s");
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(dateStr),
                        $"Seeks the selected Camera on the selected Cell of the selected Monitor to {dateStr}"));
                    break;

                case CommandNames.ToggleLive:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Goes to live on the selected Camera on the selected Cell of the selected Monitor"));
                    break;

                case CommandNames.PanLeft:
                    AddPotentialAsciiItemsAsRange(
                        "Pans the selected Camera left at a speed of {0} to {1}");
                    break;

                case CommandNames.PanRight:
                    AddPotentialAsciiItemsAsRange(
                        "Pans the selected Camera right at a speed of {0} to {1}");
                    break;

                case CommandNames.TiltUp:
                    AddPotentialAsciiItemsAsRange(
                        "Tilts the selected Camera up at a speed of {0} to {1}");
                    break;

                case CommandNames.TiltDown:
                    AddPotentialAsciiItemsAsRange(
                        "Tilts the selected Camera down at a speed of {0} to {1}");
                    break;

                case CommandNames.Zoom:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Zooms the selected Camera in"));
                    break;

                case CommandNames.Wide:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Zooms the selected Camera out"));
                    break;

                case CommandNames.StopPTZ:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Plays the selected Camera at 1x speed (live)"));
                    break;

                case CommandNames.ExecutePattern:
                    AddPotentialAsciiItemsAsRange(
                        "Runs pattern {0} to {1} on the selected Camera");
                    break;

                case CommandNames.GotoPreset:
                    AddPotentialAsciiItemsAsRange(
                        "Goes to preset {0} to {1} on the selected Camera");
                    break;

                case CommandNames.FocusNear:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Focuses the selected Camera nearer"));
                    break;

                case CommandNames.FocusFar:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Focuses the selected Camera farther"));
                    break;

                case CommandNames.IrisOpen:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Opens the iris on the selected Camera"));
                    break;

                case CommandNames.IrisClose:
                    PotentialAsciiItems.Add(new PropertyModel(FormatAsciiKey(),
                        "Closes the iris on the selected Camera"));
                    break;

                case CommandNames.TriggerAlarm:
                    AddPotentialAsciiItemsAsRange("Triggers ASCII Alarm {0} to {1}");
                    break;

                case CommandNames.ClearAlarm:
                    AddPotentialAsciiItemsAsRange("Clears ASCII Alarm {0} to {1}");
                    break;

                // Wait is previewed as a range. With the defaults of 1 to 60 this gives "1wa to
                // 60wa".
                case CommandNames.Wait:
                    AddPotentialAsciiItemsAsRange("Stops processing commands for {0} to {1} seconds");
                    break;
            }
        }
    }
}
