/*
 * Backs a delete-confirmation dialog. The constructor builds the header and prompt from the item's
 * type and name, stores which delete scopes the caller allows, and starts Result at Cancel.
 * RemoveLocal and RemoveFromSystem are set from outside; the confirmation command turns them into
 * Result and then closes the window it is given. If the window closes any other way, Result stays
 * Cancel.
 */
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.ViewModels
{
    public class DeleteOptionSelectionWindowViewModel : CommonViewModelBase
    {
        private bool _canDeleteFromLocalAndSystem;
        private bool _canDeleteFromSystem;
        private string _dialogText;
        private string _headerText;
        private bool _removeFromSystem;
        private bool _removeLocal;

        public DeleteOptionSelectionWindowViewModel(bool canDeleteFromSystem, bool canDeleteFromLocalAndSystem, string name, string type)
        {
            HeaderText = "Delete " + type;
            DialogText = "Are you sure you want to delete " + name + "?";
            CanDeleteFromLocalAndSystem = canDeleteFromLocalAndSystem;
            CanDeleteFromSystem = canDeleteFromSystem;
            // Cancel is the starting value, so a dialog dismissed without confirming reports
            // cancellation.
            Result = Utils.DeviceDeleteOptions.Cancel;
            ConfirmationCommand = new RelayCommand<ICloseable>(ExecuteConfirmationCommand);
        }

        #region Public Properties

        public RelayCommand<ICloseable> ConfirmationCommand { get; }

        public bool CanDeleteFromLocalAndSystem
        {
            get { return _canDeleteFromLocalAndSystem; }
            set { Set(ref _canDeleteFromLocalAndSystem, value); }
        }

        public bool CanDeleteFromSystem
        {
            get { return _canDeleteFromSystem; }
            set { Set(ref _canDeleteFromSystem, value); }
        }

        public string DialogText
        {
            get { return _dialogText; }
            set { Set(ref _dialogText, value); }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set { Set(ref _headerText, value); }
        }

        public bool RemoveFromSystem
        {
            get { return _removeFromSystem; }
            set { Set(ref _removeFromSystem, value); }
        }

        public bool RemoveLocal
        {
            get { return _removeLocal; }
            set { Set(ref _removeLocal, value); }
        }

        public Utils.DeviceDeleteOptions Result { get; private set; }

        #endregion

        #region Private Methods

        private void ExecuteConfirmationCommand(ICloseable window)
        {
            // Later checks overwrite earlier ones. Neither flag gives None, RemoveLocal alone
            // gives Local, and RemoveFromSystem, with or without RemoveLocal, gives Both.
            Result = Utils.DeviceDeleteOptions.None;
            if (RemoveLocal)
            {
                Result = Utils.DeviceDeleteOptions.Local;
            }

            if (RemoveFromSystem)
            {
                Result = Utils.DeviceDeleteOptions.Both;
            }

            // Result is set before Close, so code reading it after the dialog closes sees the
            // chosen option. A null window throws here, after Result has already changed.
            window.Close();
        }

        #endregion
    }
}
