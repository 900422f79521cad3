using System;
using System.IO;
using System.IO.Compression;
using RenveDex.Events;
using RenveDex.Extensions;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.Screen;
using RenveDex.Tests.Support;
using RenveDex.Video;
using Xunit;

namespace RenveDex.Tests
{
    // App (System.Windows.Application) can't load under Mono: each job is tested from the deepest part below App that loads.
    // /Q and /So (NativeHelper.PostMessage, user32) and the network check (NetworkReachability: wininet) have no such part.
    public class StartUpTests : AppTest
    {

        /// <summary>
        /// Both the creation and the last-write time are set back, so the file is just as old
        /// whichever of the two times the cleanup reads. The folder is created if it isn't there.
        /// </summary>
        private static string Aged(string folder, string name, int days)
        {
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, name);
            File.WriteAllText(path, "content of " + name);
            File.SetCreationTimeUtc(path, DateTime.UtcNow.AddDays(-days));
            File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddDays(-days));
            return path;
        }

        // At start App removes the logs older than 14 days (LogHelper.RemoveOutOfDateLogs); other files stay.
        [Fact]
        public void StartRemovesLogsOlderThanTwoWeeks()
        {
            // The ages of 15 and 13 days fall either side of the 14-day limit. The .txt file is
            // just as old as the old log, so it stays only because it isn't a .log.
            var old = Aged(LogHelper.GetLogFolder(), "t1-old.log", 15);
            var recent = Aged(LogHelper.GetLogFolder(), "t1-recent.log", 13);
            var notALog = Aged(LogHelper.GetLogFolder(), "t1-old.txt", 15);

            LogHelper.RemoveOutOfDateLogs();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(notALog));
            // The cleanup leaves these two files, and the log folder outlives the test, so they
            // are removed here.
            File.Delete(recent);
            File.Delete(notALog);
        }

        // App sets the native media clients up (ScreenClient.Init, VideoClient.Init): here through the stand-ins of
        // ScreenClient.dll and MediaClient.dll (stubs/NativeMedia), built for this machine.
        [Fact]
        public void StartSetsUpTheMediaClients()
        {
            // There is no assert: the test passes if neither Init throws.
            ScreenClient.Init();
            VideoClient.Init();
        }

        // Crash reports at start: dumps over 60 days and archived ones over 14 days go, a dump is gzipped beside itself.
        // The first start runs on the build output as shipped, without the dump folders. (The uploads go to outside services:
        // HockeyApp, S3, Airbrake.)
        [Fact]
        public void OldDumpsAreRemovedAndDumpsCompressed()
        {
            // This first call runs before the test makes any dump folder, so it checks that
            // missing folders are no error.
            DumpFilesHelper.RemoveOlderDumps();
            // The ages of 61 and 59 days fall either side of the 60-day limit for dumps; 15 and 13
            // days fall either side of the 14-day limit for archives.
            var oldDump = Aged(DumpFilesHelper.GetDumpFolder(), "old.dmp", 61);
            var dump = Aged(DumpFilesHelper.GetDumpFolder(), "crash.dmp", 59);
            var oldArchive = Aged(DumpFilesHelper.GetDumpArchiveFolder(), "old.dmp.gz", 15);
            var archive = Aged(DumpFilesHelper.GetDumpArchiveFolder(), "sent.dmp.gz", 13);

            DumpFilesHelper.RemoveOlderDumps();
            // The archive is written beside the dump as crash.dmp.gz, which is then read back.
            CompressionHelper.CompressToFile(new FileInfo(dump));

            Assert.False(File.Exists(oldDump));
            Assert.False(File.Exists(oldArchive));
            Assert.True(File.Exists(archive));
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(dump + ".gz"), CompressionMode.Decompress)))
            {
                Assert.Equal("content of crash.dmp", reader.ReadToEnd());
            }
            // Both folders go, so that the next run starts again without them, as the first call
            // above expects.
            Directory.Delete(DumpFilesHelper.GetDumpFolder(), true);
            Directory.Delete(DumpFilesHelper.GetDumpArchiveFolder(), true);
        }

        // App reads the PIN of an evmevo://meeting link with URIExtension.GetParams.
        [Fact]
        public void MeetingLinkYieldsItsPin()
        {
            // "%20" decodes to a space, the empty segment between "&&" is skipped, "name=" gives
            // an empty value, and "x" has no '=' so it is dropped.
            var parameters = new Uri("evmevo://meeting?pin=12%2034&&name=&x").GetParams();

            Assert.Equal("12 34", parameters["pin"]);
            Assert.Equal("", parameters["name"]);
            Assert.False(parameters.ContainsKey("x"));
            // A link with no query gives an empty dictionary, not an error.
            Assert.Empty(new Uri("evmevo://meeting").GetParams());
        }

        // A PIN handed over by a second instance (IPCHelper.JoinMeetingByPIN), nobody signed in, a saved guest name:
        // guest join, POST /anonymous_sessions, then AnonymousLoginEvent; an empty PIN is ignored.
        [Fact]
        public void PinFromAnotherInstanceJoinsAsGuest()
        {
            ConfigManager.AppSettings.DefaultJoinByPinName = "Guest Ann";
            Server.Respond("POST", "/anonymous_sessions", 201, "{\"id\":7,\"principal\":{\"id\":70},\"juggernaut_host\":\"127.0.0.1\"," +
                "\"juggernaut_port\":8080,\"meeting\":{\"id\":8,\"call\":{\"id\":9,\"participations\":[]}}}");
            var ipc = new IPCHelper();

            // The empty PIN goes first: the single request asserted at the end shows it sent
            // nothing.
            ipc.JoinMeetingByPIN("");
            ipc.JoinMeetingByPIN("123456");

            var join = Server.WaitFor("POST", "/anonymous_sessions");
            // The full_name comes from DefaultJoinByPinName, set above.
            Assert.Equal("{\"anonymous_session\":{\"passcode\":\"123456\",\"full_name\":\"Guest Ann\"}}", join.Body);
            Assert.Equal(7, Events.WaitFor<AnonymousLoginEvent>().AnonymousSession.Id);
            Assert.Single(Server.Requests);
        }

        // For a signed-in user the handed-over PIN joins the meeting at once: POST /pin_joins, then AnswerCallEvent.
        [Fact]
        public void PinFromAnotherInstanceJoinsForTheSignedInUser()
        {
            // A session with a profile counts as signed in, so the PIN goes to /pin_joins and not
            // to /anonymous_sessions.
            UserManager.Instance.Session = new Session { Profile = new Profile { Id = 5, Email = "ann@example.com" } };
            Server.Respond("POST", "/pin_joins", 201, "{\"id\":4,\"meeting\":{\"id\":8,\"joinable?\":true}}");

            new IPCHelper().JoinMeetingByPIN("123456");

            Assert.Equal("{\"pin\":\"123456\"}", Server.WaitFor("POST", "/pin_joins").Body);
            Events.WaitFor<AnswerCallEvent>();
        }

        // Auto-login: the saved token goes out as the cookie _relay_session of POST /v2/sessions, then the device; the saved
        // password is cleared, and the local preferences stay for the saved email in any case. (Another email resets them and the
        // open tabs, but TextConversationManager and ChatRoomManager hold WPF view models: they can't load under Mono.)
        [Fact]
        public void SavedTokenSignsInAtStart()
        {
            ProtectedStorageHelper.UserName = "ann@example.com";
            ProtectedStorageHelper.Password = "secret";
            ConfigManager.AppSettings.Password = "secret";
            CredentialsManager.Instance.SaveCredentials(new Credentials { Token = "saved-token" });
            ConfigManager.AppSettings.IsConferenceRoomComputer = true;
            // Saved, so the values sit in the settings that the sign-in reads back.
            ConfigManager.Save();
            // The server answers with the email in other letter case. It still counts as the saved
            // email, so IsConferenceRoomComputer must survive.
            Server.Respond("POST", "/v2/sessions", 201, "{\"id\":5,\"email\":\"ANN@example.com\"}")
                  .Respond("POST", "/profiles/5/windows_devices", 201, "{\"id\":9,\"device_token\":\"dt\"}");
            bool signedIn = false;
            IEvmevoRepositoryError error = null;

            LoginHelper.TryLogin(null, () => signedIn = true, e => error = e);

            var session = Server.WaitFor("POST", "/v2/sessions");
            Assert.Equal("_relay_session=saved-token", session.Headers["Cookie"]);
            // The token is sent only as the cookie, never as an Authorization header.
            Assert.Null(session.Headers["Authorization"]);
            Assert.Contains("\"client_type\":\"WindowsDevice\"", session.Body);
            Server.WaitFor("POST", "/profiles/5/windows_devices");
            // The wait also needs the saved password cleared, so the asserts below run only after
            // that is done.
            Wait.Until(() => (signedIn || error != null) && ConfigManager.AppSettings.Password == "");
            Assert.Null(error);
            Assert.Equal(5, UserManager.Instance.Session.Id);
            Assert.Equal(9, UserManager.Instance.GetDevice().Id);
            Assert.True(ConfigManager.AppSettings.IsConferenceRoomComputer);
        }
    }
}
