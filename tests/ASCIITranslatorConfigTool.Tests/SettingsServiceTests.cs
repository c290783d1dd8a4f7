/*
 * Checks that every configuration file the settings service writes survives a save and a fresh
 * load. Each test fills a model on the shared SettingsService from TestServices and saves it. It
 * then builds a second service with StartSettings, which reads only the files on disk, and
 * compares chosen fields and the XmlSerializer form of both sides. The server-settings tests write
 * the XML file by hand first, to check that Base64 and protected credentials are read and that
 * saving writes them back in the protected !!! form. The last test checks that an emptied
 * string-to-alarm map deletes its file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Utils;
using Xunit;

namespace ASCIITranslatorConfigTool.Tests
{
    /// <summary>
    ///     Each configuration file, saved through SettingsService and read back by the next load.
    /// </summary>
    public class SettingsServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so each test gets its own
        /// temporary folder and locator registrations, and Dispose deletes that folder after the
        /// test.
        /// </summary>
        private readonly TestServices _services = new TestServices();

        public void Dispose() => _services.Dispose();

        [Fact]
        public async Task AlarmConfigurationKeepsSituationsPropertiesAndScripts()
        {
            // The door alarm fills both situations with a type, properties and script numbers,
            // while the gate alarm leaves them empty and sets a generator device, so the round
            // trip covers a full alarm and a bare one.
            var door = new AlarmModel { Name = "Door", Number = 3, SourceDeviceId = "USE_INTEGRATION_ID" };
            door.OnSituation.Type = "external/door_open";
            door.OnSituation.Properties.Add(new PropertyModel("zone", "lobby"));
            door.OnSituation.Properties.Add(new PropertyModel("floor", "1"));
            door.OnSituation.ExecuteScripts.Add(1);
            door.OnSituation.ExecuteScripts.Add(2);
            door.OffSituation.Type = "external/door_closed";
            door.OffSituation.ExecuteScripts.Add(4);
            var gate = new AlarmModel { Name = "Gate", Number = 9, SourceDeviceId = "device-7", GeneratorDeviceId = "gen-1" };
            _services.Settings.AlarmConfig.Alarms.Add(door);
            _services.Settings.AlarmConfig.Alarms.Add(gate);

            // Saving writes AlarmConfiguration.xml in the service folder, and StartSettings builds
            // a new service that reads only that file, so anything the save leaves out is missing
            // from loaded.
            await _services.Settings.SaveAlarmConfiguration();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasAlarmConfiguration);
            Assert.Equal(2, loaded.AlarmConfig.Alarms.Count);
            // Alarm order and script order must come back as added: index 0 is the door alarm, and
            // its scripts stay 1 then 2.
            Assert.Equal(new[] { 1, 2 }, loaded.AlarmConfig.Alarms[0].OnSituation.ExecuteScripts);
            Assert.Equal("lobby", loaded.AlarmConfig.Alarms[0].OnSituation.Properties[0].Value);
            // The off situation's state is never set here, so the loaded alarm must carry state 0.
            Assert.Equal(0, loaded.AlarmConfig.Alarms[0].OffSituation.AlarmState);
            // Serializing both sides with XmlSerializer compares every serialized field of the
            // VideoXpert form at once, so a field dropped by save or load fails here even when the
            // asserts above pass.
            Assert.Equal(TestServices.Xml(_services.Settings.AlarmConfig.GetVxAlarmConfiguration()),
                TestServices.Xml(loaded.AlarmConfig.GetVxAlarmConfiguration()));
        }

        [Fact]
        public async Task AsciiCommandConfigurationKeepsCommandsAndResponse()
        {
            var config = _services.Settings.ASCIICommandConfig;
            // The three commands cover no parameter, an int parameter with a range placed before
            // the value, and a datetime parameter placed after it.
            config.Commands.Add(new CommandModel { Name = CommandNames.KeepAlive, Value = "v", Delimiter = "a" });
            config.Commands.Add(new CommandModel
            {
                Name = CommandNames.SelectMonitor, Value = "M", Delimiter = "a",
                Parameter = new ParameterModel { Type = "int", Min = 1, Max = 9999, Position = "before" }
            });
            config.Commands.Add(new CommandModel
            {
                Name = CommandNames.Seek, Value = "Z", Delimiter = "a",
                Parameter = new ParameterModel { Type = "datetime", Position = "after" }
            });
            config.Response = new ResponseModel { Ack = "A", Nack = "N" };

            await _services.Settings.SaveASCIICommandConfig();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasASCIICommandConfig);
            // Index 2 must be Seek, so the commands load in the order they were added.
            Assert.Equal(CommandNames.Seek, loaded.ASCIICommandConfig.Commands[2].Name);
            Assert.Equal(9999, loaded.ASCIICommandConfig.Commands[1].Parameter.Max);
            Assert.Equal("N", loaded.ASCIICommandConfig.Response.Nack);
            Assert.Equal(TestServices.Xml(config.GetVxASCIICommandConfiguration()),
                TestServices.Xml(loaded.ASCIICommandConfig.GetVxASCIICommandConfiguration()));
        }

        [Fact]
        public async Task ServerSettingsReadBase64CredentialsSaveThemProtectedAndKeepPortSettings()
        {
            // The file is written by hand before the service starts, with credentials in Base64
            // rather than the protected form, so the first load must read that encoding.
            File.WriteAllText(_services.FilePath("ASCIIEventServerSettings.xml"),
                "<ASCIIEventServerSettings><VxCoreAddress>127.0.0.1</VxCoreAddress><VxCorePort>443</VxCorePort>" +
                "<VxUsername>YWRtaW4=</VxUsername><VxPassword>c2VjcmV0</VxPassword></ASCIIEventServerSettings>");
            var settings = _services.StartSettings();
            // The asserts give the plain values the two Base64 strings must load as.
            Assert.Equal("admin", settings.ASCIIEventServerSettings.VxUsername);
            Assert.Equal("secret", settings.ASCIIEventServerSettings.VxPassword);

            // A non-ASCII password checks that the protected form keeps characters beyond ASCII.
            // The other settings check that the debug level, the preset flag and both port blocks
            // are saved.
            settings.ASCIIEventServerSettings.VxPassword = "sécret";
            settings.ASCIIEventServerSettings.DebugLevel = 2;
            settings.ASCIIEventServerSettings.TryPresetIndex = false;
            settings.ASCIIEventServerSettings.EthernetSettings = new EthernetSettingsModel
            {
                Address = "127.0.0.1", Port = "5000", ConnectionType = EnumConverters.GetConnectionTypeString(EthernetConnectionTypes.UDP)
            };
            settings.ASCIIEventServerSettings.SerialPortSettings = new SerialPortSettingsModel
            {
                PortName = "COM3", BaudRate = 9600, DataBits = 8, Parity = "Even", StopBits = "Two"
            };
            Assert.True(await settings.SaveASCIIEventServerSettings());

            // Both credentials were read as Base64, yet the save must write them back in the
            // protected form that starts with !!!.
            var file = File.ReadAllText(_services.FilePath("ASCIIEventServerSettings.xml"));
            Assert.Contains("<VxUsername>!!!", file);
            Assert.Contains("<VxPassword>!!!", file);
            var loaded = _services.StartSettings().ASCIIEventServerSettings;
            Assert.Equal("admin", loaded.VxUsername);
            Assert.Equal("sécret", loaded.VxPassword);
            Assert.Equal(2, loaded.DebugLevel);
            Assert.False(loaded.TryPresetIndex);
            // The connection type was set through EnumConverters from the UDP enum value and must
            // come back as the string UDP.
            Assert.Equal("UDP", loaded.EthernetSettings.ConnectionType);
            Assert.Equal("5000", loaded.EthernetSettings.Port);
            Assert.Equal("COM3", loaded.SerialPortSettings.PortName);
            Assert.Equal("Two", loaded.SerialPortSettings.StopBits);
        }

        [Fact]
        public async Task ServerSettingsKeepProtectedCredentialsProtected()
        {
            // Here the file already holds credentials in the protected form built by Protect, so
            // the load must unprotect them on this machine.
            File.WriteAllText(_services.FilePath("ASCIIEventServerSettings.xml"),
                $"<ASCIIEventServerSettings><VxUsername>{Protect("admin")}</VxUsername>" +
                $"<VxPassword>{Protect("secret")}</VxPassword></ASCIIEventServerSettings>");
            var settings = _services.StartSettings();
            Assert.Equal("admin", settings.ASCIIEventServerSettings.VxUsername);

            // The trailing CR LF must be dropped during save or load, because the loaded password
            // has to be just changed.
            settings.ASCIIEventServerSettings.VxPassword = "changed\r\n";
            Assert.True(await settings.SaveASCIIEventServerSettings());

            var file = File.ReadAllText(_services.FilePath("ASCIIEventServerSettings.xml"));
            Assert.Contains("<VxUsername>!!!", file);
            Assert.Contains("<VxPassword>!!!", file);
            // The new password must not appear in clear anywhere in the file.
            Assert.DoesNotContain("changed", file);
            var loaded = _services.StartSettings().ASCIIEventServerSettings;
            Assert.Equal("admin", loaded.VxUsername);
            Assert.Equal("changed", loaded.VxPassword);
        }

        [Fact]
        public async Task ScriptsKeepEveryActionKind()
        {
            // The actions use each action name once, so each kind's own fields are saved: layout,
            // camera with seconds back, cell, preset, pattern and description.
            var script = new ScriptModel { Name = "Lobby", Number = 5 };
            script.Actions.Add(new ActionModel { Name = ActionNames.SetLayout, Monitor = 1, Layout = CellLayouts.CellLayout2x2 });
            script.Actions.Add(new ActionModel { Name = ActionNames.DisplayCamera, Monitor = 1, Cell = 2, Camera = 7, PreviousSeconds = 30 });
            script.Actions.Add(new ActionModel { Name = ActionNames.DisconnectCamera, Monitor = 2, Cell = 3 });
            script.Actions.Add(new ActionModel { Name = ActionNames.GoToPreset, Camera = 8, Preset = "Door" });
            script.Actions.Add(new ActionModel { Name = ActionNames.RunPattern, Camera = 9, Pattern = "Tour" });
            script.Actions.Add(new ActionModel { Name = ActionNames.BookMark, Camera = 10, Description = "Alarm" });
            // This action is built from the service's own Action type, whose fields are strings.
            // After the round trip, Relay "2" and State "1" must load as the number 2 and true,
            // and DeviceIP must load as DeviceIp.
            script.Actions.Add(new ActionModel(new ASCIIEvents.Action { Name = "BookMark", Camera = "11", DeviceIP = "127.0.0.1", Relay = "2", State = "1" }));
            _services.Settings.ASCIIScripts.Scripts.Add(script);
            // A script with no actions is saved as well, and only the XML comparison checks it.
            _services.Settings.ASCIIScripts.Scripts.Add(new ScriptModel { Name = "Empty", Number = 6 });

            await _services.Settings.SaveASCIIScripts();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasASCIIScripts);
            var actions = loaded.ASCIIScripts.Scripts[0].Actions;
            Assert.Equal(CellLayouts.CellLayout2x2, actions[0].Layout);
            Assert.Equal(30, actions[1].PreviousSeconds);
            Assert.Equal(3, actions[2].Cell);
            Assert.Equal("Door", actions[3].Preset);
            Assert.Equal("Tour", actions[4].Pattern);
            Assert.Equal("Alarm", actions[5].Description);
            Assert.Equal("127.0.0.1", actions[6].DeviceIp);
            Assert.Equal(2, actions[6].Relay);
            Assert.True(actions[6].State);
            Assert.Equal(TestServices.Xml(_services.Settings.ASCIIScripts.GetVxASCIIScripts()),
                TestServices.Xml(loaded.ASCIIScripts.GetVxASCIIScripts()));
        }

        [Fact]
        public async Task CustomSituationsKeepTheirSettings()
        {
            // The first situation turns on notify, acknowledge and audible and sets an
            // auto-acknowledge time, while the second only turns off logging, so both sets of
            // flags are compared.
            _services.Settings.CustomSituationList.Add(new CustomSituationModel("Door open", "external/door_open")
            {
                Severity = 3, Notify = true, AckNeeded = true, Audible = true, AutoAcknowledge = 600, SourceDeviceId = "USE_INTEGRATION_ID"
            });
            _services.Settings.CustomSituationList.Add(new CustomSituationModel("Quiet", "external/quiet") { Log = false, Severity = 8 });

            await _services.Settings.SaveCustomSituations();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasCustomSituations);
            Assert.Equal(2, loaded.CustomSituationList.Count);
            // IsBannerAckSelected and SnoozeIntervals are not set here, yet the loaded situation
            // must show banner acknowledge selected and the intervals 60, 300 and 600.
            Assert.True(loaded.CustomSituationList[0].IsBannerAckSelected);
            Assert.Equal("60,300,600", loaded.CustomSituationList[0].SnoozeIntervals);
            Assert.False(loaded.CustomSituationList[1].Log);
            // The situations are compared one by one, in the order they were added.
            for (var i = 0; i < 2; i++)
            {
                Assert.Equal(TestServices.Xml(_services.Settings.CustomSituationList[i].GetVxCustomSituation()),
                    TestServices.Xml(loaded.CustomSituationList[i].GetVxCustomSituation()));
            }
        }

        [Fact]
        public async Task MonitorToCellMapKeepsItsMappings()
        {
            var cells = _services.Settings.MonitorToCellMap.MonitorToCells;
            // Two ASCII monitors map to cells 1 and 4 of the same VideoXpert monitor, 11.
            cells.Add(new MonitorToCellModel { ASCIIMonitor = 1, VxMonitor = 11, VxCell = 1 });
            cells.Add(new MonitorToCellModel { ASCIIMonitor = 2, VxMonitor = 11, VxCell = 4 });

            await _services.Settings.SaveMonitorToCellMap();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasMonitorToCellMap);
            // The loaded mapping's VxMonitorName must be the number 11 as text.
            Assert.Equal("11", loaded.MonitorToCellMap.MonitorToCells[1].VxMonitorName);
            Assert.Equal(TestServices.Xml(_services.Settings.MonitorToCellMap.GetVxMonitorToCellMap()),
                TestServices.Xml(loaded.MonitorToCellMap.GetVxMonitorToCellMap()));
        }

        [Fact]
        public async Task PresetMappingKeepsItsCameras()
        {
            var maps = _services.Settings.PresetMapping.PresetMaps;
            maps.Add(new PresetMapModel { ASCIINumber = 1, PresetString = "Door", Cameras = new ObservableCollection<int> { 3, 4 } });
            // The Gate map sets no cameras, so it must load with an empty camera list.
            maps.Add(new PresetMapModel { ASCIINumber = 2, PresetString = "Gate" });

            await _services.Settings.SavePresetMapping();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasPresetMapping);
            Assert.Equal(new[] { 3, 4 }, loaded.PresetMapping.PresetMaps[0].Cameras);
            Assert.Empty(loaded.PresetMapping.PresetMaps[1].Cameras);
            Assert.Equal(TestServices.Xml(_services.Settings.PresetMapping.GetVxPresetMapping()),
                TestServices.Xml(loaded.PresetMapping.GetVxPresetMapping()));
        }

        [Fact]
        public async Task StringToAlarmMapIsKeptAndRemovedOnceEmptied()
        {
            var map = _services.Settings.StringToAlarmMap.StringToAlarms;
            // Two strings map to alarm 1, one with state 1 and one with state 0.
            map.Add(new StringToAlarmModel { ASCIIString = "DOOR1", ASCIIAlarm = 1, AlarmState = 1 });
            map.Add(new StringToAlarmModel { ASCIIString = "DOOR1OK", ASCIIAlarm = 1, AlarmState = 0 });

            await _services.Settings.SaveStringToAlarmMap();
            var loaded = _services.StartSettings();

            Assert.True(loaded.HasStringToAlarmMap);
            Assert.Equal(TestServices.Xml(_services.Settings.StringToAlarmMap.GetVxStringToAlarmMap()),
                TestServices.Xml(loaded.StringToAlarmMap.GetVxStringToAlarmMap()));

            // Clearing every entry and saving again must delete StringToAlarmMap.xml and turn
            // HasStringToAlarmMap false on the same service, without a reload.
            loaded.StringToAlarmMap.StringToAlarms.Clear();
            await loaded.SaveStringToAlarmMap();

            Assert.False(loaded.HasStringToAlarmMap);
            Assert.False(File.Exists(_services.FilePath("StringToAlarmMap.xml")));
        }

        /// <summary>
        /// Builds a credential in the form the load must read as protected: the UTF-16 text is
        /// protected with the machine-wide scope and an entropy string, Base64-encoded and prefixed
        /// with !!!. The load can read it back only if it uses the same entropy and scope.
        /// </summary>
        private static string Protect(string text)
        {
            var entropy = Encoding.Unicode.GetBytes("{ENTROPY-PLACEHOLDER}");
            return "!!!" + Convert.ToBase64String(
                ProtectedData.Protect(Encoding.Unicode.GetBytes(text), entropy, DataProtectionScope.LocalMachine));
        }
    }
}
