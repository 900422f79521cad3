/*
 * Lets a model carry an Attachment and mark itself as attachment-only.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenveDex.Models
{
    interface IAttachable
    {
		Attachment Attachment { get; set; }
		bool IsAttachmentOnly { get; set; }
    }
}
