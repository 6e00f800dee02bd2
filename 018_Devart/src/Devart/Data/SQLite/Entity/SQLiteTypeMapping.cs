/*
 * Store type mapping for SQLite that carries the SQLiteType code as its database-specific type.
 * Parameters the base creates are then handed to SQLiteEntityParameterGenerator, and the base
 * configuration step is left empty. Clones made for a new store type, size or converter stay
 * SQLiteTypeMapping and keep the primitive kind and code.
 */
namespace Devart.Data.SQLite.Entity
{
  using System;
  using System.Data.Common;

  using Devart.Common;
  using Devart.Common.Entity;



  using Microsoft.EntityFrameworkCore.Storage;
  using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
  using ValueConverter = Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter;

  internal class SQLiteTypeMapping : PrimitiveTypeMapping
  {
    /// <summary>
    /// Stores the enum as its int value; the SQLiteType property below casts it back.
    /// </summary>
    public SQLiteTypeMapping(string storeType, Type clrType, SQLiteType sqliteType)
      : this(storeType, clrType, (int)sqliteType)
    {
    }

    public SQLiteTypeMapping(string storeType, Type clrType, int databaseSpecificType)
      : base(storeType, clrType, databaseSpecificType)
    {
    }

    protected SQLiteTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind primitiveTypeKind, int databaseSpecificType)
      : base(parameters, primitiveTypeKind, databaseSpecificType)
    {
    }

    public override DbParameter CreateParameter(DbCommand command, string name, object value, bool? nullable = null)
    {
      // The cast throws InvalidCastException if the base returns a parameter that is not a
      // DbParameterBase.
      var parameter = (DbParameterBase)base.CreateParameter(command, name, value, nullable);

      SQLiteEntityParameterGenerator.Instance.ProcessParameter(parameter, this);

      return parameter;
    }

    /// <summary>
    /// Overridden as empty, so nothing is configured here; CreateParameter passes each parameter to
    /// ProcessParameter instead.
    /// </summary>
    protected override void ConfigureParameter(DbParameter parameter)
    {
    }

    protected override PrimitiveTypeMapping CreateChangedInstance(string storeType, int? size)
    {
      return new SQLiteTypeMapping(Parameters.WithStoreTypeAndSize(storeType, size), PrimitiveTypeKind, DatabaseSpecificType);
    }

    protected override PrimitiveTypeMapping CreateChangedInstance(ValueConverter converter)
    {
      return new SQLiteTypeMapping(Parameters.WithComposedConverter(converter), PrimitiveTypeKind, DatabaseSpecificType);
    }

    public SQLiteType SQLiteType
    {
      get { return (SQLiteType)DatabaseSpecificType; }
    }
  }
}
