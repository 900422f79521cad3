using System.Collections.Generic;
using System.Linq;
using RenveDex.Models;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class GroupMessageNameHelper
    {
        /// <summary>
        /// Names a conversation after its receivers as the avatars do: one name, "A & B", or "A, B" with " +N" for the others.
        /// </summary>
        public static void GetGroupMessageName(IList<Profile> receivers, ref string name, ref string participationInfo)
        {
            participationInfo = string.Empty;
            if (receivers == null || receivers.Count == 0)
            {
                name = Resources.GroupMessageNameHelper_GetGroupMessageName_New_Message;
                return;
            }

            // Receivers are sorted by first name (or full name) but shown by display name (or full
            // name), so the order need not match the text shown.
            var names = receivers.OrderBy(x => string.IsNullOrEmpty(x.FirstName) ? x.FullName : x.FirstName)
                .Select(x => string.IsNullOrEmpty(x.DisplayName) ? x.FullName : x.DisplayName);
            if (receivers.Count <= 2)
            {
                name = string.Join(" & ", names);
            }
            else
            {
                name = string.Join(", ", names.Take(2));
                // For example, five receivers give "A, B" and " +3". participationInfo is reset on
                // every call, even for a null or empty list.
                participationInfo = " +" + (receivers.Count - 2);
            }
        }
    }
}
