/*
 * Tests for the service settings view model. Each section (serial port, Ethernet, responses,
 * service options, VideoXpert login) is saved by its own command, and settings that are loaded
 * again from the files must show the same values. Invalid entries must set their flags and leave
 * the files unwritten. The connection test is also checked: it reports the login result given by
 * the VideoXpert system.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class ServiceSettingsTests : IDisposable
    {
        private readonly TestServices _services = new TestServices();

        public void Dispose() => _services.Dispose();

        [Fact]
        public void SavedSettingsAreWhatTheNextLoadReads()
        {
            var viewModel = new ServiceSettingsViewModel
            {
                IsSerialPortEnabled = true, PortName = "COM2", SerialParity = SerialParityOptions.Odd,
                BaudRate = BaudRateOptions.BaudRate19200, DataBit = DataBitOptions.DataBit7, StopBit = StopBitOptions.StopBit2
            };
            // Each section is written only by its own save command, so all five are run before
            // reloading.
            viewModel.SaveSerialPortSettingsCommand.Execute(null);
            viewModel.IsEthernetEnabled = true;
            viewModel.EthernetAddress = "127.0.0.1";
            viewModel.EthernetPort = "5001";
            viewModel.EthernetConnectionType = EthernetConnectionTypes.UDP;
            viewModel.SaveEthernetSettingsCommand.Execute(null);
            viewModel.AreResponsesEnabled = true;
            viewModel.AckResponse = "ACK";
            viewModel.NackResponse = "NAK";
            viewModel.SaveResponseSettingsCommand.Execute(null);
            viewModel.IsTryPresetIndexEnabled = false;
            viewModel.DebugLevel = LogLevels.Verbose;
            viewModel.IsCommandConsoleTabVisible = true;
            viewModel.SaveAsciiServiceSettingsCommand.Execute(null);
            viewModel.VxCoreAddress = "127.0.0.1";
            viewModel.VxCorePort = 8443;
            viewModel.VxUsername = "admin";
            // The password is not a bound property. It is taken from the password box passed as
            // the command parameter.
            viewModel.SaveVxSettingsCommand.Execute(new TestPasswordBox { MaskedText = "secret" });

            var loaded = _services.StartSettings();
            // The settings are loaded again from the saved files and registered. The view model
            // built after this reads its values from that new service.
            _services.Locator.Register<ISettingsService>(loaded);
            var reloaded = new ServiceSettingsViewModel();

            Assert.Equal("COM2", reloaded.PortName);
            Assert.Equal(SerialParityOptions.Odd, reloaded.SerialParity);
            Assert.Equal(BaudRateOptions.BaudRate19200, reloaded.BaudRate);
            Assert.Equal(DataBitOptions.DataBit7, reloaded.DataBit);
            Assert.Equal(StopBitOptions.StopBit2, reloaded.StopBit);
            Assert.Equal("5001", reloaded.EthernetPort);
            Assert.Equal(EthernetConnectionTypes.UDP, reloaded.EthernetConnectionType);
            Assert.True(reloaded.AreResponsesEnabled);
            Assert.Equal("NAK", reloaded.NackResponse);
            Assert.False(reloaded.IsTryPresetIndexEnabled);
            Assert.Equal(LogLevels.Verbose, reloaded.DebugLevel);
            Assert.True(reloaded.IsCommandConsoleTabVisible);
            Assert.Equal("127.0.0.1", reloaded.VxCoreAddress);
            Assert.Equal(8443, reloaded.VxCorePort);
            Assert.Equal("admin", reloaded.VxUsername);
            // The password is not shown in the view model, so it is checked on the loaded settings
            // instead.
            Assert.Equal("secret", loaded.ASCIIEventServerSettings.VxPassword);
        }

        [Fact]
        public void ResponsesAreEnabledOnlyOverAConnectionThatCanAnswer()
        {
            var settings = _services.Settings;
            settings.ASCIICommandConfig.Response = new ResponseModel { Ack = "ACK" };
            settings.ASCIIEventServerSettings.SerialPortSettings = new SerialPortSettingsModel { PortName = "COM2" };
            // An ack string with a serial port reads as responses enabled.
            Assert.True(new ServiceSettingsViewModel().AreResponsesEnabled);

            // This case changes both the response, which now has only a nack, and the connection,
            // which is now TCP Ethernet only. It reads as disabled.
            settings.ASCIICommandConfig.Response = new ResponseModel { Nack = "NAK" };
            settings.ASCIIEventServerSettings.SerialPortSettings = null;
            settings.ASCIIEventServerSettings.EthernetSettings = new EthernetSettingsModel { Address = "127.0.0.1", Port = "5001", ConnectionType = "TCP" };
            Assert.False(new ServiceSettingsViewModel().AreResponsesEnabled);
        }

        [Fact]
        public void InvalidEntriesAreFlaggedAndNothingIsWritten()
        {
            // The address has only three parts, so it is invalid.
            var viewModel = new ServiceSettingsViewModel { VxCoreAddress = "1.2.3", VxUsername = "admin" };
            viewModel.SaveVxSettingsCommand.Execute(new TestPasswordBox { MaskedText = "secret" });
            Assert.True(viewModel.IsVxCoreAddressInvalid);

            viewModel.VxCoreAddress = "127.0.0.1";
            viewModel.VxUsername = string.Empty;
            viewModel.SaveVxSettingsCommand.Execute(new TestPasswordBox { MaskedText = "secret" });
            Assert.True(viewModel.IsVxUsernameInvalid);

            viewModel.VxUsername = "admin";
            viewModel.SaveVxSettingsCommand.Execute(new TestPasswordBox { MaskedText = string.Empty });
            Assert.True(viewModel.IsVxPasswordInvalid);

            viewModel.IsSerialPortEnabled = true;
            viewModel.PortName = string.Empty;
            viewModel.SaveSerialPortSettingsCommand.Execute(null);
            Assert.True(viewModel.IsPortNameInvalid);

            viewModel.IsEthernetEnabled = true;
            // 300 is over the octet limit of 255.
            viewModel.EthernetAddress = "300.1.1.1";
            viewModel.SaveEthernetSettingsCommand.Execute(null);
            Assert.True(viewModel.IsEthernetAddressInvalid);

            // No save passed validation, so no settings file was written.
            Assert.False(File.Exists(_services.FilePath("ASCIIEventServerSettings.xml")));
        }

        [Fact]
        public void DefaultSituationPrefixIsNormalised()
        {
            // The double space becomes a single underscore and the space before the slash is
            // dropped, giving "North_Gate/". That normalised value is both shown and saved.
            var viewModel = new ServiceSettingsViewModel { DefaultSituationPrefix = "North  Gate /" };

            viewModel.SaveAsciiServiceSettingsCommand.Execute(null);

            Assert.Equal("North_Gate/", viewModel.DefaultSituationPrefix);
            Assert.Equal("North_Gate/", _services.StartSettings().LocalSettings.DefaultSituationPrefix);
        }

        [Fact]
        public async Task ConnectionTestReportsTheLicenceRefusal()
        {
            var viewModel = new ServiceSettingsViewModel { VxCoreAddress = "127.0.0.1", VxUsername = "admin" };

            // The test runs in the background, so the status is polled until it is no longer empty
            // or 10 seconds pass.
            viewModel.TestVxSettingsCommand.Execute(new TestPasswordBox { MaskedText = "secret" });
            await Utils.TaskExtensions.WaitForTruth(() => viewModel.VxLoginStatus != string.Empty, TimeSpan.FromSeconds(10));

            // The VxSdkNet VXSystem shown answers every Login with LicenseGracePeriodExpired, so
            // the status reports that failure and sets the expired and failed flags.
            Assert.Equal("Failed to connect to VideoXpert system: License Grace Period Expired", viewModel.VxLoginStatus);
            Assert.True(viewModel.IsLicenseExpired);
            Assert.True(viewModel.IsConnectionFailed);
            Assert.False(viewModel.IsConnectionSuccessful);
        }
    }
}
