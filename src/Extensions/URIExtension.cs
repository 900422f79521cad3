/*
 * An extension method that parses a Uri's query string into a dictionary, unescaping keys and
 * values. It returns an empty dictionary when there is no query.
 */
using System;
using System.Collections.Generic;

namespace RenveDex.Extensions
{
    public static class URIExtension
    {
        /// <summary>
        /// Splits on '&amp;', then splits each segment on its first '=' only. Segments with no '='
        /// or a blank key are skipped, and a repeated key keeps its last value. So
        /// "?a=1&amp;b=x%20y&amp;a=2&amp;c" yields a="2" and b="x y".
        /// </summary>
        public static Dictionary<string, string> GetParams(this Uri uri)
        {
            string query = uri.Query;

            int startIndex = query.IndexOf('?');
            if (startIndex != -1)
            {
                string source = query.Substring(startIndex + 1);
                string[] segments = source.Split(new[] {'&'}, StringSplitOptions.RemoveEmptyEntries);

                var dictionary = new Dictionary<string, string>();

                foreach (var segment in segments)
                {
                    var pair = segment.Split(new[] {'='}, 2);
                    if (pair.Length == 2 && !string.IsNullOrWhiteSpace(pair[0]))
                    {
                        var key = Uri.UnescapeDataString(pair[0]);
                        var value = Uri.UnescapeDataString(pair[1]);
                        dictionary[key] = value;
                    }
                }
                return dictionary;
            }

            return new Dictionary<string, string>();
        }
    }
}
