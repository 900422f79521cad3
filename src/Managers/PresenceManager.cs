/*
 * Keeps the latest presence of each profile in a concurrent dictionary and broadcasts a
 * ProfilePresenceEvent whenever an entry is added or changed. On a Juggernaut disconnect, profiles
 * showing any status but Away or Unknown are cached, set to None and broadcast as None. On
 * reconnect the cached statuses are replayed into the store and the cache is emptied. When the
 * signed-in user becomes Available, profile settings are loaded and an onboarding event may
 * follow. The constructor subscribes to both events; Clear empties the store and unsubscribes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using RenveDex.Models;
using RenveDex.Models.Repositories;

namespace RenveDex.Managers {
    class PresenceManager : IPresenceManager {
        private static IPresenceManager _instance;
        /// <summary>
        /// Creating the instance is what subscribes it to the disconnect and reconnect events.
        /// </summary>
        public static IPresenceManager Instance {
            get {
                if(_instance == null) {
                    _instance = new PresenceManager();
                }
                return _instance;
            }
        }

        public static void SetMock(IPresenceManager mock) {
            _instance = mock;
        }

        public static void ResetMock() {
            _instance = null;
        }

        private PresenceManager() {
            EventManager.Instance.Register<Events.JuggernautDisconnectedEvent>(this, (arg) => {
                LogManager.Instance.LogInfo("PresenceManager: Received juggernaut disconnected event. Updating profile presence.");

                // Away and Unknown entries are left alone; any other status, for example
                // Available, is copied to the cache before the stored entry becomes None.
                foreach(KeyValuePair<long, ProfilePresenceUpdate> pair in presences) {
                    if (pair.Value.PresenceStatus != Profile.AvailabilityEnum.Away && pair.Value.PresenceStatus != Profile.AvailabilityEnum.Unknown) {
                        lock (presencesCacheLock) {
                            // A copy is cached because the stored entry itself is set to None just
                            // below.
                            presencesCache.Add(new ProfilePresenceUpdate {PresenceStatus = pair.Value.PresenceStatus, ProfileId = pair.Value.ProfileId});
                        }
                        pair.Value.PresenceStatus = Profile.AvailabilityEnum.None;

                        EventManager.Instance.Send(new Events.ProfilePresenceEvent {
                                                       ProfilePresenceUpdate = new ProfilePresenceUpdate {
                                                           PresenceStatus =
                                                               Profile.AvailabilityEnum.None,
                                                               ProfileId =
                                                                   pair.Value.ProfileId
                                                       }
                                                   });
                    }
                }

                LogManager.Instance.LogInfo("PresenceManager: Received juggernaut disconnected event. Cached presence count: "+presencesCache.Count);
            });

            EventManager.Instance.Register<Events.JuggernautReconnectedEvent>(this, (arg) => {
                LogManager.Instance.LogInfo("PresenceManager: Received juggernaut reconnected event. Loading contacts...");
                lock(presencesCacheLock) {
                    if (presencesCache != null) {
                        // Each cached status is broadcast and then written back with force off, so
                        // the stored FreeAt and BusyAt survive, since the cached copy carries
                        // none.
                        foreach (ProfilePresenceUpdate update in presencesCache) {
                            EventManager.Instance.Send(new Events.ProfilePresenceEvent {ProfilePresenceUpdate = update});
                            
                            UpdateProfilePresence(update, false);
                        }
                    }

                    // Clearing inside the same lock as the replay stops a concurrent disconnect
                    // from adding entries between the replay and the clear.
                    presencesCache.Clear();
                }
            });
        }

        /// <summary>
        /// Without force, a null FreeAt or BusyAt in the status leaves the stored time unchanged;
        /// with force, nulls overwrite it.
        /// </summary>
        public void UpdateProfilePresence(ProfilePresenceUpdate status, bool force = false) {
            Boolean updated = false;

            // updated is set inside the delegates: a new id always counts as updated, an existing
            // entry only when Equals reports a difference.
            presences.AddOrUpdate(status.ProfileId, (id) => { updated = true; return status; }, (id, oldStatus) => {
                // The stored object is changed in place, so references returned earlier by
                // GetProfileInfo see the new values.
                if(!oldStatus.Equals(status)) {
                    oldStatus.PresenceStatus = status.PresenceStatus;
                    if (force || status.FreeAt != null) {
                        oldStatus.FreeAt = status.FreeAt;
                    }
                    if (force || status.BusyAt != null) {
                        oldStatus.BusyAt = status.BusyAt;
                    }
                    updated = true;
                }
                return oldStatus;
            });

            if (updated) {
                RenveDex.Events.ProfilePresenceEvent pp = new Events.ProfilePresenceEvent();
                pp.ProfilePresenceUpdate = status;
                EventManager.Instance.Send<RenveDex.Events.ProfilePresenceEvent>(pp);

                Profile user = UserManager.Instance.GetUser();
                if(user != null && status.ProfileId == user.Id &&
                   status.PresenceStatus == Profile.AvailabilityEnum.Available) {
                    // Settings come back through success and error callbacks; OnboardingTaskEvent
                    // is sent only when DoNotShowStartupTips is false, and a failure is logged and
                    // shown as a general error.
                    EvmevoRepository<ProfileSettings>.Instance.Get(
                        new ProfileSettings {Profile = UserManager.Instance.GetUser()},null,
                        (profileSettings) => {
                            LogManager.Instance.LogInfo(String.Format("Successfully got profile_settings do_not_show_startup_tips: {0}", profileSettings.DoNotShowStartupTips));

                            if (!profileSettings.DoNotShowStartupTips) {
                                EventManager.Instance.Send<Events.OnboardingTaskEvent>(new Events.OnboardingTaskEvent { });
                            }
                        },
                        (err) => {
                            LogManager.Instance.LogError("Error getting profile_settings..." + err.Message);
                            err.ShowGeneralError();
                        });
                }
            }
        }

        public void UpdateProfilePresence(Profile profile) {
            // Profiles without an Id are ignored; the update is forced, so the profile's times
            // replace stored ones even when null.
            if(profile != null && profile.Id != null) {
                UpdateProfilePresence(new ProfilePresenceUpdate {
                    ProfileId = profile.Id.Value,
                    PresenceStatus = profile.Availability,
                    FreeAt = profile.FreeAt,
                    BusyAt = profile.BusyAt
                }, true);
            }
        }

        public void Clear() {
            presences.Clear();
            EventManager.Instance.UnregisterAll(this);
        }

        /// <summary>
        /// Null means the id is unknown, which is distinct from any stored status.
        /// </summary>
        public Profile.AvailabilityEnum? GetPresence(long id) {
            ProfilePresenceUpdate update;
            if (presences.TryGetValue(id, out update)) {
                return update.PresenceStatus;
            }
            return null;
        }

        public ProfilePresenceUpdate GetProfileInfo(long id) {
            ProfilePresenceUpdate update;
            presences.TryGetValue(id, out update);
            return update;
        }

        /// <summary>
        /// Keyed by profile id; the disconnect handler and UpdateProfilePresence change values in
        /// place.
        /// </summary>
        private ConcurrentDictionary<long, ProfilePresenceUpdate> presences = new ConcurrentDictionary<long, ProfilePresenceUpdate>();
        private Object presenceUpdateHandleLock = new object();

        private Object presencesCacheLock = new object();
        /// <summary>
        /// Statuses saved at disconnect for replay on reconnect; access goes through
        /// presencesCacheLock.
        /// </summary>
        private List<ProfilePresenceUpdate> presencesCache = new List<ProfilePresenceUpdate>();
    }
}
