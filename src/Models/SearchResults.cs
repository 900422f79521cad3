/*
 * One page of message search results. The attribute pairs the URL's query and searching_page
 * placeholders with SearchQuery and SearchingPage, and the matched messages are read from
 * "context".
 */
using System.Collections.Generic;
using System.Linq;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/v1/search_results.json?query={query}&page={searching_page}", URLParameterBindings = new[] { "query", "SearchQuery", "searching_page", "SearchingPage" })]
    public class MessageSearchResults : AbstractMessage
    {

        #region Attributes

        public string Name { get; set; }
        public int SearchingPage { get; set; }
        public string SearchingContent { get; set; }
        public List<ChatRoomMessage> ChatRoomMessages { get; set; }

        [DeserializeFrom("context")]
        public List<MessageResult> Messages { get; set; }

        public string SearchingInRoomId { get; set; }
        public string SearchingFromContactId { get; set; }
        #endregion

        public string SearchQuery
        {
            get
            {
                // Each scope prefix is added only when its id is non-empty and is followed by a
                // space. Room 12, contact 7 and content "hi" give "in:12 from:7 hi". With no ids
                // and null content the result is an empty string.
                string search = string.Empty;
                if (!string.IsNullOrEmpty(SearchingInRoomId)) 
                {
                    search = "in:" + SearchingInRoomId + " ";
                }
                if (!string.IsNullOrEmpty(SearchingFromContactId))
                {
                    search += "from:" + SearchingFromContactId + " ";
                }
                search += SearchingContent;
                return search;
            }
        }

    }
}
