using RenveDex.Helpers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using System;

namespace RenveDex.Models
{
    /// <summary>
    /// The attachment model used for emails.
    /// </summary>
    public class Attachment : EvmevoModel
    {
        /// <summary>
        /// Gets or sets the type of the content.
        /// </summary>
        /// <value>
        /// The type of the content.
        /// </value>
        [SerializeTo("content_type"), DeserializeFrom("content_type")]
        public string ContentType { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        [SerializeTo("file_name"), DeserializeFrom("filename")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        [DeserializeFrom("preview")]
        public string PreviewData { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        [DeserializeFrom("size")]
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        [DeserializeFrom("url")]
        public string Url { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is image.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is image; otherwise, <c>false</c>.
        /// </value>
        public bool IsImage
        {
            // A null ContentType gives false instead of throwing, and the ordinal ignore-case
            // match means "IMAGE/PNG" counts as an image as well as "image/png".
            get { return ContentType != null && ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Leaves every property at its default: strings null and Size 0, so IsImage is false until
        /// ContentType is set.
        /// </summary>
        public Attachment()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Attachment"/> class.
        /// </summary>
        /// <param name="path">The path of file for attachment.</param>
        public Attachment(string path)
        {
            // FileName keeps the whole path as given, not just the file's name, and is sent as
            // "file_name".
            this.FileName = path;
            // ContentType comes from the same path, so IsImage depends on what
            // FileHelper.GetMimeType returns for it.
            this.ContentType = FileHelper.GetMimeType(path);
        }
    }
}
