/*
 * Wraps one key/value string pair as observable properties; SituationModel makes one per
 * SituationProperty. The constructor passes both arguments straight to the setters, replacing the
 * empty-string field defaults.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class PropertyModel : SeObservableObject
    {
        private string _key = string.Empty;
        private string _value = string.Empty;

        public PropertyModel(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key
        {
            get => _key;
            set
            {
                Set(ref _key, value, nameof(Key));
            }
        }

        public string Value
        {
            get => _value;
            set
            {
                Set(ref _value, value, nameof(Value));
            }
        }
    }
}
