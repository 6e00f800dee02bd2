/*
 * Reads result values for the entity layer from a SQLite data reader, choosing a typed getter from
 * the primitive type kind mapped to each column.
 */
using System;
using System.Data;
using System.Data.Common;

using Devart.Common;
using Devart.Common.Entity;
using System.Collections.Generic;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityDataReader : DbEntityDataReader
  {
    public SQLiteEntityDataReader(DbDataReader reader, List<IPrimitiveTypeUsage> typeMappings)
      : base(reader, typeMappings)
    {
    }

    #region Overrides

    /// <summary>
    /// NULL is returned as DBNull.Value before any mapping is consulted. With no mapping list, or a
    /// null entry for the ordinal, the raw GetValue result is returned. Otherwise typeMappings must
    /// hold an entry at that ordinal, and any kind not listed below throws.
    /// </summary>
    protected override object GetMappedValue(int ordinal)
    {
      if (reader.IsDBNull(ordinal))
        return DBNull.Value;

      if (typeMappings != null)
      {
        IPrimitiveTypeUsage mapping = typeMappings[ordinal];
        if (mapping != null)
        {
          switch (mapping.PrimitiveTypeKind)
          {
            case PrimitiveTypeKind.String:
              return reader.GetString(ordinal);
            case PrimitiveTypeKind.Int32:
              return reader.GetInt32(ordinal);
            case PrimitiveTypeKind.Int64:
              return reader.GetInt64(ordinal);
            case PrimitiveTypeKind.Double:
              return reader.GetDouble(ordinal);
            case PrimitiveTypeKind.Decimal:
              return reader.GetDecimal(ordinal);
            case PrimitiveTypeKind.DateTime:
              return reader.GetDateTime(ordinal);
            case PrimitiveTypeKind.Int16:
              return reader.GetInt16(ordinal);
            case PrimitiveTypeKind.SByte:
              return (SByte)reader.GetInt16(ordinal);
            case PrimitiveTypeKind.Byte:
              return reader.GetByte(ordinal);
            case PrimitiveTypeKind.Single:
              return reader.GetFloat(ordinal);
            case PrimitiveTypeKind.Time:
              return this.GetTimeSpan(ordinal);
            case PrimitiveTypeKind.Guid:
              return reader.GetGuid(ordinal);
            case PrimitiveTypeKind.Boolean:
              return reader.GetBoolean(ordinal);
            case PrimitiveTypeKind.Binary:
              // Binary data is returned as stored through GetValue, without conversion.
              return reader.GetValue(ordinal);
            case PrimitiveTypeKind.DateTimeOffset:
              return this.GetDateTimeOffset(ordinal);
            default:
              throw ExceptionHelper.UnexpectedPrimitiveTypeKind(mapping.PrimitiveTypeKind);
          }
        }
      }
      return reader.GetValue(ordinal);
    }

    protected override TimeSpan GetTimeSpan(int ordinal)
    {
      TimeSpan ts;
      // Text such as 01:02:03.004 is parsed directly. Anything TimeSpan.TryParse rejects falls
      // back to SQLiteDataReader.GetTimeSpan.
      if (TimeSpan.TryParse(reader.GetString(ordinal), out ts))
        return ts;
      return this.GetSQLiteDataReader().GetTimeSpan(ordinal);
    }

    protected override DateTimeOffset GetDateTimeOffset(int ordinal)
    {
      return GetSQLiteDataReader().GetDateTimeOffset(ordinal);
    }
    #endregion
    #region Helpers

    /// <summary>
    /// The time span fallback and GetDateTimeOffset both rely on this cast, so they throw
    /// InvalidCastException unless the wrapped reader is a SQLiteDataReader.
    /// </summary>
    private SQLiteDataReader GetSQLiteDataReader()
    {
      return (SQLiteDataReader)reader;
    }
    #endregion
  }
}
