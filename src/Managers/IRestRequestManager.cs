/*
 * Sends REST calls through RestSharp and downloads data or files, reporting through success and
 * failure callbacks rather than return values. Authentication is set beforehand, either as basic
 * credentials or as a token, each with its own unset call. The two Execute overloads differ in how
 * the body is given: parameters in a dictionary, or a raw body string with an optional body type.
 * Downloads return an IDisposable and report progress as two longs and a double.
 */
using System;
using System.Collections.Generic;
using System.Net;
using RestSharp;

namespace RenveDex.Managers
{   
    public interface IRestRequestManager
    {

        void SetBasicAuthCredentials(string userName, string password);
        void UnsetBasicAuthCredentials();

        void SetAuthToken(string token);
        void UnsetAuthToken();
        
        void Execute(string resourceUrl, Method method, IDictionary<string, string> headers, IDictionary<string, object> urlSegmentParameters, IDictionary<string, object> httpParams, Action<string> success, Action<Int32, string> failure);
        void Execute(string resourceUrl, Method method, IDictionary<string, string> headers, IDictionary<string, object> urlSegmentParameters, Int32? requestBodyType, string requestBody, Action<string> success, Action<Int32, string> failure);
        void ExecuteDirect(string resourceUrl, Int32 method, Action<string> success, Action<Int32, string> failure);
        
        /// <summary>
        /// interval defaults to a zero TimeSpan.
        /// </summary>
        IDisposable DownloadData(Uri resourceUrl, Action<long, long, double> process, Action<byte[]> success, Action<bool, Exception> error, TimeSpan interval = default(TimeSpan));
        IDisposable DownloadFile(Uri resourceUrl, string filePath, Action<long, long, double> process, Action<bool> success, Action<bool, Exception> error, TimeSpan interval = default(TimeSpan));

        void ClearCookies();
        CookieContainer CookieContainer { get; }
        string AuthToken { get; }
    }
}
