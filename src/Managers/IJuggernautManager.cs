/*
 * Wraps a Juggernaut connection for the app. UpdateSettings supplies host, port, security, URI and
 * UUID. Listeners register through handle-returning Add calls and are removed by passing that
 * handle back.
 */
using System;

namespace RenveDex.Managers
{
    public interface IJuggernautManager
    {
        void UpdateSettings(string host, UInt16 port, bool secure, string juggUri, string juggUuid);

        Object AddConnectionAction(Action action);
        void RemoveConnectionAction(Object handle);
        Object AddDisconnectionAction(Action<int> action);
        void RemoveDisconnectionAction(Object handle);
        /// <summary>
        /// T must have a parameterless constructor, and the action gets a typed T instead of the
        /// raw strings IJuggernaut channel actions receive.
        /// </summary>
        Object AddChannelAction<T>(string channel, Action<string, T> action) where T : new();
        void RemoveChannelAction(Object handle);

        void SendMessage<T>(string channel, string type);

        string SessionID { get; }

        void DebugPrintStats();
        void Cleanup();

        Juggernaut.JuggernautConnectionState State { get; }
    }
}
