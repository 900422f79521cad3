/*
 * Model for the /invites resource, whose Profile is written out as an email reference and read
 * back from profile.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/invites", RemoteType = "profile")]
    public class Invite : EvmevoModel
    {
        [SerializeRefPropertyTo("Email", "email")]
        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        /// <summary>
        /// Goes through EvmevoRepository, so a mock set there also intercepts this call.
        /// </summary>
        public virtual void Create(System.Action<Invite> ok, System.Action<IEvmevoRepositoryError> err)
        {
            EvmevoRepository<Invite>.Instance.Create(this, ok, err);
        }
    }
}
