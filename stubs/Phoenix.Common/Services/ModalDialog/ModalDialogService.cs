// Stand-in for Dranetia.Phoenix.Common.Services.ModalDialog (the maker's shared WPF library).
using System.Windows;

namespace Dranetia.Phoenix.Common.Services.ModalDialog
{
    public interface IModalDialogService
    {
        /// <summary>
        ///     Shows a new <typeparamref name="TWindow" /> bound to the view model and waits until it closes.
        /// </summary>
        /// <returns>the window's dialog result</returns>
        bool? ShowModalDialog<TWindow>(object viewModel, Window owner = null, string title = null)
            where TWindow : Window, new();
    }

    public class ModalDialogService : IModalDialogService
    {
        public bool? ShowModalDialog<TWindow>(object viewModel, Window owner = null, string title = null)
            where TWindow : Window, new()
        {
            var window = new TWindow { DataContext = viewModel, Owner = owner };
            if (title != null)
                window.Title = title;

            return window.ShowDialog();
        }
    }
}
