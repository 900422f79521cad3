using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenveDex.Events;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Tests.Support;
using Xunit;

namespace RenveDex.Tests
{
    public class PresenceAndPushTests : ProgramTest
    {
        // Rule: each push type reaches the model subscriptions made for it (create, update, create-or-update, publish, destroy)
        [Theory]
        [InlineData("create", "create,create-update")]
        [InlineData("update", "update,create-update")]
        [InlineData("publish", "publish")]
        [InlineData("destroy", "destroy")]
        [InlineData("delete", "")]
        [InlineData("subscribe", "")]
        public void PushTypesReachTheirSubscriptions(string type, string reached)
        {
            // The push below goes to this same channel string, so the actions registered on this
            // conversation are the ones it can reach.
            var conversation = new TextConversation { Id = 12, Channel = "/conversations/12" };
            var got = new List<string>();
            // The expected lists follow this registration order (create before create-update),
            // since got records the order in which the callbacks run.
            conversation.AddCreateAction<ProfilePresenceUpdate>(u => got.Add("create"));
            conversation.AddUpdateAction<ProfilePresenceUpdate>(u => got.Add("update"));
            conversation.AddCreateUpdateAction<ProfilePresenceUpdate>(u => got.Add("create-update"));
            conversation.AddPublishAction<ProfilePresenceUpdate>(u => got.Add("publish"));
            conversation.AddDestroyAction<ProfilePresenceUpdate>(u => got.Add("destroy"));

            // "delete" and "subscribe" are not among the five subscribed types, so they reach
            // nothing and got stays empty.
            Push.Push("/conversations/12", type, "ProfilePresenceUpdate", "{\"profile_id\":6,\"presence_dot\":\"busy\"}");

            // string.Join of an empty list is "", which matches the rows that expect nothing.
            Assert.Equal(reached, string.Join(",", got));
        }

        // Rule: a push is delivered when its class is the subscribed model or one of its subclasses, read as that model
        [Theory]
        [InlineData("Meeting", true)]
        [InlineData("JoinableMeeting", true)]
        [InlineData("TextMessage", false)]
        [InlineData("NoSuchModel", false)]
        public void PushClassMustBeTheSubscribedModel(string className, bool delivered)
        {
            var got = new List<Meeting>();
            // The action is registered for Meeting, so a JoinableMeeting push has to reach it too,
            // and a TextMessage push must not.
            JuggernautManager.Instance.AddChannelAction<Meeting>("/devices/9", (type, m) => got.Add(m));

            // The record is the same for every row, so only the class name decides delivery.
            // "joinable?" is the key that sets IsJoinable.
            Push.Push("/devices/9", "create", className, "{\"id\":8,\"joinable?\":true}");

            // Id is nullable, so both sides are compared as long? sequences.
            Assert.Equal(delivered ? new long?[] { 8 } : new long?[0], got.Select(m => m.Id));
            // Even a JoinableMeeting push arrives as an exact Meeting, read as the subscribed
            // model and not as the subclass.
            Assert.True(got.All(m => m.IsJoinable && m.GetType() == typeof(Meeting)));
        }

        // Rule: the push client the program makes (Juggernaut; no push host set, so no connection) reads a message as the
        // Juggernaut server sends it to the socket's "message" handler, and JuggernautManager hands on the record of its klass only
        [Fact]
        public void PushClientHandsAServerMessageToItsChannel()
        {
            // The next read of Instance has to yield a manager, so the Juggernaut client reached
            // below is one the program makes.
            JuggernautManager.Instance = null;
            var got = new List<Meeting>();
            JuggernautManager.Instance.AddChannelAction<Meeting>("/devices/9", (type, m) => got.Add(m));
            var juggernaut = ((JuggernautManager)JuggernautManager.Instance).juggernautInstance;
            // OnMessage is non-public, so the socket's message handler is reached through
            // reflection.
            var onMessage = typeof(Juggernaut).GetMethod("OnMessage", BindingFlags.NonPublic | BindingFlags.Instance);

            // The TextMessage frame comes first; only the Meeting frame may reach the Meeting
            // action, which Single checks below.
            foreach (var klass in new[] { "TextMessage", "Meeting" })
            {
                // The frame has the server's shape: channel at the top, then data with type, klass
                // and record.
                onMessage.Invoke(juggernaut, new object[] { new SocketIOClient.Message("{\"channel\":\"/devices/9\",\"data\":" +
                    "{\"type\":\"create\",\"klass\":\"" + klass + "\",\"record\":{\"id\":8,\"joinable?\":true}}}") });
            }

            // Single throws if the TextMessage frame was delivered too.
            Assert.Equal(8, got.Single().Id);
            Assert.True(got.Single().IsJoinable);
        }

        // Rule: a push without a record (typing) still reaches its action, with the sender set on IJuggernautAction.From
        [Fact]
        public void TypingPushCarriesItsSender()
        {
            var conversation = new TextConversation { Id = 12, Channel = "/conversations/12" };
            TypingIndicatorOn typing = null;
            conversation.AddPublishAction<TypingIndicatorOn>(t => typing = t);

            // A null record with a Profile as the last argument: the action still runs, and the
            // sender rides on From.
            Push.Push("/conversations/12", "publish", "TypingIndicatorOn", null, new Profile { Id = 6 });

            Assert.Equal(6, typing.From.Id);
        }

        // Rule: my presence pushed on the session's presence channel reaches PresenceManager; Available asks whether to show the tips
        [Fact]
        public void MyPresencePushUpdatesPresenceAndStartsOnboarding()
        {
            SignIn();
            // Tips are not disabled, so Available leads to the OnboardingTaskEvent awaited below.
            Server.Respond("GET", "/profile_settings/5", 200, "{\"settings\":{\"disable_getting_started_tips\":false}}");
            UserManager.Instance.AccquireHandles();
            // The push is sent only after AccquireHandles has got as far as the device's available
            // call.
            Server.WaitFor("POST", "/profiles/5/windows_devices/9/available");

            // Profile 5 is the signed-in profile, so this is my own presence on its presence
            // channel.
            Push.Push("/presence/5", "create", "ProfilePresenceUpdate", "{\"profile_id\":5,\"presence_dot\":\"available\"}");

            Events.WaitFor<ProfilePresenceEvent>(e => e.ProfilePresenceUpdate.ProfileId == 5);
            Assert.Equal(Profile.AvailabilityEnum.Available, PresenceManager.Instance.GetPresence(5));
            Events.WaitFor<OnboardingTaskEvent>();
            Assert.Equal("s-9", Push.JuggernautUuid);
        }

        // Rule: a push without free_at/busy_at keeps the known times; a profile load (forced) replaces them
        [Fact]
        public void PushesKeepKnownFreeBusyTimesAProfileLoadReplacesThem()
        {
            var freeAt = new DateTime(2026, 1, 1, 10, 0, 0);
            // Sets a known FreeAt, which the next push must keep.
            PresenceManager.Instance.UpdateProfilePresence(new ProfilePresenceUpdate { ProfileId = 6, PresenceStatus = Profile.AvailabilityEnum.Busy, FreeAt = freeAt });

            // This update carries no FreeAt. The status changes but the earlier FreeAt stays.
            PresenceManager.Instance.UpdateProfilePresence(new ProfilePresenceUpdate { ProfileId = 6, PresenceStatus = Profile.AvailabilityEnum.Phone });
            Assert.Equal(new object[] { Profile.AvailabilityEnum.Phone, freeAt }, new object[] { PresenceManager.Instance.GetPresence(6), PresenceManager.Instance.GetProfileInfo(6).FreeAt });

            // A Profile load is the forced path, and its null FreeAt replaces the known time.
            PresenceManager.Instance.UpdateProfilePresence(new Profile { Id = 6, Availability = Profile.AvailabilityEnum.Available });
            Assert.Null(PresenceManager.Instance.GetProfileInfo(6).FreeAt);
            // Each of the three updates sends one event, including the forced load.
            Assert.Equal(3, Events.Sent.OfType<ProfilePresenceEvent>().Count());
        }

        // Rule: a push disconnect shows known presences (not Away) as unknown; the reconnect puts them back
        [Fact]
        public void DisconnectHidesPresenceAndReconnectRestoresIt()
        {
            PresenceManager.Instance.UpdateProfilePresence(new ProfilePresenceUpdate { ProfileId = 6, PresenceStatus = Profile.AvailabilityEnum.Busy });
            PresenceManager.Instance.UpdateProfilePresence(new ProfilePresenceUpdate { ProfileId = 7, PresenceStatus = Profile.AvailabilityEnum.Away });

            // Only events sent from here on are counted, which leaves out the two from the updates
            // above.
            var before = Events.Sent.Count;

            Events.Send(new JuggernautDisconnectedEvent());
            Assert.Equal(new Profile.AvailabilityEnum?[] { Profile.AvailabilityEnum.None, Profile.AvailabilityEnum.Away },
                new[] { PresenceManager.Instance.GetPresence(6), PresenceManager.Instance.GetPresence(7) });
            // Only profile 6 gets an event. Profile 7 is Away, so it is left as it is.
            Assert.Equal(new[] { "6 None" }, Events.Sent.Skip(before).OfType<ProfilePresenceEvent>()
                .Select(e => e.ProfilePresenceUpdate.ProfileId + " " + e.ProfilePresenceUpdate.PresenceStatus));

            Events.Send(new JuggernautReconnectedEvent());
            // The presence known before the disconnect comes back.
            Assert.Equal(Profile.AvailabilityEnum.Busy, PresenceManager.Instance.GetPresence(6));
        }
    }
}
