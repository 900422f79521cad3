/*
 * Converts models, single or in lists, to and from wire strings. It also expands a model's URL
 * parameter bindings into a dictionary and exposes a type's ResourceInfo.
 */
using System.Collections.Generic;
using RenveDex.Models.Attributes;

namespace RenveDex.Models.Serialization
{
    public interface IEvmevoSerialization
    {
        string ToWire(EvmevoModel model);
        T FromWire<T>(string json);
        IList<T> ListFromWire<T>(string json);
        IDictionary<string, object> ExpandURLParameterBindings<T>(T model);
        ResourceInfo GetResourceInfo<T>();
    }
}
