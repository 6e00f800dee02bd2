using System;
using System.Data;
using System.Linq.Expressions;

namespace Devart.Data.Linq.Provider
{
  // The base of a database provider of the LINQ runtime: it holds the connection and turns a query expression
  // into the provider's SQL.
  public abstract class DataProvider : IDisposable
  {
    protected IDbConnection connection;

    protected virtual void Initialize(object connection)
    {
      IDbConnection dbConnection = connection as IDbConnection;
      if (dbConnection == null)
      {
        dbConnection = CreateConnection();
        dbConnection.ConnectionString = (string)connection;
      }
      this.connection = dbConnection;
    }

    internal void InitializeProvider(object connection)
    {
      Initialize(connection);
    }

    internal IDbConnection Connection
    {
      get { return connection; }
    }

    protected virtual IDbConnection CreateConnection()
    {
      return null;
    }

    internal string GetQueryText(Expression query)
    {
      throw new NotImplementedException();
    }

    public void Dispose()
    {
    }
  }
}
