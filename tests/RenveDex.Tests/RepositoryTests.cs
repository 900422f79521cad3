using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Web;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Tests.Support;
using RestSharp;
using Xunit;

namespace RenveDex.Tests
{
    /// <summary>
    /// What the conversation, room, search and contact tests share.
    /// </summary>
    internal static class Given
    {
        public static Profile SignedIn()
        {
            // Id 5 matches the /profiles/5 paths that the signed-in tests answer.
            var me = new Profile { Id = 5, Email = "me@example.com", IsRegistered = true };
            UserManager.Instance.Session = new Session { Id = 1, Profile = me };
            return me;
        }

        /// <summary>
        /// Signs in through UserManager (session and device) and takes the push handles; returns the device channel.
        /// The device's "available" call is refused: its three tries then end within the test, and no retry outlives it.
        /// </summary>
        public static string SignedInWithDevice(FakeEvmevoServer server)
        {
            server.Respond("POST", "/v2/sessions", 201, "{\"id\":5,\"email\":\"me@example.com\"}")
                  .Respond("POST", "/profiles/5/windows_devices", 201, "{\"id\":9,\"channel\":\"/devices/9\"}")
                  .Respond("POST", "/profiles/5/windows_devices/9/available", 500, "{}");
            Session session = null;
            UserManager.Instance.Login("me@example.com", "secret", s => session = s, null);
            // AccquireHandles is called only once both the session and the device exist.
            Wait.Until(() => session != null && UserManager.Instance.GetDevice() != null);
            UserManager.Instance.AccquireHandles();
            // Exactly three tries, counted by path; the wait ends only when all three are seen.
            Wait.Until(() => server.Requests.Count(r => r.Path == "/profiles/5/windows_devices/9/available") == 3);
            return "/devices/9";
        }

        public static NameValueCollection Form(this ServerRequest request)
        {
            // The body is read as URL-encoded form data, so "ann b" comes back decoded.
            return HttpUtility.ParseQueryString(request.Body);
        }

        /// <summary>
        /// The managers' constructors build lists of view models that hold WPF types, which Mono can't load:
        /// their other members run on an instance made without the constructor.
        /// </summary>
        public static T Bare<T>()
        {
            // No constructor and no field initialisers run, so every field starts null or zero.
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        /// <summary>
        /// Runs a command up to the point where it reaches WindowManager (a window), which Mono can't load.
        /// </summary>
        public static void UpToWindowManager(Action action)
        {
            try
            {
                // Only a type-load failure that names WindowManager is swallowed; any other
                // exception still fails the test.
                action();
            }
            catch (Exception e) when ((e is TypeLoadException || e is BadImageFormatException) && e.Message.Contains("WindowManager"))
            {
            }
        }
    }

    public class RepositoryTests : AppTest
    {
        private const string Settings = "/chat_rooms/4/settings";

        private static ChatRoomSettings Model()
        {
            // ChatRoom.Id 4 fills the path and Id 9 the member segment. Only open and name go into
            // the body.
            return new ChatRoomSettings { ChatRoom = new ChatRoom { Id = 4 }, Id = 9, IsOpen = true, Name = "Team" };
        }

        // Rule: the REST verbs of EvmevoRestRepository: each verb's method and URL, the JSON body, the answer parsed.
        [Theory]
        [InlineData("Create", "POST", Settings, true)]
        [InlineData("Update", "PUT", Settings + "/9", true)]
        [InlineData("Put", "PUT", Settings, true)]
        [InlineData("Delete", "DELETE", Settings + "/9", false)]
        [InlineData("Remove", "DELETE", Settings, false)]
        [InlineData("Load", "GET", Settings, false)]
        [InlineData("LoadById", "GET", Settings + "/9", false)]
        [InlineData("Get", "GET", Settings, false)]
        [InlineData("LoadByPost", "POST", Settings, false)]
        public void EachVerbTakesItsMethodAndUrl(string verb, string method, string path, bool hasBody)
        {
            // Load and LoadByPost answer with a list; every other verb answers with one record.
            bool isList = verb == "Load" || verb == "LoadByPost";
            Server.Respond(method, path, 200, isList ? "[{\"id\":21},{\"id\":22}]" : "{\"id\":21}");
            var repo = EvmevoRepository<ChatRoomSettings>.Instance;
            var answered = new List<ChatRoomSettings>();
            bool done = false;
            Action<ChatRoomSettings> one = s => { answered.Add(s); done = true; };
            Action<IList<ChatRoomSettings>> list = l => { answered.AddRange(l); done = true; };
            switch (verb)
            {
                case "Create": repo.Create(Model(), one, null); break;
                case "Update": repo.Update(Model(), one, null); break;
                case "Put": repo.Put(Model(), one, null); break;
                // The Delete callback takes no record, so answered stays empty for it.
                case "Delete": repo.Delete(Model(), () => done = true, null); break;
                case "Remove": repo.Remove(Model(), one, null); break;
                case "Load": repo.Load(Model(), null, list, null); break;
                case "LoadById": repo.LoadById(Model(), one, null); break;
                case "Get": repo.Get(Model(), null, one, null); break;
                case "LoadByPost": repo.LoadByPost(Model(), null, list, null); break;
            }

            var request = Server.WaitFor(method, path);
            // One call makes exactly one request.
            Assert.Single(Server.Requests);
            // The body is wrapped under "chat_room" and carries neither id.
            Assert.Equal(hasBody ? "{\"chat_room\":{\"open\":true,\"name\":\"Team\"}}" : "", request.Body);
            if (hasBody)
            {
                Assert.StartsWith("application/json", request.ContentType);
            }
            // Callbacks arrive after the request is seen, so the test waits for them too.
            Wait.Until(() => done);
            Assert.Equal(verb == "Delete" ? new long?[0] : isList ? new long?[] { 21, 22 } : new long?[] { 21 }, answered.Select(s => s.Id));
        }

        // Rule: the query parameters of Load go to the URL (a list as key[]); those of LoadByPost go in the form body.
        [Fact]
        public void LoadParametersGoToTheQueryAndLoadByPostParametersToTheForm()
        {
            Server.Respond("GET", "/text_conversations", 200, "[]").Respond("POST", "/contact_auto_completes", 200, "[]");

            // A list value is sent as repeated profile_ids[] keys.
            EvmevoRepository<TextConversation>.Instance.Load(null, new Dictionary<string, object> { { "profile_ids", new List<long> { 7, 8 } } }, l => { }, null);
            EvmevoRepository<ContactSelectFilterResult>.Instance.LoadByPost(new ContactSelectFilterResult(), new Dictionary<string, object> { { "q", "ann b" } }, l => { }, null);

            Assert.Equal(new[] { "7", "8" }, Server.WaitFor("GET", "/text_conversations").Query.GetValues("profile_ids[]"));
            Assert.Equal("ann b", Server.WaitFor("POST", "/contact_auto_completes").Form()["q"]);
        }

        // Rule: X-Session-ID (the push session id) goes out only for a signed-in user, and not when the call opts out; the auth token rides as the _relay_session cookie.
        [Fact]
        public void SessionIdHeaderOnlyForASignedInUser()
        {
            Server.Respond("GET", "/chat_rooms", 200, "[]").Respond("GET", "/open_chat_rooms", 200, "[]").Respond("GET", "/contacts", 200, "[]");
            Push.JuggernautUuid = "jug-1";
            // Both are set before any request, so only the signed-in state and the opt-out change
            // the header.
            RestRequestManager.Instance.SetAuthToken("tok");

            EvmevoRepository<ChatRoom>.Instance.Load(null, null, l => { }, null);
            Assert.Null(Server.WaitFor("GET", "/chat_rooms").Headers["X-Session-ID"]);

            Given.SignedIn();
            EvmevoRepository<OpenChatRoom>.Instance.Load(null, null, l => { }, null);
            // The trailing false is the opt-out: this call goes without X-Session-ID.
            EvmevoRepository<Contact>.Instance.Load(null, null, l => { }, null, false);

            var signedIn = Server.WaitFor("GET", "/open_chat_rooms");
            Assert.Equal("jug-1", signedIn.Headers["X-Session-ID"]);
            // Contains, because the cookie header can hold other cookies.
            Assert.Contains("_relay_session=tok", signedIn.Headers["Cookie"]);
            Assert.Null(Server.WaitFor("GET", "/contacts").Headers["X-Session-ID"]);
        }

        // Rule: the outcomes: 2xx reaches ok with the parsed body; any other status reaches error with the status and the body.
        [Theory]
        [InlineData(200, true)]
        [InlineData(201, true)]
        [InlineData(403, false)]
        [InlineData(404, false)]
        [InlineData(422, false)]
        [InlineData(500, false)]
        public void StatusDecidesOkOrError(int status, bool ok)
        {
            // The same body serves every status. On error it comes back unparsed as Message.
            const string body = "{\"id\":4,\"errors\":{\"permissions\":[{\"code\":8001}]}}";
            Server.Respond("GET", "/chat_rooms/4", status, body);
            ChatRoom room = null;
            IEvmevoRepositoryError error = null;

            EvmevoRepository<ChatRoom>.Instance.LoadById(new ChatRoom { Id = 4 }, r => room = r, e => error = e);

            Wait.Until(() => room != null || error != null);
            if (ok)
            {
                Assert.Equal(4, room.Id);
            }
            else
            {
                Assert.Equal(status, error.Code);
                Assert.Equal(body, error.Message);
                // Only 403 counts as an auth error, and only 422 as a disabled role permission.
                Assert.Equal(status == 403, error.IsAuthError());
                Assert.Equal(status == 422, error.IsRolePermissionDisabled());
            }
        }

        // Rule: a server that can't be reached gives -1 (network); one that doesn't answer in time gives -2 (timeout).
        [Fact]
        public void TransportFailuresGiveMinusOneAndMinusTwo()
        {
            // This listener accepts connections but never answers, which gives the timeout case.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // Stopped at once, so connecting to its port is refused, which gives the network
                // case.
                var closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
                closed.Stop();
                IEvmevoRepositoryError refused = null, late = null;

                var manager = (RestRequestManager)RestRequestManager.Instance;
                // Each Load is issued before BaseUrl changes again, so the test relies on the URL
                // being taken when Load is called.
                manager.BaseUrl = "http://127.0.0.1:" + closedPort;
                EvmevoRepository<ChatRoom>.Instance.Load(null, null, l => { }, e => refused = e);
                manager.BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
                // A 200 ms timeout makes the silent server fail quickly; it is set only after the
                // refused call.
                RestRequestManager.SetMockRestClient(new RestClient { Timeout = 200 });
                EvmevoRepository<ChatRoom>.Instance.Load(null, null, l => { }, e => late = e);

                Wait.Until(() => refused != null && late != null);
                Assert.Equal(-1, refused.Code);
                Assert.Equal(-2, late.Code);
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                silent.Stop();
            }
        }

        // Rule: URL segment bindings follow property paths (Message.TextConversation.Id, an enum); a null on the path or a model without [ResourceInfo] is refused before any request.
        [Fact]
        public void UrlBindingsFollowPropertyPaths()
        {
            Server.Respond("POST", "/text_conversations/3/text_messages/11/delivered", 200, "{}");
            var message = new TextMessage { Id = 11, TextConversation = new TextConversation { Id = 3 } };

            // The enum value delivered becomes the last path segment.
            EvmevoRepository<TextMessageAction>.Instance.Create(new TextMessageAction(message, TextMessageAction.MessageAction.delivered), a => { }, null);
            Server.WaitFor("POST", "/text_conversations/3/text_messages/11/delivered");

            // TextConversation is null on the path, so the call throws before any request, and the
            // message names the missing component.
            var unbound = Assert.Throws<ArgumentException>(() =>
                EvmevoRepository<TextMessageAction>.Instance.Create(new TextMessageAction(new TextMessage { Id = 11 }, TextMessageAction.MessageAction.read), a => { }, null));
            Assert.Contains("Null valued component: TextConversation", unbound.Message);
            // Attachment is refused as well.
            Assert.Throws<ArgumentException>(() => EvmevoRepository<Attachment>.Instance.Create(new Attachment(), a => { }, null));
            // Only the first, bound call reached the server.
            Assert.Single(Server.Requests);
        }
    }
}
