/*
 * Tracks presence per profile id; GetPresence returns a nullable availability, so callers must
 * handle null. force is an optional flag on updates.
 */
using System;
using RenveDex.Models;

namespace RenveDex.Managers
{
    public interface IPresenceManager
    {
        void UpdateProfilePresence(Profile profile);
        void UpdateProfilePresence(ProfilePresenceUpdate status, bool force = false);
        Nullable<Profile.AvailabilityEnum> GetPresence(long id);
        ProfilePresenceUpdate GetProfileInfo(long id);
        void Clear();
    }
}
