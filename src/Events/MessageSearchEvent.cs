using System.Collections.Generic;
using RenveDex.Models;

namespace RenveDex.Events
{
    /// <summary>
    /// SearchItem is untyped; handlers must cast it to what they expect.
    /// </summary>
    public class MessageSearchEvent : EvmevoBaseEvent
    {
        public string SearchingContent { get; set; }

        public object SearchItem { get; set; }

        public List<MatchedItem> TransferMatchedItemList { get; set; }
    }
}
