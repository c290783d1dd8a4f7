using System.Windows;
using System.Windows.Controls;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for input and output through the program's command console.
    /// </summary>
    public partial class CommandConsoleView
    {
        public CommandConsoleView()
        {
            DataContext = ViewModelLocator.Resolve<CommandConsoleViewModel>();

            InitializeComponent();
        }

        private void CommandsOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ((CommandConsoleViewModel)DataContext).NameSelectionChangedCommand.Execute(e);
    }
}
