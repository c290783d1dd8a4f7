/*
 * Tests how the status bar view model and VxService react to a VideoXpert login. The connecting
 * tests log in to the local address with credentials and expect the SDK to refuse with
 * LicenseGracePeriodExpired, so the tool stays logged out and the status bar shows the refusal.
 * SetLoginStatus is called through reflection to map each login result to a status text and
 * licence flags. Another test checks that saving a configuration file asks for a service restart
 * until the service status turns Stopped.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading.Tasks;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.ViewModels;
using VxSdkNet;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class StatusBarAndVxServiceTests : IDisposable
    {
        private readonly TestServices _services = new TestServices();

        /// <summary>
        /// This is the local address with a username and password: the connection info the
        /// connecting tests expect to reach a login that is then refused.
        /// </summary>
        private readonly ASCIIEventServerSettingsModel _thisMachine = new ASCIIEventServerSettingsModel
        {
            VxCoreAddress = "127.0.0.1", VxUsername = "admin", VxPassword = "secret"
        };

        public void Dispose() => _services.Dispose();

        [Fact]
        public async Task StatusBarShowsTheLicenceRefusal()
        {
            // The status bar is made before connecting and takes no arguments, so it must pick up
            // the login result through the services that TestServices registered.
            var statusBar = new StatusBarViewModel();

            await _services.Vx.ConnectToVx(_thisMachine);

            Assert.Equal("Disconnected", statusBar.VxOnlineStatus);
            Assert.True(statusBar.IsLicenseExpired);
            Assert.Equal("Failed to connect to VideoXpert system: License Grace Period Expired", statusBar.VxLoginStatus);
        }

        [Theory]
        [InlineData(Results.Value.OK, "", false, false)]
        [InlineData(Results.Value.LicenseExpired, "Failed to connect to VideoXpert system: License Expired", true, false)]
        [InlineData(Results.Value.LicenseGracePeriodExpired, "Failed to connect to VideoXpert system: License Grace Period Expired", true, false)]
        [InlineData(Results.Value.SdkLicenseGracePeriodActive, "License grace period active. Expires: 0001-01-01 00:00:00Z", false, true)]
        [InlineData(Results.Value.UnknownError, "Failed to connect to VideoXpert system: Unknown Error", false, false)]
        public void LoginResultsBecomeStatusTexts(Results.Value result, string text, bool isLicenseExpired, bool isGracePeriodActive)
        {
            var statusBar = new StatusBarViewModel();

            // SetLoginStatus is private, so reflection calls it directly with each result, without
            // any login.
            typeof(StatusBarViewModel).GetMethod("SetLoginStatus", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(statusBar, new object[] { result });

            Assert.Equal(text, statusBar.VxLoginStatus);
            Assert.Equal(isLicenseExpired, statusBar.IsLicenseExpired);
            Assert.Equal(isGracePeriodActive, statusBar.IsGracePeriodActive);
        }

        [Fact]
        public async Task ConfigFileUpdateNeedsAServiceRestartUntilTheServiceStops()
        {
            var statusBar = new StatusBarViewModel();

            await _services.Settings.SaveMonitorToCellMap();
            Assert.True(statusBar.IsUpdateNeeded);

            _services.Settings.ServiceStatus = "Running";
            // Setting Running keeps the flag. Only Stopped clears it, and that status also reaches
            // the status bar's ServiceStatus.
            Assert.True(statusBar.IsUpdateNeeded);

            _services.Settings.ServiceStatus = "Stopped";
            Assert.False(statusBar.IsUpdateNeeded);
            Assert.Equal("Stopped", statusBar.ServiceStatus);
        }

        [Fact]
        public async Task InvalidConnectionInfoMakesNoLogin()
        {
            var changes = new ConcurrentQueue<bool>();
            _services.Vx.ConnectionChanged += (sender, isOnline) => changes.Enqueue(isOnline);

            // With no username or password, the service makes no login: ConnectionChanged never
            // fires and IsLoggedIn stays false.
            await _services.Vx.ConnectToVx(new ASCIIEventServerSettingsModel { VxCoreAddress = "127.0.0.1" });

            Assert.Empty(changes);
            Assert.False(_services.Vx.IsLoggedIn);
        }

        [Fact]
        public async Task LicenceRefusalLeavesTheToolLoggedOut()
        {
            var changes = new ConcurrentQueue<bool>();
            _services.Vx.ConnectionChanged += (sender, isOnline) => changes.Enqueue(isOnline);

            await _services.Vx.ConnectToVx(_thisMachine);

            // The refused login raises ConnectionChanged, but never with true.
            Assert.NotEmpty(changes);
            Assert.DoesNotContain(true, changes);
            Assert.False(_services.Vx.IsLoggedIn);
            Assert.Equal(Results.Value.LicenseGracePeriodExpired, _services.Vx.LoginResult);
            // A test connection with the same info fails too and keeps its own result, apart from
            // LoginResult.
            Assert.False(await _services.Vx.TestVxConnection(_thisMachine));
            Assert.Equal(Results.Value.LicenseGracePeriodExpired, _services.Vx.TestConnectionLoginResult);
        }
    }
}
