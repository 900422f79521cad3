/*
 * Plays one Audio cue, repeating it when repeat is true, and ends playback with Stop.
 */
namespace RenveDex.Managers
{
    public interface IAudioManager
    {
        void Play(Audio cue, bool repeat = false);
        void Stop();
    }
}
