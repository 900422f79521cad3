using System;

namespace RenveDex.Models
{
    public class MatchedRoom
    {
        /// <summary>
        /// actual id of the object. Needed for stats, deref, presence updates. Can be either channel or chatroom
        /// </summary>
        public Nullable<long> Id { get; set; }

        /// <summary>
        /// Tells whether Id refers to a chat room or a channel.
        /// </summary>
        public bool IsChatRoom { get; set; }

        public bool IsFirstItem { get; set; }

        /// <summary>
        /// a string to display rather than using the toString method of the object itself
        /// </summary>
        public String Name { get; set; }
    }
}
