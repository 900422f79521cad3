/*
 * Names three paywall settings, InstallPlugin, ScheduleMeeting and VanityUrl, numbered 0 to 2.
 */
namespace RenveDex.Models
{
    public enum PaywallSettingEnum
    {
        InstallPlugin,
        ScheduleMeeting,
        VanityUrl
    }
}
