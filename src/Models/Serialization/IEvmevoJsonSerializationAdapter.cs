/*
 * Writes an EvmevoModel as JSON through a LitJson JsonWriter.
 */
using LitJson;

namespace RenveDex.Models.Serialization
{
    public interface IEvmevoJsonSerializationAdapter
    {
        void Write(EvmevoModel m, JsonWriter writer);
    }
}
