/*
 * Two data holders: a matched contact with an optional id and a name, and a Serializable match
 * pairing a contact with a room.
 */
using System;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    public class MatchedContact
    {
        public Nullable<long> Id { get; set; }

        public String FullName { get; set; }
    }

    [Serializable]
    public class MatchedItem
    {
        public MatchedContact Contact { get; set; }
        public MatchedRoom Room { get; set; }
    }
}
