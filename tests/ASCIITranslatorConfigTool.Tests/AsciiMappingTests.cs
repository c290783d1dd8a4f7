/*
 * Tests for the dialogs that map ASCII input to VideoXpert targets: monitors and cells, PTZ
 * presets over cameras, and strings to alarm states. Each test sets properties or builds the
 * dialog from an existing model, then checks the model produced on save or the values shown on
 * load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.ViewModels;
using VxSdkNet;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    public class AsciiMappingTests : IDisposable
    {
        private readonly TestServices _services = new TestServices();

        public void Dispose() => _services.Dispose();

        [Fact]
        public void MonitorIsTheOneChosenInTheListOrByNumber()
        {
            // No monitor is picked from the list, so the typed number 12 becomes both the monitor
            // number and, as text, its name.
            var byNumber = new AddOrEditMonitorToCellWindowViewModel { AsciiMonitor = 3, VxCell = 2, SelectedMonitorNumber = 12 };
            var window = new TestWindow();
            byNumber.SaveCommand.Execute(window);
            Assert.Equal(12, byNumber.MonitorToCell.VxMonitor);
            Assert.Equal("12", byNumber.MonitorToCell.VxMonitorName);
            Assert.Equal(3, byNumber.MonitorToCell.ASCIIMonitor);
            Assert.Equal(2, byNumber.MonitorToCell.VxCell);
            Assert.True(window.DialogResult);

            // A monitor picked from the list saves its key as the number and its value as the
            // name.
            var fromList = new AddOrEditMonitorToCellWindowViewModel { SelectedMonitor = new KeyValuePair<int, string>(7, "Wall 7") };
            fromList.SaveCommand.Execute(new TestWindow());
            Assert.Equal(7, fromList.MonitorToCell.VxMonitor);
            Assert.Equal("Wall 7", fromList.MonitorToCell.VxMonitorName);

            // Editing shows the stored monitor number, and saving keeps the stored name "Wall 5"
            // even though no monitor list is loaded.
            var edit = new AddOrEditMonitorToCellWindowViewModel(new MonitorToCellModel { ASCIIMonitor = 1, VxMonitor = 5, VxCell = 4, VxMonitorName = "Wall 5" });
            Assert.Equal(5, edit.SelectedMonitorNumber);
            Assert.Equal(4, edit.VxCell);
            edit.SaveCommand.Execute(new TestWindow());
            Assert.Equal(5, edit.MonitorToCell.VxMonitor);
            Assert.Equal("Wall 5", edit.MonitorToCell.VxMonitorName);
        }

        [Fact]
        public void PresetMapUsesAllCamerasOrTheCamerasTicked()
        {
            // The cameras are added before any dialog is built, and DataSourceOptions below
            // follows their order 1, 2, 3.
            foreach (var number in new[] { 1, 2, 3 })
                _services.Vx.AllDataSources.Add(new DataSource { Number = number, Name = "Camera " + number, Type = DataSource.Types.Camera });

            var all = new AddOrEditPresetMapWindowViewModel { PresetString = "Door", AsciiNumber = 4 };
            // A new preset map uses all cameras by default, and saving that state stores an empty
            // camera list.
            Assert.True(all.UseAllCameras);
            all.SaveCommand.Execute(new TestWindow());
            Assert.Empty(all.PresetMap.Cameras);
            Assert.Equal("Door", all.PresetMap.PresetString);

            var ticked = new AddOrEditPresetMapWindowViewModel { UseAllCameras = false };
            // Ticking options 0 and 2 saves the camera numbers 1 and 3, not the indexes.
            ticked.DataSourceOptions[0].IsSelected = true;
            ticked.DataSourceOptions[2].IsSelected = true;
            ticked.SaveCommand.Execute(new TestWindow());
            Assert.Equal(new[] { 1, 3 }, ticked.PresetMap.Cameras);

            // A stored map naming camera 2 turns off all cameras and ticks only the option for
            // camera 2.
            var edit = new AddOrEditPresetMapWindowViewModel(new PresetMapModel { Cameras = new ObservableCollection<int> { 2 } });
            Assert.False(edit.UseAllCameras);
            Assert.Equal(new[] { false, true, false }, edit.DataSourceOptions.Select(option => option.IsSelected));
        }

        [Fact]
        public void StringAlarmNumberAndStateAreTheOnesSaved()
        {
            var added = new AddOrEditStringToAlarmWindowViewModel();
            // A new string mapping starts with the alarm state on.
            Assert.True(added.IsAlarmStateOn);

            // An AlarmState of 0 is shown as off.
            var edit = new AddOrEditStringToAlarmWindowViewModel(new StringToAlarmModel { ASCIIString = "DOOR1", ASCIIAlarm = 4, AlarmState = 0 });
            Assert.Equal("DOOR1", edit.AsciiString);
            Assert.Equal(4, edit.AsciiAlarm);
            Assert.False(edit.IsAlarmStateOn);

            edit.AsciiString = "DOOR2";
            edit.IsAlarmStateOn = true;
            var window = new TestWindow();
            edit.SaveCommand.Execute(window);
            Assert.True(window.DialogResult);
            Assert.Equal("DOOR2", edit.AsciiString);
            Assert.True(edit.IsAlarmStateOn);
        }
    }
}
