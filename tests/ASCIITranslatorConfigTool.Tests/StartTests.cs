/*
 * Checks the service locator that TestServices sets up: it returns the same VxService that was
 * registered, ViewModelLocator hands out one status bar view model for repeated calls, and asking
 * for an interface that is not registered throws ActivationException.
 */
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Windows;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class StartTests
    {
        [Fact]
        public void LocatorServesRegisteredServicesAndMakesEachViewModelOnce()
        {
            using (var services = new TestServices())
            {
                Assert.Same(services.Vx, ServiceLocator.Current.GetInstance<IVxService>());

                var statusBar = ViewModelLocator.Resolve<StatusBarViewModel>();
                Assert.Same(statusBar, ViewModelLocator.Resolve<StatusBarViewModel>());

                Assert.Throws<ActivationException>(() => ServiceLocator.Current.GetInstance<ICommonGlobalWindowManager>());
            }
        }
    }
}
