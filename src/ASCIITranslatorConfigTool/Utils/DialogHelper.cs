using CommonServiceLocator;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Windows;

namespace ASCIITranslatorConfigTool.Utils
{
    public static class DialogHelper
    {
        public static ICommonGlobalWindowManager WindowManager => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>();

        /// <summary>
        ///     Asks the user to confirm deleting <paramref name="name" />
        /// </summary>
        /// <returns><see langword="true" /> when the user confirms</returns>
        public static bool ShowDeleteDialog(string name) => ShowDeleteDialog(null, name);

        /// <summary>
        ///     Asks the user to confirm deleting <paramref name="name" />, a <paramref name="type" />
        /// </summary>
        /// <returns><see langword="true" /> when the user confirms</returns>
        public static bool ShowDeleteDialog(string type, string name)
        {
            var dialog = new ConfirmationDialogViewModel(string.IsNullOrEmpty(type) ? "Delete" : "Delete " + type,
                $"Are you sure you want to delete {name}?",
                new DialogButtonDefaultCancel("Cancel"), new DialogButtonModel("Delete"));

            return WindowManager.ShowConfirmationDialog(dialog) == true;
        }
    }
}
