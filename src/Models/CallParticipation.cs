/*
 * Holds one participant's state in a call, filled from server fields by the deserialization
 * attributes and exposing derived flags for UI binding. When the instance is a
 * RosterParticipation, the Profile getter builds a Profile from the roster fields, and
 * HasEmailonServer and IsCurrentUser read through that getter. The Quality and Volume setters
 * announce both themselves and the flags derived from them (IsBadQuality, Muted). SendMuteToServer
 * posts a mute action through the repository, and an interlocked flag allows only one such request
 * in flight; both callbacks clear the flag.
 */
using System;
using System.Collections.Generic;
using RenveDex.Models.Attributes;
using RenveDex.Models.Serialization;
using System.Threading;
using RenveDex.Managers;
using RenveDex.Models.Repositories;
using RenveDex.Helpers;

namespace RenveDex.Models
{
    [ResourceInfo("/call_participation", RemoteType = "participation")]
    public class CallParticipation : EvmevoModel
    {

        #region private attributes
        private Profile _profile;
        private int _quality;

        private int _volume;
        private bool _isOtherAttendees;
        /// <summary>
        /// 0 when idle and 1 while a mute request is pending; it is an int so that
        /// Interlocked.CompareExchange can test and set it in one step.
        /// </summary>
        private int isSendingMuteToServer = 0;
        #endregion

        public CallParticipation()
        {
            // Quality 2 makes IsBadQuality (Quality < 2) start false, and Volume 0 makes Muted
            // (Volume == -1) start false.
            Quality = 2;
            Volume = 0;
        }

        [DeserializeFrom("status")]
        public CallParticipationStatus Status { get; set; }

        [DeserializeFrom("profile")]
        public Profile Profile { 
            get 
            {
                //if is roster participation then populate the profile if needed
                if (this is RosterParticipation && _profile == null)
                {
                    RosterParticipation roster = (RosterParticipation)(this as CallParticipation);
                    // A null CanBeMessaged counts as not registered.
                    _profile = new Profile
                    {
                        DisplayName = roster.FullName,
                        FullName = roster.FullName,
                        IsRegistered = (roster.CanBeMessaged.HasValue) ? roster.CanBeMessaged.Value : false,
                        Id = roster.ProfileId
                    };
                }
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }

        public bool HasEmailonServer
        {
            get
            {
                if (this is RosterParticipation)
                {
                    RosterParticipation roster = (RosterParticipation)(this as CallParticipation);
                    // Roster entries answer from the HasEmail flag, and a null flag counts as no
                    // email.
                    return (roster.HasEmail.HasValue) ? roster.HasEmail.Value : false;
                }

                // Other participations read Profile.Email, so Profile must be set before this is
                // read.
                return !string.IsNullOrEmpty(Profile.Email);
            }
        }

        [DeserializeFrom("late_eta")]
        public DateTime LateETA { get; set; }

        [DeserializeFrom("muter")]
        public Profile Muter { get; set; }

        [DeserializeFrom("pots?")]
        public bool Pots { get; set; }

        [DeserializeFrom("call_id")]
        public int CallId { get; set; }

        [DeserializeFrom("running_late_actions")]
        public List<RunningLateAction> RunningLateActions { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }

        [DeserializeFrom("meeting_id_for_display")]
        public string MeetingIdForDisplay { get; set; }

        [DeserializeFrom("shared_screen_indicator")]
        public string SharedScreenIndicator { get; set; }

        [DeserializeFrom("video_indicator")]
        public string VideoIndicator { get; set; }

        [DeserializeFrom("shared_screen_web_viewer_url")]
        public string SharedScreenWebViewerURL { get; set; }

        [DeserializeFrom("screen_share_url")]
        public string ScreenShareURL { get; set; }

        [DeserializeFrom("call_admin")]
        public bool IsCallAdmin { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string MeetingJoinUrl { get; set; }

        [DeserializeFrom("speaker?")]
        public bool IsSpeaker { get; set; }

        public string ShareImagePath
        {
            get
            {
                // Any indicator other than the two cases, including null, keeps the blank image.
                string imagePath = "../Images/blank.gif";
                //other type is inactive. don't have to show any images
                switch (SharedScreenIndicator)
                {
                    case "presenting":
                        imagePath = "../Images/screen-share-indicator.png";
                        break;
                    case "viewing":
                        imagePath = "../Images/view-share-indicator.png";
                        break;

                }
                return imagePath;
            }
        }


        #region Bindable attributes
        public int Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                // Only a real change raises notices, and IsBadQuality is announced too because it
                // is derived from Quality.
                if (_quality != value)
                {
                    _quality = value;
                    RaisePropertyChanged(() => Quality);
                    RaisePropertyChanged(() => IsBadQuality);
                }
            }
        }

        public bool IsBadQuality
        {
            get { return Quality < 2; }
        }

        public int Volume
        {
            get { return _volume; }

            set
            {
                // Muted is announced as well because it depends on Volume being -1.
                if (_volume != value)
                {
                    _volume = value;
                    RaisePropertyChanged(() => Volume);
                    RaisePropertyChanged(() => Muted);
                }
            }
        }

        public bool IsOtherAttendees
        {
            get { return _isOtherAttendees; }
            set
            {
                if (_isOtherAttendees != value)
                {
                    _isOtherAttendees = value;
                    RaisePropertyChanged(() => IsOtherAttendees);
                }
            }
        }

        /// <summary>
        /// Whether the jcm is muted. 
        /// </summary>
        public bool Muted { get { return Volume == -1; } }
        public bool NotMuted { get { return !Muted; } }
        public bool IsInvited { get { return Status == CallParticipationStatus.invited; } }
        public bool IsOnline { get { return Status == CallParticipationStatus.active || Status == CallParticipationStatus.checked_in; } }
        /// <summary>
        /// Profile must be non-null here, because Equals is called on it.
        /// </summary>
        public bool IsCurrentUser { get { return Profile.Equals(UserManager.Instance.GetUser()); } }
        /// <summary>
        /// Depends only on the user session, not on this participation, so every participation
        /// reports the same value.
        /// </summary>
        public bool IsAnonymous { get { return UserManager.Instance.GetAnonymousSession() != null; } }
        public bool NotIsCurrentUser { get { return !IsCurrentUser; } }
        /// <summary>
        /// True only for the current user's own participation while it is muted.
        /// </summary>
        public bool IsUnMutable { get { return IsCurrentUser && Muted; } }
        public bool IsCheckedIn { get { return Status == CallParticipationStatus.checked_in; } }
        public string FormatPasscode
        {
            get 
            {
                return MeetingPinHelper.GetFormattedPIN(Passcode);
            }
        }

        public string MinutesRunningLateDescription 
        { 
            get
            {
                // Returns empty when no ETA was set (MinValue), when the ETA has passed, or when
                // the status is not running_late.
                if (LateETA == DateTime.MinValue || LateETA <= DateTime.Now || Status != CallParticipationStatus.running_late)
                {
                    return String.Empty;
                }
                // The cast truncates, so an ETA 7.9 minutes away gives 7. DateTime.Now is read
                // again here, so values below one minute truncate to 0 and are caught by the next
                // check.
                int minutes = (int)LateETA.Subtract(DateTime.Now).TotalMinutes;
                if (minutes <= 0)
                {
                    return String.Empty;
                }
                // The singular is used only for exactly 1: 1 gives "1 min" and 7 gives "7 mins".
                return minutes + ((minutes > 1) ? " mins" : " min");
            }
        }
        #endregion
        #region actions
        public virtual void SendMuteToServer(Action ok = null, Action<IEvmevoRepositoryError> error = null)
        {
            // Nothing happens, and neither callback runs, if the participation is already muted or
            // a request is pending. CompareExchange moves the flag from 0 to 1 atomically, so one
            // concurrent caller wins and the others skip.
            if (NotMuted && Interlocked.CompareExchange(ref isSendingMuteToServer, 1, 0) == 0)
            {
                LogManager.Instance.LogInfo(String.Format("CallParticipation({0}): Sending mute to server: " + Volume, Id));
                CallParticipationAction action = new CallParticipationAction(this, ParticipationAction.mute);
                EvmevoRepository<CallParticipationAction>.Instance.Create(action, (CallParticipationAction part1) =>
                {
                    LogManager.Instance.LogInfo("Successfully muted.");
                    if (ok != null)
                    {
                        ok();
                    }
                    // Clearing the flag after the ok callback lets a later call send again.
                    isSendingMuteToServer = 0;
                },
                (err) =>
                {
                    LogManager.Instance.LogError("Failed mute call" + err.Message);
                    if (error != null)
                    {
                        error(err);
                    }
                    // The flag is cleared before the general error is shown, so a retry is
                    // possible as soon as the failure is reported.
                    isSendingMuteToServer = 0;
                    err.ShowGeneralError(true);
                },
                true);
            }
        }

        #endregion
    }
}
