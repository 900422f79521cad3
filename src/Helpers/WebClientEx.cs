/*
 * WebClient that carries cookies across its requests: each outgoing HTTP request gets the shared
 * cookie container, and cookies from each HTTP response, synchronous or asynchronous, are added
 * back into it. When proxy authentication is available, both constructors set up the proxy with
 * the stored credentials.
 */
using System;
using System.Net;
using RenveDex.Helpers;

namespace RenveDex.Helpers
{
    public class WebClientEx : WebClient
    {
        private readonly CookieContainer container = new CookieContainer();

        /// <summary>
        /// Chains to the parameterless constructor first so the proxy setup still runs, then
        /// replaces the default container with the caller's, so several clients can share cookies.
        /// </summary>
        public WebClientEx(CookieContainer container)
            : this()
        {
            this.container = container;
        }

        public WebClientEx()
        {
            if (ProxyHelper.ProxyAuthAvailable())
            {
                Proxy = ProxyHelper.WebProxy;
                Proxy.Credentials = new NetworkCredential(ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
            }
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            // Requests that are not HTTP get no cookie container.
            var httpWebRequest = request as HttpWebRequest;

            if (httpWebRequest != null)
            {
                httpWebRequest.CookieContainer = container;
            }

            return request;
        }

        protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
        {
            var response = base.GetWebResponse(request, result);

            ReadCookies(response);

            return response;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            var response = base.GetWebResponse(request);

            ReadCookies(response);

            return response;
        }

        private void ReadCookies(WebResponse r)
        {
            var response = r as HttpWebResponse;

            if (response != null)
            {
                var cookies = response.Cookies;
                container.Add(cookies);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Finalizer-path calls do nothing; on explicit disposal any pending asynchronous
            // operation is cancelled before the base releases resources.
            if (!disposing)
            {
                return;
            }

            CancelAsync();

            base.Dispose(disposing);
        }
    }
}
