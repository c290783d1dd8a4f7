/*
 * Holds two local settings as observable properties: a DefaultSituationPrefix string and an
 * IsCommandConsoleTabVisible flag. Both are unset by default, null and false, until a caller
 * assigns them.
 */
using ASCIITranslatorConfigTool.Utils;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class LocalSettingsModel : SeObservableObject
    {
        private string _defaultSituationPrefix;
        private bool _isCommandConsoleTabVisible;

        public string DefaultSituationPrefix
        {
            get => _defaultSituationPrefix;
            set => Set(ref _defaultSituationPrefix, value, nameof(DefaultSituationPrefix));
        }

        public bool IsCommandConsoleTabVisible
        {
            get => _isCommandConsoleTabVisible;
            set => Set(ref _isCommandConsoleTabVisible, value, nameof(IsCommandConsoleTabVisible));
        }
    }
}
