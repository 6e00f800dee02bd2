/*
 * Holds type name strings, all in lower case, grouped as integer, floating, decimal, date and
 * time, character, binary, boolean and guid names. Because every value is lower case, matching a
 * declared type name against these constants needs lower-case input or a case-insensitive
 * comparison.
 */
namespace Devart.Data.SQLite.Entity
{
  internal static class SQLiteTypeNames
  {
    /// <summary>
    /// Integer names, from integer down to tinyint.
    /// </summary>
    public const string Integer = "integer";
    public const string Int32 = "int32";
    public const string Long = "long";
    public const string SmallInt = "smallint";
    public const string SByte = "sbyte";
    public const string TinyInt = "tinyint";
    /// <summary>
    /// Floating names, then decimal and money names.
    /// </summary>
    public const string Single = "single";
    public const string Real = "real";
    public const string Decimal = "decimal";
    public const string Numeric = "numeric";
    public const string Money = "money";
    public const string Currency = "currency";
    /// <summary>
    /// Date and time names.
    /// </summary>
    public const string DateTime = "datetime";
    public const string DateTimeOffset = "datetimeoffset";
    public const string Date = "date";
    public const string SmallDate = "smalldate";
    public const string Time = "time";
    /// <summary>
    /// Character and long-text names, ending with memo and note.
    /// </summary>
    public const string Varchar = "varchar";
    public const string NVarchar = "nvarchar";
    public const string Char = "char";
    public const string NChar = "nchar";
    public const string Text = "text";
    public const string NText = "ntext";
    public const string String = "string";
    public const string LongText = "longtext";
    public const string LongChar = "longchar";
    public const string LongVarchar = "longvarchar";
    public const string Memo = "memo";
    public const string Note = "note";
    /// <summary>
    /// Binary names, from blob to varbinary.
    /// </summary>
    public const string Blob = "blob";
    public const string Binary = "binary";
    public const string Image = "image";
    public const string General = "general";
    public const string Oleobject = "oleobject";
    public const string VarBinary = "varbinary";
    public const string Boolean = "boolean";
    public const string Guid = "guid";
  }
}
