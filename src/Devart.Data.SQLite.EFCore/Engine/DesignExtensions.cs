using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

namespace Devart.Common.Entity.Design
{
  // Column facets the database model factories read and set: EF Core 3.1 holds the data type as the
  // column's store type (with its length) and the default as its default SQL; the primary-key ordinal
  // is kept as an annotation until the key is ordered.
  internal static class ColumnModelExtensions
  {
    private const string DataTypeAnnotation = "Scaffolding:DataType";
    private const string MaxLengthAnnotation = "Scaffolding:MaxLength";
    private const string PrimaryKeyOrdinalAnnotation = "Scaffolding:PrimaryKeyOrdinal";

    public static string GetDataType(this DatabaseColumn column)
    {
      return (string)column[DataTypeAnnotation] ?? column.StoreType;
    }

    public static void SetDataType(this DatabaseColumn column, string dataType)
    {
      column[DataTypeAnnotation] = dataType;
      column.StoreType = StoreType(dataType, column.GetMaxLength());
    }

    public static int? GetMaxLength(this DatabaseColumn column)
    {
      return (int?)column[MaxLengthAnnotation];
    }

    public static void SetMaxLength(this DatabaseColumn column, int? maxLength)
    {
      column[MaxLengthAnnotation] = maxLength;
      column.StoreType = StoreType(column.GetDataType(), maxLength);
    }

    public static int? GetPrimaryKeyOrdinal(this DatabaseColumn column)
    {
      return (int?)column[PrimaryKeyOrdinalAnnotation];
    }

    public static void SetPrimaryKeyOrdinal(this DatabaseColumn column, int ordinal)
    {
      column[PrimaryKeyOrdinalAnnotation] = ordinal;
    }

    public static void RemovePrimaryKeyOrdinal(this DatabaseColumn column)
    {
      column.RemoveAnnotation(PrimaryKeyOrdinalAnnotation);
    }

    public static bool IsPrimaryKey(this DatabaseColumn column)
    {
      return column.Table.PrimaryKey != null && column.Table.PrimaryKey.Columns.Contains(column);
    }

    public static void SetDefaultValue(this DatabaseColumn column, string defaultValueSql)
    {
      column.DefaultValueSql = defaultValueSql;
    }

    private static string StoreType(string dataType, int? maxLength)
    {
      return maxLength.HasValue && !string.IsNullOrEmpty(dataType) ? dataType + "(" + maxLength.Value + ")" : dataType;
    }
  }
}

namespace Devart.Data.SQLite.Entity
{
  // SQLite type names that are other spellings of a type the provider manifest names (SQLite's
  // INTEGER holds 64-bit values).
  internal static class SQLiteEntityMetadata
  {
    private static readonly Dictionary<string, string> synonyms = new Dictionary<string, string>
    {
      { "integer", "bigint" },
      { "int", "int32" },
      { "bool", "boolean" },
      { "guid", "uniqueidentifier" },
      { "double precision", "double" },
    };

    public static string NormalizeSynonym(string storeType)
    {
      string name;
      return synonyms.TryGetValue(storeType, out name) ? name : null;
    }
  }
}
