/*
 * Code-behind that takes its view model from the locator and forwards the loaded and
 * command-selection events to the view model's commands, passing null rather than the event args.
 */
using System.Windows;
using System.Windows.Controls;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for configuring the ASCII commands.
    /// </summary>
    public partial class AsciiCommandConfigurationView
    {
        public AsciiCommandConfigurationView()
        {
            // Setting DataContext before InitializeComponent lets the XAML bindings resolve
            // against the view model as they are built.
            DataContext = ViewModelLocator.Resolve<AsciiCommandConfigurationViewModel>();

            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) =>
            ((AsciiCommandConfigurationViewModel)DataContext).LoadedCommand.Execute(null);

        private void CommandsOnSelectionChanged(object sender, SelectionChangedEventArgs e) =>
            ((AsciiCommandConfigurationViewModel)DataContext).CommandSelectionChangedCommand.Execute(null);
    }
}
