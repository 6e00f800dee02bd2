/*
 * Creates SQLiteParameter objects for entity commands and reuses an existing parameter when its
 * type, direction, size, precision, scale and value all match. DateTimeOffset values are carried
 * as SQLiteDateTime with DbType.DateTime. The batch type-correction and unused-parameter removal
 * steps do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  #region SQLiteParameterFactory

  class SQLiteParameterFactory : ParameterFactory
  {
    public SQLiteParameterFactory()
    {
    }

    protected override DbParameterBase CreateParameter()
    {
      return new SQLiteParameter();
    }

    protected override DbParameterBase FindMatchingParameter(List<DbParameterBase> parameters, DbParameterBase parameter)
    {
      SQLiteParameter parameterSQLite = (SQLiteParameter)parameter;

      // Every item in the list must be an SQLiteParameter, or the foreach cast throws. The method
      // returns the first match, or null when none matches.
      foreach (SQLiteParameter para in parameters)
      {
        // Values are compared with Object.Equals, so two nulls match and boxed values compare by
        // value.
        if ((para.SQLiteType == parameterSQLite.SQLiteType) &&
          (para.Direction == parameterSQLite.Direction) &&
          (para.Size == parameterSQLite.Size) &&
          (para.Precision == parameterSQLite.Precision) &&
          (para.Scale == parameterSQLite.Scale) &&
          (Object.Equals(para.Value, parameterSQLite.Value)))
        {
          return para;
        }
      }

      return null;
    }

    protected override void SetParameterValue(DbParameterBase parameter, object value, DbType dbType, EdmTypeMapping emptm)
    {
      if (emptm.PrimitiveTypeKind == EdmPrimitiveKind.DateTimeOffset && value != null && value is DateTimeOffset)
      {
        var dateTime = (DateTimeOffset)parameter.Value;
        // Keeps both the local date and time and the offset in the SQLiteDateTime.
        var sqlDateTime = new SQLiteDateTime(dateTime.DateTime, dateTime.Offset);
        parameter.Value = sqlDateTime;
      }

      parameter.DbType = dbType;
    }

    protected override DbType GetParameterDbType(DbParameterBase parameter, EdmTypeMapping emptm)
    {
      // A DateTimeOffset goes as DbType.DateTime (its SQLiteDateTime value); the others keep their mapping.
      if (emptm.PrimitiveTypeKind == EdmPrimitiveKind.DateTimeOffset)
        return DbType.DateTime;
      return base.GetParameterDbType(parameter, emptm);
    }

    public override void CorrectParameterTypes(IEnumerable<DbParameter> batchParameters, ConnectionSettings support)
    {
    }

    public override void RemoveNotUsedParameters(IEnumerable<DbParameter> batchParameters, ConnectionSettings support)
    {
    }

    internal static SQLiteParameterFactory Instance = new SQLiteParameterFactory();
  }
  #endregion
}
