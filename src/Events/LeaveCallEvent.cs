/*
 * Data-less event; its type alone signals leaving a call.
 */
namespace RenveDex.Events
{
	public class LeaveCallEvent : EvmevoBaseEvent
	{
	}
}
