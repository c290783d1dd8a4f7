/*
 * Tests for the dialog view models behind alarms, alarm properties, script picking and delete
 * options. Each test fills the shared settings or VideoXpert lists, runs a view model's save or
 * confirm command against a TestWindow, and then checks both the model the view model built and
 * whether the window was given a result and closed. A refused save leaves error texts set and the
 * window open with no result.
 */
using System;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using ASCIITranslatorConfigTool.ViewModels;
using VxSdkNet;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class AlarmTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test and calls Dispose after it, so
        /// every test starts from fresh, empty services.
        /// </summary>
        private readonly TestServices _services = new TestServices();

        public void Dispose() => _services.Dispose();

        [Fact]
        public void SaveSetsTheSourceDeviceAndClosesTheWindow()
        {
            // The device is added before the view model is built. The DeviceList[1] lookup below
            // expects it at index 1.
            _services.Vx.AllDevices.Add(new Device { Id = "device-1", Name = "Lobby camera" });
            var viewModel = new AddOrEditAlarmWindowViewModel { AlarmName = "Door", AlarmNumber = 2 };

            var window = new TestWindow();
            viewModel.SaveCommand.Execute(window);
            // With UseIntegrationId left at its default, the save writes this marker instead of a
            // device id.
            Assert.Equal("USE_INTEGRATION_ID", viewModel.Alarm.SourceDeviceId);
            // A save that passes validation gives the window a true DialogResult and closes it.
            Assert.True(window.DialogResult);
            Assert.True(window.IsClosed);

            viewModel.UseIntegrationId = false;
            viewModel.SelectedDevice = viewModel.DeviceList[1];
            viewModel.SaveCommand.Execute(new TestWindow());
            Assert.Equal("device-1", viewModel.Alarm.SourceDeviceId);
            Assert.Equal("Lobby camera", viewModel.Alarm.SourceDeviceName);

            // Index 0 of DeviceList saves a null device id. The name and number set at
            // construction carry through every save.
            viewModel.SelectedDevice = viewModel.DeviceList[0];
            viewModel.SaveCommand.Execute(new TestWindow());
            Assert.Null(viewModel.Alarm.SourceDeviceId);
            Assert.Equal("Door", viewModel.Alarm.Name);
            Assert.Equal(2, viewModel.Alarm.Number);
        }

        [Fact]
        public void EditingAnAlarmOfAnUnknownDeviceKeepsThatDevice()
        {
            // No device with the id "gone" exists, because AllDevices is empty in this test.
            var edit = new AddOrEditAlarmWindowViewModel(new AlarmModel { Name = "Gate", Number = 4, SourceDeviceId = "gone" });

            // The constructor turns UseIntegrationId off for a stored device id and selects an
            // entry whose Value is that id, so saving keeps the id.
            Assert.False(edit.UseIntegrationId);
            Assert.Equal("gone", edit.SelectedDevice.Value);

            edit.SaveCommand.Execute(new TestWindow());
            Assert.Equal("gone", edit.Alarm.SourceDeviceId);
        }

        [Fact]
        public void SaveRefusesAnEmptyNameAUsedNumberAndADuplicateKeepingItsNumber()
        {
            var door = new AlarmModel { Name = "Door", Number = 1 };
            _services.Settings.AlarmConfig.Alarms.Add(door);
            var window = new TestWindow();

            // The name is empty. The assertion on NumberErrorText only holds if the view model's
            // default number clashes with Door's number 1.
            var add = new AddOrEditAlarmWindowViewModel();
            add.SaveCommand.Execute(window);
            Assert.Equal("The alarm name can not be empty.", add.NameErrorText);
            Assert.Equal("This alarm number is already in use.", add.NumberErrorText);

            // This builds a copy of Door with the second argument set and keeps number 1, which
            // the save refuses.
            var duplicate = new AddOrEditAlarmWindowViewModel(door, true);
            duplicate.SaveCommand.Execute(window);
            Assert.Equal("The alarm must be given a new number.", duplicate.NumberErrorText);

            // Both refused saves used the same window, which got no result and stayed open.
            Assert.Null(window.DialogResult);
            Assert.False(window.IsClosed);
        }

        [Fact]
        public void PropertyWithoutKeyOrValueIsRefused()
        {
            var viewModel = new AddOrEditPropertyWindowViewModel();
            var window = new TestWindow();

            // The same window is reused. The first, refused save leaves it open, so the second
            // save can still set its result.
            viewModel.SaveCommand.Execute(window);
            Assert.Equal("The Key can not be empty.", viewModel.KeyErrorText);
            Assert.Equal("The Value can not be empty.", viewModel.ValueErrorText);
            Assert.False(window.IsClosed);

            viewModel.PropertyKey = "zone";
            viewModel.PropertyValue = "lobby";
            viewModel.SaveCommand.Execute(window);
            Assert.True(window.DialogResult);
        }

        [Fact]
        public void ScriptPickedIsTheOneReturned()
        {
            _services.Settings.ASCIIScripts.Scripts.Add(new ScriptModel { Name = "Lobby", Number = 1 });
            _services.Settings.ASCIIScripts.Scripts.Add(new ScriptModel { Name = "Gate", Number = 2 });

            // The passed model carries only number 2, yet Script comes back named "Gate", so the
            // constructor looks the script up by number.
            var edit = new SelectScriptWindowViewModel(new ScriptModel { Number = 2 });
            Assert.Equal("Gate", edit.Script.Name);

            var add = new SelectScriptWindowViewModel();
            // ScriptList follows the order in which the scripts were added, so index 1 is Gate,
            // number 2.
            add.Script = add.ScriptList[1];
            var window = new TestWindow();
            add.SaveCommand.Execute(window);
            Assert.Equal(2, add.Script.Number);
            Assert.True(window.DialogResult);
        }

        /// <summary>
        /// Ticking the system box gives Both whether or not the local box is ticked. Ticking only
        /// the local box gives Local, and ticking neither gives None.
        /// </summary>
        [Theory]
        [InlineData(false, false, DeviceDeleteOptions.None)]
        [InlineData(true, false, DeviceDeleteOptions.Local)]
        [InlineData(false, true, DeviceDeleteOptions.Both)]
        [InlineData(true, true, DeviceDeleteOptions.Both)]
        public void EachBoxCombinationGivesItsDeleteOption(bool removeLocal, bool removeFromSystem, DeviceDeleteOptions result)
        {
            var viewModel = new DeleteOptionSelectionWindowViewModel(true, true, "the alarm \"Door\"", "Alarm");
            // Before the confirmation command runs, Result reads as Cancel.
            Assert.Equal(DeviceDeleteOptions.Cancel, viewModel.Result);

            viewModel.RemoveLocal = removeLocal;
            viewModel.RemoveFromSystem = removeFromSystem;
            viewModel.ConfirmationCommand.Execute(new TestWindow());

            Assert.Equal(result, viewModel.Result);
        }
    }
}
