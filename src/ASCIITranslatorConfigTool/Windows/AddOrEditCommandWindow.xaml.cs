/*
 * Code-behind of the closeable command window that passes name selection changes, with their event
 * args, to its view model.
 */
using System.Windows.Controls;
using ASCIITranslatorConfigTool.ViewModels;
using Dranetia.Phoenix.Common.Interfaces;

namespace ASCIITranslatorConfigTool.Windows
{
    public partial class AddOrEditCommandWindow : ICloseable
    {
        public AddOrEditCommandWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If DataContext is not that view model, the event is ignored.
        /// </summary>
        private void NameOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            (DataContext as AddOrEditCommandWindowViewModel)?.NameSelectionChangedCommand.Execute(e);
    }
}
