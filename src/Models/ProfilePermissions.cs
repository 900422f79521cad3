/*
 * Role permission flags of a profile: attachments, contacts, hyperlinks, messaging, screen
 * sharing, starting meetings and video sharing. Each is read from the matching enable_* key. Every
 * property carries only a DeserializeFrom mapping, so none of them is mapped for serialization.
 */
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class ProfilePermissions : EvmevoModel
    {
        [DeserializeFrom("enable_attachments")]
        public bool EnableAttachments { get; set; }

        [DeserializeFrom("enable_contacts")]
        public bool EnableContacts { get; set; }

        [DeserializeFrom("enable_hyperlinks")]
        public bool EnableHyperlinks { get; set; }

        [DeserializeFrom("enable_messaging")]
        public bool EnableMessaging { get; set; }

        [DeserializeFrom("enable_screen_sharing")]
        public bool EnableScreenSharing { get; set; }

        [DeserializeFrom("enable_start_meeting")]
        public bool EnableStartMeeting { get; set; }

        [DeserializeFrom("enable_video_sharing")]
        public bool EnableVideoSharing { get; set; }
    }
}
