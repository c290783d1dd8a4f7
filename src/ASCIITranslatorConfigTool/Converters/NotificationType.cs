/*
 * Lists the notification choices for a situation, each with Description text; GetNotificationType
 * only ever returns None, Banner, BannerRequiringAcknowledgement or Acknowledgement, never All.
 */
using System.ComponentModel;

namespace ASCIITranslatorConfigTool.Converters
{
    public enum NotificationType
    {
        [Description("All")]
        All = 0,
        [Description("No Notification")]
        None = 1,
        [Description("Pop-Up Banner")]
        Banner = 2,
        [Description("Pop-Up Banner; Requires Acknowledgement")]
        BannerRequiringAcknowledgement = 3,

        [Description("No Pop-Up Banner; Requires Acknowledgement")]
        Acknowledgement = 4
    }
}
