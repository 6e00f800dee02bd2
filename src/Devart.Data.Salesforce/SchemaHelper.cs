// Own code: the SOQL text helpers (SchemaHelper: literals, the base query of an object, field copies) and the
// name and type helpers (NameQuoting: quoting, reserved words, the DbType/SalesforceType mapping) that the
// operations, the command builder, the loader and the metadata factory call.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce
{
	internal static class SchemaHelper
	{
		// The refresh time of a table that was never loaded.
		internal static readonly DateTime InitialDateTimeValue = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// A SOQL string literal.
		internal static string ToSoqlString(string value)
		{
			if (value == null)
				return "null";
			StringBuilder text = new StringBuilder("'");
			foreach (char c in value)
			{
				switch (c)
				{
					case '\'': text.Append("\\'"); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					default: text.Append(c); break;
				}
			}
			return text.Append('\'').ToString();
		}

		// A SOQL date-time literal (UTC).
		internal static string ToSoqlDateTime(DateTime value)
		{
			// ToUniversalTime takes a value of unspecified kind as local time before converting.
			return value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
		}

		// A SOQL date literal.
		internal static string ToSoqlDate(DateTime value)
		{
			// No time zone conversion here, unlike ToSoqlDateTime: the date part is written as the
			// value holds it.
			return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		// The query of the ids of the rows the WHERE clause selects; parameters stay as {n} slots.
		internal static string Compose(SqlExpression where, ParameterInfo[] parameters, string objectName)
		{
			// The object name goes into the text as given, without quoting.
			string query = "SELECT Id FROM " + objectName;
			if (where != null)
				query += " WHERE " + SqlTranslator.ToSql(where, parameters);
			return query;
		}

		// The text of a value as the SOAP API takes it in a record's field.
		internal static string ToSoapText(DbType type, object value)
		{
			// Null and DBNull both give null.
			if (value == null || value == DBNull.Value)
				return null;
			switch (type)
			{
				case DbType.Boolean:
					return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "true" : "false";
				case DbType.Date:
					return ToSoqlDate(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
				case DbType.DateTime:
				case DbType.DateTime2:
				case DbType.DateTimeOffset:
					return ToSoqlDateTime(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
				case DbType.Time:
					// A TimeSpan keeps only its Hours component in hh, so 1 day and 2 hours gives
					// "02:00:00.000Z".
					return value is TimeSpan ? ((TimeSpan)value).ToString("hh\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture) + "Z" : Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + "Z";
				case DbType.Binary:
					return Convert.ToBase64String((byte[])value);
				case DbType.Double:
				case DbType.Single:
				case DbType.Decimal:
				case DbType.Currency:
					// Decimal and Currency pass through double, so they carry at most a double's
					// precision.
					return SerializeDouble(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		// The DbType of a constant of the SQL text.
		internal static DbType GetConstantDbType(SqlDataType type)
		{
			switch (type)
			{
				case SqlDataType.Boolean: return DbType.Boolean;
				case SqlDataType.Byte: return DbType.Byte;
				case SqlDataType.Int16: return DbType.Int16;
				case SqlDataType.Int32: return DbType.Int32;
				case SqlDataType.Int64: return DbType.Int64;
				case SqlDataType.Single: return DbType.Single;
				case SqlDataType.Double: return DbType.Double;
				case SqlDataType.Decimal: return DbType.Decimal;
				case SqlDataType.Date: return DbType.Date;
				case SqlDataType.DateTime: return DbType.DateTime;
				case SqlDataType.Time: return DbType.Time;
				case SqlDataType.Guid: return DbType.Guid;
				case SqlDataType.Binary: return DbType.Binary;
				default: return DbType.String;
			}
		}

		internal static string SerializeDouble(double value)
		{
			// "R" with the invariant culture round-trips the double and always uses '.', e.g. 0.1
			// gives "0.1".
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		internal static string SerializeDate(DateTime value)
		{
			return ToSoqlDateTime(value);
		}

		// A parameter value as a SOQL literal.
		internal static string FormatValue(DbType type, object value)
		{
			switch (type)
			{
				case DbType.String:
				case DbType.AnsiString:
				case DbType.StringFixedLength:
				case DbType.AnsiStringFixedLength:
				case DbType.Guid:
					return ToSoqlString(Convert.ToString(value, CultureInfo.InvariantCulture));
				case DbType.Date:
					return ToSoqlDate(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
				case DbType.DateTime:
				case DbType.DateTime2:
				case DbType.DateTimeOffset:
				case DbType.Time:
					return ToSoqlDateTime(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
				case DbType.Boolean:
					return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "true" : "false";
				default:
					return value is string ? ToSoqlString((string)value) : Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		// The query of all queryable fields of an object, and those fields.
		internal static string GetBaseQuery(IObjectInfo table, out FieldInfoCollection fields)
		{
			fields = new FieldInfoCollection();
			StringBuilder query = new StringBuilder("SELECT ");
			bool first = true;
			foreach (IFieldInfo field in table.Fields)
			{
				if (!first)
					query.Append(", ");
				first = false;
				query.Append(field.ApiName);
				FieldInfo info = new FieldInfo();
				CopyField(field, info);
				// Set after CopyField, so the object's name replaces the one taken from the
				// field's parent.
				info.Table = table.Name;
				fields.Add(info);
			}
			return query.Append(" FROM ").Append(table.ApiName).ToString();
		}

		internal static void CopyField(IFieldInfo source, FieldInfo target)
		{
			target.Name = source.Name;
			target.DbType = source.DbType;
			target.Size = source.Length;
			target.NumericPrecision = (short)source.Precision;
			target.NumericScale = (short)source.Scale;
			target.AllowDBNull = source.IsNullable;
			// Read-only when computed, or when neither insert nor update is allowed. A field that
			// allows only update stays writable.
			target.IsReadOnly = source.IsComputed || (source.Operations & (DmlOperations.Insert | DmlOperations.Update)) == DmlOperations.None;
			target.IsKey = source.IsID;
			target.IsUnique = source.IsUnique || source.IsID;
			if (source.Parent != null)
				target.Table = source.Parent.Name;
		}

		internal static void CopyFieldInfo(IFieldInfo source, FieldInfo target)
		{
			CopyField(source, target);
		}
	}

	internal static class NameQuoting
	{
		/// <summary>
		/// Upper case, because QuoteIfNeed compares against ToUpperInvariant of the name.
		/// </summary>
		private static readonly string[] reservedWords =
		{
			"AND", "ASC", "DESC", "EXCLUDES", "FIRST", "FROM", "GROUP", "HAVING", "IN", "INCLUDES", "LAST", "LIKE",
			"LIMIT", "NOT", "NULL", "NULLS", "OR", "SELECT", "WHERE", "WITH"
		};

		// SOQL compares names and keywords without regard to case.
		internal static StringComparison GetNameComparison()
		{
			return StringComparison.OrdinalIgnoreCase;
		}

		internal static IEnumerable<string> GetReservedWords()
		{
			return reservedWords;
		}

		// Sets a property of a WCF binding when this runtime's binding has it.
		internal static void SetProperty(object target, string name, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanWrite)
				property.SetValue(target, value, null);
		}

		/// <summary>
		/// A name that starts with a quote is kept as given. Any character other than a letter,
		/// digit or underscore quotes the whole name with inner quotes doubled, so My Field gives
		/// "My Field". A reserved word is quoted too, so Select gives "Select", and Name stays as
		/// it is.
		/// </summary>
		internal static string QuoteIfNeed(string name)
		{
			if (string.IsNullOrEmpty(name) || name.StartsWith("\"", StringComparison.Ordinal))
				return name;
			foreach (char c in name)
				if (!char.IsLetterOrDigit(c) && c != '_')
					return "\"" + name.Replace("\"", "\"\"") + "\"";
			return Array.IndexOf(reservedWords, name.ToUpperInvariant()) >= 0 ? "\"" + name + "\"" : name;
		}

		/// <summary>
		/// Needs a quote at both ends and a length of at least 2, so a lone " comes back as is.
		/// Doubled inner quotes are undoubled.
		/// </summary>
		internal static string UnquoteIfNeed(string name)
		{
			if (name != null && name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"')
				return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
			return name;
		}

		// The DbType of a type name of the metadata (the SalesforceType names).
		internal static DbType GetDbType(string typeName)
		{
			SalesforceType type;
			// Case is ignored. As Enum.TryParse does, a numeric text parses to the value of that
			// number, and any other unknown name gives String.
			if (!Enum.TryParse(typeName, true, out type))
				return DbType.String;
			return ToDbType(type);
		}

		// The .NET type name of a DbType.
		internal static string GetTypeName(DbType type)
		{
			switch (type)
			{
				case DbType.Boolean: return typeof(bool).FullName;
				case DbType.Byte: return typeof(byte).FullName;
				case DbType.Int16: return typeof(short).FullName;
				case DbType.Int32: return typeof(int).FullName;
				case DbType.Int64: return typeof(long).FullName;
				case DbType.Double: return typeof(double).FullName;
				case DbType.Decimal: return typeof(decimal).FullName;
				case DbType.Date:
				case DbType.DateTime: return typeof(DateTime).FullName;
				case DbType.Time: return typeof(TimeSpan).FullName;
				case DbType.Binary: return typeof(byte[]).FullName;
				default: return typeof(string).FullName;
			}
		}

		/// <summary>
		/// Not the inverse of ToSalesforceType: Int16 maps to Int and back to Int32, and Decimal
		/// maps to Double and back to Double.
		/// </summary>
		internal static DbType ToDbType(SalesforceType type)
		{
			switch (type)
			{
				case SalesforceType.Boolean: return DbType.Boolean;
				case SalesforceType.Byte: return DbType.Byte;
				case SalesforceType.Int: return DbType.Int32;
				case SalesforceType.Double: return DbType.Double;
				case SalesforceType.Date: return DbType.Date;
				case SalesforceType.DateTime: return DbType.DateTime;
				case SalesforceType.Time: return DbType.Time;
				case SalesforceType.Binary: return DbType.Binary;
				default: return DbType.String;
			}
		}

		internal static SalesforceType ToSalesforceType(DbType type)
		{
			switch (type)
			{
				case DbType.Boolean: return SalesforceType.Boolean;
				case DbType.Byte:
				case DbType.SByte: return SalesforceType.Byte;
				case DbType.Int16:
				case DbType.Int32:
				case DbType.Int64:
				case DbType.UInt16:
				case DbType.UInt32:
				case DbType.UInt64: return SalesforceType.Int;
				case DbType.Single:
				case DbType.Double:
				case DbType.Decimal:
				case DbType.Currency:
				case DbType.VarNumeric: return SalesforceType.Double;
				case DbType.Date: return SalesforceType.Date;
				case DbType.DateTime:
				case DbType.DateTime2:
				case DbType.DateTimeOffset: return SalesforceType.DateTime;
				case DbType.Time: return SalesforceType.Time;
				case DbType.Binary: return SalesforceType.Binary;
				default: return SalesforceType.String;
			}
		}
	}
}
