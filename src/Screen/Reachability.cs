/*
 * Asks the native screen client library whether a URL can be reached, using the proxy information
 * from ProxyHelper. ReachabilityForUrl creates a native reachability object and reads its function
 * table into a managed struct. It then calls the table's reachable and destroy functions, and
 * reports false if creation fails. serviceName reduces a URL to its scheme and authority.
 */
using RenveDex.Helpers;
using System;
using System.Runtime.InteropServices;

namespace RenveDex.Screen
{
    public class Reachability : IScreenReachability
    {
        public bool ReachabilityForUrl(string url)
        {
            IntPtr ptr = IntPtr.Zero;
            var result = ScreenClientReachabilityCreate(ref ptr, url);
            // A nonzero result means no native object exists, so nothing is read or destroyed.
            if (result != 0)
            {
                return false;
            }
            var reachability = (screen_client_reachability_s)Marshal.PtrToStructure(ptr, typeof(screen_client_reachability_s));
            bool reachable = reachability.reachable(ptr) == 1;
            reachability.destroy(ptr);
            return reachable;
        }

        private int ScreenClientReachabilityCreate(ref IntPtr reachability_peer, string url)
        {
            IntPtr proxyPtr = ProxyHelper.GetProxyInfoPtr();
            if (proxyPtr == IntPtr.Zero)
            {
                // Returning -1 makes ReachabilityForUrl answer false without calling into the
                // library.
                return -1;
            }
            return screen_client_reachability_create(ref reachability_peer, url, proxyPtr);
        }

        [DllImport("ScreenClient.dll", EntryPoint = "screen_client_reachability_create", CallingConvention = CallingConvention.Cdecl)]
        private static extern int screen_client_reachability_create(ref IntPtr reachability_peer, string url, IntPtr proxy);

        public static string serviceName(string url)
        {
            return new Uri(url).GetLeftPart(UriPartial.Authority);
        }
    }

}
