/*
 * Concrete type mapping that keeps an ADO.NET DbType in the base's integer DatabaseSpecificType
 * and stamps it onto every parameter it creates. ProviderTypeMapper creates one for each
 * registered store name, and EF Core clones it when it applies a store type, a size or a value
 * converter.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class ProviderParameterTypeMapping : ProviderTypeMappingBase
  {
    public ProviderParameterTypeMapping(string storeType, Type clrType, DbType dbType)
      : this(storeType, clrType, (int)dbType)
    {
    }

    public ProviderParameterTypeMapping(string storeType, Type clrType, int databaseSpecificType)
      : base(storeType, clrType, databaseSpecificType)
    {
    }

    protected ProviderParameterTypeMapping(RelationalTypeMappingParameters parameters,
      PrimitiveTypeKind primitiveTypeKind, int databaseSpecificType)
      : base(parameters, primitiveTypeKind, databaseSpecificType)
    {
    }

    public override DbParameter CreateParameter(DbCommand command, string name, object value, bool? nullable = null)
    {
      DbParameter parameter = base.CreateParameter(command, name, value, nullable);
      // Assigned after the base call, so this DbType replaces any DbType the base set from the
      // value.
      parameter.DbType = GetDbType();
      return parameter;
    }

    protected override void ConfigureParameter(DbParameter parameter)
    {
    }

    /// <summary>
    /// The requested storeType and size are not applied; the copy keeps this mapping's store type,
    /// CLR type and id. For example, cloning "string" with size 50 still yields store type
    /// "string".
    /// </summary>
    protected override ProviderTypeMappingBase CloneWithStoreType(string storeType, int? size)
    {
      return new ProviderParameterTypeMapping(StoreType, ClrType, DatabaseSpecificType);
    }

    protected override ProviderTypeMappingBase CloneWithConverter(ValueConverter converter)
    {
      // Composes the new converter onto the existing parameters and keeps the kind and the id.
      return new ProviderParameterTypeMapping(Parameters.WithComposedConverter(converter), PrimitiveTypeKind, DatabaseSpecificType);
    }

    protected override RelationalTypeMapping Clone(RelationalTypeMappingParameters parameters)
    {
      return new ProviderParameterTypeMapping(parameters, PrimitiveTypeKind, DatabaseSpecificType);
    }

    public DbType GetDbType()
    {
      // Meaningful only when the integer came from a DbType, as with the first constructor or
      // ProviderTypeMapper.GetStoreTypeId.
      return (DbType)DatabaseSpecificType;
    }
  }
}
