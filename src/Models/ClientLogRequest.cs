/*
 * An empty model type with no fields of its own.
 */
namespace RenveDex.Models
{
    public class ClientLogRequest : EvmevoModel
    {
    }
}
