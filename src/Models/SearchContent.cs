/*
 * A holder for one piece of search text, its content type, and an underline flag. Both strings
 * start empty rather than null, but the setters accept null.
 */
namespace RenveDex.Models
{
    public class SearchContentWithFromOrIn
    {
        private string content = string.Empty;
        private string contentType = string.Empty;
        private bool shouldUnderline;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
        public bool ShouldUnderline
        {
            get { return shouldUnderline; }
            set { shouldUnderline = value; }
        }

    }
}
