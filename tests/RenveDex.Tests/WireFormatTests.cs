using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using RenveDex.Models;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using Xunit;

namespace RenveDex.Tests
{
    // No model of src uses a dynamic ("klass") resource or sends a date: these two fixtures carry those rules.
    [ResourceInfo("/shapes", RemoteType = "shape", IsDynamic = true, DynamicAssembly = "RenveDex.Tests")]
    public class Shape : EvmevoModel
    {
        /// <summary>
        /// Read back as well as written; ErasedAt below is written only.
        /// </summary>
        [SerializeTo("drawn_at"), DeserializeFrom("drawn_at")]
        public DateTime DrawnAt { get; set; }

        /// <summary>
        /// Left unset in the tests, so its absence from the wire shows an unset date is left out.
        /// </summary>
        [SerializeTo("erased_at")]
        public DateTime ErasedAt { get; set; }

        [SerializeTo("ratio"), DeserializeFrom("ratio")]
        public double Ratio { get; set; }
    }

    /// <summary>
    /// Found through "klass":"Circle" in the assembly that DynamicAssembly names.
    /// </summary>
    public class Circle : Shape
    {
        /// <summary>
        /// Read from the nested "geometry" object, not from a top-level key.
        /// </summary>
        [DeserializeFrom("geometry/radius")]
        public long Radius { get; set; }
    }

    public class WireFormatTests
    {
        private static void AssertWire(string expected, EvmevoModel model)
        {
            var wire = EvmevoSerialization.Instance.ToWire(model);
            // Compares parsed JSON, not text. The raw wire is the failure message.
            Assert.True(JToken.DeepEquals(JToken.Parse(expected), JToken.Parse(wire)), wire);
        }

        // Rule: [SerializeTo] writes inside the RemoteType wrapper (none without one); nulls are left out; nested models, lists of models and of values; a reference adapter writes one property of a model or of each model of a list; enums go lower case.
        [Fact]
        public void ModelsGoOutUnderTheirRemoteType()
        {
            var bob = new Profile { Id = 7, Email = "bob@example.com" };
            // ChatRoom, State and CreatedAt are set but don't appear. The mention writes only
            // bob's id as profile_id.
            AssertWire("{\"chat_room_message\":{\"content\":\"@Bob hi\",\"client_uuid\":\"c1\",\"chat_room_mentions\":[{\"offset\":0,\"length\":4,\"profile_id\":7}]}}",
                new ChatRoomMessage { Content = "@Bob hi", ClientUuid = "c1", ChatRoom = new ChatRoom { Id = 4 }, State = MessageState.Sending, CreatedAt = DateTime.Now,
                    ChatRoomMentions = new List<ChatRoomMention> { new ChatRoomMention { Offset = 0, Length = 4, Profile = bob } } });
            // profile_ids come from InitialProfiles (7, 8), not from Profiles (bob only).
            AssertWire("{\"text_conversation\":{\"profile_ids\":[7,8],\"text_messages\":[{\"content\":\"hi\",\"client_uuid\":\"c1\",\"lock_version\":2}]}}",
                new TextConversation { InitialProfiles = new List<Profile> { bob, new Profile { Id = 8 } }, Profiles = new List<Profile> { bob },
                    InitialTextMessages = new List<TextMessage> { new TextMessage { Content = "hi", ClientUuid = "c1", LockVersion = 2 } } });
            AssertWire("{\"member\":{\"profile_id\":7,\"role\":\"admin\"}}", new MembershipAction { ChatRoom = new ChatRoom { Id = 4 }, Profile = bob, Role = MembershipRole.Admin });
            // Role is null here, so "role" is left out.
            AssertWire("{\"member\":{\"profile_id\":7}}", new MembershipAction { Profile = bob });
            // Open is never set, yet "open":false goes out: a default bool isn't dropped as null
            // is.
            AssertWire("{\"chat_room\":{\"open\":false,\"name\":\"Team\"}}", new ChatRoomSettings { Name = "Team" });
            AssertWire("{\"chat_room\":{\"profile_ids\":[7,8]}}", new InviteToRoom { ProfileIds = new List<long> { 7, 8 } });
            AssertWire("{\"profile\":{\"email\":\"bob@example.com\"}}", new Invite { Profile = bob });
            // Without a RemoteType the object goes out bare, with no wrapper key.
            AssertWire("{\"profile_id\":7}", new RejectedContactSuggestion { Profile_Id = 7 });
        }

        // Rule: a date goes out with its offset and an unset date is left out; a double as a number.
        [Fact]
        public void DatesGoOutWithTheirOffset()
        {
            // Local time, so the offset written depends on the machine's zone. The regex takes any
            // ±hh:mm, and the instant is compared instead.
            var drawn = new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero).LocalDateTime;

            var wire = EvmevoSerialization.Instance.ToWire(new Shape { DrawnAt = drawn, Ratio = 0.5 });

            // An exact match, so key order (drawn_at, then ratio) and the absent erased_at are
            // checked too.
            var match = Regex.Match(wire, "^{\"shape\":{\"drawn_at\":\"(\\d{4}-\\d\\d-\\d\\dT\\d\\d:\\d\\d:\\d\\d[+-]\\d\\d:\\d\\d)\",\"ratio\":0.5}}$");
            Assert.True(match.Success, wire);
            Assert.Equal(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero), DateTimeOffset.Parse(match.Groups[1].Value));
        }

        // Rule: [DeserializeFrom] key paths ("x?", "a/b", "/" for the whole object); nested models, lists of models and values, dictionaries, enums by name or number, dates, large numbers; a null or missing key leaves the default.
        [Fact]
        public void ModelsComeInByTheirKeyPaths()
        {
            // 4294967300 is 2^32 + 4, past the int range, so it needs a long. "display_name":null
            // and the missing thread both leave null. Receipt state comes once by name and once as
            // the number 2.
            var conversation = EvmevoSerialization.Instance.FromWire<TextConversation>(
                "{\"id\":3,\"lock_version\":2,\"group?\":true,\"display_name\":null,\"profile_ids\":[5,7],\"unread_counts\":{\"5\":2,\"7\":0}," +
                "\"profiles\":[{\"id\":5,\"presence_dot\":\"available\"},{\"id\":7,\"registered?\":true}]," +
                "\"last_message\":{\"id\":4294967300,\"content\":\"hi\",\"created_at\":\"2020-01-02T03:04:05Z\",\"receipts\":[{\"profile_id\":5,\"state\":\"read\"},{\"profile_id\":7,\"state\":2}]}}");

            Assert.Equal(3, conversation.Id);
            Assert.Equal(2, conversation.LockVersion);
            Assert.True(conversation.IsGroup);
            Assert.Null(conversation.DisplayName);
            Assert.Null(conversation.Thread);
            Assert.Equal(new long[] { 5, 7 }, conversation.ProfileIds);
            Assert.Equal(2, conversation.GetUnreadCountForProfile(new Profile { Id = 5 }));
            Assert.Equal(Profile.AvailabilityEnum.Available, conversation.Profiles[0].Availability);
            Assert.True(conversation.Profiles[1].IsRegistered);
            var last = conversation.LastMessage;
            Assert.Equal(4294967300L, last.Id);
            // Compared in UTC, because CreatedAt may come back as local time.
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), last.CreatedAt.ToUniversalTime());
            Assert.Equal(new[] { MessageState.Read, MessageState.Sent }, last.Receipts.Select(r => r.State).ToArray());

            // Name and id are read into ChatRoom from the same top-level object.
            var membership = EvmevoSerialization.Instance.FromWire<Membership>("{\"id\":4,\"name\":\"Team\",\"role\":\"admin\",\"member_type\":\"ConferenceBridgeCaller\"}");
            Assert.Equal("Team", membership.ChatRoom.Name);
            Assert.Equal(4, membership.ChatRoom.Id);
            Assert.Equal(MembershipRole.Admin, membership.Role);
            Assert.Equal(MembershipType.ConferenceBridgeCaller, membership.MembershipType);

            var settings = EvmevoSerialization.Instance.FromWire<MeetingSettingsChangeEvent>("{\"meeting_id\":8,\"settings\":{\"disable_remote_mute\":true}}");
            Assert.True(settings.DisableRemoteMute);
            // A missing key leaves false.
            Assert.False(settings.DisableAttendeeUnmute);
        }

        // Rule: a JSON array comes in as a list; a dynamic model becomes the class its "klass" names, and fails without one or with an unknown one.
        [Fact]
        public void ListsAndDynamicModels()
        {
            var shapes = EvmevoSerialization.Instance.ListFromWire<Shape>(
                "[{\"klass\":\"Circle\",\"ratio\":2,\"geometry\":{\"radius\":3}},{\"klass\":\"Shape\",\"drawn_at\":\"2020-01-02T03:04:05Z\"}]");

            var circle = Assert.IsType<Circle>(shapes[0]);
            Assert.Equal(3, circle.Radius);
            Assert.Equal(2.0, circle.Ratio);
            Assert.IsType<Shape>(shapes[1]);
            // Assert.Throws wants the exact type: ArgumentException with no "klass",
            // SystemException for an unknown one.
            Assert.Throws<ArgumentException>(() => EvmevoSerialization.Instance.FromWire<Shape>("{\"ratio\":1}"));
            Assert.Throws<SystemException>(() => EvmevoSerialization.Instance.FromWire<Shape>("{\"klass\":\"Square\"}"));
            // An empty array gives an empty list, not null.
            Assert.Empty(EvmevoSerialization.Instance.ListFromWire<ChatRoom>("[]"));
        }
    }
}
