/*
 * Data-less event; its type alone signals that a call ended.
 */
namespace RenveDex.Events
{
	public class EndCallEvent : EvmevoBaseEvent
	{
	}
}
