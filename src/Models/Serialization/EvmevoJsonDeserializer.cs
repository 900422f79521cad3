/*
 * Turns a JSON string into model objects by reflection over LitJson data. Deserialize picks the
 * array path or the object path. CreateInstance builds each model and can swap in a concrete
 * subclass named in the JSON. UpdateEvmevoModel then fills it by following each DeserializeFrom
 * key path and passing the found value to the model, list, dictionary or primitive reader that
 * matches the property's type. ReadArray and ReadDictionary call back into the same readers for
 * their elements, so nested models are built depth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveDex.Models.Attributes;
using System.Reflection;
using System.Collections;
using RenveDex.Models;
using LitJson;
namespace RenveDex.Models.Serialization
{
    public class EvmevoJsonDeserializer
    {
        /// <summary>
        /// A top-level JSON array yields a List of the given type; anything else is read as a
        /// single model, so type must then derive from EvmevoModel.
        /// </summary>
        public static object Deserialize(Type type, string blob)
        {
            JsonData jd = JsonMapper.ToObject(blob);
            if (jd.IsArray)
            {
                return ReadArray(type, jd);
            }
            else
            {
                return ReadEvmevoModel(type, jd);
            }
        }

        /// <summary>
        /// For dynamic resources the concrete class comes from the JSON: with a DynamicKey value of
        /// "Item" and a base type in RenveDex.Models, the lookup name becomes
        /// "RenveDex.Models.Item", followed by "," and the assembly name when DynamicAssembly is
        /// set. Types that are not dynamic are instantiated as given and need a public
        /// parameterless constructor.
        /// </summary>
        private static EvmevoModel CreateInstance(Type type, JsonData data)
        {
            var info = GetResourceInfoForType(type);
            if (info != null && info.IsDynamic)
            {
                string dtype;
                try
                {
                    dtype = (string)data[info.DynamicKey];
                }
                catch (KeyNotFoundException)
                {
                    throw new ArgumentException("Unable to find type in dynamic model via dynamicKey: " + info.DynamicKey + " baseType is " + type);
                }

                dtype = type.Namespace + "." + dtype;

                if (info.DynamicAssembly != null)
                {
                    dtype += (","  + info.DynamicAssembly);
                }

                // Without an assembly suffix, Type.GetType searches only the calling assembly and
                // the core library, which is why the assembly name is appended.
                var tnew = Type.GetType(dtype);
                if (tnew == null)
                {
                    throw new SystemException("Could not find class for " + dtype + ". Could server not be sending right classname in " + info.DynamicKey + " or is the model located in a different assembly? Use DynamicAssembly attribute of ResourceInfo to specify where the dynamic model is defined.");
                }
                type = tnew;
            }
            return (EvmevoModel)Activator.CreateInstance(type);
        }

        public static ResourceInfo GetResourceInfoForType(Type t)
        {
            // Because inherit is false, only a ResourceInfo declared directly on t counts; a
            // subclass without its own attribute yields null and is never treated as dynamic.
            object[] fmts = t.GetCustomAttributes(typeof(ResourceInfo), false);
            if (fmts.Count() == 0)
            {
                return null;
            }
            return (ResourceInfo)fmts[0];
        }

        public static object ReadArray(Type listType, JsonData array)
        {
            // Builds a List<listType> at runtime. Model element types go through ReadEvmevoModel
            // and all others through ReadPrimitiveValue, which throws on element types it does not
            // support.
            var iist = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(listType));
            if (typeof(EvmevoModel).IsAssignableFrom(listType))
            {
                foreach (JsonData d in array)
                {
                    var x = ReadEvmevoModel(listType, d);
                    iist.Add(x);
                }
            }
            else
            {
                foreach (JsonData d in array)
                {
                    var x = ReadPrimitiveValue(listType, d);
                    iist.Add(x);
                }
            }
            return iist;
        }

        public static object ReadDictionary(Type dictType, JsonData data)
        {
            IDictionary iist = (IDictionary)Activator.CreateInstance(dictType);
            // Keys are copied verbatim from the JSON object, so dictType needs string keys; only
            // its value type, the second generic argument, chooses the reader.
            Type childType = dictType.GetGenericArguments()[1];
            if (typeof(EvmevoModel).IsAssignableFrom(childType))
            {
                foreach (string key in data.Keys)
                {
                    var x = ReadEvmevoModel(childType, data[key]);
                    iist[key] = x;
                }
            }
            else
            {
                foreach (string key in data.Keys)
                {
                    var x = ReadPrimitiveValue(childType, data[key]);
                    iist[key] = x;
                }
            }
            return iist;
        }

        public static EvmevoModel UpdateEvmevoModel(EvmevoModel instance, JsonData obj)
        {
            // A null JSON value yields null rather than the untouched instance.
            if (obj == null)
            {
                return null;
            }
            var t = instance.GetType();
            var props = t.GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo pinfo in props)
            {
                // Only properties carrying DeserializeFrom are filled; other public properties
                // keep their constructed values.
                object[] attributes = pinfo.GetCustomAttributes(typeof(DeserializeFrom), true);
                if (attributes.Length > 0)
                {
                    var inf = attributes[0] as DeserializeFrom;
                    JsonData pvalue = obj;
                    // Walks the key path one component at a time. Empty components are skipped, so
                    // a path made only of empty components leaves pvalue as the whole object.
                    foreach (string subkey in inf.KeyPathComponents)
                    {
                        if (String.IsNullOrEmpty(subkey))
                        {
                            continue;
                        } 
                        // A missing key abandons the path, and the property keeps its current
                        // value instead of being cleared.
                        if (!pvalue.Keys.Contains(subkey))
                        {
                            pvalue = null;
                            break;
                        }
                        else
                        {
                            pvalue = pvalue[subkey];
                        }
                    }
                    if (pvalue == null)
                    {
                        continue;
                    }
                    var ptype = pinfo.PropertyType;
                    // The order of checks matters: model types come first, then List<>, then
                    // Dictionary<,>, and everything else falls to ReadPrimitiveValue, so arrays or
                    // other collection types end in its exception.
                    if (typeof(EvmevoModel).IsAssignableFrom(ptype))
                    {
                        var model = ReadEvmevoModel(ptype, pvalue);
                        pinfo.SetValue(instance, model, null);
                    }
                    else if (ptype.IsGenericType && ptype.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var typs = ptype.GetGenericArguments();
                        var childType = typs[0];
                        pinfo.SetValue(instance, ReadArray(childType, pvalue), null);
                    }
                    else if (ptype.IsGenericType && typeof(Dictionary<,>).IsAssignableFrom(ptype.GetGenericTypeDefinition()))
                    {
                        pinfo.SetValue(instance, ReadDictionary(ptype, pvalue), null);
                    }
                    else
                    {
                        pinfo.SetValue(instance, ReadPrimitiveValue(ptype, pvalue), null);
                    }
                }
            }
            return instance;
        }

        public static EvmevoModel ReadEvmevoModel(Type t, JsonData obj)
        {
            var instance = CreateInstance(t, obj);
            return UpdateEvmevoModel(instance, obj);
        }

        public static object ReadPrimitiveValue(Type type, JsonData pvalue)
        {
            // Nullable<T> is unwrapped first, so int? and int share a branch.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GetGenericArguments()[0];
            }
            if (type == typeof(DateTime))
            {
                // Dates must arrive as strings and are parsed under the current culture.
                DateTime date = DateTime.Parse((string)pvalue);
                return date;
            }
            if (type == typeof(string))
            {
                return (string)pvalue;
            }
            if (type == typeof(Int32))
            {
                return (int)pvalue;
            }
            if (type == typeof(Int64))
            {
                // LitJson keeps small numbers as int and larger ones as long. The int cast is
                // tried first and, when it throws, the long cast is used, so both 42 and
                // 5000000000 read as Int64.
                try
                {
                    return (Int64)(int)(pvalue);
                }
                catch (Exception)
                {
                    return (Int64)pvalue;
                }
            }
            if (type == typeof(bool))
            {
                return (bool)pvalue;
            }
            if (type == typeof(double))
            {
                // Accepts integral JSON too: 3 becomes 3.0 through the int branch.
                return pvalue.IsInt ? (double)(int)pvalue : pvalue.IsLong ? (double)(long)pvalue : (double)pvalue;
            }
            if (type == typeof(decimal))
            {
                // Checks double, then int, and treats anything else as long; 1.5 takes the double
                // branch and 7 the int branch.
                return pvalue.IsDouble ? (decimal)(double)pvalue : pvalue.IsInt ? (decimal)(int)pvalue : (decimal)((Int64)pvalue);
            }
            // Enums accept either a name, matched case-insensitively, or an integer, which
            // ToObject converts whether or not it is a defined member.
            if (type.IsEnum && (pvalue.IsString))
            {
                return Enum.Parse(type, (string)pvalue, true);
            }
            if (type.IsEnum && (pvalue.IsInt))
            {
                return Enum.ToObject(type, (int)pvalue);
            }
            // Any other target type, or an enum given as neither a string nor an int, ends here.
            throw new ArgumentException("Unsupported Primitive Type in Json decoder: " + type);
        }
    }
}
