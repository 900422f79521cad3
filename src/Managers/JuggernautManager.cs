/*
 * Owns one Juggernaut connection, built lazily from the configured server, port and secure flag
 * with the REST manager's cookie container, behind a replaceable singleton. Most members forward
 * to that connection. AddChannelAction filters incoming actions by type and class name and
 * deserializes each record into T before calling the handler. Handles returned by the Add methods
 * are what the matching Remove methods take. Cleanup disposes the connection and drops the
 * singleton, so the next Instance access builds a new one.
 */
using System;
using Newtonsoft.Json;
using RenveDex.Models.Serialization;
using RenveDex.Models;

namespace RenveDex.Managers {
    public class JuggernautManager : IJuggernautManager {
        private static IJuggernautManager managerInstance;
        private static object instanceLock = new object();
        
        private IJuggernaut jugInstance;
        /// <summary>
        /// Internal accessor to the same field, so code in this assembly can read or replace the
        /// connection.
        /// </summary>
        internal IJuggernaut juggernautInstance { get { return jugInstance; }
                                                  set { jugInstance = value; } }


        public static IJuggernautManager Instance {
            get {
                if (managerInstance == null) {
                    // Double-checked locking: the outer check skips the lock once the manager
                    // exists, and the inner check stops two threads that both saw null from each
                    // building a connection.
                    lock (instanceLock) {
                        if (managerInstance == null) {
                            JuggernautManager newManager = new JuggernautManager();
                            newManager.jugInstance =
                                new Juggernaut(ConfigManager.AppSettings.JuggernautServer, ConfigManager.AppSettings.JuggernautPort, ConfigManager.AppSettings.JuggernautSecure);
                            newManager.jugInstance.CookieContainer = RestRequestManager.Instance.CookieContainer;
                            managerInstance = newManager;
                        }
                    }
                }

                return managerInstance;
            }
            internal set {
                lock (instanceLock) { managerInstance = value; }
            }
        }

        /////////////////////////////////////////////////////////////////////////////

        #region IJuggernautManager

        public void UpdateSettings(string host, ushort port, bool secure, string juggUri, string juggUuid) {
            juggernautInstance.Host = host;
            juggernautInstance.Port = port;
            juggernautInstance.Secure = secure;
            juggernautInstance.JuggernautUri = juggUri;
            juggernautInstance.JuggernautUuid = juggUuid;
            // Reconnect runs after all five settings are assigned, so the new connection uses the
            // whole new configuration.
            juggernautInstance.Reconnect();
        }
        public object AddConnectionAction(Action action) {
            return jugInstance.AddConnectionAction(action);
        }
        public void RemoveConnectionAction(object handle) {
            jugInstance.RemoveConnectionAction(handle);
        }
        public object AddDisconnectionAction(Action<int> action) {
            return jugInstance.AddDisconnectionAction(action);
        }
        public void RemoveDisconnectionAction(object handle) {
            jugInstance.RemoveDisconnectionAction(handle);
        }
        public object AddChannelAction<T>(string channel, Action<string, T> action) where T : new() {
            return jugInstance.AddChannelAction(channel, (type, className, record, from) => {
                // Only these five action types reach the handler; any other type is logged as a
                // warning and dropped.
                switch(type) {
                    case "create":
                    case "update":
                    case "delete":
                    case "destroy":
                    case "publish":
                        Type t0 = typeof(T);        // Get the type of the generic
                        // The class name is resolved in T's namespace: with T in RenveDex.Models
                        // and className "Meeting", this looks up RenveDex.Models.Meeting. A name
                        // that does not resolve gives null, IsAssignableFrom returns false, and
                        // the action is skipped.
                        Type t1 = Type.GetType(t0.Namespace  + "." + className);
                        if (typeof(T).IsAssignableFrom(t1)) {
                            // A null record still yields a new T, so the handler always receives a
                            // non-null message.
                            T msg = record == null ? new T() : EvmevoSerialization.Instance.FromWire<T>(record);
                            IJuggernautAction action2 = msg as IJuggernautAction;
                            if (action2 != null) {
                                // Messages implementing IJuggernautAction are also given the
                                // sender that came with the action.
                                action2.From = from;
                            }
                            action(type, msg);
                        }
                        break;
                    default:
                        LogManager.Instance.LogWarning("Ignoring unknown action type: "+type);
                        break;
                }
            });
        }
        public void SendMessage<T>(string channel, string type) {
            jugInstance.SendMessage<T>(channel, type);
        }
        public void RemoveChannelAction(object handle) {
            jugInstance.RemoveChannelAction(handle);
        }
        public void DebugPrintStats() {
            jugInstance.DebugPrintStats();
        }
        public void Cleanup() {
            jugInstance.Dispose();
            managerInstance = null;
        }

        public string          SessionID { get { return jugInstance.SessionID; } }
        public Juggernaut.JuggernautConnectionState State { get { return jugInstance.State; } }

        /////////////////////////////////////////////////////////////////////////

        #endregion

    } // JuggernautManager
} // RenveDex.Managers
