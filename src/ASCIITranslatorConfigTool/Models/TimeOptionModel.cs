/*
 * Stores a duration as whole seconds and renders it as a display string in the largest whole unit
 * that fits. The constructor folds minutes and seconds into TotalSeconds. FriendlyName recomputes
 * TotalMinutes and TotalHours from TotalSeconds each time it is read, so those two only catch up
 * with a new TotalSeconds when the label is requested.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;

namespace ASCIITranslatorConfigTool.Models
{
    public class TimeOptionModel : SeObservableObject
    {
        private uint _totalHours;
        private uint _totalMinutes;
        private uint _totalSeconds;

        public TimeOptionModel(uint minutes = 0, uint seconds = 0)
        {
            // Minutes are converted first so that the seconds can be added on top; for example,
            // (2, 30) gives 150 seconds and 2 minutes.
            TotalSeconds = minutes * 60;
            TotalSeconds += seconds;
            TotalMinutes = TotalSeconds / 60;
        }

        public string FriendlyName
        {
            get
            {
                uint selectedTime;
                string selectedTimeUnit;
                // Integer division truncates, so 3725 seconds gives 62 minutes and 1 hour, and the
                // label reads one hour.
                TotalMinutes = TotalSeconds / 60;
                TotalHours = TotalMinutes / 60;

                // Any count under 60, including 0 and 1, uses the plural seconds label.
                if (TotalSeconds < 60)
                {
                    selectedTime = TotalSeconds;
                    selectedTimeUnit = PhoenixStrings.SecondsLabel;
                }
                else
                {
                    // From 60 to 119 seconds the minute count is 1, so the singular label is used.
                    if (TotalMinutes == 1)
                    {
                        selectedTime = TotalMinutes;
                        selectedTimeUnit = PhoenixStrings.MinuteLabel;
                    }
                    else if (TotalMinutes < 60)
                    {
                        selectedTime = TotalMinutes;
                        selectedTimeUnit = PhoenixStrings.MinutesLabel;
                    }
                    else
                    {
                        // From 3600 to 7199 seconds the hour count is 1; leftover minutes are
                        // dropped from the label.
                        if (TotalHours == 1)
                        {
                            selectedTime = TotalHours;
                            selectedTimeUnit = PhoenixStrings.HourLabel;
                        }
                        else
                        {
                            selectedTime = TotalHours;
                            selectedTimeUnit = PhoenixStrings.HoursLabel;
                        }
                    }
                }

                return string.Format("{0} {1}", selectedTime, selectedTimeUnit);
            }
        }


        public uint TotalHours
        {
            get => _totalHours;
            set => Set(ref _totalHours, value, nameof(TotalHours));
        }

        public uint TotalMinutes
        {
            get => _totalMinutes;
            set => Set(ref _totalMinutes, value, nameof(TotalMinutes));
        }

        public uint TotalSeconds
        {
            get => _totalSeconds;
            set => Set(ref _totalSeconds, value, nameof(TotalSeconds));
        }
    }
}
