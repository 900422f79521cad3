/*
 * Data contract for one crash report, serialized to JSON under the names log, description, userID
 * and contact; HockeyAppHelper writes it to files and reads it back.
 */
using System.Runtime.Serialization;

namespace RenveDex.Helpers
{
    [DataContract]
    public class CrashObject
    {
        [DataMember(Name = "log")]
        public string Log { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "userID")]
        public string UserID { get; set; }

        [DataMember(Name = "contact")]
        public string Contact { get; set; }
    }
}
