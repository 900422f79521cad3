/*
 * Keeps one process-wide audio session and guards its lifetime with a four-value state kept under
 * a lock and changed only through SetStateIf. The singleton initialises the native audio library
 * on first access and stays null if the library cannot be loaded, so callers check Instance for
 * null. StartSession moves stopped to starting, builds an AudioClient (or uses the mock session),
 * clears unknown device ids and hands its own connectionCallback to the client. The client's
 * success or failure then moves the state to started or back to stopped. StopSession and
 * connection-failure events move the state through stopping to stopped and clear the current
 * session and handler.
 */
using System.Runtime.InteropServices;
using RenveDex.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Helpers;
using RenveDex.Models.Repositories;
using RenveDex.Managers.Reachability;
using RenveDex.Models;
using RenveDex.Audio;
using System.Runtime.Remoting.Contexts;
namespace RenveDex.Audio
{
    public class AudioSessionManager : IAudioSessionManager {
        /// <summary>
        /// StartSession proceeds only from stopped. StopSession proceeds only from starting or
        /// started.
        /// </summary>
        enum State {
            stopped,
            stopping,
            started,
            starting
        }
        static IAudioSessionManager instance;
        /// <summary>
        /// When set, StartSession uses this session instead of creating an AudioClient.
        /// </summary>
        IAudioSession mockAudioSession;
        IAudioSession currentSession;
        private Object stateLock = new Object();
        State CurrentState;
        /// <summary>
        /// Handler saved by StartSession. connectionCallback forwards every event to it and clears
        /// it on failure events.
        /// </summary>
        Action<ConnectionEvent> sessionConnectionCallback;
        IAudioReachability reachability;

        public static IAudioSessionManager Instance
        {
            get
            {
                // Double-checked locking on initLock means the native initialise and construction
                // run at most once. If DllNotFoundException is thrown, instance stays null and the
                // next access tries again.
                if (instance == null)
                {
                    lock (initLock)
                    {
                        if (instance == null)
                        {
                            try
                            {
                                audio_client_initialize();
                                instance = new AudioSessionManager();
                            }
                            catch (DllNotFoundException e)
                            {
                                LogManager.Instance.LogError(string.Format("Audio initialization failed: {0}", e.Message));
                            }
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Used only by Instance. Static field initialisers complete before the getter can use it,
        /// so its place after the property does not matter.
        /// </summary>
        static Object initLock = new Object();

        #region native methods
        [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern audio_client_status_t audio_client_initialize();

        [DllImport("AudioClient.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void audio_client_terminate();
        #endregion

        /// <summary>
        /// SetMock replaces the singleton outright. ResetMock clears it, so the next Instance
        /// access initialises the native library again.
        /// </summary>
        public static void SetMock(IAudioSessionManager mock) { instance = mock; }
        public static void ResetMock() { instance = null; }
        public void SetMockSession(IAudioSession mock) { mockAudioSession = mock; }
        public void ResetMockSession() { mockAudioSession = null; }

        public IAudioSession CurrentSession { get { return currentSession; } }

        private void connectionCallback(ConnectionEvent evt)
        {
            // Captured before the switch because the failure branch sets sessionConnectionCallback
            // to null, yet the caller must still receive this event.
            var end = sessionConnectionCallback;
            switch (evt)
            {
                case ConnectionEvent.RECONNECT_FAILED:
                case ConnectionEvent.RECONNECT_CANCELLED:
                case ConnectionEvent.CONNECTION_FAILURE:
                    // On any of the three failure events, the session is asked to stop and the
                    // manager is forced to stopped from any state, so a later StartSession can
                    // pass its state check.
                    var session = CurrentSession;
                    if (session != null)
                    {
                        session.StopSession(() =>
                        {
                            currentSession = null;
                            sessionConnectionCallback = null;
                            SetStateIf(State.stopped, State.stopping);
                        },
                        (err) => { throw new Exception("How did you get here? "); }
                        );
                    }
                    // Runs right after the stop is requested, without waiting for its completion.
                    // The SetStateIf in that completion callback changes the state only if it is
                    // still stopping.
                    SetStateIf(State.stopped, State.started, State.starting, State.stopping);
                    currentSession = null;
                    sessionConnectionCallback = null;
                    break;
                default:
                    break;
            }
            if (end != null) end(evt);
        }

        public void StartSession(long currentUserId, AudioSessionInfo info, Action<ConnectionEvent> sessionConnectionCallbackArg,
            Action<IList<VolumeMessage>> volumeCallback, Action<IList<QualityMessage>> qualityCallback,
            Action ok, Action<AudioClient.audio_client_session_failure_code, string> error, Set_devices_event_callback setDevicesCallback, AudioClientLogCallback logCallback)
        {
            // Claims the starting state atomically, so a concurrent second call sees starting and
            // fails with BAD_STATE.
            var stateIsGoodForStarting = SetStateIf(State.starting, new State[] { State.stopped });
            if (!stateIsGoodForStarting)
            {
                error(AudioClient.audio_client_session_failure_code.BAD_STATE, "Audio session is not stopped.");
                return;
            }

            if (CurrentSession != null)
            {
                error(AudioClient.audio_client_session_failure_code.BAD_STATE, "Already have an active audio session. Stop it before starting another one.");
                return;
            }

            // Stored before the client is built, because the client is given connectionCallback,
            // which reads this field.
            sessionConnectionCallback = sessionConnectionCallbackArg;

            // The AudioClient receives connectionCallback rather than the caller's handler, so
            // failure cleanup happens before the caller is told.
            var session = mockAudioSession ?? (new AudioClient(connectionCallback, volumeCallback, qualityCallback, setDevicesCallback, logCallback) as IAudioSession);
            var devices = session.GetAudioDevices();
            // At this point we might be trying to start with an unavailable device. In this case
            // we clear that device id.
            if (info.mic_device_id != null)
            {
                if (devices.Where(x => x.Id == info.mic_device_id).FirstOrDefault() == null)
                    info.mic_device_id = null;
            }
            if (info.spk_device_id != null)
            {
                if (devices.Where(x => x.Id == info.spk_device_id).FirstOrDefault() == null)
                    info.spk_device_id = null;
            }
            // Set before starting, so StopSession and the cue methods can reach the session while
            // it is still starting.
            currentSession = session;
            session.StartSession(currentUserId, info, () =>
            {
                currentSession = session;
                // Moves only from starting. If a stop has already moved the state to stopping, the
                // state stays stopping and ok still runs.
                SetStateIf(State.started, State.starting);
                ok();
            },
            (code, err) =>
            {
                currentSession = null;
                SetStateIf(State.stopped, State.starting);
                error(code, err);
            });
        }

        public void StopSession(Action ok, Action<String> error)
        {
            // Both starting and started are accepted, so a session can be stopped part-way through
            // starting.
            var stateIsGoodForStoppping = SetStateIf(State.stopping, new State[] { State.starting, State.started });
            if (!stateIsGoodForStoppping)
            {
                error(String.Format("Audio session is already stopped or stopping. {0}", CurrentState));
                return;
            }
            var session = CurrentSession;
            if (session == null)
            {
                error("No current session to stop");
                return;
            }
            // The ok callback runs only after the session reports stopped. It clears the session
            // and handler before moving stopping to stopped.
            session.StopSession(() =>
            {
                currentSession = null;
                sessionConnectionCallback = null;
                SetStateIf(State.stopped, State.stopping);
                ok();
            },
            (err) => {
                error(err);
                throw new Exception("How did you get here? "); 
            });
        }


        /// <summary>
        /// Writes newState only when the current state is in startingState, with the check and
        /// write done together under stateLock. A null array means any state. Returns whether the
        /// state changed. Example: SetStateIf(started, starting) while the state is stopping
        /// returns false and leaves it stopping.
        /// </summary>
        private Boolean SetStateIf(State newState, params State[] startingState)
        {
            lock (stateLock)
            {
                if (startingState == null || startingState.Contains(CurrentState))
                {
                    CurrentState = newState;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cues are ignored when there is no current session.
        /// </summary>
        public void PlayAudioCue(AudioCue id, bool loop)
        {
            var session = CurrentSession;
            if (session != null) session.PlayAudioCue(id, loop);
        }

        public void StopAudioCue(AudioCue id)
        {
            var session = CurrentSession;
            if (session != null) session.StopAudioCue(id);
        }

        /// <summary>
        /// Creates the Reachability checker on first use. Any exception from the check becomes an
        /// unsuccessful AudioResult, so callers receive a result either way.
        /// </summary>
        public AudioResult ReachabilityForHost(string host, AudioClient.XtlTransportMode mode)
        {
            if (reachability == null)
            {
                reachability = new Reachability();
            }

            bool result;
            try
            {
                result = reachability.ReachabilityForHost(host, mode);
            }
            catch (Exception)
            {
                result = false;
            }
            return new AudioResult(host, mode, result);
        }

    }
}
