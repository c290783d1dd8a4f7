using ASCIITranslatorConfigTool.Services.Settings;
using CommonServiceLocator;

namespace ASCIITranslatorConfigTool
{
    /// <summary>
    /// The main window: a tab per view and the status bar. The local settings show or hide the command console tab.
    /// </summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            // DataContext is set before InitializeComponent, so XAML bindings resolve against the
            // local settings as the window loads.
            DataContext = ServiceLocator.Current.GetInstance<ISettingsService>().LocalSettings;

            InitializeComponent();
        }
    }
}
