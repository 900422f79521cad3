/*
 * Models a meeting as returned by the server and wraps the repository calls that act on it:
 * ending, locking or unlocking, reloading and listing joinable meetings. Read-only helpers derive
 * the US dial-in, a profile's dial-in number, participation and passcode from the loaded dial-ins,
 * attendances and call. Equality rests on Id alone, and static helpers classify repository errors
 * by code. MeetingLockAction supplies the request URL for locking, with its action word derived
 * from IsLocked.
 */
#region

using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;
using System;

#endregion

namespace RenveDex.Models
{
    [ResourceInfo("/meetings", RemoteType="meetings")]
    public class Meeting : EvmevoModel, IEquatable<Meeting>
    {
        #region Enums

        /// <summary>
        /// Parsed from the server's klass value; IsWebinar and IsAdhocMeeting test against it.
        /// </summary>
        public enum MeetingClass
        {
            AdHocMeeting,
            GoogleCalendarMeeting,
            ConferenceBridgeMeeting,
            Webinar
        } ;

        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// Read from bridge_locked? but written back under bridge_locked.
        /// </summary>
        [DeserializeFrom("bridge_locked?"), SerializeTo("bridge_locked")]
        public bool IsBridgeLocked { get; set; }

        [DeserializeFrom("international_dialin_info_url")]
        public string InternationalDialinInfoUrl { get; set; }

        [DeserializeFrom("klass")]
        public MeetingClass Class { get; set; }

        [DeserializeFrom("organizer")]
        public Profile Organizer { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }

        /// <summary>
        /// Sent back only as a list of Ids under attendee_ids, taken from each Profile's Id.
        /// </summary>
        [DeserializeFrom("attendees"), SerializeRefPropertyTo("Id", "attendee_ids")]
        public List<Profile> Attendees { get; set; }

        [DeserializeFrom("attendances")]
        public List<Attendance> Attendances { get; set; }

        [DeserializeFrom("call")]
        public Call Call { get; set; }

        [DeserializeFrom("attendees_count")]
        public int? AttendeesCount { get; set; }

        [DeserializeFrom("ongoing?")]
        public bool? Ongoing { get; set; }

        [DeserializeFrom("ending?")]
        public bool Ending { get; set; }

        [DeserializeFrom("soft_ending?")]
        public bool SoftEnding { get; set; }

        [DeserializeFrom("ender")]
        public Profile Ender { get; set; }

        [DeserializeFrom("ended_at")]
        public DateTime? EndedAt { get; set; }

        [DeserializeFrom("p2p?")]
        public bool P2P { get; set; }

        [DeserializeFrom("joinable?")]
        public bool IsJoinable { get; set; }

        [DeserializeFrom("noisy?")]
        public bool IsNoisy { get; set; }

        [DeserializeFrom("end")]
        public bool RemoteMethodEnd { get; set; }

        [DeserializeFrom("summary")]
        public string Summary { get; set; }

        [DeserializeFrom("dialins")]
        public List<DialIn> DialIns { get; set; }

        [DeserializeFrom("disable_attendee_unmute")]
        public bool DisableAttendeeUnmute { get; set; }

        [DeserializeFrom("disable_record_meeting")]
        public bool DisableRecordMeeting { get; set; }

        [DeserializeFrom("disable_remote_mute")]
        public bool DisableRemoteMute { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinURL { get; set; }

        [DeserializeFrom("meeting_chat_room")]
        public ChatRoom MeetingChatRoom { get; set; }

        [DeserializeFrom("meeting_id_for_display")]
        public string MeetingIdForDisplay { get; set; }

        [DeserializeFrom("screen_share_url")]
        public string ScreenShareURL { get; set; }

        [DeserializeFrom("badgeable?")]
        public bool? Badgeable { get; set; }

        public bool IsWebinar
        {
            get { return Class == MeetingClass.Webinar; }
        }

        /// <summary>
        /// True only when there is a US dial-in with a toll-free number and the meeting also has an
        /// international dial-in info URL.
        /// </summary>
        public bool HasPremiumPotsEnabled
        {
            get
            {
                var dialIn = DefaultDialIn;
                return dialIn != null && !string.IsNullOrEmpty(dialIn.TollFreeNumber) && !string.IsNullOrEmpty(InternationalDialinInfoUrl);
            }
        }

        /// <summary>
        /// Finds the call participation of the user held by UserManager; null when that user isn't
        /// in the call.
        /// </summary>
        public CallParticipation ParticipationForCurrentUser
        {
            get { return GetParticipationForProfile(UserManager.Instance.GetUser()); }
        }

        public CallParticipation ParticipationForOrganizer
        {
            get { return GetParticipationForProfile(Organizer); }
        }

        /// <summary>
        /// True unless the meeting is ad hoc, bridge locked and has exactly two attendees, counted
        /// from AttendeesCount when set, otherwise from the Attendees list. Example: ad hoc,
        /// locked, AttendeesCount null and 2 Attendees gives false; AttendeesCount 3 gives true;
        /// AttendeesCount null with 3 Attendees gives true, since a null count never equals 2.
        /// </summary>
        public bool IsMultipersonOrScheduled
        {
            get
            {
                return !IsAdhocMeeting || !IsBridgeLocked || ( (AttendeesCount.HasValue || Attendees == null || Attendees.Count != 2) && (AttendeesCount != 2) );
            }
        }

        public bool IsAdhocMeeting
        {
            get { return Class == MeetingClass.AdHocMeeting; }
        }
        #endregion

        #region Private Properties
        #endregion

        #region Overrides
        #endregion
        #endregion

        #region Methods

        #region Public Methods
        #region Repo Methods

        /// <summary>
        /// Ends the meeting by creating an EndCallAction with MeetingAction.end. On success it logs
        /// and passes this meeting, not the server's action, to ok; on failure it logs, always
        /// shows the general error with false, then forwards to error. Either callback may be null.
        /// </summary>
        public void End(Action<Meeting> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<EndCallAction>.Instance.Create(new EndCallAction(this, MeetingAction.end), endcall =>
            {
                LogManager.Instance.LogInfo(string.Format("Call {0} has been ended.", endcall.Id));
                if (ok != null)
                {
                    ok(this);
                }
            }, err =>
            {
                LogManager.Instance.LogError("EvmevoRepository error when ending call. Error: " + err.Message);
                err.ShowGeneralError(false);
                if (error != null)
                {
                    error(err);
                }
            }, true);
        }

        /// <summary>
        /// Loads every joinable meeting with no filter arguments and hands the list to ok; failures
        /// are logged, shown through ShowGeneralError(false) and forwarded. The result does not
        /// depend on this instance.
        /// </summary>
        public virtual void GetJoinableMeetings(Action<IList<JoinableMeeting>> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<JoinableMeeting>.Instance.Load(null, null, meetings =>
            {
                if (ok != null)
                {
                    ok(meetings);
                }
            }, err =>
            {
                LogManager.Instance.LogError("EvmevoRepository error when fetching Joinable Meetings. Error: " + err.Message);
                err.ShowGeneralError(false);
                if (error != null)
                {
                    error(err);
                }
            }, true);
        }

        /// <summary>
        /// Sends a PUT for a MeetingLockAction built from this meeting, so the URL carries this Id
        /// and the lock or unlock word. On failure the general error is shown, with true, only when
        /// no err callback is supplied; otherwise err alone handles it.
        /// </summary>
        public void Lock(bool isLocked, Action ok = null, Action<IEvmevoRepositoryError> err = null)
        {
            EvmevoRepository<MeetingLockAction>.Instance.Put(
                new MeetingLockAction
                {
                    Meeting = this,
                    IsLocked = isLocked
                }, action =>
                {
                    LogManager.Instance.LogInfo(string.Format("Successfully updated the meeting {0} to {1}", Id, (isLocked ? "locked" : "unlocked")));
                    if (ok != null)
                    {
                        ok();
                    }
                }, error =>
                {
                    LogManager.Instance.LogError(string.Format("Error when locking/unlocking the meeting {0}. Error: {1}", Id, error.Message));
                    if (err != null)
                    {
                        err(error);
                    }
                    else
                    {
                        error.ShowGeneralError(true);
                    }
                }, true);
        }
        #endregion

        /// <summary>
        /// First dial-in whose CountryCode is exactly "us"; null when DialIns is null or holds
        /// none.
        /// </summary>
        public DialIn DefaultDialIn
        {
            get {
              return DialIns == null ? null : DialIns.FirstOrDefault(d => d.CountryCode == "us");
            }
        }

        public string EnderDisplayName
        {
            get
            {
                if (Ender == null)
                {
                    return string.Empty;
                }
                return Ender.DisplayName;
            }
        }

        /// <summary>
        /// Toll number of the US dial-in, or an empty string when there is none.
        /// </summary>
        public virtual string DefaultDialInNumber
        {
            get
            {
                var dialIn = DefaultDialIn;
                return dialIn == null ? string.Empty : dialIn.TollNumber;
            }
        }

        /// <summary>
        /// Starts from the US toll number and replaces it with the PreferredDialin of the
        /// attendance whose ProfileId matches the profile's Id. A matching attendance wins even if
        /// its PreferredDialin is empty; a null profile or missing Attendances keeps the default.
        /// </summary>
        public string GetDialInForProfile(Profile profile)
        {
            var defaultNumber = DefaultDialInNumber;
            if (profile != null && Attendances != null)
            {
                var attendance = Attendances.Find(x => x.ProfileId.Equals(profile.Id));
                if (attendance != null)
                {
                    defaultNumber = attendance.PreferredDialin;
                }
            }
            return defaultNumber;
        }

        /// <summary>
        /// Copies Call.CallParticipations into a list and returns the first entry whose Profile Id
        /// equals the given profile's Id. Null when the profile, the call or its participations are
        /// missing, or when nothing matches.
        /// </summary>
        public virtual CallParticipation GetParticipationForProfile(Profile profile)
        {
            if (profile != null)
            {
                var participations = (Call == null || Call.CallParticipations == null) ? null : Call.CallParticipations.ToList();
                if (participations != null && participations.Count > 0)
                {
                    var participant = participations.Where(p => p.Profile != null && p.Profile.Id == profile.Id).FirstOrDefault();
                    if (participant != null)
                    {
                        return participant;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Passcode from that profile's participation, or an empty string when it has none.
        /// </summary>
        public virtual string GetPasscodeForProfile(Profile profile)
        {
            var participant = GetParticipationForProfile(profile);
            if (participant != null)
            {
                return participant.Passcode;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reloads by this meeting's Id through the repository, which hands a Meeting to ok.
        /// </summary>
        public virtual void Load(Action<Meeting> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<Meeting>.Instance.LoadById(this, ok, error, true);
        }

        /// <summary>
        /// Forwards to the generic AddUpdateAction with Meeting as the type and returns that call's
        /// object.
        /// </summary>
        public Object AddUpdateAction(Action<Meeting> action, string channel = null)
        {
            return AddUpdateAction<Meeting>(action, channel);
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Makes bridge locked the default for new instances; IsMultipersonOrScheduled reads this
        /// flag.
        /// </summary>
        public Meeting() {
            IsBridgeLocked = true;
        }

        /// <summary>
        /// Any object that isn't a Meeting becomes null through the cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Meeting);
        }

        /// <summary>
        /// Equal only when this meeting has an Id and the other has the same Id. Meetings without
        /// an Id are never equal, not even to themselves.
        /// </summary>
        public bool Equals(Meeting other)
        {
            if (other != null && Id.HasValue)
            {
                return Id == other.Id;
            }
            return false;
        }

        /// <summary>
        /// Raises a property change only when the value actually changes.
        /// </summary>
        bool _flag;
        public bool Flag
        {
            get { return _flag; }
            set
            {
                if (value != _flag)
                {
                    _flag = value;
                    this.RaisePropertyChanged(() => Flag);
                }
            }
        }

        #endregion

        #endregion

        #region Static Methods

        /// <summary>
        /// Each error check requires an unprocessable-entity error plus a given error code under
        /// the named key: PinNotStarted under meeting here.
        /// </summary>
        public static bool IsMeetingNotStartedError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(Helpers.AnonymousLoginErrorCodes.PinNotStarted, "meeting");
        }

        /// <summary>
        /// Code 6002 under the meeting key.
        /// </summary>
        public static bool IsMeetingLockedByOrganizerError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(6002, "meeting");
        }

        /// <summary>
        /// Code 6003, looked up under the pin key rather than meeting.
        /// </summary>
        public static bool IsMeetingPINAnotherAttendeesError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(6003, "pin");
        }
        #endregion
    }

    public class ConferenceBridgeMeeting : Meeting
    {
        /// <summary>
        /// Returns true for every instance of this subclass.
        /// </summary>
        public bool IsEvmevoEnabled()
        {
            return true;
        }
    }

    /// <summary>
    /// The bindings pair each URL placeholder with a property path, so locking meeting 42 targets
    /// /meetings/42/lock and unlocking it targets /meetings/42/unlock.
    /// </summary>
    [ResourceInfo("/meetings/{id}/{action}", URLParameterBindings = new[] { "id", "Meeting.Id", "action", "Action" })]
    public class MeetingLockAction : EvmevoModel
    {
        public string Action
        {
            get
            {
                return IsLocked ? "lock" : "unlock";
            }
        }
        
        public bool IsLocked { get; set; }

        [DeserializeFrom("/")]
        public Meeting Meeting { get; set; }
    }
}
