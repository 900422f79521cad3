/*
 * Data-less event; its type alone is the whole message.
 */
namespace RenveDex.Events
{
	public class CloseAllTrayNotificationsEvent : EvmevoBaseEvent
	{
	}
}
