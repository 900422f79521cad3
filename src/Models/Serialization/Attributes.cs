/*
 * Property attribute naming the key a value is read from during deserialization. The key is a
 * slash-separated path and is required unless Required is turned off.
 */
using System;

namespace RenveDex.Models.Serialization
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DeserializeFrom : Attribute
    {
        public DeserializeFrom(string from)
        {
            From = from;
            Required = true;
        }

        public string From { get; set; }
        public bool Required { get; set; }

        public string[] KeyPathComponents
        {
            get
            {
                // Empty segments are kept, so "a//b" gives three components: "a", "" and "b".
                return From.Split(new[] { "/" }, StringSplitOptions.None);
            }
        }
    }
}
