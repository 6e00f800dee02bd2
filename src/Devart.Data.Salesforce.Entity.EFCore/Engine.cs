// Own code: the engine classes part 062 derives from or calls and no part holds, written from their callers.
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Microsoft.EntityFrameworkCore.Metadata
{
  // EF Core 2.x's provider of relational annotation objects; 3.1 has none, the provider's own class keeps its For overloads.
  public interface IRelationalAnnotationProvider
  {
  }
}

namespace Devart.Common.Entity
{
  using ValueConverter = Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter;

  // The tool the process runs as; the default value means not detected yet.
  internal enum ToolKind
  {
    NotDetected = 0,
    Unavailable,
    Unknown,
    VisualStudio,
    EdmGen,
    Migrate,
    DotNet,
    DotNetEf,
    DotNetEf6
  }

  // The SQL spelling the provider's generated text follows.
  internal class SqlDialect
  {
    public string GetListSeparator()
    {
      return ", ";
    }
  }

  // How written columns are formatted into commands; InsertNullBehaviour decides what an INSERT does with null columns.
  internal class ColumnNameFormatter
  {
    public InsertNullBehaviour InsertNullBehaviour { get; set; }
  }

  // The kinds of the provider's query expression nodes, named in its errors.
  internal enum DbExpressionKind
  {
    Constant,
    Parameter,
    Column,
    Select,
    Function,
    Binary,
    Unary
  }

  // A command that forwards to a provider command; a connection wrapper makes one for each of its commands.
  internal abstract class DbCommandWrapper : System.Data.Common.DbCommand
  {
  }

  // Maps CLR types to primitive kinds and back.
  internal static class ClrTypeMapper
  {
    private static readonly Dictionary<Type, PrimitiveTypeKind> kinds = new Dictionary<Type, PrimitiveTypeKind>
    {
      { typeof(byte[]), PrimitiveTypeKind.Binary },
      { typeof(bool), PrimitiveTypeKind.Boolean },
      { typeof(byte), PrimitiveTypeKind.Byte },
      { typeof(DateTime), PrimitiveTypeKind.DateTime },
      { typeof(decimal), PrimitiveTypeKind.Decimal },
      { typeof(double), PrimitiveTypeKind.Double },
      { typeof(Guid), PrimitiveTypeKind.Guid },
      { typeof(float), PrimitiveTypeKind.Single },
      { typeof(sbyte), PrimitiveTypeKind.SByte },
      { typeof(short), PrimitiveTypeKind.Int16 },
      { typeof(int), PrimitiveTypeKind.Int32 },
      { typeof(long), PrimitiveTypeKind.Int64 },
      { typeof(string), PrimitiveTypeKind.String },
      { typeof(TimeSpan), PrimitiveTypeKind.Time },
      { typeof(DateTimeOffset), PrimitiveTypeKind.DateTimeOffset }
    };

    public static Type GetUnderlyingType(Type type)
    {
      return Nullable.GetUnderlyingType(type) ?? type;
    }

    public static PrimitiveTypeKind GetPrimitiveTypeFromValueType(Type type)
    {
      type = GetUnderlyingType(type);
      PrimitiveTypeKind kind;
      if (kinds.TryGetValue(type, out kind))
        return kind;
      return type.IsEnum ? PrimitiveTypeKind.Enum : PrimitiveTypeKind.Default;
    }

    public static Type GetClrType(PrimitiveTypeKind kind)
    {
      foreach (KeyValuePair<Type, PrimitiveTypeKind> pair in kinds)
        if (pair.Value == kind)
          return pair.Key;
      throw new NotSupportedException(string.Format("The primitive type kind '{0}' has no CLR type.", kind));
    }
  }

  // The other half of the provider's type mapping: the clone entry points a derived mapping overrides, and the kind and type code.
  internal abstract partial class PrimitiveTypeMapping
  {
    protected Type clrTypeOverride;

    // Text as the provider's SQL reads it: in single quotes, a quote doubled.
    protected override string GenerateNonNullSqlLiteral(object value)
    {
      string text = value as string;
      return text != null ? "'" + text.Replace("'", "''") + "'" : base.GenerateNonNullSqlLiteral(value);
    }

    public PrimitiveTypeKind PrimitiveTypeKind { get; set; }

    protected virtual PrimitiveTypeMapping Clone2(string storeType, int? size)
    {
      return WithStoreType(storeType, size);
    }

    protected virtual PrimitiveTypeMapping Clone3(ValueConverter converter)
    {
      return WithValueConverter(converter);
    }

    protected virtual PrimitiveTypeMapping Clone4(RelationalTypeMappingParameters parameters)
    {
      return WithParameters(parameters);
    }

    protected virtual PrimitiveTypeMapping WithStoreType(string storeType, int? size)
    {
      throw new NotSupportedException(GetType().Name + " makes no copy with another store type.");
    }

    protected virtual PrimitiveTypeMapping WithValueConverter(ValueConverter converter)
    {
      throw new NotSupportedException(GetType().Name + " makes no copy with a value converter.");
    }

    protected virtual PrimitiveTypeMapping WithParameters(RelationalTypeMappingParameters parameters)
    {
      throw new NotSupportedException(GetType().Name + " makes no copy with other parameters.");
    }

    public virtual PrimitiveTypeKind GetTypeKind()
    {
      return ((ITypeMapping)this).GetTypeKind();
    }

    public virtual void SetTypeKind(PrimitiveTypeKind value)
    {
      ((ITypeMapping)this).SetTypeKind(value);
    }

    int ITypeMapping.GetDatabaseType()
    {
      return DatabaseSpecificType;
    }

    void ITypeMapping.SetDatabaseType(int value)
    {
      DatabaseSpecificType = value;
    }
  }

  // A provider version known by the provider's name; the version is the assembly's own.
  internal abstract class NamedProviderVersion : ProviderVersionBase
  {
    private readonly string name;

    protected NamedProviderVersion(string name)
      : base(typeof(NamedProviderVersion).Assembly.GetName().Version)
    {
      this.name = name;
    }

    public string Name
    {
      get { return name; }
    }

    protected override void PrepareVersion(Version version)
    {
    }

    protected override string FormatVersion(Version version)
    {
      return name + " " + version;
    }

    protected override string GetDefaultVersionString()
    {
      return name;
    }
  }
}

namespace Devart.Common.Entity.Migrations
{
  // A column as a migration operation describes it, for the store type the type mapping source writes.
  internal class MigrationColumnDefinition
  {
  }
}

namespace Devart.Common.Entity
{
  using System.Linq;
  using System.Data.Common;
  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Metadata;
  using Microsoft.EntityFrameworkCore.Update;

  // A column of a reader's result as an adapting reader describes it.
  internal class ColumnDescriptor
  {
  }

  // A data reader that reads through another one; the derived reader decides how each value is read and what its schema is.
  internal abstract class DataReaderBase : DbDataReader
  {
    protected readonly DbDataReader reader;
    protected readonly List<ColumnDescriptor> columns;

    protected DataReaderBase(DbDataReader reader, List<ColumnDescriptor> columns)
    {
      this.reader = reader;
      this.columns = columns;
    }

    protected abstract object ReadValue(int index);

    protected abstract DbDataTable BuildDataTable();

    public override System.Data.DataTable GetSchemaTable() { return BuildDataTable(); }
    public override object GetValue(int ordinal) { return ReadValue(ordinal); }
    public override int GetValues(object[] values)
    {
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = ReadValue(i);
      return count;
    }
    public override bool IsDBNull(int ordinal) { return ReadValue(ordinal) == DBNull.Value; }
    public override object this[int ordinal] { get { return ReadValue(ordinal); } }
    public override object this[string name] { get { return ReadValue(GetOrdinal(name)); } }
    public override int FieldCount { get { return reader.FieldCount; } }
    public override bool HasRows { get { return reader.HasRows; } }
    public override bool IsClosed { get { return reader.IsClosed; } }
    public override int RecordsAffected { get { return reader.RecordsAffected; } }
    public override int Depth { get { return reader.Depth; } }
    public override bool Read() { return reader.Read(); }
    public override bool NextResult() { return reader.NextResult(); }
    public override string GetName(int ordinal) { return reader.GetName(ordinal); }
    public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
    public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
    public override Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
    public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
    public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
    public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
    public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
    public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
    public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
    public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
    public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
    public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
    public override string GetString(int ordinal) { return (string)GetValue(ordinal); }
    public override System.Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    public override void Close() { reader.Close(); }
  }

  // The provider's type mapping source: CLR types and store type names mapped to the provider's type mappings.
  internal abstract class ProviderTypeMappingSource : RelationalTypeMappingSource
  {
    protected static readonly Dictionary<string, RelationalTypeMapping> TypeMappings = new Dictionary<string, RelationalTypeMapping>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<Type, RelationalTypeMapping> clrTypeMappings = new Dictionary<Type, RelationalTypeMapping>();
    private readonly ProviderVersionBase providerVersion;

    protected ProviderTypeMappingSource(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, ProviderVersionBase providerVersion)
      : base(dependencies, relationalDependencies)
    {
      this.providerVersion = providerVersion;
      SeedTypeMappings();
    }

    public ProviderVersionBase ProviderVersion
    {
      get { return providerVersion; }
    }

    protected abstract void SeedTypeMappings();

    protected abstract string GetColumnTypeName(IProperty property);

    protected abstract PrimitiveTypeMapping CreateTypeMapping(string storeType, Type type, int storeTypeCode);

    internal abstract int GetStoreTypeCode(string storeType);

    internal virtual string GetStoreTypeName(Migrations.MigrationColumnDefinition column, bool fixedLength, string storeType)
    {
      return ColumnTypeToStoreType(column, fixedLength, storeType);
    }

    protected string ColumnTypeToStoreType(Migrations.MigrationColumnDefinition column, bool fixedLength, string storeType)
    {
      return storeType;
    }

    // The first call for a CLR type names its default store type; a store type name keeps the first mapping given for it.
    protected void AddMap(Type clrType, string storeType, params string[] otherNames)
    {
      if (!clrTypeMappings.ContainsKey(clrType))
        clrTypeMappings[clrType] = CreateTypeMapping(storeType, clrType, GetStoreTypeCode(storeType));
      if (!TypeMappings.ContainsKey(storeType))
        TypeMappings[storeType] = CreateTypeMapping(storeType, clrType, GetStoreTypeCode(storeType));
      foreach (string name in otherNames)
        if (!TypeMappings.ContainsKey(name))
          TypeMappings[name] = CreateTypeMapping(name, clrType, GetStoreTypeCode(name));
    }

    protected RelationalTypeMapping GetPropertyMapping(IProperty property)
    {
      RelationalTypeMapping mapping = (RelationalTypeMapping)FindMapping(property);
      if (mapping == null)
        throw new InvalidOperationException("No mapping to a relational type can be found for property '" + property.DeclaringEntityType.DisplayName() + "." + property.Name + "' with the CLR type '" + property.ClrType.Name + "'.");
      return mapping;
    }

    protected RelationalTypeMapping FindTypeMapping(ITypeMapping mapping)
    {
      foreach (RelationalTypeMapping candidate in clrTypeMappings.Values)
        if (((ITypeMapping)candidate).GetDatabaseType() == mapping.GetDatabaseType())
          return candidate;
      return null;
    }

    protected override RelationalTypeMapping FindMapping(in RelationalTypeMappingInfo mappingInfo)
    {
      RelationalTypeMapping mapping;
      if (mappingInfo.StoreTypeName != null)
      {
        mapping = FindMapping(mappingInfo.StoreTypeName);
        if (mapping != null && (mappingInfo.ClrType == null || mapping.ClrType == mappingInfo.ClrType))
          return mapping;
      }
      if (mappingInfo.ClrType != null && clrTypeMappings.TryGetValue(Nullable.GetUnderlyingType(mappingInfo.ClrType) ?? mappingInfo.ClrType, out mapping))
        return mapping;
      return base.FindMapping(mappingInfo);
    }
  }

  // The provider's update SQL: the statements of the relational base, parameters for the values they carry.
  internal class SalesforceUpdateSqlGenerator : UpdateSqlGenerator
  {
    public SalesforceUpdateSqlGenerator(UpdateSqlGeneratorDependencies dependencies)
      : base(dependencies)
    {
    }

    public bool RequiresParameter(ColumnModification modification)
    {
      return modification.IsWrite || modification.IsCondition;
    }

    public bool RequiresOriginalValueParameter(ColumnModification modification)
    {
      return modification.IsCondition;
    }

    // The values the store generates (the record's Id) come back from the statement itself: INSERT ... RETURNING, as
    // the provider's SQL takes it; never through a second SELECT filtered on them.
    protected override ResultSetMapping AppendSelectAffectedCommand(System.Text.StringBuilder commandStringBuilder, string name, string schema,
      IReadOnlyList<ColumnModification> readOperations, IReadOnlyList<ColumnModification> conditionOperations, int commandPosition)
    {
      while (commandStringBuilder.Length > 0 && char.IsWhiteSpace(commandStringBuilder[commandStringBuilder.Length - 1]))
        commandStringBuilder.Length--;
      commandStringBuilder.Append(" RETURNING ").Append(string.Join(", ", readOperations.Select(o => SqlGenerationHelper.DelimitIdentifier(o.ColumnName))));
      return ResultSetMapping.LastInResultSet;
    }

    protected override void AppendIdentityWhereCondition(System.Text.StringBuilder commandStringBuilder, ColumnModification columnModification)
    {
      throw new NotSupportedException("Generated values are read back through RETURNING.");
    }

    protected override void AppendRowsAffectedWhereCondition(System.Text.StringBuilder commandStringBuilder, int expectedRowsAffected)
    {
      throw new NotSupportedException("The store reports affected rows through the reader.");
    }
  }
}

namespace Devart.Common
{
  // The schema table an adapting reader builds; declared here, as the cloud base does, since the common runtime's
  // and the Salesforce cache's tables of this name are both visible to this assembly.
  internal class DbDataTable : System.Data.DataTable
  {
  }
}
