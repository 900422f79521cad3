using System;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [Serializable]
    public class MatchedItem
    {
        public MatchedContact Contact { get; set; }
        public MatchedRoom Room { get; set; }
    }
}
