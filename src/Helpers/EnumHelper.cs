/*
 * Maps a profile availability value to the localized text shown for it.
 */
using RenveDex.Models;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class EnumHelper
    {
        public static string AvailabilityToDisplaySting(Profile.AvailabilityEnum availability)
        {
            switch (availability)
            {
                case Profile.AvailabilityEnum.Available:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Available;
                case Profile.AvailabilityEnum.Busy:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Busy;
                // MayBeAway is shown with the Idle text and Phone with the Mobile text, so enum
                // names and displayed wording differ.
                case Profile.AvailabilityEnum.MayBeAway:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Idle;
                case Profile.AvailabilityEnum.Phone:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Mobile;
                case Profile.AvailabilityEnum.Private:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Private;
                // Every value not listed above, including undefined casts, gets the offline text.
                default:
                    return Resources.EnumHelper_AvailabilityToDisplaySting_Offline;
            }
        }
    }
}
