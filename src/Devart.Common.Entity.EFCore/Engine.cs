// Own code: the missing engine classes the cloud EF Core base (056) calls: argument guards, the provider
// environment, the primitive-kind table, the list writer, the store-type descriptor, the reader wrapper and the
// single-command batch (written from the callers in 056).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Common
{
  /// <summary>
  /// Throws the standard argument exceptions under the caller's parameter name.
  /// </summary>
  internal static class ArgumentGuard
  {
    public static void NotNull(object value, string parameterName)
    {
      if (value == null)
        throw new ArgumentNullException(parameterName);
    }

    public static void NotEmpty(string value, string parameterName)
    {
      // Null fails here with ArgumentNullException, before the length test.
      NotNull(value, parameterName);
      if (value.Length == 0)
        throw new ArgumentException("The value must not be empty.", parameterName);
    }
  }

  // The table a data source builds from a reader's schema.
  internal class DbDataTable : DataTable
  {
  }
}

namespace Devart.Common.Entity
{
  // How the provider names versions in this process: by token (the provider's name) or by the version text.
  internal sealed class ProviderEnvironment
  {
    /// <summary>
    /// The only instance, and it is built with false, so UsesTokenNames always returns false.
    /// </summary>
    private static readonly ProviderEnvironment current = new ProviderEnvironment(false);
    private readonly bool tokenNames;

    private ProviderEnvironment(bool tokenNames)
    {
      this.tokenNames = tokenNames;
    }

    public static ProviderEnvironment GetCurrent()
    {
      return current;
    }

    public bool UsesTokenNames()
    {
      return tokenNames;
    }
  }

  // A store type as the provider describes it: its primitive kind and the provider's own type code.
  internal interface IStoreTypeDescriptor
  {
    PrimitiveTypeKind PrimitiveTypeKind { get; }

    int DatabaseSpecificType { get; }
  }

  // CLR types and primitive kinds, both ways.
  internal static class TypeKindConverter
  {
    /// <summary>
    /// No kind appears twice, so the reverse lookup in GetTypeByPrimitiveKind has exactly one
    /// answer per listed kind.
    /// </summary>
    private static readonly Dictionary<Type, PrimitiveTypeKind> kinds = new Dictionary<Type, PrimitiveTypeKind>
    {
      { typeof(byte[]), PrimitiveTypeKind.Binary }, { typeof(bool), PrimitiveTypeKind.Boolean },
      { typeof(byte), PrimitiveTypeKind.Byte }, { typeof(DateTime), PrimitiveTypeKind.DateTime },
      { typeof(decimal), PrimitiveTypeKind.Decimal }, { typeof(double), PrimitiveTypeKind.Double },
      { typeof(Guid), PrimitiveTypeKind.Guid }, { typeof(float), PrimitiveTypeKind.Single },
      { typeof(sbyte), PrimitiveTypeKind.SByte }, { typeof(short), PrimitiveTypeKind.Int16 },
      { typeof(int), PrimitiveTypeKind.Int32 }, { typeof(long), PrimitiveTypeKind.Int64 },
      { typeof(string), PrimitiveTypeKind.String }, { typeof(TimeSpan), PrimitiveTypeKind.Time },
      { typeof(DateTimeOffset), PrimitiveTypeKind.DateTimeOffset },
    };

    public static PrimitiveTypeKind GetPrimitiveKindByType(Type type)
    {
      PrimitiveTypeKind kind;
      // Nullable<T> maps as T, e.g. int? gives Int32; enums, nullable or not, give Enum before the
      // table is consulted; unlisted types give Default.
      type = Nullable.GetUnderlyingType(type) ?? type;
      if (type.IsEnum)
        return PrimitiveTypeKind.Enum;
      return kinds.TryGetValue(type, out kind) ? kind : PrimitiveTypeKind.Default;
    }

    public static Type GetTypeByPrimitiveKind(PrimitiveTypeKind kind)
    {
      // A linear scan; Enum, Default and any other unlisted kind give null.
      foreach (KeyValuePair<Type, PrimitiveTypeKind> pair in kinds)
        if (pair.Value == kind)
          return pair.Key;
      return null;
    }
  }

  internal static class SqlListWriter
  {
    /// <summary>
    /// Appends the values with the separator between them, e.g. "a", "b" and ", " give "a, b"; no
    /// values append nothing, and the same builder is returned for chaining.
    /// </summary>
    public static StringBuilder AppendJoin(StringBuilder builder, IEnumerable<string> values, string separator)
    {
      bool first = true;
      foreach (string value in values)
      {
        if (!first)
          builder.Append(separator);
        builder.Append(value);
        first = false;
      }
      return builder;
    }
  }

  // A data reader that reads through another one; a derived source decides how each column value is read.
  internal abstract class ReaderDataSourceBase : DbDataReader
  {
    protected readonly DbDataReader dr;
    private readonly DbDataTable schema;

    protected ReaderDataSourceBase(DbDataReader dr, DbDataTable schema)
    {
      this.dr = dr;
      this.schema = schema;
    }

    protected abstract object GetColumnValue(int fieldIndex);

    protected abstract DbDataTable CreateDataTable();

    /// <summary>
    /// A schema given at construction wins; without one, a new table is built on every call.
    /// </summary>
    public override DataTable GetSchemaTable() { return schema ?? CreateDataTable(); }
    public override object GetValue(int ordinal) { return GetColumnValue(ordinal); }
    public override int GetValues(object[] values)
    {
      // Fills no more slots than the array has, e.g. a 3-slot array over 5 fields reads 3 values
      // and returns 3.
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = GetColumnValue(i);
      return count;
    }
    /// <summary>
    /// NULL is seen only through the derived value, so GetColumnValue must return DBNull.Value, not
    /// null, for NULL.
    /// </summary>
    public override bool IsDBNull(int ordinal) { return GetColumnValue(ordinal) == DBNull.Value; }
    public override object this[int ordinal] { get { return GetColumnValue(ordinal); } }
    /// <summary>
    /// The name is resolved to an ordinal by the inner reader.
    /// </summary>
    public override object this[string name] { get { return GetColumnValue(GetOrdinal(name)); } }
    public override int FieldCount { get { return dr.FieldCount; } }
    public override bool HasRows { get { return dr.HasRows; } }
    public override bool IsClosed { get { return dr.IsClosed; } }
    public override int RecordsAffected { get { return dr.RecordsAffected; } }
    public override int Depth { get { return dr.Depth; } }
    public override bool Read() { return dr.Read(); }
    public override bool NextResult() { return dr.NextResult(); }
    public override string GetName(int ordinal) { return dr.GetName(ordinal); }
    public override int GetOrdinal(string name) { return dr.GetOrdinal(name); }
    public override string GetDataTypeName(int ordinal) { return dr.GetDataTypeName(ordinal); }
    public override Type GetFieldType(int ordinal) { return dr.GetFieldType(ordinal); }
    /// <summary>
    /// The typed getters unbox the derived value, so it must already be that exact type; a boxed
    /// int read by GetInt64 throws InvalidCastException.
    /// </summary>
    public override bool GetBoolean(int ordinal) { return (bool)GetValue(ordinal); }
    public override byte GetByte(int ordinal) { return (byte)GetValue(ordinal); }
    /// <summary>
    /// GetBytes and GetChars read the inner reader directly and do not go through GetColumnValue.
    /// </summary>
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return dr.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override char GetChar(int ordinal) { return (char)GetValue(ordinal); }
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return dr.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
    public override decimal GetDecimal(int ordinal) { return (decimal)GetValue(ordinal); }
    public override double GetDouble(int ordinal) { return (double)GetValue(ordinal); }
    public override float GetFloat(int ordinal) { return (float)GetValue(ordinal); }
    public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
    public override short GetInt16(int ordinal) { return (short)GetValue(ordinal); }
    public override int GetInt32(int ordinal) { return (int)GetValue(ordinal); }
    public override long GetInt64(int ordinal) { return (long)GetValue(ordinal); }
    public override string GetString(int ordinal) { return (string)GetValue(ordinal); }
    public override System.Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    public override void Close() { dr.Close(); }
  }

  // The batch of the cloud providers: one command per batch, since a cloud store runs one statement per request.
  internal class ProviderModificationCommandBatch : SingularModificationCommandBatch
  {
    public ProviderModificationCommandBatch(ModificationCommandBatchFactoryDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}
