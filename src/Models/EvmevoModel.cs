/*
 * Base for server-backed models, holding shared identity and versioning fields, equality by Id,
 * and helpers that subscribe to real-time events on the model's channel. A model with no Id counts
 * as new. Each Add...Action call registers a filtered callback with JuggernautManager on the given
 * channel or on Channel, and returns a handle. Each Remove method passes its handle to the same
 * RemoveChannelAction, so any handle works with any of them.
 */
using RenveDex.Helpers;
using RenveDex.Managers;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    public class EvmevoModel : NotificationObject, IEquatable<EvmevoModel>
    {
        private string channel;

        [DeserializeFrom("id")]
        public long? Id { get; set; }

        [DeserializeFrom("uuid")]
        public string UUID { get; set; }

        [DeserializeFrom("lock_version")]
        [SerializeTo("lock_version")]
        public int? LockVersion { get; set; }

        [DeserializeFrom("created_at")]
        public DateTime CreatedAt { get; set; }

        [DeserializeFrom("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [DeserializeFrom("channel")]
        public string Channel { get { return channel ?? UUID; } set { channel = value; } }

        public bool IsNew
        {
            get
            {
                return !Id.HasValue;
            }
        }

        public override bool Equals(object obj)
        {
            var nextObj = obj as EvmevoModel;
            if (ReferenceEquals(nextObj, null))
                return false;
            if (ReferenceEquals(this, nextObj))
                return true;
            // When both Ids are set, models are equal if the Ids match and the runtime types are
            // the same; otherwise base.Equals decides.
            return Id != null && nextObj.Id != null ? 
                Id == nextObj.Id
                && GetType() == nextObj.GetType()
                : base.Equals(obj);
        }

        /// <summary>
        /// Logs an error when the types differ or both Ids are set and differ, but still compares.
        /// A missing LockVersion on either side counts as newer; otherwise lock version 3 against 2
        /// gives true and 2 against 2 gives false.
        /// </summary>
        public bool IsNewerThan(EvmevoModel other)
        {
            if (GetType() != other.GetType()
                || (Id != null && other.Id != null && !Equals(other)))
            {
                LogManager.Instance.LogError("This object is not equal to compared object (" + Id + ", " + other.Id + ").");
            }
            if (LockVersion == null || other.LockVersion == null) return true;
            return LockVersion > other.LockVersion;
        }

        public override int GetHashCode()
        {
            // Models with the same Id hash alike, as Equals needs; models without an Id use the
            // base hash.
            return Id == null ? base.GetHashCode() : (Id.GetHashCode());
        }

        #region Actions

        public virtual Object AddUpdateAction<T>(Action<T> action, string channel = null) where T : new()
        {
            return JuggernautManager.Instance.AddChannelAction<T>(channel ?? Channel, (type, model) =>
            {
                // Only events whose type string is "update" reach the callback; the other Add
                // methods filter on create, create or update, publish, and destroy.
                if (type.Equals("update")) action(model);
            });
        }

        public virtual Object AddCreateUpdateAction<T>(Action<T> action, string channel = null) where T : new()
        {
            return JuggernautManager.Instance.AddChannelAction<T>(channel ?? Channel, (type, model) =>
            {
                if (type.Equals("create") || type.Equals("update")) action(model);
            });
        }

        public void RemoveCreateUpdateAction(object handle)
        {
            JuggernautManager.Instance.RemoveChannelAction(handle);
        }

        public void RemoveUpdateAction(object handle)
        {
            JuggernautManager.Instance.RemoveChannelAction(handle);
        }

        public Object AddCreateAction<T>(Action<T> action, string channel = null) where T : new()
        {
            return JuggernautManager.Instance.AddChannelAction<T>(channel ?? Channel, (type, model) =>
            {
                if (type.Equals("create"))                
                    action(model);                
            });
        }
        
        public void RemoveCreateAction(object handle)
        {
            JuggernautManager.Instance.RemoveChannelAction(handle);
        }

        public Object AddPublishAction<T>(Action<T> action, string channel = null) where T : new()
        {
            return JuggernautManager.Instance.AddChannelAction<T>(channel ?? Channel, (type, model) =>
            {
                if (type == "publish")                
                    action(model);                
            });
        }

        public void RemovePublishAction(Object handle)
        {
            JuggernautManager.Instance.RemoveChannelAction(handle);
        }

        public void PublishMessage<T>(string channel = null)
        {
            // Sends a message of type "publish" for T on the given channel, or on Channel when
            // none is given.
            JuggernautManager.Instance.SendMessage<T>(channel ?? Channel, "publish");
        }

        public Object AddDestroyAction<T>(Action<T> action, string channel = null) where T : new()
        {
            return JuggernautManager.Instance.AddChannelAction<T>(channel ?? Channel, (type, model) =>
            {
                if (type == "destroy")
                    action(model);
            });
        }

        public void RemoveDestroyAction(Object handle)
        {
            JuggernautManager.Instance.RemoveChannelAction(handle);
        }

        #endregion Actions

        #region Equatable

        /// <summary>
        /// Delegates to the object override so both Equals paths give the same result.
        /// </summary>
        public bool Equals(EvmevoModel other)
        {
            return Equals((object)other);
        }

        #endregion Equatable
    }
}
