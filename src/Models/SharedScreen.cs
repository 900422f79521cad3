/*
 * Represents a screen share within a call, reached through the call's shared screens resource, so
 * Call must be set to fill the URL id. Create, Load and Delete each pass this object to the
 * repository. Create also logs the result and, when no error callback is given, falls back to the
 * general error display.
 */
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{Id}/shared_screens", URLParameterBindings = new[] { "Id", "Call.Id" })]
    public class SharedScreen : EvmevoModel
    {
        // Not serialized; it only supplies the call id to the URL.
        public Call Call { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("ended_at")]
        public DateTime EndedAt { get; set; }

        [DeserializeFrom("state")]
        public string State { get; set; }

        [DeserializeFrom("public_url")]
        public string PublicURL { get; set; }

        [DeserializeFrom("internal_url")]
        public string InternalURL { get; set; }

        public virtual void Create(Action<SharedScreen> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreen>.Instance.Create(this, (part1) =>
            {
                LogManager.Instance.LogInfo(string.Format("Successfully created SharedScreen {0}.", part1.Id));

                // The ok callback is optional; it receives the object the repository returns, not
                // necessarily this instance.
                if(ok != null)
                    ok(part1);
            }, (err) =>
            {
                LogManager.Instance.LogError("Failed to create SharedScreen:" + err.Message);

                if (error != null)
                    error(err);
                else
                    err.ShowGeneralError(true);
            }, true);
        }

        // Load and Delete pass the callbacks straight through, with no logging and no null
        // handling.
        public virtual void Load(Action<SharedScreen> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreen>.Instance.LoadById(this, ok, error, true);
        }

        public virtual void Delete(Action ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreen>.Instance.Delete(this, ok, error, true);
        }

    }
}
