/*
 * Static helpers for the Salesforce provider. They quote identifiers against keywords taken from
 * the SQL-92 token table and convert between DbType, native type names, SalesforceType, CLR types
 * and field type names. Round trips are not exact, because several DbTypes share one target and
 * come back as another. Unknown inputs throw, except in FromFieldTypeName, which falls back to
 * String.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using System.Data;
using System.Reflection;

namespace Devart.Data.Salesforce
{
  internal class SalesforceHelper
  {
    /// <summary>
    /// Quotes only names that IsReservedWord matches. Other names, including already quoted ones,
    /// come back unchanged, because a leading quote is never the letter that every kept keyword
    /// starts with.
    /// </summary>
    internal static string QuoteIdentifier(string name)
    {
      if (IsReservedWord(name))
        return "\"" + name + "\"";
      return name;
    }

    /// <summary>
    /// Lowercases with the invariant culture before the lookup, so only lowercase entries in the
    /// set can ever match. A null name throws.
    /// </summary>
    internal static bool IsReservedWord(string name)
    {
      return GetKeywords().Contains(name.ToLowerInvariant());
    }

    /// <summary>
    /// Strips one pair of enclosing double quotes: "Id" gives Id and "" gives an empty string.
    /// Null, one-character names and names quoted on one side only are returned as given, and inner
    /// quotes are left alone.
    /// </summary>
    internal static string UnquoteIdentifier(string name)
    {
      if (string.IsNullOrEmpty(name) || name.Length < 2)
        return name;
      int last = name.Length - 1;
      if (name[0] != '"' || name[last] != '"')
        return name;

      return name.Substring(1, last - 1);
    }

    private static HashSet<string> keywords;

    internal static System.Collections.Generic.HashSet<string> GetKeywords()
    {
      if (keywords == null)
      {
        // Keeps only tokens that start with a letter, so operator and punctuation tokens never
        // count as reserved words.
        keywords = new HashSet<string>(
          from token in Devart.Data.Internal.Parser.Sql92Tokens.Tokens.Keys
          where char.IsLetter(token[0])
          select token);
      }
      return keywords;
    }

    /// <summary>
    /// Int16, Int32 and Int64 all become INT, which FromNativeTypeName reads back as Int32.
    /// StringFixedLength likewise comes back as String. Any unlisted DbType, such as Decimal,
    /// throws NotSupportedException.
    /// </summary>
    internal static string ToNativeTypeName(DbType dbType)
    {
      switch (dbType)
      {
        case DbType.String:
        case DbType.StringFixedLength:
          return "STRING";
        case DbType.Int16:
        case DbType.Int32:
        case DbType.Int64:
          return "INT";
        case DbType.DateTime:
          return "DATETIME";
        case DbType.Date:
          return "DATE";
        case DbType.Time:
          return "TIME";
        case DbType.Double:
          return "DOUBLE";
        case DbType.Boolean:
          return "BOOLEAN";
        case DbType.Binary:
          return "BINARY";
        case DbType.Byte:
          return "BYTE";
        default:
          throw new NotSupportedException(string.Format("Unexpected DbType '{0}'.", dbType));
      }
    }

    /// <summary>
    /// Matching is case-sensitive, so only the upper-case names that ToNativeTypeName emits are
    /// accepted; 'int' throws.
    /// </summary>
    internal static DbType FromNativeTypeName(string typeName)
    {
      switch (typeName)
      {
        case "STRING":
          return DbType.String;
        case "INT":
          return DbType.Int32;
        case "DATE":
          return DbType.Date;
        case "DATETIME":
          return DbType.DateTime;
        case "TIME":
          return DbType.Time;
        case "DOUBLE":
          return DbType.Double;
        case "BOOLEAN":
          return DbType.Boolean;
        case "BINARY":
          return DbType.Binary;
        case "BYTE":
          return DbType.Byte;
        default:
          throw new NotSupportedException(string.Format("Unexpected native data type '{0}'.", typeName));
      }
    }

    /// <summary>
    /// Date, Time and DateTime all give DateTime. Unlike ToNativeTypeName and ToSalesforceType,
    /// this does not handle Int16 or Int64; both throw NotSupportedException.
    /// </summary>
    internal static Type GetClrType(DbType dbType)
    {
      switch (dbType)
      {
        case DbType.String:
        case DbType.StringFixedLength:
          return typeof(string);
        case DbType.Int32:
          return typeof(int);
        case DbType.Double:
          return typeof(double);
        case DbType.Boolean:
          return typeof(bool);
        case DbType.DateTime:
        case DbType.Time:
        case DbType.Date:
          return typeof(DateTime);
        case DbType.Binary:
          return typeof(byte[]);
          case DbType.Byte:
          return typeof(byte);
        default:
          throw new NotSupportedException(string.Format("Unexpected DbType '{0}'.", dbType));
      }
    }

    /// <summary>
    /// Uses the same grouping as ToNativeTypeName. For example, Int64 gives SalesforceType.Int,
    /// which FromSalesforceType returns as Int32.
    /// </summary>
    internal static SalesforceType ToSalesforceType(DbType dbType)
    {
      switch (dbType)
      {
        case DbType.String:
        case DbType.StringFixedLength:
          return SalesforceType.String;
        case DbType.Int16:
        case DbType.Int32:
        case DbType.Int64:
          return SalesforceType.Int;
        case DbType.DateTime:
          return SalesforceType.DateTime;
        case DbType.Date:
          return SalesforceType.Date;
        case DbType.Time:
          return SalesforceType.Time;
        case DbType.Double:
          return SalesforceType.Double;
        case DbType.Boolean:
          return SalesforceType.Boolean;
        case DbType.Binary:
          return SalesforceType.Binary;
        case DbType.Byte:
          return SalesforceType.Byte;
        default:
          throw new NotSupportedException(string.Format("Unexpected DbType '{0}'.", dbType));
      }
    }

    /// <summary>
    /// Unlisted enum values throw NotImplementedException, unlike the NotSupportedException thrown
    /// by the other mappings.
    /// </summary>
    internal static DbType FromSalesforceType(SalesforceType type)
    {
      switch (type)
      {
        case SalesforceType.String:
          return DbType.String;
        case SalesforceType.Binary:
          return DbType.Binary;
        case SalesforceType.Boolean:
          return DbType.Boolean;
        case SalesforceType.Byte:
          return DbType.Byte;
        case SalesforceType.Date:
          return DbType.Date;
        case SalesforceType.DateTime:
          return DbType.DateTime;
        case SalesforceType.Double:
          return DbType.Double;
        case SalesforceType.Int:
          return DbType.Int32;
        case SalesforceType.Time:
          return DbType.Time;
        default:
          throw new NotImplementedException(string.Format("Unexpected SalesforceType '{0}'.", type));
      }
    }

    /// <summary>
    /// Never throws: null, empty, the listed text-like names and any unknown name all give String.
    /// Currency, percent and double give Double. Matching is case-sensitive, so 'Boolean' yields
    /// String.
    /// </summary>
    internal static DbType FromFieldTypeName(string fieldType)
    {
      if (string.IsNullOrEmpty(fieldType))
        return DbType.String;
      switch (fieldType)
      {
        case "string":
          return DbType.String;
        case "boolean":
          return DbType.Boolean;
        case "currency":
        case "percent":
        case "double":
          return DbType.Double;
        case "int":
          return DbType.Int32;
        case "date":
          return DbType.Date;
        case "datetime":
          return DbType.DateTime;
        case "time":
          return DbType.Time;
        case "id":
        case "picklist":
        case "multipicklist":
        case "reference":
        case "textarea":
        case "phone":
        case "combobox":
        case "url":
        case "email":
        case "html":
          return DbType.String;
      }
      return DbType.String;
    }

    /// <summary>
    /// Sets a public instance property by name through reflection. A missing property is skipped
    /// silently, while a null target or a value of the wrong type throws.
    /// </summary>
    internal static void SetPropertyValue(object target, string propertyName, object value)
    {
      PropertyInfo property = target.GetType().GetProperty(propertyName);
      if (property != null)
        property.SetValue(target, value, null);
    }

    /// <summary>
    /// Names compare case-insensitively under the invariant culture.
    /// </summary>
    public static StringComparison GetNameComparison()
    {
      return StringComparison.InvariantCultureIgnoreCase;
    }
  }
}
