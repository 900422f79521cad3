/*
 * Publish and subscribe by message type: recipients register per type T, Send delivers to them,
 * and unregistering works per type or for all.
 */
using System;

namespace RenveDex.Managers
{
    public interface IEventManager
    {
        void Register<T>(object recipient, Action<T> action);

        void Send<T>(T message);

        void Unregister<T>(object recipient);

        void UnregisterAll(object recipient);
    }
}
