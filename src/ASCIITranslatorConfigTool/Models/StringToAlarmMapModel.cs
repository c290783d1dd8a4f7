/*
 * Holds the list of string-to-alarm rules and converts it to and from
 * ASCIIEvents.StringToAlarmMap. Each entry's conversion is handed to StringToAlarmModel in both
 * directions, and the list order is kept.
 */
using System.Collections.ObjectModel;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class StringToAlarmMapModel : SeObservableObject
    {
        #region Constructors

        public StringToAlarmMapModel()
        {
        }

        public StringToAlarmMapModel(ASCIIEvents.StringToAlarmMap other)
        {
            // A null map or a null inner array leaves StringToAlarms empty.
            if (other?.stringToAlarmMap == null)
                return;

            foreach (var map in other.stringToAlarmMap)
            {
                StringToAlarms.Add(new StringToAlarmModel(map));
            }
        }

        #endregion Constructors

        #region Properties

        private ObservableCollection<StringToAlarmModel> _stringToAlarms = new ObservableCollection<StringToAlarmModel>();
        public ObservableCollection<StringToAlarmModel> StringToAlarms
        {
            get => _stringToAlarms;
            set => Set(ref _stringToAlarms, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.StringToAlarmMap GetVxStringToAlarmMap()
        {
            // The output array is sized from the current count, so an empty list exports as a
            // zero-length array.
            var map = new ASCIIEvents.StringToAlarmMap
            {
                stringToAlarmMap = new ASCIIEvents.StringToAlarm[StringToAlarms.Count]
            };

            for (var i = 0; i < StringToAlarms.Count; i++)
            {
                map.stringToAlarmMap[i] = StringToAlarms[i].GetVxStringToAlarmModel();
            }

            return map;
        }

        #endregion Public Methods
    }
}
