/*
 * Builds a short localized note of when a person becomes free or busy, choosing which time to
 * describe from their current presence and wording it relative to now.
 */
using System;
using RenveDex.Managers;
using RenveDex.Models;
using RenveDex.Properties;

namespace RenveDex.Helpers
{
    public static class FreeBusyHelper
    {
        /// <summary>
        /// Describes when the person becomes free or busy ("Free in 10 min", "Busy at 3:00 PM").
        /// With checkPresence, a busy person is described by freeAt and anyone else by busyAt.
        /// </summary>
        public static string GetFreeBusyDescription(long profileId, DateTime? freeAt, DateTime? busyAt, bool checkPresence = true)
        {
            if (checkPresence)
            {
                if (PresenceManager.Instance.GetPresence(profileId) == Profile.AvailabilityEnum.Busy)
                {
                    busyAt = null;
                }
                else
                {
                    freeAt = null;
                }
            }

            // Without checkPresence and with both times set, freeAt wins because it is checked
            // first.
            if (freeAt.HasValue)
            {
                return Describe(freeAt.Value, Resources.FreeBusyHelper_GetFreeBusyDescription_Free_in__0__min, Resources.FreeBusyHelper_GetFreeBusyDescription_Free_at__0_);
            }
            if (busyAt.HasValue)
            {
                return Describe(busyAt.Value, Resources.FreeBusyHelper_GetFreeBusyDescription_Busy_in__0__min, Resources.FreeBusyHelper_GetFreeBusyDescription_Busy_at__0_);
            }
            // Also reached when the presence check above cleared the only time given.
            return string.Empty;
        }

        private static string Describe(DateTime time, string inMinutesFormat, string atTimeFormat)
        {
            var localTime = time.ToLocalTime();
            var minutes = (localTime - DateTime.Now).TotalMinutes;
            // A time already past gives an empty string rather than a negative count.
            if (minutes < 0)
            {
                return string.Empty;
            }
            if (minutes < 60)
            {
                // Under an hour is rounded up to whole minutes: 9.2 minutes away gives 10 in the
                // format.
                return string.Format(inMinutesFormat, Math.Ceiling(minutes));
            }
            // From 60 minutes on, the local clock time is shown instead, such as 3:00 PM in a US
            // culture.
            return string.Format(atTimeFormat, localTime.ToShortTimeString());
        }
    }
}
