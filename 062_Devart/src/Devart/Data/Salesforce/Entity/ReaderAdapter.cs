/*
 * Adapts a plain DbDataReader to DataReaderBase with no column descriptors and passes field values
 * through unchanged. Building a data table is not supported.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Devart.Common.Entity;

namespace Devart.Data.Salesforce.Entity
{
  internal class ReaderAdapter : DataReaderBase
  {
    public ReaderAdapter(DbDataReader reader)
      : base(reader, (List<ColumnDescriptor>)null)
    {
    }

    protected override object ReadValue(int index)
    {
      // A null field is reported as DBNull.Value without calling GetValue.
      if (reader.IsDBNull(index))
        return DBNull.Value;
      return reader.GetValue(index);
    }

    protected override Devart.Common.DbDataTable BuildDataTable()
    {
        throw new NotSupportedException();
    }
  }
}
