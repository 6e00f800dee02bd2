// Own code: the JSON document classes (values, objects, arrays) the REST code of the cloud providers reads and
// writes, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Newtonsoft.Json.Linq
{
	internal abstract partial class JsonValue
	{
		// Child by property name (objects) or null for other values.
		public virtual JsonValue this[string name]
		{
			// Scalars and arrays give null for any name; only setting throws.
			get { return null; }
			set { throw new InvalidOperationException("Cannot set a member of a JSON value that is not an object."); }
		}

		public virtual JsonValue this[int index]
		{
			get { throw new InvalidOperationException("Cannot index a JSON value that is not an array."); }
		}

		internal JsonValue GetMember(string name)
		{
			return this[name];
		}

		// Text of a value (null stays null).
		internal static string ToText(JsonValue value)
		{
			return (string)value;
		}

		internal static JsonValue FromText(string text)
		{
			return new JsonPrimitive(text);
		}

		public static JsonValue Parse(string text)
		{
			// Null text, text holding only whitespace or separators, and a top-level null all give
			// null. Any text after the first value throws.
			if (text == null)
				return null;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
			{
				if (!reader.Read())
					return null;
				JsonValue value = Read(reader);
				if (reader.Read())
					throw new JsonParseException("Additional text after the JSON value.");
				return value;
			}
		}

		// Reads the value at the reader's current token.
		internal static JsonValue Read(JsonReaderBase reader)
		{
			switch (reader.GetToken())
			{
				case Newtonsoft.Json.JsonToken.StartObject:
					JsonObject obj = new JsonObject();
					while (true)
					{
						if (!reader.Read())
							throw new JsonParseException("Unterminated JSON object.");
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.EndObject)
							return obj;
						if (reader.GetToken() != Newtonsoft.Json.JsonToken.PropertyName)
							throw new JsonParseException("A property name expected.");
						string name = (string)reader.Value;
						if (!reader.Read())
							throw new JsonParseException("A property value expected.");
						// A repeated name replaces the earlier value but keeps its original
						// position.
						obj[name] = Read(reader);
					}
				case Newtonsoft.Json.JsonToken.StartArray:
					JsonArray array = new JsonArray();
					while (true)
					{
						if (!reader.Read())
							throw new JsonParseException("Unterminated JSON array.");
						if (reader.GetToken() == Newtonsoft.Json.JsonToken.EndArray)
							return array;
						array.Add(Read(reader));
					}
				case Newtonsoft.Json.JsonToken.Null:
					// JSON null becomes a C# null rather than a JsonPrimitive, so a null member
					// and a missing member both read as null.
					return null;
				case Newtonsoft.Json.JsonToken.String:
				case Newtonsoft.Json.JsonToken.Integer:
				case Newtonsoft.Json.JsonToken.Float:
				case Newtonsoft.Json.JsonToken.Boolean:
					return new JsonPrimitive(reader.Value);
			}
			throw new JsonParseException("Unexpected JSON token " + reader.GetToken() + ".");
		}

		internal abstract void Write(StringBuilder sb);

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal static void Write(StringBuilder sb, JsonValue value)
		{
			if (value == null)
				sb.Append("null");
			else
				value.Write(sb);
		}

		/// <summary>
		/// A null string converts to null, not to a primitive holding null.
		/// </summary>
		public static implicit operator JsonValue(string value) { return value == null ? null : new JsonPrimitive(value); }
		public static implicit operator JsonValue(bool value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(int value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(long value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(decimal value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(double value) { return new JsonPrimitive(value); }

		private static object Raw(JsonValue value)
		{
			JsonPrimitiveBase p = value as JsonPrimitiveBase;
			return p == null ? null : p.GetRawValue();
		}

		/// <summary>
		/// Objects and arrays give their JSON text. Booleans give lower-case "true"/"false" where
		/// Convert would give "True". Numbers use the invariant culture, so decimal 1.5 gives
		/// "1.5".
		/// </summary>
		public static explicit operator string(JsonValue value)
		{
			if (value == null)
				return null;
			object raw = Raw(value);
			if (!(value is JsonPrimitiveBase))
				return value.ToString();
			if (raw == null)
				return null;
			if (raw is bool)
				return (bool)raw ? "true" : "false";
			return Convert.ToString(raw, CultureInfo.InvariantCulture);
		}

		public static explicit operator bool(JsonValue value)
		{
			// Text must be "true" or "false" in any case. Null, or an object or array, gives
			// false. Numbers give true when non-zero.
			object raw = Raw(value);
			if (raw is string)
				return bool.Parse((string)raw);
			return Convert.ToBoolean(raw, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Null, or an object or array, gives 0. Text is parsed with the invariant culture.
		/// </summary>
		public static explicit operator int(JsonValue value) { return Convert.ToInt32(Raw(value), CultureInfo.InvariantCulture); }
		public static explicit operator long(JsonValue value) { return Convert.ToInt64(Raw(value), CultureInfo.InvariantCulture); }
		public static explicit operator decimal(JsonValue value) { return Convert.ToDecimal(Raw(value), CultureInfo.InvariantCulture); }
		public static explicit operator double(JsonValue value) { return Convert.ToDouble(Raw(value), CultureInfo.InvariantCulture); }
	}

	// A scalar value: f() gives the value read (string, long, decimal, bool) or set.
	internal partial class JsonPrimitiveBase : JsonValue
	{
		private readonly object value;

		internal JsonPrimitiveBase(object value)
		{
			this.value = value;
		}

		internal object GetRawValue()
		{
			return value;
		}

		internal override void Write(StringBuilder sb)
		{
			// Output goes through the invariant culture so a reader using any locale can parse it
			// back.
			object v = value;
			if (v == null || v is DBNull)
				sb.Append("null");
			else if (v is bool)
				sb.Append((bool)v ? "true" : "false");
			else if (v is string || v is char || v is Guid)
				WriteString(sb, v.ToString());
			else if (v is DateTime)
				WriteString(sb, ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
			else if (v is IFormattable && !(v is Enum))
				sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
			else
				WriteString(sb, v.ToString());
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	internal sealed class JsonPrimitive : JsonPrimitiveBase
	{
		public JsonPrimitive(object value) : base(value) { }

		public object Value
		{
			get { return GetRawValue(); }
		}
	}

	// A container (object or array) with a count of members.
	internal abstract class JsonToken : JsonValue
	{
		public abstract int Count { get; }
	}

	internal sealed partial class JsonObject : JsonToken, IEnumerable<KeyValuePair<string, JsonValue>>
	{
		private readonly List<KeyValuePair<string, JsonValue>> members = new List<KeyValuePair<string, JsonValue>>();

		public override int Count
		{
			get { return members.Count; }
		}

		private int IndexOf(string name)
		{
			// Exact, case-sensitive match by linear scan. Members keep insertion order, and Write
			// uses that order.
			for (int i = 0; i < members.Count; i++)
				if (members[i].Key == name)
					return i;
			return -1;
		}

		public override JsonValue this[string name]
		{
			get
			{
				int i = IndexOf(name);
				return i < 0 ? null : members[i].Value;
			}
			set
			{
				int i = IndexOf(name);
				if (i < 0)
					members.Add(new KeyValuePair<string, JsonValue>(name, value));
				else
					members[i] = new KeyValuePair<string, JsonValue>(name, value);
			}
		}

		internal JsonValue Get(string name)
		{
			return this[name];
		}

		internal void Set(string name, JsonValue value)
		{
			this[name] = value;
		}

		/// <summary>
		/// Unlike the indexer, this refuses a name that is already present.
		/// </summary>
		public void Add(string name, JsonValue value)
		{
			if (IndexOf(name) >= 0)
				throw new ArgumentException("The JSON object already has a member named '" + name + "'.");
			members.Add(new KeyValuePair<string, JsonValue>(name, value));
		}

		public bool Remove(string name)
		{
			int i = IndexOf(name);
			if (i < 0)
				return false;
			members.RemoveAt(i);
			return true;
		}

		// Follows a dotted member path; null when a step is missing.
		public JsonValue SelectToken(string path)
		{
			JsonValue current = this;
			foreach (string step in path.Split('.'))
			{
				if (current == null)
					return null;
				current = current[step];
			}
			return current;
		}

		internal static JsonObject ParseObject(string text)
		{
			JsonValue value = JsonValue.Parse(text);
			// Gives null for empty text or a top-level null, and throws for any other value that
			// is not an object.
			if (value != null && !(value is JsonObject))
				throw new JsonParseException("A JSON object expected.");
			return (JsonObject)value;
		}

		internal static JsonObject ReadObject(JsonReaderBase reader)
		{
			// Throws InvalidCastException when the current value is not an object, and gives null
			// at a null token.
			return (JsonObject)JsonValue.Read(reader);
		}

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator()
		{
			return members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < members.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				JsonPrimitiveBase.WriteString(sb, members[i].Key);
				sb.Append(':');
				JsonValue.Write(sb, members[i].Value);
			}
			sb.Append('}');
		}
	}

	internal sealed partial class JsonArray : JsonToken, IEnumerable<JsonValue>
	{
		private readonly List<JsonValue> items = new List<JsonValue>();

		public JsonArray()
		{
		}

		public JsonArray(params JsonValue[] values)
		{
			items.AddRange(values);
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override JsonValue this[int index]
		{
			// An index out of range throws ArgumentOutOfRangeException from the list.
			get { return items[index]; }
		}

		internal JsonValue Get(int index)
		{
			return items[index];
		}

		public void Add(JsonValue value)
		{
			items.Add(value);
		}

		public static new JsonArray Parse(string text)
		{
			JsonValue value = JsonValue.Parse(text);
			// Gives null for empty text or a top-level null, and throws for any other value that
			// is not an array.
			if (value != null && !(value is JsonArray))
				throw new JsonParseException("A JSON array expected.");
			return (JsonArray)value;
		}

		internal static JsonArray ReadArray(JsonReaderBase reader)
		{
			return (JsonArray)JsonValue.Read(reader);
		}

		public IEnumerator<JsonValue> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				JsonValue.Write(sb, items[i]);
			}
			sb.Append(']');
		}
	}
}
