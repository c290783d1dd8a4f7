using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ASCIITranslatorConfigTool.Models;
using ASCIITranslatorConfigTool.Services.Settings;
using ASCIITranslatorConfigTool.Services.VideoXpert;
using ASCIITranslatorConfigTool.Utils;
using CommonServiceLocator;
using Dranetia.Phoenix.Common.Components;
using Dranetia.Phoenix.Common.Interfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ASCIITranslatorConfigTool.Tests
{
    /// <summary>
    ///     The program's services, joined as App joins them, over configuration files in a folder of the test's own.
    /// </summary>
    internal sealed class TestServices : IDisposable
    {
        /// <summary>
        /// Static is included because _rootPath is a static field.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public TestServices()
        {
            // Each instance gets a new folder under the temp path, and Dispose deletes it whole.
            Folder = Path.Combine(Path.GetTempPath(), "ascii-tool-tests-" + Guid.NewGuid().ToString("N"));
            _serviceFolder = Directory.CreateDirectory(Path.Combine(Folder, "service")).FullName;

            // The service's files are named folder + @"\" + file. Here FileStream takes that as one file name and
            // XDocument.Load as a folder and a file, as Windows does: link the second to the first.
            if (Path.DirectorySeparatorChar == '/')
            {
                foreach (var name in ConfigurationFiles)
                    symlink(FilePath(name), Path.Combine(_serviceFolder, name));
            }

            Locator = new AppServiceLocator();
            // The locator provider is process-wide, which is why the assembly turns off parallel
            // test runs.
            ServiceLocator.SetLocatorProvider(() => Locator);
            Vx = new VxService();
            Locator.Register<IVxService>(Vx);
            Settings = StartSettings();
            Locator.Register<ISettingsService>(Settings);
        }

        private static readonly string[] ConfigurationFiles =
        {
            "AlarmConfiguration.xml", "ASCIICommandConfiguration.xml", "ASCIIEventServerSettings.xml", "ASCIIScripts.xml",
            "CustomSituations.xml", "MonitorToCellMap.xml", "PresetMapping.xml", "StringToAlarmMap.xml"
        };

        private readonly string _serviceFolder;

        public string Folder { get; }

        public AppServiceLocator Locator { get; }

        public SettingsService Settings { get; }

        public VxService Vx { get; }

        /// <summary>
        ///     SettingsService's constructor asks WMI for the Windows service, which Mono lacks: these start past that
        ///     call, with the service's folder pointed at <see cref="Folder" />, and load the files as the constructor does.
        /// </summary>
        public SettingsService StartSettings()
        {
            // GetUninitializedObject skips the constructor and every field initialiser, so the
            // collection they would create is set by hand before ReloadSettings runs.
            var settings = (SettingsService)FormatterServices.GetUninitializedObject(typeof(SettingsService));
            typeof(SettingsService).GetField("<CustomSituationList>k__BackingField", Private)
                .SetValue(settings, new ObservableCollection<CustomSituationModel>());
            // _rootPath is static, so every SettingsService, old or new, now reads this instance's
            // folder.
            typeof(SettingsService).GetField("_rootPath", Private).SetValue(null, _serviceFolder);
            typeof(SettingsService).GetMethod("ReloadSettings", Private).Invoke(settings, null);
            return settings;
        }

        /// <summary>
        ///     The service's configuration file of that name.
        /// </summary>
        public string FilePath(string name) => _serviceFolder + @"\" + name;

        public static string Xml(object value)
        {
            using (var writer = new StringWriter())
            {
                // Serialising both sides to XML compares whole object graphs without each model
                // needing Equals.
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// This call is made only when the separator is '/', where libc is present.
        /// </summary>
        [DllImport("libc")]
        private static extern int symlink(string target, string link);

        public void Dispose()
        {
            // Resetting keeps user settings changed by one test from carrying into the next.
            Properties.Settings.Default.Reset();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    ///     A dialog window as the view models see it.
    /// </summary>
    internal sealed class TestWindow : ICloseable
    {
        public bool? DialogResult { get; set; }

        public bool IsClosed { get; private set; }

        /// <summary>
        /// Close only records the call; no window exists.
        /// </summary>
        public void Close() => IsClosed = true;
    }

    /// <summary>
    ///     The password box as the view models see it.
    /// </summary>
    internal sealed class TestPasswordBox : IHaveMaskedText
    {
        public string MaskedText { get; set; }
    }
}
