using Microsoft.ReportingServices.DataProcessing;

namespace Devart.Data.ReportingServices
{
  // The data extension's connection: a provider's extension class derives from it and passes its ADO.NET
  // connection; commands it creates are analysed for the report's parameters.
  public abstract class DbConnectionWrapper : IDbConnection
  {
    private readonly System.Data.IDbConnection connection;

    protected DbConnectionWrapper(System.Data.IDbConnection connection)
    {
      this.connection = connection;
    }

    public abstract string LocalizedName { get; }

    public virtual void SetConfiguration(string configuration)
    {
    }

    public string ConnectionString
    {
      get { return connection.ConnectionString; }
      set { connection.ConnectionString = value; }
    }

    public int ConnectionTimeout
    {
      get { return connection.ConnectionTimeout; }
    }

    public IDbCommand CreateCommand()
    {
      return new DbCommandAnalyzer(connection.CreateCommand());
    }

    public IDbTransaction BeginTransaction()
    {
      return new TransactionWrapper(connection.BeginTransaction());
    }

    public void Open()
    {
      connection.Open();
    }

    public void Close()
    {
      connection.Close();
    }

    public void Dispose()
    {
      connection.Dispose();
    }
  }
}
