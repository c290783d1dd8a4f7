/*
 * Holds an editable list of alarms and converts it to and from ASCIIEvents.AlarmConfiguration in
 * both directions. The constructor wraps each incoming alarm in an AlarmModel.
 * GetVxAlarmConfiguration rebuilds an alarm array by asking every AlarmModel for its own converted
 * form, and it keeps the list order.
 */
using Dranetia.Phoenix.Common.ViewModel;
using System.Collections.ObjectModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class AlarmConfigModel : SeObservableObject
    {
        #region Constructors

        public AlarmConfigModel()
        {
        }

        public AlarmConfigModel(ASCIIEvents.AlarmConfiguration other)
        {
            // A null configuration or a null alarms array leaves Alarms empty instead of throwing.
            if (other?.alarms == null)
                return;

            foreach (var alarm in other.alarms)
            {
                Alarms.Add(new AlarmModel(alarm));
            }
        }

        #endregion Constructors

        #region Properties

        private ObservableCollection<AlarmModel> _alarms = new ObservableCollection<AlarmModel>();
        public ObservableCollection<AlarmModel> Alarms
        {
            get => _alarms;
            set => Set(ref _alarms, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.AlarmConfiguration GetVxAlarmConfiguration()
        {
            // The array is sized to Alarms.Count up front, so an empty list produces a zero-length
            // array rather than null.
            var alarmConfig = new ASCIIEvents.AlarmConfiguration
            {
                alarms = new ASCIIEvents.Alarm[Alarms.Count]
            };

            for (var i = 0; i < Alarms.Count; i++)
            {
                alarmConfig.alarms[i] = Alarms[i].GetVxAlarm();
            }

            return alarmConfig;
        }

        #endregion Public Methods
    }
}
