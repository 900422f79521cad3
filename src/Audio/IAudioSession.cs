using System;

namespace RenveDex.Audio
{
    public interface IAudioSession
    {
        /// <summary>
        /// On success ok is called. On failure, error receives a failure code and a message.
        /// </summary>
        void StartSession(long currentUserId, AudioSessionInfo sess, Action ok, Action<AudioClient.audio_client_session_failure_code, string> error);

        void StopSession(Action ok, Action<string> error);

        AudioDevice[] GetAudioDevices();

        bool Muted { get; set; }

        void PlayAudioCue(AudioCue cueId, bool loop = false);

        void StopAudioCue(AudioCue cueId);
    }
}
