/*
 * Call model read from /calls, carrying the roster, audio and signalling endpoints, and requests
 * the current user can send about the call. Participations come from the roster when it has them.
 * The current user's participation is the first one whose profile is the current user, and decline
 * and running-late requests need it. Each request is created through the repository and logs its
 * outcome; on failure it shows a general error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Managers;
using RenveDex.Models.Attributes;
using RenveDex.Models.Repositories;
using RenveDex.Models.Serialization;

namespace RenveDex.Models
{
    [ResourceInfo("/calls", RemoteType = "call")]
    public class Call : EvmevoModel
    {
        [DeserializeFrom("participations")]
        public List<CallParticipation> Participations { get; set; }

        [DeserializeFrom("roster")]
        public Roster Roster { get; set; }

        [DeserializeFrom("roster_channel")]
        public string RosterChannel { get; set; }

        [DeserializeFrom("mute_on_join_by")]
        public Profile MuteOnJoinBy { get; set; }

        [DeserializeFrom("recording?")]
        public bool IsRecording { get; set; }

        [DeserializeFrom("audio_host")]
        public string AudioHost { get; set; }

        [DeserializeFrom("audio_port")]
        public int AudioPort { get; set; }

        [DeserializeFrom("audio_ws_url")]
        public string AudioWsUrl { get; set; }

        [DeserializeFrom("bithub_url")]
        public string BithubUrl { get; set; }

        [DeserializeFrom("control_url")]
        public string ControlUrl { get; set; }

        [DeserializeFrom("stun_server_url")]
        public string StunServerUrl { get; set; }

        /// <summary>
        /// Has no server mapping and is kept only on the client.
        /// </summary>
        public bool AudioEnabled { get; set; }

        /// <summary>
        /// The participations of the call: those of its roster when it has one, else its own.
        /// </summary>
        public List<CallParticipation> CallParticipations
        {
            get
            {
                // Roster participations win even when Participations is also set. The result is a
                // new list, so changing it leaves the model untouched.
                IEnumerable<CallParticipation> participations = Roster != null && Roster.Participations != null ? Roster.Participations : Participations;
                return participations == null ? null : participations.ToList();
            }
        }

        private CallParticipation ParticipationForCurrentUser
        {
            // Null when there are no participations or none belongs to the current user. Entries
            // without a profile are skipped.
            get { return CallParticipations == null ? null : CallParticipations.FirstOrDefault(p => p.Profile != null && p.Profile.IsCurrentUser); }
        }

        public virtual void Load(Action<Call> ok, Action<IEvmevoRepositoryError> error)
        {
            EvmevoRepository<Call>.Instance.LoadById(this, ok, error, true);
        }

        public Object AddUpdateAction(Action<Call> action, string channel = null)
        {
            return AddUpdateAction<Call>(action, channel);
        }

        public void SendMuteAll(Action ok = null, Action<IEvmevoRepositoryError> error = null)
        {
            // ok runs after the success is logged. On failure, the caller's error callback runs
            // before the general error is shown with true.
            EvmevoRepository<CallMuteAllAction>.Instance.Create(new CallMuteAllAction(this), action =>
            {
                LogManager.Instance.LogInfo(string.Format("Call({0}): Successfully muted all others.", Id));
                if (ok != null)
                {
                    ok();
                }
            }, err =>
            {
                LogManager.Instance.LogError("Failed to mute all others: " + err.Message);
                if (error != null)
                {
                    error(err);
                }
                err.ShowGeneralError(true);
            }, true);
        }

        public void SendDeclineToServer()
        {
            // Without the current user's participation nothing is sent, and only an error is
            // logged.
            var participation = ParticipationForCurrentUser;
            if (participation == null)
            {
                LogManager.Instance.LogError(string.Format("Call({0}): No participation of the current user to decline.", Id));
                return;
            }
            EvmevoRepository<CallParticipationAction>.Instance.Create(new CallParticipationAction(participation, ParticipationAction.decline), action =>
            {
                LogManager.Instance.LogInfo(string.Format("Call({0}): Successfully declined.", Id));
            }, err =>
            {
                LogManager.Instance.LogError("Failed to decline call: " + err.Message);
                err.ShowGeneralError(false);
            }, true);
        }

        public void SendRunningLate(int seconds)
        {
            var participation = ParticipationForCurrentUser;
            if (participation == null)
            {
                LogManager.Instance.LogError(string.Format("Call({0}): No participation of the current user to send running late.", Id));
                return;
            }
            // Seconds is sent as given, so 300 means five minutes late.
            EvmevoRepository<RunningLateAction>.Instance.Create(new RunningLateAction { Participation = participation, Seconds = seconds }, action =>
            {
                LogManager.Instance.LogInfo(string.Format("Call({0}): Successfully sent running late ({1}s).", Id, seconds));
            }, err =>
            {
                LogManager.Instance.LogError("Failed to send running late: " + err.Message);
                err.ShowGeneralError(false);
            }, true);
        }
    }
}
