// Own code: the JSON reader the REST clients of the cloud providers parse replies with (written from its callers).
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Newtonsoft.Json
{
	internal enum JsonToken
	{
		None,
		StartObject,
		StartArray,
		PropertyName,
		String,
		Integer,
		Float,
		Boolean,
		Null,
		EndObject,
		EndArray
	}

	internal sealed class JsonParseException : Exception
	{
		public JsonParseException(string message) : base(message) { }
	}

	internal abstract class JsonReaderBase : IDisposable
	{
		internal abstract bool Read();
		internal abstract JsonToken GetToken();
		internal abstract object Value { get; }
		public abstract void Dispose();
	}

	// Reads a JSON text token by token: Read() moves to the next token, GetToken() gives its kind, Value its value.
	internal sealed class JsonTextReader : JsonReaderBase
	{
		private readonly TextReader reader;
		private JsonToken token;
		private object value;

		public JsonTextReader(TextReader reader)
		{
			this.reader = reader;
		}

		internal override JsonToken GetToken() { return token; }
		internal override object Value { get { return value; } }

		private void SkipSpaces()
		{
			// Commas and colons are skipped as if they were whitespace. The reader does not check
			// where they sit, so "[1 2]" reads as two items.
			while (true)
			{
				int c = reader.Peek();
				if (c == ',' || c == ':' || (c >= 0 && char.IsWhiteSpace((char)c)))
					reader.Read();
				else
					return;
			}
		}

		internal override bool Read()
		{
			SkipSpaces();
			int c = reader.Peek();
			// Reset so that structural tokens and null report a null Value.
			value = null;
			if (c < 0)
			{
				token = JsonToken.None;
				return false;
			}
			switch ((char)c)
			{
				case '{': reader.Read(); token = JsonToken.StartObject; return true;
				case '[': reader.Read(); token = JsonToken.StartArray; return true;
				case '}': reader.Read(); token = JsonToken.EndObject; return true;
				case ']': reader.Read(); token = JsonToken.EndArray; return true;
				case '"':
					value = ReadString();
					// Only whitespace is skipped before looking for ':'. Any string followed by a
					// colon is taken as a property name.
					SkipWhite();
					if (reader.Peek() == ':')
					{
						reader.Read();
						token = JsonToken.PropertyName;
					}
					else
						token = JsonToken.String;
					return true;
			}
			// Anything else is read as a bare word up to a delimiter: true, false, null or a
			// number.
			StringBuilder sb = new StringBuilder();
			while (reader.Peek() >= 0 && "{}[],: \t\r\n".IndexOf((char)reader.Peek()) < 0)
				sb.Append((char)reader.Read());
			string text = sb.ToString();
			switch (text)
			{
				case "true": token = JsonToken.Boolean; value = true; return true;
				case "false": token = JsonToken.Boolean; value = false; return true;
				case "null": token = JsonToken.Null; return true;
			}
			long l;
			// Integers are tried first so whole numbers stay exact as long. A whole number beyond
			// long range falls through to decimal, for example 2^63 gives 9223372036854775808.
			// Beyond decimal range it falls through to double.
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				token = JsonToken.Integer;
				value = l;
				return true;
			}
			decimal d;
			double dbl;
			if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				token = JsonToken.Float;
				value = d;
				return true;
			}
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out dbl))
			{
				token = JsonToken.Float;
				value = dbl;
				return true;
			}
			throw new JsonParseException("Unexpected JSON text '" + text + "'.");
		}

		private void SkipWhite()
		{
			while (reader.Peek() >= 0 && char.IsWhiteSpace((char)reader.Peek()))
				reader.Read();
		}

		/// <summary>
		/// Called with the reader on the opening quote, which the first Read consumes.
		/// </summary>
		private string ReadString()
		{
			reader.Read();
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				int c = reader.Read();
				if (c < 0)
					throw new JsonParseException("Unterminated JSON string.");
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append((char)c);
					continue;
				}
				c = reader.Read();
				switch (c)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						char[] hex = new char[4];
						// Exactly four characters are read as hex.
						reader.Read(hex, 0, 4);
						sb.Append((char)int.Parse(new string(hex), NumberStyles.HexNumber));
						break;
					// Escaped quote, backslash, slash and any other escaped character are appended
					// as they are.
					default: sb.Append((char)c); break;
				}
			}
		}

		public override void Dispose()
		{
			reader.Dispose();
		}
	}
}
