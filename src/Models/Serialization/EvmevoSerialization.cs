/*
 * Single entry point that turns models into wire JSON and back and looks up each model type's
 * resource info. The JSON work itself is delegated to EvmevoJsonSerializer and
 * EvmevoJsonDeserializer.
 */
using RenveDex.Models;
using RenveDex.Models.Attributes;
using System.Collections.Generic;
using System;
using LitJson;

namespace RenveDex.Models.Serialization
{
    class EvmevoSerialization : IEvmevoSerialization
    {
        /// <summary>
        /// Public, writable static field, so another IEvmevoSerialization can be substituted for
        /// every caller.
        /// </summary>
        public static IEvmevoSerialization Instance = new EvmevoSerialization();

        public string ToWire(EvmevoModel model)
        {
            return EvmevoJsonSerializer.Serialize(model);
        }

        public T FromWire<T>(string json)
        {
            return (T) RawFromWire(typeof (T), json);
        }

        public IList<T> ListFromWire<T>(string json)
        {
            // Passes the element type T, not a list type, and casts the result to IList<T>; a
            // non-list result throws InvalidCastException.
            return (IList<T>) RawFromWire(typeof (T), json);
        }

        public object RawFromWire(Type t, string json)
        {
            return EvmevoJsonDeserializer.Deserialize(t, json);
        }

        public IDictionary<string, object> ExpandURLParameterBindings<T>(T model)
        {
            ResourceInfo resourceInfo = GetResourceInfo<T>();
            return resourceInfo.ExpandParameterBindings(model);
        }

        public ResourceInfo GetResourceInfo<T>()
        {
            ResourceInfo resourceInfo = EvmevoJsonDeserializer.GetResourceInfoForType(typeof (T));
            // Types without resource info fail with ArgumentException before any request is made.
            if (resourceInfo == null)
            {
                throw new ArgumentException("This model is unusable by EvmevoJsonRepository. No resource info on class: " +
                                            typeof (T));
            }

            return resourceInfo;
        }
    }
}
