/*
 * Data-less event; its type alone signals showing the main window.
 */
namespace RenveDex.Events
{
    public class ShowMainWindowEvent : EvmevoBaseEvent
    {
    }
}
