using Newtonsoft.Json;

namespace RenveDex.Helpers
{
    public static class CopyHelper
    {
        // A model's computed properties may fail out of context (no current user): those are left out of the copy.
        private static readonly JsonSerializerSettings CopySettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (sender, args) => args.ErrorContext.Handled = true
        };

        /// <summary>
        /// Returns a deep copy of the object (of its public properties).
        /// </summary>
        public static T Copy<T>(T source)
        {
            // Round-trips through JSON. Only serializable public members are copied, shared
            // references become separate copies, and looping references and members that fail to
            // serialize are left out.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, CopySettings), CopySettings);
        }
    }
}
