/*
 * Holds the contact suggestions returned by the server as two lists of suggested profiles, one
 * read from suggestions and one from others; nothing is sent back.
 */
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using System;
using System.Collections.Generic;

namespace RenveDex.Models
{
    [ResourceInfo("/contact_suggestions")]
    public class ContactSuggestion : EvmevoModel
    {
        #region Serializable
        [DeserializeFrom("suggestions")]
        public List<SuggestedContact> Suggestions { get; set; }

        [DeserializeFrom("others")]
        public List<SuggestedContact> Others { get; set; }
        #endregion
    }
}
