/*
 * Wraps MediaPlayer with virtual Play and Stop that call the base methods.
 */
using System.Windows.Media;
namespace RenveDex.Audio
{
    public class EvmevoMediaPlayer : MediaPlayer
    {
        public EvmevoMediaPlayer()
        {
        }
        public virtual void Play()
        {
            base.Play();
        }

        public virtual void Stop()
        {
            base.Stop();
        }
    }
}
