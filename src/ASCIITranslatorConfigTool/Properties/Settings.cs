/*
 * Per-user settings of the tool kept through ApplicationSettingsBase: a default situation prefix
 * that starts empty, and whether the command console tab shows, which starts off.
 */
using System.Configuration;

namespace ASCIITranslatorConfigTool.Properties
{
    /// <summary>
    ///     The user's local settings of the configuration tool.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared, thread-synchronized instance; read and write every setting through Default.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultSituationPrefix
        {
            get => (string)this[nameof(DefaultSituationPrefix)];
            set => this[nameof(DefaultSituationPrefix)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsCommandConsoleTabVisible
        {
            get => (bool)this[nameof(IsCommandConsoleTabVisible)];
            set => this[nameof(IsCommandConsoleTabVisible)] = value;
        }
    }
}
