/*
 * Data-less event; its type alone signals a group message request.
 */
namespace RenveDex.Events
{
    public class CreateGroupMessageEvent : EvmevoBaseEvent
    {
    }
}
