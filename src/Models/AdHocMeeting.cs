/*
 * Posts a meeting to /ad_hoc_meetings as ad_hoc_meeting, sending create_bridge_passcode besides
 * the Meeting fields. Create hands the instance to the repository, which reports through ok or
 * error.
 */
using System;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/ad_hoc_meetings", RemoteType = "ad_hoc_meeting")]
    public class AdHocMeeting : Meeting
    {
        [SerializeTo("create_bridge_passcode")]
        public bool CreateBridgePasscode { get; set; }

        public virtual void Create(Action<AdHocMeeting> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<AdHocMeeting>.Instance.Create(this, ok, error, true);
        }
    }
}
