/*
 * Backs a dialog that creates, edits or duplicates an ASCII translator command. The constructor
 * sets the duplicate flag, wires the save and name-selection commands, then calls LoadSettings to
 * fill flat bindable fields from the passed command, or from defaults when none is given. While
 * the dialog is open, edits go only to those fields, except for name selection, which writes to
 * Command at once. On save, ValidateFields checks the fields against the commands held by the
 * settings service. If they pass, the fields are written into Command and the window is closed
 * with a positive result.
 */
using System.Linq;
using System.Windows.Controls;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Utils;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.ViewModels
{
    internal class AddOrEditCommandWindowViewModel : CommonViewModelBase
    {
        /// <summary>
        /// A null editCommand means create mode. IsDuplicate must be set before LoadSettings,
        /// because LoadSettings reads it to choose the header text.
        /// </summary>
        public AddOrEditCommandWindowViewModel(CommandModel editCommand = null, bool isDuplicate = false)
        {
            IsDuplicate = isDuplicate;
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);
            NameSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(ExecuteNameSelectionChangedCommand);

            LoadSettings(editCommand);
        }

        public RelayCommand<SelectionChangedEventArgs> NameSelectionChangedCommand { get; }
        public RelayCommand<ICloseable> SaveCommand { get; }

        /// <summary>
        /// Resolved through the service locator on every access. Nothing is cached here.
        /// </summary>
        public static ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public CommandModel Command
        {
            get => _command;
            set => Set(ref _command, value);
        }

        public string CommandDelimiter
        {
            get => _commandDelimiter;
            set
            {
                // Changing the delimiter clears both its own error and the uniqueness error, so
                // messages from the last save attempt disappear while the user types.
                Set(ref _commandDelimiter, value);
                DelimiterErrorText = string.Empty;
                UniqueErrorText = string.Empty;
            }
        }

        public string CommandDescription
        {
            get => _commandDescription;
            set => Set(ref _commandDescription, value);
        }

        public CommandNames CommandName
        {
            get => _commandName;
            set => Set(ref _commandName, value);
        }

        public string CommandValue
        {
            get => _commandValue;
            set
            {
                // Like CommandDelimiter, this clears the value error and the uniqueness error that
                // may be showing from the last save attempt.
                Set(ref _commandValue, value);
                ValueErrorText = string.Empty;
                UniqueErrorText = string.Empty;
            }
        }

        public string DelimiterErrorText
        {
            get => _delimiterErrorText;
            set => Set(ref _delimiterErrorText, value);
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

        public bool IsParameterRequired
        {
            get => _isParameterRequired;
            set => Set(ref _isParameterRequired, value);
        }

        public bool IsPositionAfter
        {
            get => _isPositionAfter;
            set => Set(ref _isPositionAfter, value);
        }

        public int ParameterMax
        {
            get => _parameterMax;
            set => Set(ref _parameterMax, value);
        }

        public int ParameterMin
        {
            get => _parameterMin;
            set => Set(ref _parameterMin, value);
        }

        public CommandParameterTypes SelectedParameterType
        {
            get => _selectedParameterType;
            set => Set(ref _selectedParameterType, value);
        }

        public string UniqueErrorText
        {
            get => _uniqueErrorText;
            set => Set(ref _uniqueErrorText, value);
        }

        public string ValueErrorText
        {
            get => _valueErrorText;
            set => Set(ref _valueErrorText, value);
        }

        /// <summary>
        /// Runs when the name selection changes. AddedItems is empty when the selection is cleared,
        /// and that case is ignored. The new name goes straight into Command so its description and
        /// parameter requirement can be read back from it.
        /// </summary>
        private void ExecuteNameSelectionChangedCommand(SelectionChangedEventArgs args)
        {
            if (args.AddedItems.Count <= 0)
            {
                return;
            }

            var selectedCommandName = (CommandNames)args.AddedItems[0];
            Command.Name = selectedCommandName;
            CommandDescription = Command.CommandDescription;
            IsParameterRequired = Command.IsParameterRequired;

            if (IsParameterRequired)
            {
                // Seek is the only name that gets a DateTime parameter; every other name that
                // needs a parameter gets Integer. If no parameter exists yet, the range defaults
                // to 1–9999.
                SelectedParameterType = Command.Name == CommandNames.Seek ? CommandParameterTypes.DateTime : CommandParameterTypes.Integer;
                ParameterMax = Command.Parameter?.Max ?? 9999;
                ParameterMin = Command.Parameter?.Min ?? 1;
                // With no existing parameter the comparison is against null, so the result is
                // false and the position falls back to before.
                IsPositionAfter = Command.Parameter?.Position.ToLower() == "after";
            }
            else
            {
                SelectedParameterType = CommandParameterTypes.None;
            }
        }

        /// <summary>
        /// Returns without doing anything when no window is passed. A failed validation also
        /// returns early, so the dialog stays open and shows the error texts.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
            {
                return;
            }

            ValidateFields();
            if (!string.IsNullOrEmpty(ValueErrorText) ||
                !string.IsNullOrEmpty(DelimiterErrorText) ||
                !string.IsNullOrEmpty(UniqueErrorText))
            {
                return;
            }

            Command.Name = CommandName;
            Command.Value = CommandValue;
            Command.Delimiter = CommandDelimiter;
            if (SelectedParameterType != CommandParameterTypes.None)
            {
                // A new ParameterModel replaces any previous one. The range only applies to
                // integers: DateTime stores Max and Min as 0, while an Integer with the defaults
                // stores Min 1 and Max 9999.
                Command.Parameter = new ParameterModel
                {
                    Type = SelectedParameterType == CommandParameterTypes.DateTime ? "datetime" : "int",
                    Max = SelectedParameterType == CommandParameterTypes.Integer ? ParameterMax : 0,
                    Min = SelectedParameterType == CommandParameterTypes.Integer ? ParameterMin : 0,
                    Position = IsPositionAfter ? "after" : "before"
                };
            }
            else
            {
                Command.Parameter = null;
            }

            // Setting DialogResult to true before Close marks the dialog as accepted rather than
            // cancelled.
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Edit and duplicate modes copy every editable value out of editCommand. Create mode
        /// starts with KeepAlive and no parameter.
        /// </summary>
        private void LoadSettings(CommandModel editCommand)
        {
            if (editCommand != null)
            {
                IsEditMode = true;
                HeaderText = IsDuplicate ? "Duplicate the Command" : "Edit the Command";
                HeaderEmphasisText = editCommand.Name.GetDescription();
                CommandName = editCommand.Name;
                CommandValue = editCommand.Value;
                // The original value and delimiter are kept for ValidateFields. They let it
                // exclude this command's own entry from the uniqueness check and require a change
                // when duplicating.
                _originalCommandValue = CommandValue;
                CommandDelimiter = editCommand.Delimiter;
                _originalCommandDelimiter = CommandDelimiter;
                IsParameterRequired = editCommand.IsParameterRequired;

                if (IsParameterRequired)
                {
                    SelectedParameterType = editCommand.Name == CommandNames.Seek ? CommandParameterTypes.DateTime : CommandParameterTypes.Integer;
                    ParameterMax = editCommand.Parameter?.Max ?? 9999;
                    ParameterMin = editCommand.Parameter?.Min ?? 1;
                    IsPositionAfter = editCommand.Parameter?.Position.ToLower() == "after";
                }
                else
                {
                    SelectedParameterType = CommandParameterTypes.None;
                }

                // Command is a new CommandModel built from editCommand, not editCommand itself.
                // Name changes and the save write into this object.
                Command = new CommandModel(editCommand);
            }
            else
            {
                HeaderText = "Create a new Command";
                HeaderEmphasisText = null;
                Command = new CommandModel();
                CommandName = CommandNames.KeepAlive;
                SelectedParameterType = CommandParameterTypes.None;
                IsParameterRequired = false;
            }

            // The description is read from Command, not from CommandName. In create mode it
            // therefore comes from the new CommandModel's own Name.
            CommandDescription = Command.CommandDescription;
        }

        /// <summary>
        /// All three error texts are reset first, so only the problems in the current field values
        /// remain. A later check can overwrite an earlier uniqueness message.
        /// </summary>
        private void ValidateFields()
        {
            ValueErrorText = string.Empty;
            DelimiterErrorText = string.Empty;
            UniqueErrorText = string.Empty;

            if (string.IsNullOrEmpty(CommandValue))
            {
                ValueErrorText = "Value can not be empty.";
            }

            if (string.IsNullOrEmpty(CommandDelimiter))
            {
                DelimiterErrorText = "Delimiter can not be empty.";
            }

            if (IsDuplicate && _originalCommandValue == CommandValue && _originalCommandDelimiter == CommandDelimiter)
            {
                // In duplicate mode the original pair is excluded from the uniqueness query below,
                // so this check is the only thing that stops an unchanged copy.
                UniqueErrorText = "The command must be given a new value and/or delimiter.";
            }

            // Check if command value and delimiter combination is already used
            if (SettingsService.ASCIICommandConfig.Commands.Where(dev => !(dev.Value == _originalCommandValue && dev.Delimiter == _originalCommandDelimiter))
                .Any(dev => dev.Value == CommandValue && dev.Delimiter == CommandDelimiter))
            {
                // Entries matching the original value and delimiter pair are skipped, so re-saving
                // an edited command unchanged does not collide with itself. For example, when
                // editing "A" with ";" and changing only the value to "B", this error is raised
                // only if another command already uses "B" with ";".
                UniqueErrorText = "A command with this combination of value and delimiter is already in use.";
            }
        }

        private CommandModel _command;
        private string _commandDelimiter;
        private string _commandDescription;
        private CommandNames _commandName;
        private string _commandValue;
        private string _delimiterErrorText;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isDuplicate;
        private bool _isEditMode;
        private bool _isParameterRequired;
        private bool _isPositionAfter;
        /// <summary>
        /// Stays null in create mode, because LoadSettings only sets it when an existing command is
        /// passed in.
        /// </summary>
        private string _originalCommandDelimiter;
        private string _originalCommandValue;
        private int _parameterMax;
        private int _parameterMin;
        private CommandParameterTypes _selectedParameterType;
        private string _uniqueErrorText;
        private string _valueErrorText;
    }
}
