/*
 * Provides screen clients and URL reachability checks through a replaceable singleton. Instance
 * creates a ScreenClientManager on first use, SetMock swaps in another implementation, and
 * ResetMock makes the next Instance call build a fresh one.
 */
using System;
using RenveDex.Screen;

namespace RenveDex.Managers
{
    public class ScreenClientManager : IScreenClientManager
    {
        /// <summary>
        /// This frame rate is handed to every ScreenClient created here.
        /// </summary>
        private const uint ScreenClientFps = 10;

        private static IScreenClientManager _instance;
        private IScreenReachability reachability;

        public static IScreenClientManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScreenClientManager();
                }
                return _instance;
            }
        }

        public static void SetMock(IScreenClientManager mock) { _instance = mock; }
        public static void ResetMock() { _instance = null; }

        public IScreenClient CreateScreenClient(uint currentUserProfileId, string currentUserProfileDisplayName, string url, string token,
            ScreenClientCallback screenClientCallback, ScreenClientLogCallback screenClientLogCallback, IntPtr callbackCtx)
        {
            return new ScreenClient(currentUserProfileId, currentUserProfileDisplayName, url, token, ScreenClientFps, screenClientCallback, screenClientLogCallback, callbackCtx);
        }

        public ScreenResult ReachabilityForUrl(string url)
        {
            if (reachability == null)
            {
                // One Reachability object is created on the first call and reused for later ones.
                reachability = new Screen.Reachability();
            }

            bool result;
            try
            {
                result = reachability.ReachabilityForUrl(url);
            }
            catch (Exception)
            {
                // Any exception from the check counts as unreachable, so callers get a result
                // paired with the url instead of an error.
                result = false;
            }
            return new ScreenResult(url, result);
        }
    }
}
