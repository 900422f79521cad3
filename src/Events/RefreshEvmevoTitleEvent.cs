/*
 * Data-less event; its type alone signals a title refresh.
 */
namespace RenveDex.Events
{
    public class RefreshEvmevoTitleEvent : EvmevoBaseEvent
    {
    }
}
