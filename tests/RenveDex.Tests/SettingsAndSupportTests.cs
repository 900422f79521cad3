using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Net;
using Microsoft.Win32;
using RenveDex.Events;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Models.Repositories;
using RenveDex.OnboardingTasks;
using RenveDex.Tests.Support;
using RenveDex.ViewModels;
using Xunit;

namespace RenveDex.Tests
{
    // Under Mono: SettingsViewModel's constructor needs AudioClient.dll and MediaClient.dll (device
    // lists), so the settings run from the model calls it makes. The Send commands of Feedback and Contact
    // Customer Care close their window through WindowManager first, and attaching the client logs
    // needs Microsoft.VisualBasic 10 (FileLogTraceListener), which Mono here lacks: feedback runs from
    // FeedbackHelper without logs and the logs it would attach from LogHelper; the silent log request
    // (always with logs) can't run. The onboarding tasks' Show opens a notification through
    // WindowManager, so the manager is fed tasks of the test's own. The upgrade check can't run here:
    // NetSparkle reads the installed version from the entry assembly, which the test host lacks.
    public class SettingsAndSupportTests : AppTest
    {
        /// <summary>
        /// Reset the manager so the tasks added by this test don't carry into the next test's
        /// OnboardingTasksManager.Instance.
        /// </summary>
        public override void Dispose()
        {
            OnboardingTasksManager.ResetMock();
            base.Dispose();
        }

        // Settings: the profile settings load from /profile_settings/{profile} and a change goes back by PUT.
        [Fact]
        public void ProfileSettingsLoadAndSaveBack()
        {
            // The answer mixes the kinds of value: the two settings come as the strings "1"/"0",
            // and disable_getting_started_tips as a JSON boolean that loads into
            // DoNotShowStartupTips.
            Server.Respond("GET", "/profile_settings/5", 200, "{\"settings\":{\"use_personalized_pin_setting\":\"1\"," +
                           "\"invite_unregistered_attendees_setting\":\"0\",\"disable_getting_started_tips\":true,\"preferred_dialin_iso\":\"gb\"}}")
                  .Respond("PUT", "/profile_settings/5", 200, "{}");
            var profile = new Profile { Id = 5 };
            ProfileSettings loaded = null;

            EvmevoRepository<ProfileSettings>.Instance.Get(new ProfileSettings { Profile = profile }, null, s => loaded = s, e => { });
            // Taken before the load finishes, so the query the GET went out with can be checked
            // afterwards.
            var get = Server.WaitFor("GET", "/profile_settings/5");
            Wait.Until(() => loaded != null);
            // The PUT goes out only after the load, on a fresh object that leaves
            // DoNotShowStartupTips unset, so its default false is what the body carries.
            EvmevoRepository<ProfileSettings>.Instance.Put(new ProfileSettings
            {
                Profile = profile, UsePersonalizedPINSetting = "0", InviteUnregisteredAttendeesSetting = "1", PreferredDialinIso = "gb"
            }, s => { }, e => { });

            // The GET names the device by query (client_static_id = device token, client_type =
            // WindowsDevice), not by the body.
            Assert.Equal(SystemHelper.Instance.GetDeviceToken(), get.Query["client_static_id"]);
            Assert.Equal("WindowsDevice", get.Query["client_type"]);
            Assert.Equal("1", loaded.UsePersonalizedPINSetting);
            Assert.Equal("0", loaded.InviteUnregisteredAttendeesSetting);
            Assert.True(loaded.DoNotShowStartupTips);
            Assert.Equal("gb", loaded.PreferredDialinIso);
            var put = Server.WaitFor("PUT", "/profile_settings/5");
            Assert.Contains("\"use_personalized_pin_setting\":\"0\"", put.Body);
            Assert.Contains("\"invite_unregistered_attendees_setting\":\"1\"", put.Body);
            Assert.Contains("\"disable_getting_started_tips\":false", put.Body);
            Assert.Contains("\"preferred_dialin_iso\":\"gb\"", put.Body);
        }

        // Rule: the email list: add, make primary, remove, resend the verification.
        [Fact]
        public void EmailsAreAddedMadePrimaryRemovedAndReverified()
        {
            // Key names keep their "?" suffix; pending? true with verification_status unverified
            // loads as Pending and not IsVerified.
            Server.Respond("POST", "/emails", 201, "{\"id\":3,\"address\":\"bo@example.com\",\"pending?\":true,\"verification_status\":\"unverified\"}")
                  .Respond("POST", "/emails/3/primary", 200, "{\"id\":3,\"address\":\"bo@example.com\",\"primary?\":true}")
                  .Respond("DELETE", "/emails/3", 200, "{}")
                  .Respond("POST", "/emails/3/verification_messages", 201, "{}");
            Email added = null, primary = null;
            bool removed = false;

            EvmevoRepository<Email>.Instance.Create(new Email("bo@example.com"), e => added = e, e => { });
            Wait.Until(() => added != null);
            // The id 3 used by the primary, delete and verification paths is the one the server
            // gave the created email.
            added.MakePrimary(e => primary = e, e => { });
            // Not waiting for MakePrimary: the order of these two requests isn't fixed, and
            // neither is asserted.
            EvmevoRepository<Email>.Instance.Delete(added, () => removed = true, e => { });
            // EmailId 3 alone puts this request at /emails/3/verification_messages.
            EvmevoRepository<EmailPrivateVerfication>.Instance.Create(new EmailPrivateVerfication { EmailId = 3 }, e => { }, e => { });

            // The address is sent wrapped in an "email" root.
            Assert.Equal("{\"email\":{\"address\":\"bo@example.com\"}}", Server.WaitFor("POST", "/emails").Body);
            Assert.True(added.Pending && !added.IsVerified);
            Server.WaitFor("POST", "/emails/3/verification_messages");
            Wait.Until(() => primary != null && removed);
            Assert.True(primary.Primary);
        }

        // Rule: the plugin install needs the paid InstallPlugin setting and the StartMeeting permission.
        [Theory]
        [InlineData(UnpaidAccount + ",\"permissions\":{\"enable_start_meeting\":true}", true, true)]
        [InlineData("\"paywall_settings\":{\"disable_install_plugin\":false},\"permissions\":{\"enable_start_meeting\":false}", false, false)]
        [InlineData("\"paywall_settings\":{\"disable_install_plugin\":false}", false, true)]
        public void PluginInstallFollowsPaywallAndRolePermission(string profileJson, bool paywalled, bool permitted)
        {
            // Row 3 has no permissions object and still counts StartMeeting as enabled, so only an
            // explicit false turns a permission off.
            SignIn(profileJson);

            var user = UserManager.Instance.GetUser();
            Assert.Equal(paywalled, user.IsPaywallSettingDisabled(PaywallSettingEnum.InstallPlugin));
            Assert.Equal(permitted, user.IsPermissionEnabled(PermissionEnum.StartMeeting));
        }

        // Contact customer care: the email is kept for next time, and the feedback goes to POST /feedbacks.
        [Fact]
        public void CustomerCareFeedbackReachesTheServer()
        {
            Server.Respond("POST", "/feedbacks", 201, "{\"id\":1}");
            var vm = new ContactCustomerCareViewModel { EmailAddress = "ann@example.com", Comments = "It hums", IsAttached = false };

            // what ContactCustomerCareViewModel.SendCommand calls after closing its window
            FeedbackHelper.SendFeedBack(vm.Comments, vm.IsAttached, email: vm.EmailAddress);

            // The feedback goes form-encoded: split the pairs on '&' and '=' and URL-decode each
            // side.
            var form = Server.WaitFor("POST", "/feedbacks").Body.Split('&').Select(p => p.Split('='))
                             .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
            Assert.Equal("ann@example.com", form["feedback[email]"]);
            Assert.Equal("It hums", form["feedback[comments]"]);
            Assert.Equal("opus_medium", form["feedback[spk_codec]"]);
            Assert.Equal("opus_medium", form["feedback[mic_codec]"]);
            // IsAttached is false, so the form has no client_logs part at all rather than an empty
            // one.
            Assert.False(form.ContainsKey("feedback[client_logs]"));
            // A new view model starts with the address just sent, which shows the email was kept.
            Assert.Equal("ann@example.com", new ContactCustomerCareViewModel().EmailAddress);
        }

        // The logs attached to feedback (the request's client_logs part) are the latest log files, gzipped.
        [Fact]
        public void AttachedLogsAreTheLogFilesGzipped()
        {
            // CreateDirectory returns the folder whether or not it already exists, so this works
            // on a first run.
            var log = Path.Combine(Directory.CreateDirectory(LogHelper.GetLogFolder()).FullName, "feedback-test.log");
            File.WriteAllText(log, "what the user saw go wrong");
            try
            {
                // CollectClientLog returns gzip bytes; finding the written text after
                // decompression shows this file was included.
                using (var logs = new GZipStream(new MemoryStream(LogHelper.CollectClientLog()), CompressionMode.Decompress))
                {
                    Assert.Contains("what the user saw go wrong", new StreamReader(logs).ReadToEnd());
                }
            }
            finally
            {
                // Removed even if the assert fails, so the file isn't collected by later tests.
                File.Delete(log);
            }
        }

        // Rule: both Send commands are enabled with a comment or with the logs attached.
        [Theory]
        [InlineData("", false, false)]
        [InlineData("  ", false, false)]
        [InlineData("It hums", false, true)]
        [InlineData("", true, true)]
        public void SendNeedsACommentOrTheLogs(string comments, bool attached, bool enabled)
        {
            // Rows: whitespace-only comments count as none ("  " keeps Send off), while attached
            // logs enable it with no comment.
            var feedback = new FeedbackViewModel { Comments = comments, IsAttached = attached };
            var care = new ContactCustomerCareViewModel { Comments = comments, IsAttached = attached };

            Assert.Equal(enabled, feedback.SendCommand.CanExecute(null));
            Assert.Equal(enabled, care.SendCommand.CanExecute(null));
        }

        // About loads the Device ID (client whitelist token); it is shown only with device_login_restriction_feature.
        [Theory]
        [InlineData("[\"device_login_restriction_feature\"]", true)]
        [InlineData("[]", false)]
        public void AboutLoadsTheDeviceId(string features, bool shown)
        {
            SignIn(UnpaidAccount + ",\"features\":" + features);
            // client_whitelist_token sits at the top level, outside settings.
            Server.Respond("GET", "/profile_settings/5", 200, "{\"client_whitelist_token\":\"WL-1\",\"settings\":{}}");

            var about = new AboutViewModel();

            Assert.Equal(SystemHelper.Instance.GetDeviceToken(), Server.WaitFor("GET", "/profile_settings/5").Query["client_static_id"]);
            // The Device ID loads in both rows; only IsDeviceLoginRestictionFeatureOn follows the
            // feature list.
            Wait.Until(() => about.DeviceID == "WL-1");
            Assert.Equal(shown, about.IsDeviceLoginRestictionFeatureOn);
            Assert.Equal(typeof(AboutViewModel).Assembly.GetName().Version.ToString(), about.Version);
        }

        // Get the mobile app: enabled once a phone number is typed; texts the download link.
        [Fact]
        public void MobileAppLinkIsTextedToThePhone()
        {
            Server.Respond("POST", "/sms_messages", 201, "{\"id\":1}");
            // A whitespace-only number keeps the command disabled.
            var vm = new GetEvmevoMobileViewModel { PhoneNumber = "  " };
            Assert.False(vm.GetEvmevoMobileCommand.CanExecute(null));
            vm.PhoneNumber = "555 0100";

            // its result dialogs can't load without WPF; an answer that completes on this thread shows it here
            try
            {
                vm.GetEvmevoMobileCommand.Execute(null);
            }
            catch (TypeLoadException)
            {
            }

            // The number goes as typed, space included.
            Assert.Equal("{\"sms_message\":{\"to\":\"555 0100\",\"body_key\":\"download_mobile_app\"}}", Server.WaitFor("POST", "/sms_messages").Body);
        }

        /// <summary>
        /// Each flag can be set to put a task in one state; Shown and WasReset record what the
        /// manager did to it.
        /// </summary>
        private class TestTask : IOnboardingTask
        {
            public bool IsAvailable { get; set; } = true;
            public bool IsBeingShown { get; set; }
            public bool IsComplete { get; set; }
            public bool IsTimedOut { get; set; }
            public int Shown;
            public bool WasReset;
            public void Show() { Shown++; }
            public void Reset() { WasReset = true; }
        }

        /// <summary>
        /// Reset first so the manager holds only these tasks, and Init only after all of them are
        /// added.
        /// </summary>
        private IOnboardingTasksManager StartOnboarding(params IOnboardingTask[] tasks)
        {
            OnboardingTasksManager.ResetMock();
            var manager = OnboardingTasksManager.Instance;
            foreach (var task in tasks)
            {
                manager.Add(task);
            }
            manager.Init();
            return manager;
        }

        // Rule: only the tasks that are available and not complete, timed out or on screen are shown.
        [Fact]
        public void OnlyOpenTasksAreShown()
        {
            var open = new TestTask();
            // Each of these has exactly one flag that should keep it off screen.
            var others = new[] { new TestTask { IsAvailable = false }, new TestTask { IsComplete = true }, new TestTask { IsTimedOut = true }, new TestTask { IsBeingShown = true } };
            StartOnboarding(others.Concat(new[] { open }).ToArray<IOnboardingTask>());
            // MinValue makes the last check old enough, and coach marks off, so only the task
            // flags decide here.
            ConfigManager.AppSettings.LastOnboardTaskCheck = DateTime.MinValue;
            ConfigManager.AppSettings.ShowCoachMarks = false;

            Events.Send(new OnboardingTaskEvent());

            Assert.Equal(1, open.Shown);
            Assert.All(others, t => Assert.Equal(0, t.Shown));
        }

        // Rule: tasks show after more than 24 h with coach marks off, or from the developer tab
        // (which leaves LastOnboardTaskCheck alone).
        [Theory]
        [InlineData(25, false, false, true)]
        [InlineData(23, false, false, false)]
        [InlineData(25, true, false, false)]
        [InlineData(1, true, true, true)]
        public void TasksWaitADayAndTheCoachMarks(int hoursSinceCheck, bool coachMarks, bool devEvent, bool shown)
        {
            var task = new TestTask();
            StartOnboarding(task);
            // Local time, as DateTime.Now; 25 h is past the day and 23 h short of it.
            var lastCheck = DateTime.Now.AddHours(-hoursSinceCheck);
            ConfigManager.AppSettings.LastOnboardTaskCheck = lastCheck;
            ConfigManager.AppSettings.ShowCoachMarks = coachMarks;

            Events.Send(new OnboardingTaskEvent { IsDevEvent = devEvent });

            Assert.Equal(shown ? 1 : 0, task.Shown);
            // The check time moves forward only when tasks were shown by a regular event; a dev
            // event leaves it as it was.
            Assert.Equal(shown && !devEvent, ConfigManager.AppSettings.LastOnboardTaskCheck > lastCheck);
        }

        // Rule: Reset (at logout) clears the check time and each task's stored completion and show count.
        [Fact]
        public void ResetStartsTheTasksAfresh()
        {
            // Real tasks, which read their state from the current user's registry under a key
            // named after the task class.
            var mobile = new GetEvmevoMobileTask();
            var manager = StartOnboarding(mobile, new SuggestedContactsTask());
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Evmevo\OnboardingTasks\GetEvmevoMobileTask"))
            {
                // Complete 1 makes IsComplete true, and a ShowCount of 3 already reads as timed
                // out (asserted below).
                key.SetValue("Complete", 1, RegistryValueKind.DWord);
                key.SetValue("ShowCount", 3, RegistryValueKind.DWord);
            }
            // Anything but MinValue, so the assert after Reset shows Reset wrote MinValue.
            ConfigManager.AppSettings.LastOnboardTaskCheck = DateTime.Now;
            Assert.True(mobile.IsComplete && mobile.IsTimedOut);

            manager.Reset();

            Assert.False(mobile.IsComplete);
            Assert.False(mobile.IsTimedOut);
            Assert.Equal(DateTime.MinValue, ConfigManager.AppSettings.LastOnboardTaskCheck);
        }
    }
}
