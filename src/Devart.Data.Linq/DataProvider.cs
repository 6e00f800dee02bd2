using System;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Monitoring;

namespace Devart.Data.Linq
{
  // The base of a database provider of the runtime: it holds the connection, runs commands through its connection
  // manager and gives the engine its SQL parts (type system, formatter, method translations, DDL builder).
  public abstract class DataProvider : IProvider, IDisposable
  {
    protected IDbConnection connection;
    internal ConnectionManager conManager;
    private SqlFactory sqlFactory;
    private int commandTimeout = 30;

    /// <summary>
    /// Anything other than an IDbConnection is cast to string. The provider factory must be
    /// registered under ProviderName, or CreateConnection gives null and no connection string can
    /// be set.
    /// </summary>
    protected virtual void Initialize(object connection)
    {
      IDbConnection dbConnection = connection as IDbConnection;
      if (dbConnection == null)
      {
        dbConnection = CreateConnection();
        dbConnection.ConnectionString = (string)connection;
      }
      this.connection = dbConnection;
      conManager = new ConnectionManager(dbConnection);
    }

    internal void InitializeProvider(object connection)
    {
      Initialize(connection);
    }

    public IDbConnection Connection
    {
      get { return connection; }
    }

    internal ConnectionManager ConnectionManager
    {
      get { return conManager; }
    }

    int IProvider.CommandTimeout
    {
      get { return commandTimeout; }
      set { commandTimeout = value; }
    }

    protected internal abstract string ProviderName { get; }

    internal abstract DataSourceInfo DataSourceInfo { get; }

    internal abstract DataSourceInfo.TypeSystemProvider TypeProvider { get; }

    internal SqlFactory SqlFactory
    {
      // Made once from TypeProvider on first use.
      get { return sqlFactory ?? (sqlFactory = new SqlFactory(TypeProvider)); }
    }

    // A connection of the provider's kind (the provider factory registered under its name).
    protected virtual IDbConnection CreateConnection()
    {
      try
      {
        // An unregistered name gives null here instead of an exception.
        return DbProviderFactories.GetFactory(ProviderName).CreateConnection();
      }
      catch (ArgumentException)
      {
        return null;
      }
    }

    protected virtual bool MarsUsed
    {
      get { return false; }
    }

    protected virtual bool CommandTimeoutSupported
    {
      get { return false; }
    }

    /// <summary>
    /// Null makes CommandExecuter fall back to the connection's own CreateCommand.
    /// </summary>
    protected virtual IDbCommand CreateCommand(string commandText, IDbConnection connection, bool forBatch)
    {
      return null;
    }

    protected virtual object GetProviderDbType(DbParameter parameter)
    {
      return parameter.DbType.ToString();
    }

    protected internal virtual void GetProcParameters(string mappedName, out DbParameterCollection paramNames)
    {
      paramNames = null;
    }

    protected internal virtual void ApplyParameter(DbParameter parameter, string name, ParameterDirection direction, ProviderType providerType, Type clrType, object parameterValue)
    {
      parameter.ParameterName = name;
      parameter.Direction = direction;
      ProcessParameterValue(parameter, clrType, providerType, parameterValue);
    }

    /// <summary>
    /// The provider type is applied before the value is set. A null value becomes DBNull.Value,
    /// because ADO.NET takes a null Value as no value supplied rather than as SQL NULL.
    /// </summary>
    protected virtual void ProcessParameterValue(DbParameter parameter, Type clrType, ProviderType providerType, object value)
    {
      if (providerType != null)
        providerType.ApplyToParameter(parameter);
      parameter.Value = value ?? DBNull.Value;
    }

    // The database the connection string names.
    protected string DetectDatabaseName()
    {
      // Keys are tried in order, with case ignored. For "Server=s;Database=Sales" this gives
      // "Sales", and with neither key the connection reports the database.
      DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
      foreach (string key in new[] { "Initial Catalog", "Database" })
      {
        object value;
        if (builder.TryGetValue(key, out value))
          return (string)value;
      }
      return connection.Database;
    }

    protected virtual bool DatabaseExists()
    {
      return true;
    }

    internal virtual void CreateSchema(bool ignoreErrors)
    {
    }

    protected virtual bool DeleteDatabase(bool ignoreErrors, bool deleteSchema)
    {
      return false;
    }

    protected virtual IProviderNamingUtils CreateNamingUtils()
    {
      return null;
    }

    protected virtual IBaseDataTypeGenerator CreateDataTypeGenerator()
    {
      return null;
    }

    internal abstract SqlBuilder CreateSqlBuilder();
    internal abstract IMaterializerHelper CreateMaterializerHelper();
    internal abstract SqlSchemaBuilder CreateSchemaBuilder();
    internal abstract DbMethodCallConverter CreateMethodCallConverter(SqlFactory sql);
    internal abstract ISubmitCommandBuilder CreateSubmitCommandBuilderInternal(IKeyGeneratorManager keyGeneratorManager);

    internal virtual SqlFormatter CreateSqlFormatter()
    {
      return new SqlFormatter(DataSourceInfo);
    }

    /// <summary>
    /// After the first call conManager is null, so a second Dispose does nothing.
    /// </summary>
    public void Dispose()
    {
      if (conManager != null)
        conManager.Dispose();
      conManager = null;
    }

    // Runs commands on one connection; errors become LinqCommandExecutionException unless they are ignored.
    internal sealed class CommandExecuter : IDisposable
    {
      private readonly ConnectionManager manager;
      private readonly IDbConnection connection;
      private readonly DataProvider provider;

      public CommandExecuter(ConnectionManager manager, IDbConnection connection, DataProvider provider)
      {
        this.manager = manager;
        this.connection = connection;
        this.provider = provider;
      }

      public bool IgnoreErrors { get; set; }

      public void Execute(string commandText)
      {
        try
        {
          // CommandText is set even on a command the provider made, so both paths run the same
          // text.
          using (IDbCommand command = provider.CreateCommand(commandText, connection, false) ?? connection.CreateCommand())
          {
            command.CommandText = commandText;
            LinqMonitor.Trace(command, MonitorEventType.ExecuteCommand, commandText);
            command.ExecuteNonQuery();
          }
        }
        catch (Exception exception)
        {
          // With IgnoreErrors set, every exception from making, tracing or running the command is
          // dropped.
          if (!IgnoreErrors)
            throw new LinqCommandExecutionException("Error on executing DbCommand.", exception);
        }
      }

      public void Dispose()
      {
      }
    }
  }

  // The connection of a provider: opened when first used and closed when its last user releases it.
  internal sealed class ConnectionManager : IDisposable
  {
    private readonly IDbConnection connection;
    private int users;
    private bool openedHere;

    public ConnectionManager(IDbConnection connection)
    {
      this.connection = connection;
    }

    public DbTransaction Transaction { get; set; }

    /// <summary>
    /// Only a closed connection is opened here. One the caller opened stays open after every
    /// release.
    /// </summary>
    public IDbConnection UseConnection(object user)
    {
      if (connection.State == ConnectionState.Closed)
      {
        try
        {
          connection.Open();
        }
        catch (Exception exception)
        {
          throw new LinqCommandExecutionException("Error on opening DbConnection.", exception);
        }
        // Set only after Open succeeds, so a failed open leaves the connection as the caller's.
        openedHere = true;
        LinqMonitor.Trace(connection, MonitorEventType.OpenConnection, connection.ConnectionString);
      }
      users++;
      return connection;
    }

    public void ReleaseConnection(object user)
    {
      // Two uses need two releases: the second one closes. The count is reset to zero when the
      // connection is closed.
      if (--users <= 0 && openedHere)
      {
        connection.Close();
        openedHere = false;
        users = 0;
      }
    }

    // A new connection of the same kind and connection string.
    public IDbConnection CreateNewConnection()
    {
      // The connection class needs a public parameterless constructor.
      IDbConnection newConnection = (IDbConnection)Activator.CreateInstance(connection.GetType());
      newConnection.ConnectionString = connection.ConnectionString;
      return newConnection;
    }

    public void Dispose()
    {
      // Closes only a connection this manager opened, whatever the count of users.
      if (openedHere)
        connection.Close();
    }
  }

  public class LinqCommandExecutionException : Exception
  {
    public LinqCommandExecutionException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    // Throws the error wrapped when it is a database error (a DbException), so callers see one exception type.
    public static void CanThrowLinqCommandExecutionException(string message, Exception exception)
    {
      // Any other exception returns here without being thrown, so the caller must rethrow it
      // itself.
      if (exception is DbException)
        throw new LinqCommandExecutionException(message, exception);
    }
  }

  // The keys of the runtime's messages; each provider adds its own.
  internal class Res
  {
  }
}
