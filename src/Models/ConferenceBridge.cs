/*
 * Defines two bridge models that differ only in their resource path, one for webinars and one for
 * exclusive bridges; each carries the meeting, passcode and join URL returned by the server.
 */
#region

using System;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

#endregion

namespace RenveDex.Models
{
    [ResourceInfo("/webinar_conference_bridges")]
    public class WebinarConferenceBridge : EvmevoModel
    {
        [DeserializeFrom("meeting")]
        public Meeting Meeting { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinUrl { get; set; }

        /// <summary>
        /// Asks the repository to create a new, empty bridge and passes the created one to ok,
        /// which must not be null because it is called unconditionally; err is optional.
        /// </summary>
        public static void GenerateNew(Action<WebinarConferenceBridge> ok, Action<IEvmevoRepositoryError> err = null)
        {
            EvmevoRepository<WebinarConferenceBridge>.Instance.Create(new WebinarConferenceBridge(), ok1 => { ok(ok1); }, err, true);
        }
    }

    [ResourceInfo("/exclusive_conference_bridges")]
    public class ConferenceBridge : EvmevoModel
    {
        [DeserializeFrom("meeting")]
        public Meeting Meeting { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinUrl { get; set; }

        /// <summary>
        /// Same flow as the webinar version, under the exclusive bridge path.
        /// </summary>
        public static void GenerateNew(Action<ConferenceBridge> ok, Action<IEvmevoRepositoryError> err = null)
        {
            EvmevoRepository<ConferenceBridge>.Instance.Create(new ConferenceBridge(), ok1 => { ok(ok1); }, err, true);
        }
    }
}
