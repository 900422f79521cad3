/*
 * Addresses one profile's membership in a chat room; ChatRoom and Profile supply the two URL ids,
 * so both are needed before either call. Delete removes the membership, and Update puts the new
 * role. Both log the outcome, then pass the response's chat room, or the error, to the optional
 * callbacks.
 */
using System;
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/chat_rooms/{chat_room_id}/profiles/{profile_id}/membership", RemoteType = "member", URLParameterBindings = new[] { "chat_room_id", "ChatRoom.Id", "profile_id" , "Profile.Id" })]
    public class MembershipAction : EvmevoModel
    {
        #region Serializable
        [DeserializeFrom("/")]
        public ChatRoom ChatRoom { get; set; }

        [SerializeRefPropertyTo("Id", "profile_id")]
        public Profile Profile { get; set; }

        // Nullable: Delete ignores it, but Update throws if it has no value.
        [SerializeTo("role")]
        public MembershipRole? Role { get; set; }
        #endregion

        public void Delete(Action<ChatRoom> okCallback = null, Action<IEvmevoRepositoryError> errCallback = null)
        {
            EvmevoRepository<MembershipAction>.Instance.Remove(this, new Action<MembershipAction>(ok =>
            {
                LogManager.Instance.LogInfo("MemberShipAction: Successfully deleted member");
                // Both callbacks are optional, so each is null-checked after the outcome has been
                // logged.
                if (okCallback!=null)
                    okCallback(ok.ChatRoom);
            }), new Action<IEvmevoRepositoryError>(err =>
            {
                LogManager.Instance.LogError("Error deleting member..."+err.Message);
                if (errCallback!=null)
                    errCallback(err);
            }), true);
        }

        public void Update(Action<ChatRoom> okCallback = null, Action<IEvmevoRepositoryError> errCallback = null)
        {
            // Checked before any request is made, so a missing role fails at once with
            // InvalidOperationException and never reaches the server.
            if (!Role.HasValue)
                throw new InvalidOperationException("Role cannot be null");

            EvmevoRepository<MembershipAction>.Instance.Put(this, new Action<MembershipAction>(ok =>
            {
                LogManager.Instance.LogInfo("MemberShipAction: Successfully updated the member's role");
                if (okCallback!=null)
                    okCallback(ok.ChatRoom);
            }), new Action<IEvmevoRepositoryError>(err =>
            {
                LogManager.Instance.LogError("Error updating member role..."+err.Message);
                if (errCallback!=null)
                    errCallback(err);
            }), true);
        }
    }
}
