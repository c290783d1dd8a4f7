/*
 * Holds one rule pairing an ASCII string with an alarm number and an alarm state, and converts it
 * from and to ASCIIEvents.StringToAlarm.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class StringToAlarmModel : SeObservableObject
    {
        #region Constructors

        public StringToAlarmModel()
        {
            ASCIIString = string.Empty;
            ASCIIAlarm = 0;
            AlarmState = 0;
        }

        /// <summary>
        /// The source is not checked for null, and its three values are copied as they are.
        /// </summary>
        public StringToAlarmModel(ASCIIEvents.StringToAlarm stringToAlarm)
        {
            ASCIIString = stringToAlarm.ASCIIString;
            ASCIIAlarm = stringToAlarm.ASCIIAlarm;
            AlarmState = stringToAlarm.AlarmState;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Kept as a plain int; nothing here limits its range.
        /// </summary>
        private int _alarmState;
        public int AlarmState
        {
            get => _alarmState;
            set => Set(ref _alarmState, value);
        }

        private int _asciiAlarm;
        public int ASCIIAlarm
        {
            get => _asciiAlarm;
            set => Set(ref _asciiAlarm, value);
        }

        private string _asciiString;
        public string ASCIIString
        {
            get => _asciiString;
            set => Set(ref _asciiString, value);
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Despite the method name, this returns an ASCIIEvents.StringToAlarm. A string for which
        /// HasValue() is false is written as null, and the two numbers pass through unchanged.
        /// </summary>
        public ASCIIEvents.StringToAlarm GetVxStringToAlarmModel()
        {
            return new ASCIIEvents.StringToAlarm
            {
                ASCIIString = ASCIIString.HasValue() ? ASCIIString : null,
                ASCIIAlarm = ASCIIAlarm,
                AlarmState = AlarmState
            };
        }

        #endregion Public Methods
    }
}
