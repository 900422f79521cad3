/*
 * Creates screen-sharing clients from the user's profile id and name, a URL, a token, two
 * callbacks and a context pointer, and separately checks whether a URL is reachable.
 */
using RenveDex.Screen;
using System;

namespace RenveDex.Managers
{
    public interface IScreenClientManager
    {
        IScreenClient CreateScreenClient(uint currentUserProfileId, string currentUserProfileDisplayName, string url, string token, 
            ScreenClientCallback screenClientCallback, ScreenClientLogCallback screenClientLogCallback, IntPtr callbackCtx);
        ScreenResult ReachabilityForUrl(string url);
    }
}
