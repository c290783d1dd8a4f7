using ASCIITranslatorConfigTool.Models;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.ViewModels
{
    /// <summary>
    /// A view model for working with the Add/Edit String To Alarm Window View in the 'ASCII Mapping' View.
    /// </summary>
    class AddOrEditStringToAlarmWindowViewModel : CommonViewModelBase
    {
        #region Fields

        private int _asciiAlarm;
        private string _asciiString;
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isAlarmStateOn;
        private bool _isDuplicate;
        private bool _isEditMode;

        #endregion

        #region Constructor

        public AddOrEditStringToAlarmWindowViewModel(StringToAlarmModel editStringToAlarm = null, bool isDuplicate = false)
        {
            // Set before LoadSettings, because the header text chosen there depends on
            // IsDuplicate.
            IsDuplicate = isDuplicate;

            // A null window parameter makes the command do nothing, so the view must pass itself
            // as the parameter.
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand);

            // Load any needed settings into the view model.
            LoadSettings(editStringToAlarm);
        }

        #endregion

        #region Commands

        public RelayCommand<ICloseable> SaveCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// The ASCII Alarm number raised when the string arrives
        /// </summary>
        public int AsciiAlarm
        {
            get => _asciiAlarm;
            set => Set(ref _asciiAlarm, value);
        }

        /// <summary>
        /// The ASCII String
        /// </summary>
        public string AsciiString
        {
            get => _asciiString;
            set => Set(ref _asciiString, value);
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
        /// Whether the string turns the alarm on (otherwise off)
        /// </summary>
        public bool IsAlarmStateOn
        {
            get => _isAlarmStateOn;
            set => Set(ref _isAlarmStateOn, value);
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

        #endregion

        #region Helper Methods

        /// <summary>
        /// Executes the command to save the string to alarm creation and/or modifications.
        /// </summary>
        private void ExecuteSaveCommand(ICloseable window)
        {
            if (window == null)
            {
                return;
            }

            // DialogResult is set before Close so the caller of the modal dialog sees true once it
            // returns.
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Intializes all of the user interface properties using the specified string to alarm.
        /// </summary>
        private void LoadSettings(StringToAlarmModel editStringToAlarm)
        {
            // Edit mode is set for duplicates too. IsDuplicate only changes the header wording.
            if (editStringToAlarm != null)
            {
                IsEditMode = true;
                HeaderText = IsDuplicate ? "Duplicate the String To Alarm Mapping" : "Edit the String To Alarm Mapping";
                HeaderEmphasisText = editStringToAlarm.ASCIIString;
                AsciiString = editStringToAlarm.ASCIIString;
                AsciiAlarm = editStringToAlarm.ASCIIAlarm;
                // Any non-zero AlarmState counts as on.
                IsAlarmStateOn = editStringToAlarm.AlarmState != 0;
                return;
            }

            // A new mapping starts with an empty string, alarm 1 and state on, with no emphasis
            // text.
            HeaderText = "Create a new String To Alarm Mapping";
            HeaderEmphasisText = null;
            AsciiString = string.Empty;
            AsciiAlarm = 1;
            IsAlarmStateOn = true;
        }

        #endregion
    }
}
