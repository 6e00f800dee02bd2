// Stand-in for the Reporting Services data processing extension interfaces (not available here), written from
// the data extension's callers: what a report server calls on a data extension.
using System;
using System.Collections;
using Microsoft.ReportingServices.Interfaces;

namespace Microsoft.ReportingServices.DataProcessing
{
  public enum CommandType
  {
    Text = 1,
    StoredProcedure = 4,
    TableDirect = 512
  }

  [Flags]
  public enum CommandBehavior
  {
    SingleResult = 1,
    SchemaOnly = 2
  }

  public interface IDbConnection : IDisposable, IExtension
  {
    string ConnectionString { get; set; }
    int ConnectionTimeout { get; }
    IDbCommand CreateCommand();
    IDbTransaction BeginTransaction();
    void Open();
    void Close();
  }

  public interface IDbCommand : IDisposable
  {
    string CommandText { get; set; }
    int CommandTimeout { get; set; }
    CommandType CommandType { get; set; }
    IDataParameterCollection Parameters { get; }
    IDbTransaction Transaction { get; set; }
    IDataReader ExecuteReader(CommandBehavior behavior);
    IDataParameter CreateParameter();
    void Cancel();
  }

  public interface IDbCommandAnalysis
  {
    IDataParameterCollection GetParameters();
  }

  public interface IDataParameter
  {
    string ParameterName { get; set; }
    object Value { get; set; }
  }

  public interface IDataMultiValueParameter : IDataParameter
  {
    object[] Values { get; set; }
  }

  public interface IDataParameterCollection : IEnumerable
  {
    int Add(IDataParameter parameter);
  }

  public interface IDataReader : IDisposable
  {
    int FieldCount { get; }
    Type GetFieldType(int fieldIndex);
    string GetName(int fieldIndex);
    int GetOrdinal(string fieldName);
    object GetValue(int fieldIndex);
    bool Read();
  }

  public interface IDbTransaction : IDisposable
  {
    void Commit();
    void Rollback();
  }
}
