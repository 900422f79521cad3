/*
 * Represents a connection to a shared screen in a call, under the call's shared screens
 * connections resource, so Call supplies the URL id. Connect creates the connection through the
 * repository and logs the result. Load and Delete pass their callbacks straight to the repository.
 */
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    [ResourceInfo("/calls/{Id}/shared_screens_connections", URLParameterBindings = new[] { "Id", "Call.Id" })]
    public class SharedScreenConnection : EvmevoModel
    {
        // Not serialized; it only supplies the call id to the URL.
        public Call Call { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("state")]
        public string State { get; set; }

        public virtual void Connect(Action<SharedScreenConnection> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreenConnection>.Instance.Create(this, (part1) =>
            {
                LogManager.Instance.LogInfo(string.Format("Successfully created Connected SharedScreenConnection {0}.", part1.Id));

                if (ok != null)
                    ok(part1);
            }, (err) =>
            {
                LogManager.Instance.LogError("Failed to create SharedScreenConnection:" + err.Message);

                // Unlike SharedScreen.Create, the general error display is shown even when an
                // error callback was given, after that callback has run.
                if (error != null)
                    error(err);

                err.ShowGeneralError(true);
            }, true);
        }

        public virtual void Load(Action<SharedScreenConnection> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreenConnection>.Instance.LoadById(this, ok, error, true);
        }

        public virtual void Delete(Action ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<SharedScreenConnection>.Instance.Delete(this, ok, error, true);
        }

    }
}
