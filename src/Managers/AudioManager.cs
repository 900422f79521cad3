/*
 * Plays notification sounds through one lazily created media player, deciding whether a cue may
 * sound from whether the app window's roster currently has a meeting. A looping cue keeps the
 * player marked busy; one-shot cues requested meanwhile are queued and played when Stop ends the
 * loop.
 */
using System;
using System.Collections.Generic;
using RenveDex.Audio;
using RenveDex.ViewModels;

namespace RenveDex.Managers
{
    public class AudioManager : IAudioManager
    {
        private readonly Dictionary<Audio, string> audios = new Dictionary<Audio, string>();
        private EvmevoMediaPlayer player;
        private readonly Queue<Audio> playActions = new Queue<Audio>();
        private bool cuePlaying;

        private AudioManager()
        {
            audios.Add(Audio.IncomingCall, @"Media\main_ringtone.wav");
            audios.Add(Audio.OutgoingCall, @"Media\outgoing_ringtone.wav");
            audios.Add(Audio.NewMessage, @"Media\newMessage.wav");
            audios.Add(Audio.CallWaiting, @"Media\call_waiting.wav");
            audios.Add(Audio.RingBack, @"Media\ring_back.wav");
        }

        private static IAudioManager _instance;

        public static IAudioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AudioManager();
                }
                return _instance;
            }
        }

        public static void SetMock(IAudioManager mock)
        {
            _instance = mock;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        /// <summary>
        /// Ringing and message cues are muted during a meeting, while the call-waiting cue sounds
        /// only during one; other cues pass.
        /// </summary>
        private static bool ShouldPlay(Audio cue)
        {
            var windowViewModel = WindowManager.Instance.GetAppWindowViewModel();
            var inMeeting = windowViewModel != null && windowViewModel.RosterViewModel.CurrentMeeting != null;
            switch(cue)
            {
            case Audio.IncomingCall:
            case Audio.OutgoingCall:
            case Audio.NewMessage:
            case Audio.RingBack:
                return !inMeeting;
            case Audio.CallWaiting:
                return inMeeting;
            default:
                return true;
            }
        }

        public void Play(Audio cue, bool repeat = false)
        {
            if (player == null)
            {
                player = new EvmevoMediaPlayer();
            }

            if (ShouldPlay(cue))
            {
                // cuePlaying stays true only after a repeating cue (see the assignment below), so
                // only a loop makes later one-shot cues wait in the queue.
                if (cuePlaying && !repeat)
                {
                    playActions.Enqueue(cue);
                    return;
                }

                player.Open(new Uri(audios[cue], UriKind.Relative));
                if(repeat)
                {
                    player.MediaEnded += Media_Ended;
                }
                player.Position = TimeSpan.MinValue;
                cuePlaying = true;
                player.Play();
                // A one-shot cue resets the flag right away, so it does not hold back the next
                // cue.
                cuePlaying = repeat;
            }
        }

        /// <summary>
        /// Restarts the media from zero each time it ends, which is how repeating cues loop until
        /// Stop detaches this handler.
        /// </summary>
        private void Media_Ended(object sender, EventArgs e)
        {
            player.Position = TimeSpan.Zero;
            player.Play();
        }

        public void Stop()
        {
            // Needs a prior Play, since player is created there.
            player.Stop();
            player.MediaEnded -= Media_Ended;
            cuePlaying = false;
            // The flag is cleared first, so each queued cue goes straight to the player in queue
            // order instead of back into the queue.
            foreach(var action in playActions.ToArray())
            {
                Play(action, false);
            }
            playActions.Clear();
        }
    }
}
