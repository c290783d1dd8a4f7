/*
 * Backs a dialog that creates a new property or edits an existing one. Passing a PropertyModel
 * pre-fills the key and value and turns on edit mode; passing nothing leaves both fields empty.
 * The save command runs ValidateFields and only closes the window, with DialogResult true, when
 * both fields are non-empty. Editing a field clears its error text, and the save command's
 * can-execute check depends on both error texts being empty.
 */
using ASCIITranslatorConfigTool.Models;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.ViewModels
{

    internal class AddOrEditPropertyWindowViewModel : CommonViewModelBase
    {
        #region Backing Fields
        private string _headerEmphasisText;
        private string _headerText;
        private bool _isEditMode;
        private string _keyErrorText;
        private string _propertyKey = string.Empty;
        private string _propertyValue = string.Empty;
        private string _valueErrorText;
        #endregion

        /// <summary>
        /// A null sitProperty selects create mode; any other value selects edit mode and supplies
        /// the starting key and value.
        /// </summary>
        public AddOrEditPropertyWindowViewModel(PropertyModel sitProperty = null)
        {
            if (sitProperty != null)
            {
                IsEditMode = true;

                HeaderText = "Edit the Situation Property";
                HeaderEmphasisText = sitProperty.Key;

                // These go through the property setters, so they also clear both error texts,
                // which start out null.
                PropertyKey = sitProperty.Key;
                PropertyValue = sitProperty.Value;
            }
            else
            {
                HeaderText = "Create a new Situation Property";
                HeaderEmphasisText = null;
            }
            // Can-execute returns true only while both error texts are empty. Only ValidateFields
            // sets them, so a failed save blocks the command until the user edits the field in
            // error.
            SaveCommand = new RelayCommand<ICloseable>(ExecuteSaveCommand, (window) =>
            {
                return (string.IsNullOrEmpty(KeyErrorText) && string.IsNullOrEmpty(ValueErrorText));
            });
        }

        #region Interface

        public RelayCommand<ICloseable> SaveCommand { get; }
        public string HeaderEmphasisText
        {
            get { return _headerEmphasisText; }
            set { Set(ref _headerEmphasisText, value); }
        }
        public string HeaderText
        {
            get { return _headerText; }
            set { Set(ref _headerText, value); }
        }
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set { Set(ref _isEditMode, value); }
        }
        public string KeyErrorText
        {
            get {return _keyErrorText;}
            set { Set(ref _keyErrorText, value); }
        }
        public string PropertyKey
        {
            get { return _propertyKey; }
            set
            {
                Set(ref _propertyKey, value);
                // Any edit clears the key's error, so the save command can run again.
                KeyErrorText = string.Empty;
            }
        }
        public string PropertyValue
        {
            get { return _propertyValue; }
            set
            {
                Set(ref _propertyValue, value);
                ValueErrorText = string.Empty;
            }
        }
        public string ValueErrorText
        {
            get {return _valueErrorText; }
            set { Set(ref _valueErrorText, value); }
        }
        
        #endregion

        private void ExecuteSaveCommand(ICloseable window)
        {
            // A null window returns before validation, so no error texts are set.
            if (window == null) return;

            // Validation runs only at save time, not on each edit.
            ValidateFields();

            if (!string.IsNullOrEmpty(KeyErrorText) || !string.IsNullOrEmpty(ValueErrorText))
            {
                return;
            }
            window.DialogResult = true;
            window.Close();
        }

        public void ValidateFields()
        {
            // Both errors are reset first so a field that has since been fixed does not keep an
            // old message. For example, key "" and value "x" leave only KeyErrorText set, and the
            // save returns without closing.
            KeyErrorText = string.Empty;
            ValueErrorText = string.Empty;

            if (string.IsNullOrEmpty(PropertyKey))
            {
                KeyErrorText = "The Key can not be empty.";
            }

            if (string.IsNullOrEmpty(PropertyValue))
            {
                ValueErrorText = "The Value can not be empty.";
            }
        }
    }
}
