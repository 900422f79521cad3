/*
 * Describes a client connection to a Juggernaut push server and the handlers that consume it.
 * Connection settings, cookies and headers are plain properties. Listeners attach either as
 * IJuggernautEventHandler objects or as actions registered per channel, on connect or on
 * disconnect. Each Add...Action call returns an opaque handle object, and that same object must be
 * passed to the matching Remove call.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using RenveDex.Models;

namespace RenveDex.Managers
{
    public interface IJuggernaut
    {
        string Host { get; set; }
        int Port { get; set; }
        bool Secure { get; set; }
        string JuggernautUri { get; set; }
        string JuggernautUuid { get; set; }
        CookieContainer CookieContainer { get; set; }
        NameValueCollection Headers { get; set; }

        void AddEventHandler(IJuggernautEventHandler handler);
        void RemoveEventHandler(IJuggernautEventHandler handler);
        void RemoveAllHandlers();

        Object AddChannelAction(string channel, Action<string, string, string, Profile> action);
        void RemoveChannelAction(Object handle);
        Object AddConnectionAction(Action action);
        void RemoveConnectionAction(Object handle);
        Object AddDisconnectionAction(Action<int> action);
        void RemoveDisconnectionAction(Object handle);
        void RemoveAllActions();

        void SendMessage<T>(string channel, string type);

        void Reconnect();

        void DebugPrintStats();

        string SessionID { get; }

        void Dispose();

        string CookieDomain { get; }

        Juggernaut.JuggernautConnectionState State { get; set; }
    }

    public interface IJuggernautAction
    {
        Profile From { get; set; }
    }

    /// <summary>
    /// A handler is told of connects and disconnects with an error code. It receives messages with
    /// the channel, type, class name, raw record and sending Profile.
    /// </summary>
    public interface IJuggernautEventHandler
    {
        string Channel { get; set; }

        void Connected(IJuggernaut juggernaut);
        void Disconnected(int error, IJuggernaut juggernaut);
        void ReceivedMessage(IJuggernaut juggernaut, string channel, string type, string className, string record, Profile from);
    }
}
