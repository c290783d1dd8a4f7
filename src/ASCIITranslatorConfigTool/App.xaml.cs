using System.Windows;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.Windows;

namespace ASCIITranslatorConfigTool
{
    /// <summary>
    /// The program: registers its services before the main window opens.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // The provider is set before any registration so that later ServiceLocator.Current
            // lookups resolve here. The MainWindow constructor and the view models all look up
            // their services through it.
            var locator = new AppServiceLocator();
            ServiceLocator.SetLocatorProvider(() => locator);

            // SettingsService reads IVxService from the locator as it starts.
            locator.Register<IVxService>(new VxService());
            locator.Register<IModalDialogService>(new ModalDialogService());
            locator.Register<ICommonGlobalWindowManager>(new CommonGlobalWindowManager());
            locator.Register<ISettingsService>(new SettingsService());

            // The services are registered before base startup runs, so the main window can resolve
            // ISettingsService as it is created.
            base.OnStartup(e);
        }
    }
}
