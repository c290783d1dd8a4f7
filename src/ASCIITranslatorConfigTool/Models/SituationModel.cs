/*
 * Mirrors a vxSituation for editing: an alarm state, a type string, a list of script numbers and a
 * list of key/value properties held in observable collections. The vxSituation constructor copies
 * its arrays into those collections. GetVxSituation builds fresh arrays back from them, so the
 * exported object shares no collection with the model.
 */
using System.Collections.ObjectModel;
using ASCIIEvents;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class SituationModel : SeObservableObject
    {
        private int _alarmState;
        private ObservableCollection<int> _executeScripts = new ObservableCollection<int>();
        private ObservableCollection<PropertyModel> _properties = new ObservableCollection<PropertyModel>();
        private string _type;

        /// <summary>
        /// Starts with empty collections and an empty Type, which GetVxSituation exports as null
        /// when HasValue is false for it.
        /// </summary>
        public SituationModel(int alarmState)
        {
            this.AlarmState = alarmState;
            Type = string.Empty;
        }

        public SituationModel(vxSituation situation)
        {
            AlarmState = situation.AlarmState;
            Type = situation.Type;
            // A null array is skipped, which leaves the matching collection empty from its field
            // initializer.
            if (situation.ExecuteScripts != null)
            {
                foreach (var script in situation.ExecuteScripts)
                {
                    ExecuteScripts.Add(script);
                }
            }

            if (situation.Properties != null)
            {
                if (situation.Properties != null)
                {
                    foreach (var property in situation.Properties)
                    {
                        this.Properties.Add(new PropertyModel(property.Key, property.Value));
                    }
                }
            }
        }

        public int AlarmState
        {
            get => _alarmState;
            set
            {
                Set(ref _alarmState, value, nameof(AlarmState));
            }
        }

        public ObservableCollection<int> ExecuteScripts
        {
            get => _executeScripts;
            set
            {
                Set(ref _executeScripts, value, nameof(ExecuteScripts));
            }
        }

        public ObservableCollection<PropertyModel> Properties
        {
            get => _properties;
            set
            {
                Set(ref _properties, value, nameof(Properties));
            }
        }

        public string Type
        {
            get => _type;
            set
            {
                Set(ref _type, value, nameof(Type));
            }
        }

        public vxSituation GetVxSituation()
        {
            // Type is exported only when HasValue holds for it; otherwise it is exported as null.
            vxSituation situation = new vxSituation
            {
                AlarmState = AlarmState,
                Type = Type.HasValue() ? Type : null
            };

            // The collection can be null only through its setter, and then the array is not
            // assigned. An empty collection gives an empty array.
            if (ExecuteScripts != null)
            {
                situation.ExecuteScripts = new int[ExecuteScripts.Count];
                for (int i = 0; i < ExecuteScripts.Count; i++)
                {
                    situation.ExecuteScripts[i] = ExecuteScripts[i];
                }
            }

            if (this.Properties != null)
            {
                situation.Properties = new SituationProperty[this.Properties.Count];
                for (int i = 0; i < this.Properties.Count; i++)
                {
                    // Each entry becomes a new SituationProperty, so later edits to a
                    // PropertyModel do not change an array already exported.
                    situation.Properties[i] = new SituationProperty()
                    {
                        Key = Properties[i].Key,
                        Value = Properties[i].Value,
                    };
                }
            }

            return situation;
        }
    }
}
