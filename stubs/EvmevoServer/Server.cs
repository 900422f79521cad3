// Plain stand-in for the Evmevo server, which is the maker's and can't be had: the REST API that RenveDex
// reaches at its relay_url setting and the Juggernaut push host that the device answer names, both on
// http://localhost:PORT/ (PORT the first argument, 8080 by default). State lives in memory while it runs.
// It serves only the resources and fields that the program calls and reads. This file is the host: it
// reads each request (query, JSON, form and multipart bodies, the _relay_session cookie) and hands it to
// the route that matches its verb and path; the routes are in Accounts.cs, Conversations.cs, Rooms.cs,
// Meetings.cs and Push.cs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvmevoServer
{
    /// <summary>
    /// An answer: a status, a body and its type, and extra headers.
    /// </summary>
    public class Reply : Exception
    {
        public int Status = 200;
        public byte[] Body = new byte[0];
        public string ContentType = "application/json";
        public readonly NameValueCollection Headers = new NameValueCollection();

        public Reply(int status, string body, string contentType = "application/json")
        {
            Status = status;
            Body = Encoding.UTF8.GetBytes(body ?? "");
            ContentType = contentType;
        }

        public Reply(byte[] body, string contentType)
        {
            Body = body;
            ContentType = contentType;
        }
    }

    /// <summary>
    /// A file sent in a multipart body.
    /// </summary>
    public class Upload
    {
        public string FileName;
        public string ContentType;
        public byte[] Data;
    }

    /// <summary>
    /// A request as the routes read it.
    /// </summary>
    public class Call
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Headers;
        public readonly Dictionary<string, string> Segments = new Dictionary<string, string>();
        public JObject Body = new JObject();
        public byte[] Raw;
        public readonly Dictionary<string, Upload> Files = new Dictionary<string, Upload>();
        public string Token;
        public Account Account;

        /// <summary>The push connection of the caller (X-Session-ID): a push it causes skips it.</summary>
        public string SessionUuid { get { return Headers["X-Session-ID"]; } }

        /// <summary>The signed-in account; 401 without one.</summary>
        public Account Me { get { return Account ?? throw Server.Error(401, "base", 1); } }

        public long Id(string segment = "id") { return long.Parse(Segments[segment]); }

        /// <summary>The body's object under the model's remote type, or the flat body.</summary>
        public JObject Obj(string remoteType) { return Body[remoteType] as JObject ?? Body; }

        public string Param(string name) { return Query[name] ?? (string)Body[name]; }
    }

    public static partial class Server
    {
        public static readonly object Sync = new object();
        public static int Port = 8080;
        private static readonly List<Tuple<string, Regex, Func<Call, Reply>, bool>> routes = new List<Tuple<string, Regex, Func<Call, Reply>, bool>>();
        private static long lastId = 100;

        public static string Host { get { return "localhost"; } }
        public static string Url { get { return "http://" + Host + ":" + Port; } }

        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                Port = int.Parse(args[0]);
            }
            MapAccounts();
            MapConversations();
            MapRooms();
            MapMeetings();
            MapPush();
            var listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            ThreadPool.SetMinThreads(64, 64);
            Console.WriteLine("Evmevo server stand-in on " + Url + "/ (set relay_url in RenveDex.exe.config to " + Url + ")");
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        static partial void MapConversations();
        static partial void MapRooms();
        static partial void MapMeetings();

        /// <summary>
        /// Adds a route: ":name" in the pattern matches one path segment; routes that hold the caller (the
        /// push host's polls) run outside the state's lock, and lock it themselves.
        /// </summary>
        public static void On(string method, string pattern, Func<Call, Reply> handler, bool unlocked = false)
        {
            var regex = new Regex("^" + Regex.Replace(pattern, ":(\\w+)", "(?<$1>[^/]+)") + "/?$");
            routes.Add(Tuple.Create(method, regex, handler, unlocked));
        }

        public static long NextId()
        {
            return Interlocked.Increment(ref lastId);
        }

        public static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }

        public static Reply Json(JToken body, int status = 200)
        {
            return new Reply(status, body.ToString(Formatting.None));
        }

        /// <summary>{"errors":{key:[{"code":code}]}}, the error shape the program parses.</summary>
        public static Reply Error(int status, string key, int code, JObject detail = null)
        {
            var error = new JObject { { "code", code } };
            if (detail != null)
            {
                error.Merge(detail);
            }
            return Json(new JObject { { "errors", new JObject { { key, new JArray(error) } } } }, status);
        }

        public static Reply NotFound()
        {
            return new Reply(404, "{}");
        }

        private static void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                var call = Read(context.Request);
                var route = routes.Select(r => Tuple.Create(r, r.Item1 == call.Method ? r.Item2.Match(call.Path) : null))
                    .FirstOrDefault(r => r.Item2 != null && r.Item2.Success);
                if (route == null)
                {
                    reply = NotFound();
                }
                else
                {
                    foreach (var name in route.Item1.Item2.GetGroupNames().Where(n => !char.IsDigit(n[0])))
                    {
                        call.Segments[name] = Uri.UnescapeDataString(route.Item2.Groups[name].Value);
                    }
                    if (route.Item1.Item4)
                    {
                        reply = Run(route.Item1.Item3, call);
                    }
                    else
                    {
                        lock (Sync)
                        {
                            call.Account = call.Token == null ? null : Accounts.FirstOrDefault(a => a.Tokens.Contains(call.Token));
                            reply = Run(route.Item1.Item3, call);
                        }
                    }
                }
                Console.WriteLine("{0} {1} {2}", call.Method, context.Request.Url.PathAndQuery, reply.Status);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                reply = new Reply(500, "{}");
            }
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                response.Headers.Add(reply.Headers);
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the caller went away
            }
        }

        private static Reply Run(Func<Call, Reply> handler, Call call)
        {
            try
            {
                return handler(call);
            }
            catch (Reply reply)
            {
                return reply;
            }
        }

        private static Call Read(HttpListenerRequest request)
        {
            var call = new Call
            {
                Method = request.HttpMethod,
                Path = request.Url.AbsolutePath.TrimEnd(' '),
                Query = HttpUtility.ParseQueryString(request.Url.Query),
                Headers = request.Headers
            };
            var cookie = request.Cookies["_relay_session"];
            call.Token = cookie == null || cookie.Value == "" ? null : cookie.Value;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            var type = request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                ReadMultipart(call, body, type.Substring(type.IndexOf("boundary=") + 9).Trim('"'));
            }
            else if (type.StartsWith("application/x-www-form-urlencoded"))
            {
                var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string key in form.AllKeys.Where(k => k != null))
                {
                    foreach (var value in form.GetValues(key))
                    {
                        AddFormValue(call.Body, key, value);
                    }
                }
            }
            else if (body.Length > 0 && type.Contains("json"))
            {
                call.Body = JObject.Load(new JsonTextReader(new StringReader(Encoding.UTF8.GetString(body))) { DateParseHandling = DateParseHandling.None });
            }
            call.Raw = body;
            return call;
        }

        /// <summary>
        /// Puts a form field into the body as Rails reads it: k[f]=v is {"k":{"f":"v"}}, k[f][]=v adds to a list,
        /// and k[list][][f]=v starts a new element of the list when the last one has f already.
        /// </summary>
        public static void AddFormValue(JObject root, string key, JToken value)
        {
            int bracket = key.IndexOf('[');
            var parts = new List<string> { bracket < 0 ? key : key.Substring(0, bracket) };
            if (bracket >= 0)
            {
                parts.AddRange(Regex.Matches(key.Substring(bracket), "\\[([^\\]]*)\\]").Cast<Match>().Select(m => m.Groups[1].Value));
            }
            JToken node = root;
            for (int i = 0; i < parts.Count; i++)
            {
                bool last = i == parts.Count - 1;
                string next = last ? null : parts[i + 1];
                var list = node as JArray;
                if (list != null)
                {
                    if (last)
                    {
                        list.Add(value);
                        return;
                    }
                    var element = list.LastOrDefault() as JObject;
                    if (element == null || (i + 2 == parts.Count && element[next] != null))
                    {
                        element = new JObject();
                        list.Add(element);
                    }
                    node = element;
                    continue;
                }
                var obj = (JObject)node;
                if (last)
                {
                    obj[parts[i]] = value;
                    return;
                }
                if (obj[parts[i]] == null)
                {
                    obj[parts[i]] = next == "" ? (JToken)new JArray() : new JObject();
                }
                node = obj[parts[i]];
            }
        }

        private static void ReadMultipart(Call call, byte[] body, string boundary)
        {
            var latin = Encoding.GetEncoding("ISO-8859-1");
            var text = latin.GetString(body);
            foreach (var part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n");
                if (split < 0)
                {
                    continue;
                }
                var head = part.Substring(0, split);
                var content = part.Substring(split + 4);
                if (content.EndsWith("\r\n"))
                {
                    content = content.Substring(0, content.Length - 2);
                }
                var name = Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                var fileName = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (fileName.Success)
                {
                    var contentType = Regex.Match(head, "Content-Type: *([^\r\n]+)", RegexOptions.IgnoreCase);
                    call.Files[name] = new Upload
                    {
                        FileName = fileName.Groups[1].Value,
                        ContentType = contentType.Success ? contentType.Groups[1].Value : "application/octet-stream",
                        Data = latin.GetBytes(content)
                    };
                }
                else
                {
                    AddFormValue(call.Body, name, Encoding.UTF8.GetString(latin.GetBytes(content)));
                }
            }
        }
    }
}
