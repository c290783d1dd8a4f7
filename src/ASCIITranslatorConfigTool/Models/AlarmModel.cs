/*
 * Editable alarm with a name, a number, device ids and two situations: one for the alarm turning
 * off (state 0) and one for turning on. It can be built from an ASCIIEvents.Alarm, from defaults,
 * or as a copy of another AlarmModel. GetVxAlarm turns it back into an ASCIIEvents.Alarm, whose
 * situations come from each SituationModel's own conversion.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;
using System.Collections.Generic;

namespace ASCIITranslatorConfigTool.Models
{
    public class AlarmModel : SeObservableObject
    {
        #region Instance Variables

        private string _generatorDeviceId;
        private string _name;
        private int _number;
        private SituationModel _offSituation;
        private SituationModel _onSituation;
        private string _sourceDeviceId;
        private string _sourceDeviceName;

        #endregion

        #region Class Methods

        /// <summary>
        /// Defaults give empty strings and a fresh pair of situations, passing 1 for the on
        /// situation and 0 for the off one.
        /// </summary>
        public AlarmModel()
        {
            Name = string.Empty;
            Number = 0;
            GeneratorDeviceId = string.Empty;
            SourceDeviceId = string.Empty;
            SourceDeviceName = string.Empty;
            OnSituation = new SituationModel(1);
            OffSituation = new SituationModel(0);
        }

        public AlarmModel(ASCIIEvents.Alarm alarm)
        {
            Name = alarm.Name;
            Number = alarm.Number;
            GeneratorDeviceId = alarm.GeneratorDeviceId;
            SourceDeviceId = alarm.SourceDeviceId;

            SourceDeviceName = alarm.SourceDeviceId;

            // With no situations in the source, OnSituation and OffSituation stay null, and
            // GetVxAlarm then leaves them out.
            if (alarm.Situations == null)
                return;

            // Situations are sorted only by AlarmState: 0 goes to OffSituation and any other value
            // to OnSituation. If the source holds two situations with, say, states 1 and 2, the
            // later one replaces the earlier.
            foreach (var situation in alarm.Situations)
            {
                if (situation.AlarmState == 0) // Off situation
                {
                    OffSituation = new SituationModel(situation);
                }
                else // Presume on situation
                {
                    OnSituation = new SituationModel(situation);
                }
            }
        }

        /// <summary>
        /// Copies go through UpdateAlarmDetails, so the copy shares the same SituationModel objects
        /// as the source rather than holding its own.
        /// </summary>
        public AlarmModel(AlarmModel other)
        {
            UpdateAlarmDetails(other);
        }

        #endregion

        #region Properties

        public string GeneratorDeviceId
        {
            get => _generatorDeviceId;
            set => Set(ref _generatorDeviceId, value);
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public int Number
        {
            get => _number;
            set => Set(ref _number, value);
        }

        public SituationModel OffSituation
        {
            get => _offSituation;
            set => Set(ref _offSituation, value);
        }

        public SituationModel OnSituation
        {
            get => _onSituation;
            set => Set(ref _onSituation, value);
        }

        public string SourceDeviceId
        {
            get => _sourceDeviceId;
            set => Set(ref _sourceDeviceId, value);
        }

        public string SourceDeviceName
        {
            get => _sourceDeviceName;
            set => Set(ref _sourceDeviceName, value);
        }

        #endregion Properties

        #region Public Methods

        public ASCIIEvents.Alarm GetVxAlarm()
        {
            // Strings for which HasValue() is false are written as null instead of being passed
            // through.
            var vxAlarm = new ASCIIEvents.Alarm
            {
                Name = Name.HasValue() ? Name : null,
                Number = Number,
                GeneratorDeviceId = GeneratorDeviceId.HasValue() ? GeneratorDeviceId : null,
                SourceDeviceId = SourceDeviceId.HasValue() ? SourceDeviceId : null
            };

            // The on situation is always placed before the off one, and a null situation is left
            // out, so the array has 0, 1 or 2 entries.
            var situations = new List<SituationModel>();

            if (OnSituation != null)
            {
                situations.Add(OnSituation);
            }

            if (OffSituation != null)
            {
                situations.Add(OffSituation);
            }
            
            vxAlarm.Situations = new ASCIIEvents.vxSituation[situations.Count];

            for (var i = 0; i < situations.Count; i++)
            {
                vxAlarm.Situations[i] = situations[i].GetVxSituation();
            }

            return vxAlarm;
        }

        public void UpdateAlarmDetails(AlarmModel alarm)
        {
            // A null argument leaves every property as it was.
            if (alarm == null)
                return;

            Name = alarm.Name;
            Number = alarm.Number;
            SourceDeviceId = alarm.SourceDeviceId;
            SourceDeviceName = alarm.SourceDeviceName;
            GeneratorDeviceId = alarm.GeneratorDeviceId;
            // The situation objects are assigned by reference, so later edits made through either
            // alarm reach the same SituationModel.
            OnSituation = alarm.OnSituation;
            OffSituation = alarm.OffSituation;
        }

        #endregion
    }
}
