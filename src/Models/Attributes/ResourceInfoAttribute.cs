/*
 * Declares a class attribute carrying a resource URL template and optional remote-type and dynamic
 * settings. ExpandParameterBindings turns a flat name/path array into a dictionary by resolving
 * each dotted path on an instance through reflection; with { "room_id", "ChatRoom.Id" } it returns
 * room_id mapped to instance.ChatRoom.Id.
 */
using System;
using System.Collections.Generic;

namespace RenveDex.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ResourceInfo : Attribute
    {
        /// <summary>
        /// Only the URL is positional; DynamicKey gets a fixed default, and the other settings come
        /// from named arguments where the attribute is applied.
        /// </summary>
        public ResourceInfo(String resourceUrl)
        {
            this.ResourceURL = resourceUrl;
            this.DynamicKey  = "klass";
        }

        public String   RemoteType           { get; set; }
        public String   ResourceURL          { get; set; }
        public String[] URLParameterBindings { get; set; }
        public Boolean  IsDynamic            { get; set; }
        public String   DynamicKey           { get; set; }
        public String   DynamicAssembly      { get; set; }

        public IDictionary<string, object> ExpandParameterBindings(object instance) {
            Dictionary<string,object> parms = new Dictionary<string, object>();
            if (this.URLParameterBindings == null) return parms;

            // Pairs are read as key then path, so the array needs an even length: with an odd
            // length the last i+1 index throws. A repeated key keeps the later pair's value.
            for (int i = 0; i < this.URLParameterBindings.Length; i += 2) {
                parms[this.URLParameterBindings[i]] = ReflectOnPath(instance, this.URLParameterBindings[i+1]);
            }

            return parms;
        }

        /**
         * Helper function. Returns a potentially nested property value.
         * Example: "abcd.efg.hij" will evaluate to instance.abcd.efg.hij
         */
        private static object ReflectOnPath(object o, String path)
        {
            object bindingValue = o;
            var components = path.Split('.');

            foreach (var comp in components)
            {
                var pi = bindingValue.GetType().GetProperty(comp);
                if (pi == null)
                    throw new ArgumentException("Bad url parameter binding. No such property: " + comp + " in path: " + path);

                bindingValue = bindingValue.GetType().GetProperty(comp).GetValue(bindingValue, null);
                // A null final value also throws, so a binding never yields null.
                if (bindingValue == null)
                    throw new ArgumentException("Bad url parameter binding. Null valued component: " + comp + " in path: " + path);
            }

            return bindingValue;
        }
    }
}
