// Stand-in for Dranetia.Phoenix.Common.Windows (the maker's shared WPF library).
using Dranetia.Phoenix.Common.Dialogs;

namespace Dranetia.Phoenix.Common.Windows
{
    public interface ICommonGlobalWindowManager
    {
        void ShowErrorDialog(ErrorDialogViewModel viewModel);

        bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel);
    }

    public class CommonGlobalWindowManager : ICommonGlobalWindowManager
    {
        public void ShowErrorDialog(ErrorDialogViewModel viewModel)
        {
            ShowConfirmationDialog(viewModel);
        }

        public bool? ShowConfirmationDialog(ConfirmationDialogViewModel viewModel)
        {
            return new ConfirmationDialog { DataContext = viewModel }.ShowDialog();
        }
    }
}
