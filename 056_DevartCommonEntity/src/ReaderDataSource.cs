/*
 * Reads column values from a DbDataReader for ReaderDataSourceBase and returns DBNull.Value for
 * SQL nulls; building a data table is unsupported and throws.
 */
using System;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class ReaderDataSource : ReaderDataSourceBase
  {
    public ReaderDataSource(DbDataReader dr)
      : base(dr, null)
    {
    }

    protected override object GetColumnValue(int fieldIndex)
    {
      // Checked first, so GetValue is called only for fields that hold a value.
      if (dr.IsDBNull(fieldIndex))
        return DBNull.Value;

      return dr.GetValue(fieldIndex);
    }

    protected override DbDataTable CreateDataTable()
    {
      throw new NotSupportedException();
    }
  }
}
