// Stand-in for Dranetia.Phoenix.Common.Resources.PhoenixStrings (the maker's shared WPF library).
namespace Dranetia.Phoenix.Common.Resources
{
    public static class PhoenixStrings
    {
        public static string AutoAckBannerAfterLabel => "Auto-acknowledge banner after";
        public static string ExpandBannerLabel => "Expand banner";
        public static string FailedDialogTitle => "Failed";
        public static string HourLabel => "hour";
        public static string HoursLabel => "hours";
        public static string MinuteLabel => "minute";
        public static string MinutesLabel => "minutes";
        public static string SecondsLabel => "seconds";
        public static string SnoozeOptionsLabel => "Snooze options (minutes):";
    }
}
