// Stand-in for the dialog windows of Dranetia.Phoenix.Common.Dialogs (the maker's shared WPF library).
using System.Windows;

namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    ///     Shows a <see cref="ConfirmationDialogViewModel" />, an <see cref="ErrorDialogViewModel" /> or a
    ///     <see cref="BulletedListConfirmationDialogViewModel" />.
    /// </summary>
    public partial class ConfirmationDialog
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
        }

        private void ButtonOnClick(object sender, RoutedEventArgs e)
        {
            var button = (DialogButtonModel)((FrameworkElement)sender).DataContext;
            button.Command?.Execute(button.CommandParameter);
            DialogResult = !button.IsCancel;
        }
    }

    /// <summary>
    ///     Shows a <see cref="BulletedListConfirmationDialogViewModel" />.
    /// </summary>
    public class BulletedListConfirmationDialog : ConfirmationDialog
    {
    }
}
