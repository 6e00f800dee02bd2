// Own code: the members of the JSON document classes that the SugarCRM REST code (066) reads: the kind of a value,
// typed reads, the members of an object as properties, and values made from .NET objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Newtonsoft.Json.Linq
{
	internal enum JTokenType
	{
		None,
		Object,
		Array,
		Integer,
		Float,
		String,
		Boolean,
		Null,
		Date,
		Property
	}

	internal abstract partial class JsonValue
	{
		public virtual JTokenType Type
		{
			get { return JTokenType.None; }
		}

		internal JTokenType GetTokenType()
		{
			return Type;
		}

		/// <summary>
		/// The key must be a string; any other type throws InvalidCastException.
		/// </summary>
		internal JsonValue GetMember(object key)
		{
			return this[(string)key];
		}

		public T Value<T>()
		{
			return ConvertTo<T>(this);
		}

		private static T ConvertTo<T>(JsonValue value)
		{
			// For objects and arrays the value itself is the raw value, so Value<JsonObject>()
			// returns it unchanged through the "raw is T" check.
			object raw = value is JsonPrimitiveBase ? ((JsonPrimitiveBase)value).GetRawValue() : value;
			// A null raw value gives default(T): 0 for int, null for string or int?.
			if (raw == null)
				return default(T);
			if (raw is T)
				return (T)raw;
			// Goes through the string operator, so booleans become "true"/"false" and numbers use
			// invariant text.
			if (typeof(T) == typeof(string))
				return (T)(object)(string)value;
			// Nullable targets convert to their underlying type. A null raw value has already
			// returned above.
			Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (target == typeof(DateTime))
				return (T)(object)ToDateTime(value);
			if (target == typeof(DateTimeOffset))
				return (T)(object)ToDateTimeOffset(value);
			if (target == typeof(bool))
				return (T)(object)(bool)value;
			// Converts with the invariant culture. For example, a long 42 read as int gives 42,
			// and a decimal 1.5 read as int rounds to even, giving 2.
			return (T)Convert.ChangeType(raw, target, CultureInfo.InvariantCulture);
		}

		public static JsonValue FromObject(object value)
		{
			if (value is JsonValue)
				return (JsonValue)value;
			return new JsonPrimitive(value);
		}

		internal static int ToInt32(JsonValue value)
		{
			return ConvertTo<int>(value);
		}

		internal static DateTime ReadDateTime(JsonValue value)
		{
			return ToDateTime(value);
		}

		internal static DateTimeOffset ReadDateTimeOffset(JsonValue value)
		{
			return ToDateTimeOffset(value);
		}

		private static DateTime ToDateTime(JsonValue value)
		{
			// Throws InvalidCastException when the value is not a primitive.
			object raw = ((JsonPrimitiveBase)value).GetRawValue();
			if (raw is DateTime)
				return (DateTime)raw;
			// Drops the offset and keeps the clock time as written.
			if (raw is DateTimeOffset)
				return ((DateTimeOffset)raw).DateTime;
			// RoundtripKind gives a Utc DateTime for text ending in Z and an Unspecified one for
			// text with no offset.
			return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		private static DateTimeOffset ToDateTimeOffset(JsonValue value)
		{
			object raw = ((JsonPrimitiveBase)value).GetRawValue();
			if (raw is DateTimeOffset)
				return (DateTimeOffset)raw;
			// A Local or Unspecified DateTime takes the machine's local offset; a Utc one gets
			// offset zero.
			if (raw is DateTime)
				return new DateTimeOffset((DateTime)raw);
			return DateTimeOffset.Parse((string)value, CultureInfo.InvariantCulture);
		}
	}

	internal partial class JsonPrimitiveBase
	{
		public override JTokenType Type
		{
			get
			{
				object v = GetRawValue();
				// DBNull counts as Null. Any type not listed below, enums included, reports
				// Integer.
				if (v == null || v is DBNull)
					return JTokenType.Null;
				if (v is string || v is char || v is Guid)
					return JTokenType.String;
				if (v is bool)
					return JTokenType.Boolean;
				if (v is DateTime || v is DateTimeOffset)
					return JTokenType.Date;
				if (v is float || v is double || v is decimal)
					return JTokenType.Float;
				return JTokenType.Integer;
			}
		}

		public object Value
		{
			get { return GetRawValue(); }
		}

		public static JsonPrimitiveBase CreateString(string value)
		{
			return new JsonPrimitive(value);
		}
	}

	// A member of an object: its name and value.
	internal sealed class JProperty : JsonValue
	{
		public JProperty(string name, JsonValue value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public new JsonValue Value { get; private set; }

		public override JTokenType Type
		{
			get { return JTokenType.Property; }
		}

		internal override void Write(System.Text.StringBuilder sb)
		{
			JsonPrimitiveBase.WriteString(sb, Name);
			sb.Append(':');
			JsonValue.Write(sb, Value);
		}
	}

	internal sealed partial class JsonObject : IEnumerable<JsonValue>
	{
		public override JTokenType Type
		{
			get { return JTokenType.Object; }
		}

		public IEnumerable<JProperty> Properties()
		{
			// The list is built up front, so members added to the object afterwards are not in it.
			List<JProperty> properties = new List<JProperty>();
			foreach (KeyValuePair<string, JsonValue> member in (IEnumerable<KeyValuePair<string, JsonValue>>)this)
				properties.Add(new JProperty(member.Key, member.Value));
			return properties;
		}

		IEnumerator<JsonValue> IEnumerable<JsonValue>.GetEnumerator()
		{
			// Enumerating the object as JsonValue yields JProperty items, not the bare member
			// values.
			return Properties().Cast<JsonValue>().GetEnumerator();
		}
	}

	internal sealed partial class JsonArray
	{
		// An array of one item (the content).
		public JsonArray(object content)
		{
			// A null content becomes a JsonPrimitive holding null, so the array has one item, not
			// zero.
			items.Add(FromObject(content));
		}

		public override JTokenType Type
		{
			get { return JTokenType.Array; }
		}
	}
}
