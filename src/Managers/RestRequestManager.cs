using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;


using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using Newtonsoft.Json.Linq;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Models;

namespace RenveDex.Managers
{
    /// <summary>
    /// Sends REST calls to the relay host through RestSharp. All requests share one
    /// CookieContainer, which carries the _relay_session auth cookie.
    /// </summary>
    public class RestRequestManager : IRestRequestManager
    {

        // Request types
        public const int METHOD_GET = 1;
        public const int METHOD_POST = 2;
        public const int METHOD_PUT = 3;
        public const int METHOD_DELETE = 4;

        /// <summary>
        /// These values are cast straight to RestSharp's DataFormat in SetRequestBody, so they must
        /// keep lining up with its members.
        /// </summary>
        public const int REQUEST_TYPE_JSON = 0;
        public const int REQUEST_TYPE_XML = 1;


        private static IRestRequestManager _instance = null;
        public static IRestRequestManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // On first access, Init sets the process-wide connection limit, the relay base
                    // URL and an empty cookie jar.
                    _instance = new RestRequestManager().Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Replaces what Instance returns until ResetMock. After the reset, the next access builds
        /// a fresh real manager.
        /// </summary>
        public static void SetMock(IRestRequestManager mock)
        {
            _instance = mock;
        }
        public static void ResetMock()
        {
            _instance = null;
        }

        private static IRestClient _mockRestClient;
        /// <summary>
        /// While this is set, CreateRestClient hands this same client to every request.
        /// </summary>
        public static void SetMockRestClient(IRestClient mock)
        {
            _mockRestClient = mock;
        }
        public static void ResetMockRestClient()
        {
            _mockRestClient = null;
        }

        public RestRequestManager Init()
        {
            System.Net.ServicePointManager.DefaultConnectionLimit = 20;
            BaseUrl = ConfigManager.AppSettings.relay_url;
            CookieContainer = new System.Net.CookieContainer();
            return this;
        }

        public string BaseUrl { set; get; }
        public string UserAgent { get { return SystemHelper.Instance.UserAgent; } }
        
        public System.Net.CookieContainer CookieContainer { get; set; }
        /// <summary>
        /// Value of the _relay_session cookie for relay_url. Null when there is no container or no
        /// such cookie.
        /// </summary>
        public string AuthToken
        {
            get
            {
                System.Net.CookieContainer cc = CookieContainer;
                if (cc != null)
                {
                    foreach (System.Net.Cookie cookie in cc.GetCookies(new Uri(ConfigManager.AppSettings.relay_url)))
                    {
                        if ("_relay_session".Equals(cookie.Name)) { return cookie.Value; }
                    }
                }
                return null;
            }
        }

        private string _userName = null;
        private string _password = null;
        public void SetBasicAuthCredentials(string userName, string password)
        {
            _userName = userName;
            _password = password;
        }
        public void UnsetBasicAuthCredentials()
        {
            _userName = null;
            _password = null;
        }


        /// <summary>
        /// The token is stored as the _relay_session cookie for relay_url. Login passes an empty
        /// token, which blanks any earlier value.
        /// </summary>
        public void SetAuthToken(string token)
        {
            System.Net.CookieContainer cc = CookieContainer;
            Uri uri;
            if (cc != null && Uri.TryCreate(ConfigManager.AppSettings.relay_url, UriKind.RelativeOrAbsolute, out uri))
            {
                System.Net.Cookie cookie = new System.Net.Cookie()
                {
                    Name = "_relay_session",
                    Value = token
                };
                CookieContainer.Add(new Uri(ConfigManager.AppSettings.relay_url), cookie);
            }
        }
        public void UnsetAuthToken()
        {
            System.Net.CookieContainer cc = CookieContainer;
            if (cc != null)
            {
                foreach (System.Net.Cookie cookie in cc.GetCookies(new Uri(ConfigManager.AppSettings.relay_url)))
                {
                    // Blanks the value instead of removing the cookie, so AuthToken then returns
                    // an empty string, not null.
                    if("_relay_session".Equals(cookie.Name)) { cookie.Value = String.Empty; }
                }
            }
        }
        public void ClearCookies()
        {
            // Each request picks up the container when it is set up, so later requests use the
            // new, empty jar.
            CookieContainer = new System.Net.CookieContainer();
        }

        public IRestClient CreateRestClient()
        {
            if (_mockRestClient != null) { return _mockRestClient; }
            return new RestClient();
        }

        public void Execute(string resourceUrl, Method method, IDictionary<string, string> headers, IDictionary<string, object> urlSegmentParameters, IDictionary<string, object> httpParams, Action<string> success, Action<int, string> failure)
        {
            IRestClient restClient = CreateRestClient();
            IRestRequest request = SetupRequest(restClient, method, resourceUrl, headers, urlSegmentParameters);
            SetRequestParameters(request, httpParams);

            DoExecuteRequest(restClient, request, success, failure);
        }

        public void ExecuteDirect(string resourceUrl, int method, Action<string> success, Action<int, string> failure)
        {
            IRestClient restClient = CreateRestClient();
            // Direct requests carry no basic credentials, no Accept header, and no extra headers
            // or URL segments.
            IRestRequest request = SetupDirectRequest(restClient, method, resourceUrl);

            DoExecuteRequest(restClient, request, success, failure);
        }

        private IRestRequest SetupDirectRequest(IRestClient client, int method, string resourceUrl)
        {
            client.BaseUrl = new Uri(BaseUrl);
            client.CookieContainer = CookieContainer;
            if (UserAgent != null) { client.UserAgent = UserAgent; }
            return new RestRequest(GetRequestMethod(method)) { Resource = resourceUrl };
        }

        public void Execute(string resourceUrl, Method method, IDictionary<string, string> headers, IDictionary<string, object> urlSegmentParameters, int? requestBodyType, string requestBody, Action<string> success, Action<int, string> failure)
        {
            // A null body type means JSON. Any other unknown value throws before anything is sent.
            requestBodyType = requestBodyType ?? REQUEST_TYPE_JSON;
            IRestClient restClient = CreateRestClient();
            IRestRequest request = SetupRequest(restClient, method, resourceUrl, headers, urlSegmentParameters);
            if (requestBodyType != REQUEST_TYPE_JSON && requestBodyType != REQUEST_TYPE_XML)
            {
                throw new ArgumentException("Unknown request body type: " + requestBodyType);
            }

            SetRequestBody(request, (DataFormat)requestBodyType, requestBody);

            DoExecuteRequest(restClient, request, success, failure);
        }


        private IRestRequest SetupRequest(IRestClient client, Method method, string resourceUrl, IDictionary<string, string> headers, IDictionary<string, object> urlSegmentParameters)
        {
            client.BaseUrl = new Uri(BaseUrl);
            // Basic auth is applied only while both the user name and the password are set.
            if (_userName != null && _password != null)
            {
                client.Authenticator = new HttpBasicAuthenticator(_userName, _password);
            }
            client.CookieContainer = CookieContainer;

            if (UserAgent != null) { client.UserAgent = UserAgent; }

            RestRequest request = new RestRequest(method);
            request.Resource = resourceUrl;
            SetRequestHeaders(request, headers);
            SetURLSegmentParameters(request, urlSegmentParameters);
            
            return request;
        }

        private void DoExecuteRequest(IRestClient client, IRestRequest request, Action<string> success, Action<int, string> failure)
        {


            if (ProxyHelper.ProxyAuthAvailable())
            {
                client.Proxy = ProxyHelper.WebProxy;
                client.Proxy.Credentials = new System.Net.NetworkCredential(ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
            }
            LogManager.Instance.LogInfo(String.Format("RestRequestManager: {0} {1}{2}", request.Method, client.BaseUrl, request.Resource));

            // Completed with status 200 to 300 goes to success with the raw body. Other completed
            // statuses go to failure with the status and body. Transport errors report -1 and
            // timeouts -2. Any other ResponseStatus calls neither callback.
            client.ExecuteAsync(request, (response, handle) =>
            {
                if (response.ResponseStatus == ResponseStatus.Completed)
                {
                    int statusCode = (int)response.StatusCode;
                    if (statusCode >= 200 && statusCode <= 300)
                    {
                        success(response.Content);
                    }
                    else
                    {
                        // An exception thrown by the failure callback for an HTTP error is logged
                        // and swallowed. Exceptions from success are not caught.
                        try
                        {
                            failure((int)response.StatusCode, response.Content);
                        }
                        catch (Exception ex)
                        {
                            LogManager.Instance.LogError(string.Format("Exception happened in failure action of DoExecuteRequest : {0}", ex.Message));
                        }
                    }
                }
                else if (response.ResponseStatus == ResponseStatus.Error)
                {
                    // A proxy authentication failure shows up as an exception message containing
                    // 407. The event is sent before failure runs.
                    if (response.ErrorException != null && response.ErrorException.Message.Contains("407"))
                    {
                        EventManager.Instance.Send(new ProxyAuthErrorEvent());
                    }
                    failure(-1, response.ErrorMessage);
                }
                else if (response.ResponseStatus == ResponseStatus.TimedOut)
                {
                    failure(-2, "Request timed out");
                }
            });
        }

        private Method GetRequestMethod(int method)
        {
            switch (method)
            {
                case METHOD_GET:
                    return Method.GET;
                case METHOD_POST:
                    return Method.POST;
                case METHOD_PUT:
                    return Method.PUT;
                case METHOD_DELETE:
                    return Method.DELETE;
                default:
                    throw new ArgumentException("Unknown Rest Request type : " + method);
            }
        }

        private void SetRequestHeaders(IRestRequest request, IDictionary<string, string> extraHeaders)
        {
            request.AddParameter("Accept", "application/json", ParameterType.HttpHeader);
            if (extraHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in extraHeaders)
                {
                    request.AddParameter(header.Key, header.Value, ParameterType.HttpHeader);
                }
            }
        }

        private void SetURLSegmentParameters(IRestRequest request, IDictionary<string, object> urlParams)
        {
            if (urlParams != null)
            {
                foreach (KeyValuePair<string, object> u in urlParams)
                {
                    request.AddParameter(u.Key, u.Value, ParameterType.UrlSegment);
                }
            }
        }

        private void SetRequestParameters(IRestRequest request, IDictionary<string, object> httpParams)
        {
            if (httpParams != null)
            {

                foreach (KeyValuePair<string, object> p in httpParams)
                {
                    // List values become repeated key[] entries. For example, ids = [3, 7] sends
                    // ids[]=3 and ids[]=7.
                    System.Collections.IList list = p.Value as System.Collections.IList;
                    if (list != null)
                    {
                        foreach (Object o in list)
                        {
                            request.AddParameter(p.Key + "[]", o);
                        }
                    }
                    else
                    {
                        request.AddParameter(p.Key, p.Value);
                    }
                }

            }
        }

        public static void AttachFile(IRestRequest request, string name, string filePath, string contentType)
        {
            // A missing file is skipped silently, so the request goes out without the attachment.
            if (!File.Exists(filePath))
            {
                return;
            }
            byte[] fileData;
            // FileShare.ReadWrite lets the file be read while another process still has it open
            // for writing.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fileData = new byte[fs.Length];
                fs.Read(fileData,0,fileData.Length);
            }
            request.AddFile(name + "[attachment]", fileData, Path.GetFileName(filePath), contentType);
        }

        /// <summary>
        /// Flattens JSON into bracketed form field names. For example,
        /// {"body":"hi","tags":["a","b"]} under text_message gives text_message[body]=hi,
        /// text_message[tags][]=a and text_message[tags][]=b.
        /// </summary>
        public static void JsonToFormData(IRestRequest request, JToken token, string name)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    foreach (KeyValuePair<string, JToken> item in token as JObject)
                    {
                        // An attachment value holds a local file path and a content type. The file
                        // itself is uploaded under name[attachment], using the parent's name.
                        if (item.Key == "attachment")
                        {
                            AttachFile(request, name, item.Value["file_name"].ToString(), item.Value["content_type"].ToString());
                        } else if (item.Key == "client_logs")
                        {
                            // Whatever value client_logs has, the collected client logs are
                            // uploaded in its place. Nothing is added when CollectClientLog
                            // returns null.
                            LogHelper.GetCurrentLogFile();
                            byte[] fileData = LogHelper.CollectClientLog();
                            if (fileData != null)
                            {
                                request.AddFile(name + "[client_logs]", fileData, "ClientLogFiles.gz", "application/octet-stream");
                            }
                        } else {
                            JsonToFormData(request, item.Value, String.Format("{0}[{1}]", name, item.Key));
                        }
                    }
                    break;
                case JTokenType.Array:
                    foreach (JToken val in (JArray)token)
                    {
                        JsonToFormData(request, val, name + "[]");
                    }
                    break;
                default:
                    request.AddParameter(name, token.ToString());
                    break;
            }
        }

        /// <summary>
        /// Only the first property of root is used. Its name becomes the field prefix, and any
        /// other top-level properties are ignored.
        /// </summary>
        public static void JsonToFormData(IRestRequest request, JObject root)
        {
            JProperty prop = root.First as JProperty;
            foreach (JToken token in prop)
            {
                JsonToFormData(request, token as JToken, prop.Name);
            }
        }


        private void SetRequestBody(IRestRequest request, DataFormat requestType, string requestBody)
        {
            // A null body sends no body and sets no format.
            if (requestBody != null)
            {
                // Only bodies that start with exactly these prefixes, with no leading whitespace,
                // are sent as form data so they can carry files. Everything else goes as a raw
                // JSON or XML body.
                if (requestBody.StartsWith("{\"text_message\":") || 
                    requestBody.StartsWith("{\"chat_room_message\":") || 
                    requestBody.StartsWith("{\"text_conversation\":") ||
                    requestBody.StartsWith("{\"feedback\":")
                )
                {
                    // DateParseHandling.None keeps date-like strings as text, so they are sent
                    // exactly as written instead of being reformatted as DateTime values.
                    JsonToFormData(request, JObject.Load(new Newtonsoft.Json.JsonTextReader(new StringReader(requestBody)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None }));
                    return;
                }

                request.RequestFormat = requestType;

                string contentType = requestType == DataFormat.Json ? "application/json" : "application/xml";
                request.AddParameter(contentType, requestBody, ParameterType.RequestBody);
            }
        }

        /// <summary>
        /// Progress is reported at most once per interval. With the default zero interval, every
        /// progress event after the first tick is reported.
        /// </summary>
        public IDisposable DownloadFile(Uri resourceUrl, string filePath, Action<long, long, double> process, Action<bool> success, Action<bool, Exception> error, TimeSpan interval = new TimeSpan()) {
            long oldReceivedBytes = 0;
            WebClientEx client = new WebClientEx(CookieContainer);
            client.DownloadFileCompleted += (o, e) =>
            {
                // Cancellation and failure both go to error, and the first argument tells them
                // apart.
                if (e.Cancelled == false && e.Error == null)
                {
                    success(true);
                }
                else
                {
                    error(e.Cancelled, e.Error);
                }
            };
            client.DownloadProgressChanged += (o, e) =>
            {
                Stopwatch sw = e.UserState as Stopwatch;
                var elapsed = sw.Elapsed;
                if (sw.Elapsed > interval)
                {
                    // The third value is the estimated seconds left: remaining bytes divided by
                    // bytes per second since the last report. Example: 10,000,000 total, 4,000,000
                    // received, 3,000,000 at the last report, 2 s elapsed. That gives 1,000,000 /
                    // 2 = 500,000 B/s, so 6,000,000 / 500,000 = 12 s.
                    process(e.BytesReceived,
                            e.TotalBytesToReceive,
                            (e.TotalBytesToReceive - e.BytesReceived) / ((e.BytesReceived - oldReceivedBytes) / elapsed.TotalSeconds));
                    oldReceivedBytes = e.BytesReceived;
                    sw.Restart();
                }
            };
            // The Stopwatch is passed as user state so each progress event can time the gap since
            // the last report.
            client.DownloadFileAsync(resourceUrl, filePath, Stopwatch.StartNew());
            return client;
        }

        /// <summary>
        /// Same progress and completion rules as DownloadFile, but the bytes are handed to success
        /// in memory.
        /// </summary>
        public IDisposable DownloadData(Uri resourceUrl, Action<long, long, double> process, Action<byte[]> success, Action<bool, Exception> error, TimeSpan interval = new TimeSpan())
        {
            long oldReceivedBytes = 0;
            WebClientEx client = new WebClientEx(CookieContainer);
            client.DownloadDataCompleted += (o, e) =>
            {
                if (e.Cancelled == false && e.Error == null)
                {
                    success(e.Result);
                }
                else
                {
                    error(e.Cancelled, e.Error);
                }
            };
            client.DownloadProgressChanged += (o, e) =>
            {
                Stopwatch sw = e.UserState as Stopwatch;
                var elapsed = sw.Elapsed;
                if (sw.Elapsed > interval)
                {
                    process(e.BytesReceived,
                            e.TotalBytesToReceive,
                            (e.TotalBytesToReceive - e.BytesReceived) / ((e.BytesReceived - oldReceivedBytes) / elapsed.TotalSeconds));
                    oldReceivedBytes = e.BytesReceived;
                    sw.Restart();
                }
            };
            client.DownloadDataAsync(resourceUrl, Stopwatch.StartNew());
            return client;
        }
    }
}
