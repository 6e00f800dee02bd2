using System;
using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  /// <summary>
  /// Exposes an ADO.NET reader through the report server's IDataReader. Every member passes
  /// straight to the wrapped reader, so ordinals and errors are the reader's own.
  /// </summary>
  internal class DataReaderWrapper : BaseDataWrapper, IDataReader
  {
    protected internal DataReaderWrapper(System.Data.IDataReader reader) : base(reader)
    {
    }

    private System.Data.IDataReader Reader
    {
      get { return (System.Data.IDataReader)UnderlyingObject; }
    }

    public int FieldCount
    {
      get { return Reader.FieldCount; }
    }

    public Type GetFieldType(int fieldIndex)
    {
      return Reader.GetFieldType(fieldIndex);
    }

    public string GetName(int fieldIndex)
    {
      return Reader.GetName(fieldIndex);
    }

    public int GetOrdinal(string fieldName)
    {
      return Reader.GetOrdinal(fieldName);
    }

    public object GetValue(int fieldIndex)
    {
      return Reader.GetValue(fieldIndex);
    }

    public bool Read()
    {
      return Reader.Read();
    }
  }
}
