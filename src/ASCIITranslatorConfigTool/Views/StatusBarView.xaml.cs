/*
 * Gives the status bar its view model from ViewModelLocator.
 */
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view status bar
    /// </summary>
    public partial class StatusBarView
    {
        public StatusBarView()
        {
            // Set before InitializeComponent so bindings resolve against it while loading.
            DataContext = ViewModelLocator.Resolve<StatusBarViewModel>();

            InitializeComponent();
        }
    }
}
