using System;
using System.Net;
using System.Runtime.InteropServices;
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    /// <summary>
    /// The system proxy, and the credentials the user gave for it, for the REST, push and media connections.
    /// </summary>
    public static class ProxyHelper
    {
        /// <summary>
        /// The proxy settings handed to the native media clients.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct proxy_params
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string host;
            public int port;
            [MarshalAs(UnmanagedType.LPStr)]
            public string username;
            [MarshalAs(UnmanagedType.LPStr)]
            public string password;
        }

        public static IWebProxy WebProxy
        {
            get { return WebRequest.GetSystemWebProxy(); }
        }

        /// <summary>
        /// The proxy (host:port) through which the relay server is reached.
        /// </summary>
        public static string ProxyServer
        {
            // Empty when the system proxy bypasses the relay URL. Uri.Authority gives host:port
            // and drops the port when it is the scheme's default.
            get { var proxy = WebProxy; return proxy.IsBypassed(RelayUri) ? string.Empty : proxy.GetProxy(RelayUri).Authority; }
        }

        public static string ProxyUserName
        {
            get { return ProtectedStorageHelper.ProxyUserName; }
        }

        public static string ProxyPassword
        {
            get { return ProtectedStorageHelper.ProxyPassword; }
        }

        public static bool ProxyAuthAvailable()
        {
            return !string.IsNullOrEmpty(ProxyUserName) && !string.IsNullOrEmpty(ProxyPassword);
        }

        public static proxy_params GetProxyInfo()
        {
            // When the relay is bypassed, the strings stay null and port stays 0. The user name
            // and password are filled only when both are non-empty.
            var info = new proxy_params();
            var proxy = WebProxy;
            if (!proxy.IsBypassed(RelayUri))
            {
                var proxyUri = proxy.GetProxy(RelayUri);
                info.host = proxyUri.Host;
                info.port = proxyUri.Port;
                if (ProxyAuthAvailable())
                {
                    info.username = ProxyUserName;
                    info.password = ProxyPassword;
                }
            }
            return info;
        }

        /// <summary>
        /// GetProxyInfo copied to unmanaged memory.
        /// </summary>
        public static IntPtr GetProxyInfoPtr()
        {
            // StructureToPtr also allocates unmanaged copies of the three LPStr strings. Freeing
            // the block takes Marshal.DestroyStructure and then Marshal.FreeHGlobal, and that
            // falls to the caller.
            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(proxy_params)));
            Marshal.StructureToPtr(GetProxyInfo(), ptr, false);
            return ptr;
        }

        private static Uri RelayUri
        {
            // A new Uri is parsed from the setting on every read; a malformed relay_url throws
            // UriFormatException here.
            get { return new Uri(ConfigManager.AppSettings.relay_url); }
        }
    }
}
