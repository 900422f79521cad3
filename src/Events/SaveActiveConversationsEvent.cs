/*
 * Data-less event; its type alone signals saving active conversations.
 */
namespace RenveDex.Events
{
	public class SaveActiveConversationsEvent : EvmevoBaseEvent
	{
	}
}
