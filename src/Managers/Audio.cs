/*
 * Names the sound cues that IAudioManager.Play accepts, numbered from IncomingCall as 0.
 */
namespace RenveDex.Managers
{
    public enum Audio
    {
        IncomingCall,
        OutgoingCall,
        NewMessage,
        CallWaiting,
        RingBack
    }
}
