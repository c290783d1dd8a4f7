/*
 * Binds the custom situations view to a view model from ViewModelLocator and passes grid selection
 * changes on to it.
 */
using System.Windows.Controls;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for custom situation generation
    /// </summary>
    public partial class CustomSituationsView
    {
        public CustomSituationsView()
        {
            DataContext = ViewModelLocator.Resolve<CustomSituationsViewModel>();

            InitializeComponent();
        }

        /// <summary>
        /// Passes the sending DataGrid itself, not the event args, to CellsChangedCommand.
        /// </summary>
        private void SituationsOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ((CustomSituationsViewModel)DataContext).CellsChangedCommand.Execute((DataGrid)sender);
    }
}
