using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using System.Windows.Controls;

namespace ASCIITranslatorConfigTool.Views
{
    /// <summary>
    /// The view for inputting and managing the service settings.
    /// </summary>
    public partial class ServiceSettingsView
    {
        public ServiceSettingsView()
        {
            DataContext = ViewModelLocator.Resolve<ServiceSettingsViewModel>();

            InitializeComponent();
        }
    }
}
