using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RenveDex.Models.Attributes;
using LitJson;
using System.Reflection;

namespace RenveDex.Models.Serialization {
	/// <summary>
	/// Mark properties on a EvmevoModel so it can be encoded into a JSON document
	/// to be sent to the web framework
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class SerializeTo : Attribute {

		public SerializeTo(String to) {
			To = to;
			Required = true;
		}

		/// <summary>
		/// The name this properties value will be tagged with when serialized in JSON
		/// </summary>
		public string To { get; set; }

		/// <summary>
		/// Not implemented at the moment - should return an exception if the property is not defined
		/// </summary>
		public bool Required { get; set; }

		/// <summary>
		/// The type of the adapter to use to serialize this field
		/// </summary>
		public Type Adapter { get; set; }

		/// <summary>
		/// Extra parameters to be placed in the adaptor's constructor
		/// </summary>
		public object[] AdapterArgs { get; set; }

		/// <summary>
		/// Returns an instance of the Adapter
		/// </summary>
		public virtual IEvmevoJsonSerializationAdapter GetAdapter() {
			if (Adapter == null) return null;
			// A new adapter is created on every call. When AdapterArgs is null, the parameterless
			// constructor is used.
			IEvmevoJsonSerializationAdapter adapter = (IEvmevoJsonSerializationAdapter)Activator.CreateInstance(Adapter, AdapterArgs);
			return adapter;
		}
		
	}

	/// <summary>
	/// Marks a property on a EvmevoModel to output another property value from another object in that object's attributes
	/// </summary>
	public class SerializeRefPropertyTo : SerializeTo {
		private IEvmevoJsonSerializationAdapter _adapter;

		public SerializeRefPropertyTo(String propName, String to)
			: base(to) {
			// This adapter is fixed at construction, so Adapter and AdapterArgs set on this
			// attribute are ignored.
			_adapter = new EvmevoModelReferencePropertyValueSerializationAdapter(propName);
		}

		public override IEvmevoJsonSerializationAdapter GetAdapter() {
			return _adapter;
		}
	}

	public class EvmevoJsonSerializer {
		public static string Serialize(EvmevoModel m) {

			// look to see if they have ResourceInfo defined - if so, tag it with the resource name
			object[] info = m.GetType().GetCustomAttributes(typeof(ResourceInfo), false);
			// Inherit is false, so a ResourceInfo declared only on a base model class is not used
			// and no wrapper is written.
			ResourceInfo i = (info.Length > 0) ? (ResourceInfo)info[0] : null;

			StringBuilder sb = new StringBuilder();
			JsonWriter writer = new JsonWriter(sb);

			WriteEvmevoModel(m, i, writer);

			return sb.ToString();
		}

		public static void WriteEvmevoModel(EvmevoModel m, ResourceInfo info, JsonWriter writer) {

			writer.WriteObjectStart();

			// if the model is being tagged with a resourcename then write that property
			if (info != null && info.RemoteType != null) {
				writer.WritePropertyName(info.RemoteType);
				writer.WriteObjectStart();
			}
			
			PropertyInfo[] props = m.GetType().GetProperties();

			foreach (PropertyInfo p in props) {
				// Inherit is true, so the attribute also counts on inherited properties. Only the
				// first SerializeTo found is used.
				object[] docInfo = p.GetCustomAttributes(typeof(SerializeTo), true);
				if (docInfo.Length > 0) {
					SerializeTo st = docInfo[0] as SerializeTo;
					object value = p.GetValue(m, null);
					if (value == null) continue;

					// Only an unset DateTime (DateTime.MinValue) is skipped; boxed values of other
					// types never equal it, so zero, false and empty strings are still written.
					if (value.Equals(default(System.DateTime))) continue;

					if (st != null) WriteModelElement(value, st.To, st.GetAdapter(), writer);

				}
				
			}

			// if the model is being tagged with a resourcename then write that property
			if (info != null && info.RemoteType != null) writer.WriteObjectEnd();

			writer.WriteObjectEnd();
		}

		/// <summary>
		/// Write a property 
		/// </summary>
		private static void WriteModelElement(
			dynamic value
			, string to
			, IEvmevoJsonSerializationAdapter a
			, JsonWriter writer)
		{
			writer.WritePropertyName(to);
			if (value == null) {
				writer.Write((string)null);
				return;
			}

			Type t = value.GetType();
			// The adapter is used only for model values and for lists of models. Primitive values
			// and primitive lists ignore it.
			if (typeof(EvmevoModel).IsAssignableFrom(t)) {
				// this part is a evmevo model - we either use an adapter to serialize it or we do inline
				if (a != null) a.Write((EvmevoModel)value, writer);
				else WriteEvmevoModel((EvmevoModel)value, null, writer);
			}
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				// if it's a generic list, then getttings its type and see if those items are EvmevoModels
				writer.WriteArrayStart();
				Type[] genericArgs = t.GetGenericArguments();
				Type genericType = genericArgs[0];
				if (typeof(EvmevoModel).IsAssignableFrom(genericType)) {
					dynamic l = value;
					int count = Enumerable.Count(l);
					for (int i = 0; i < count; i++) {
						// we either use an adapter to serialize this or we do inline
						if (a != null) a.Write(Enumerable.ElementAt(l, i), writer);
						else WriteEvmevoModel(Enumerable.ElementAt(l, i), null, writer);
					}
				}
				else {
					dynamic l = value;
					// Items are written by the list's declared element type, so a List<int?> is
					// unwrapped to Int32 in WritePrimitiveValue.
					for (int i = 0; i < l.Count; i++) WritePrimitiveValue(genericType, l[i], writer);
				}
				writer.WriteArrayEnd();
				return;
			}
			else {
				WritePrimitiveValue(t, value, writer);
			}
		}

		public static void WritePrimitiveValue(Type type, object pvalue, JsonWriter writer) {

			// A boxed Nullable reports its underlying type, so this branch only matters when the
			// type comes from a list's generic argument.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
				type = type.GetGenericArguments()[0];
			// The zzz specifier writes the offset as +hh:mm, for example +01:00.
			if (type == typeof(DateTime)) writer.Write(((DateTime)pvalue).ToString("yyyy-MM-ddTHH:mm:sszzz"));
			else if (type == typeof(String)) writer.Write((String)pvalue);
			else if (type == typeof(Int32)) writer.Write((Int32)pvalue);
			else if (type == typeof(Int64)) writer.Write((Int64)pvalue);
			else if (type == typeof(Boolean)) writer.Write((Boolean)pvalue);
			else if (type == typeof(Double)) writer.Write((Double)pvalue);
			else if (type == typeof(Decimal)) writer.Write((Decimal)pvalue);
			else if (type.IsEnum) writer.Write(pvalue.ToString().ToLowerInvariant());
			else throw new ArgumentException("Unsupported Primitive Type in Json encoder: " + type.ToString());
		}
	}

	/// <summary>
	/// Serializes as a single string property referenced on the object 
	/// </summary>
	public class EvmevoModelReferencePropertyValueSerializationAdapter : IEvmevoJsonSerializationAdapter {
		private string _propName;

		public EvmevoModelReferencePropertyValueSerializationAdapter(string propName) {
			_propName = propName;
		}

		public void Write(EvmevoModel m, JsonWriter writer) {
			// find the property by the reference it has
			PropertyInfo propInfo = m.GetType().GetProperty(_propName);
			if (propInfo == null) throw new ArgumentException("Unknown property on " + m.GetType() + ": " + _propName);
			dynamic value = propInfo.GetValue(m, null);
			// A null referenced value is written as JSON null, not skipped.
			if (value == null) writer.Write((string)null);
			else EvmevoJsonSerializer.WritePrimitiveValue(value.GetType(), value, writer);
		}
	}

	/// <summary>
	/// Serialized into a Json object of JSON string to outside world values
	/// </summary>
	public class EvmevoModelReferenceViewSerializationAdapter : IEvmevoJsonSerializationAdapter {
		private string[] _propNames;
		private string[] _toProps;

		/// <summary>
		/// Takes pairs of properties in an array, the first being the attribute on the model, the second being the name sent in the JSON 
		/// </summary>
		public EvmevoModelReferenceViewSerializationAdapter(params string[] propInfo) {
			// The arguments are read as (model property, JSON name) pairs, so four strings give
			// two mappings. An even count is expected.
			_propNames = new String[propInfo.Length / 2];
			_toProps = new String[propInfo.Length / 2];
			int j = 0;
			for (int i = 0; i < propInfo.Length; i += 2) {
				_propNames[j] = propInfo[i];
				_toProps[j] = propInfo[i + 1];
				j += 1;
			}
		}

		public void Write(EvmevoModel m, JsonWriter writer) {
			writer.WriteObjectStart();
			for (int i = 0; i < _propNames.Length; i++) {
				PropertyInfo propInfo = m.GetType().GetProperty(_propNames[i]);
				if (propInfo == null) throw new ArgumentException("Unknown property on " + m.GetType() + ": " + _propNames[i]);
				dynamic value = propInfo.GetValue(m, null);
				writer.WritePropertyName(_toProps[i]);
				if (value == null) writer.Write((string)null);
				else EvmevoJsonSerializer.WritePrimitiveValue(value.GetType(), value, writer);
			}
			writer.WriteObjectEnd();
		}
	}
}
