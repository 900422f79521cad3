/*
 * Plain holder that groups messages under a name and the searched content, without serialization
 * attributes.
 */
using System.Collections.Generic;

namespace RenveDex.Models
{
    public class MessageSearchesCollections
    {
        public string Name { get; set; }

        public string SearchingContent { get; set; }

        public List<AbstractMessage> Messages { get; set; }
    }
}
