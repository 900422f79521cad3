/*
 * Lists seven permission kinds, from Attachments to VideoSharing, numbered 0 to 6.
 */
namespace RenveDex.Models
{
    public enum PermissionEnum
    {
        Attachments,
        Contacts,
        Hyperlinks,
        Messaging,
        ScreenSharing,
        StartMeeting,
        VideoSharing
    }
}
