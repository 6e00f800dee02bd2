/*
 * Base class for a database vendor. It wraps an ADO.NET provider factory chosen by invariant name,
 * a connection built from it, and a connection-string builder. The constructor resolves the
 * factory, reads the provider description, parses the connection string and creates a connection
 * without opening it. The metadata provider, server version and current schema are created lazily
 * and cached. Open and Close reset the version and schema, while Reconnect and the
 * ConnectionString setter drop the metadata provider. Subclasses supply server type, metadata
 * factory and UI frame, and can adjust procedure probing through virtual hooks.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using static Devart.Shell.ServiceManager;
using System.IO;
using EntityDeveloper.DbMetaData;

namespace EntityDeveloper
{
  abstract public partial class Vendor
  {
    protected DbProviderFactory providerFactory;
    protected DbConnection connection;
    protected DbConnectionStringBuilder connectionStringBuilder;

    private string invariantName;
    private string description;
    protected string defaultProviderManifestToken;

    /// <summary>
    /// Cached metadata provider. Null means it is rebuilt on next use by DbMetaDataProvider,
    /// CurrentSchema or GetCurrentDatabase.
    /// </summary>
    protected MetaDataProvider dbMetadataProvider;
    /// <summary>
    /// Cached parsed server version. Null means it is re-read from the connection.
    /// </summary>
    protected Version serverVersion;
    /// <summary>
    /// Empty means the current schema has not been read yet.
    /// </summary>
    private string currentSchema;
    #region abstract methods
    abstract public ServerType ServerType { get; }
    abstract protected IMetaDataProviderFactory MetaDataProviderFactory { get; }
    abstract public UserControl GetConnectionFrame();
    abstract public string LinqConnectClassName { get; }
    abstract public string LinqConnectClassAssembly { get; }
    abstract public string GetConnectionStringDatabase();
    #endregion abstract methods

    /// <summary>
    /// Throws EDApplicationException when no factory can be found for the name or when the
    /// connection string cannot be parsed.
    /// </summary>
    public Vendor(string invariantName, string connectionString)
    {
      this.invariantName = invariantName;

      this.defaultProviderManifestToken = String.Empty;
      this.description = String.Empty; 

      // here, we'd like to instantiate the correct DBProviderFactory
      DataTable providerFactoryClasses = null; 
      try
      {
        this.providerFactory = DbProviderFactories.GetFactory(invariantName);
      }
      catch (Exception ex)
      {
        // try to search by brute force
        try
        {
          // Fallback path: scan the registered factory table for the name, load the type by its
          // assembly-qualified name, and create it with its parameterless constructor. Errors here
          // are swallowed so the original lookup error is the one reported.
          providerFactoryClasses = DbProviderFactories.GetFactoryClasses();
          for (int i = 0; i < providerFactoryClasses.Rows.Count; i++)
          {
            if (providerFactoryClasses.Rows[i]["InvariantName"].ToString() == invariantName)
            {
              string assemblyQualifiedName = providerFactoryClasses.Rows[i]["AssemblyQualifiedName"].ToString();
              Type providerFactoryType = Type.GetType(assemblyQualifiedName, true);
              this.providerFactory = (DbProviderFactory)Activator.CreateInstance(providerFactoryType);
              break;
            }
          }
        }
        catch { }

        if (providerFactory == null)
          throw new EDApplicationException(ex.Message);
      }

      // find description of provider
      if (providerFactoryClasses == null)
        providerFactoryClasses = DbProviderFactories.GetFactoryClasses();

      // There is no break, so if several rows match, the last row's description wins.
      for (int i = 0; i < providerFactoryClasses.Rows.Count; i++)
      {
        if (providerFactoryClasses.Rows[i]["InvariantName"].ToString() == invariantName)
        {
          this.description = providerFactoryClasses.Rows[i]["Description"].ToString();
        }
      }

      // A virtual call from the base constructor. An override runs before the subclass constructor
      // body, so it must not depend on fields set there.
      this.connectionStringBuilder = CreateConnectionStringBuilder();

      try
      {
        this.connectionStringBuilder.ConnectionString = connectionString;
      }
      catch (Exception ex)
      {
        throw new EDApplicationException(ex.Message);
      }

      // The connection is created but not opened. An unacceptable string is ignored here, so the
      // vendor is still constructed.
      this.connection = this.providerFactory.CreateConnection();
      try
      {
        if (!String.IsNullOrEmpty(this.connectionStringBuilder.ConnectionString))
          this.connection.ConnectionString = this.connectionStringBuilder.ConnectionString;
      }
      catch { }

      this.currentSchema = String.Empty;
    }

    public ServerInfoBase ServerInfo
    {
      get
      {
        return ServerInfoBase.GetServerInfo(ServerType);
      }
    }

    public virtual Version ServerVersion
    {
      get
      {
        if (this.serverVersion == null)
        {
          // NormalizeServerVersion must return text Version can parse, such as "3.8.2". A bare "3"
          // makes the Version constructor throw.
          string serverVersion = ServerInfo.NormalizeServerVersion(connection.ServerVersion);
          this.serverVersion = new Version(serverVersion);
        }

        return this.serverVersion;
      }
    }

    /// <summary>
    /// Opens a fresh connection object and clears the metadata provider so it is rebuilt against
    /// the new connection.
    /// </summary>
    public void Reconnect()
    {
      this.connection = this.providerFactory.CreateConnection();
      try
      {
        if (!String.IsNullOrEmpty(this.connectionStringBuilder.ConnectionString))
          this.connection.ConnectionString = this.connectionStringBuilder.ConnectionString;
      }
      catch { }

      connection.Open();
      dbMetadataProvider = null;
    }

    public MetaDataProvider DbMetaDataProvider
    {
      get
      {
        if (dbMetadataProvider == null)
          dbMetadataProvider = MetaDataProviderFactory.Create(ServerVersion, connection, connectionStringBuilder);

        return dbMetadataProvider;
      }
    }

    /// <summary>
    /// Returns null only without a factory, but the constructor has already set one by the time it
    /// calls this.
    /// </summary>
    public virtual DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      if (providerFactory != null)
        return providerFactory.CreateConnectionStringBuilder();
      return null;
    }

    public Type GetCommandBuilderType()
    {
      if (providerFactory != null)
      {
        DbCommandBuilder builder = providerFactory.CreateCommandBuilder();
        if (builder == null)
          return null;

        return builder.GetType();
      }

      return null;
    }

    /// <summary>
    /// Returns an empty list when NeedExecuteProcedure declines or the user answers no. Otherwise
    /// the procedure runs in SchemaOnly mode inside a transaction that is always rolled back, and
    /// one column-schema table is returned per non-empty result set.
    /// </summary>
    public virtual List<DataTable> GetProcedureResults(DbProcedureBase procedure, bool prompt)
    {
      List<DataTable> results = new List<DataTable>();
      if (!NeedExecuteProcedure(procedure))
        return results;

      string procedureName = GetCommandTextForProcedure(procedure);

      string question = "In order to obtain metadata of procedure result set " +
        "it is necessary to execute the procedure, which may cause database damage.\r\n" +
        "  Procedure name: " + procedureName + "\r\n  Do you wish to obtain metadata of procedure result set?";

      if (prompt && !Messages.AskQuestion(Windows.DialogOwner, question, "Entity Developer"))
        return results;

      // BeginTransaction needs an open connection.
      DbTransaction transaction = connection.BeginTransaction();
      try
      {
        using (DbCommand command = CreateCommandForProcedure(procedureName, transaction))
        {
          using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
          {
            do
            {
              DataTable table = reader.GetSchemaTable();
              
              // In a do-while, continue jumps to the NextResult condition, so skipped result sets
              // still advance the reader.
              if (table == null || table.Rows.Count == 0)
                continue;
              if (OmitProcedureResult(procedure, table))
                continue;

              NormalizeSchemaTable(table);

              results.Add(table);
            } while (reader.NextResult());
          }
        }
      }
      finally
      {
        transaction.Rollback();
      }

      return results;
    }

    protected virtual void NormalizeSchemaTable(DataTable table)
    {
    }

    protected virtual bool NeedExecuteProcedure(DbProcedureBase procedure)
    {
      return true;
    }

    protected virtual void PreProcessProcedureCommand(DbCommand command)
    {
    }

    /// <summary>
    /// DeriveParameters is looked up by name on the concrete command builder and invoked with a
    /// null target, so only a static method works. If there is none, the command has no parameters.
    /// </summary>
    protected virtual DbCommand CreateCommandForProcedure(string procedureName, DbTransaction transaction)
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = procedureName;
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.Transaction = transaction;

      Type commandBuilderType = providerFactory.CreateCommandBuilder().GetType();
      MethodInfo deriveParameters = commandBuilderType.GetMethod("DeriveParameters");

      if (deriveParameters != null)
      {
        deriveParameters.Invoke(null, new object[] { command });
      }

      PreProcessProcedureCommand(command);

      return command;
    }

    protected virtual string GetCommandTextForProcedure(DbProcedureBase procedure)
    {
      // An empty schema name yields just the quoted procedure name. For example, schema "main" and
      // name "p" give "main.p" when no quoting is needed.
      string schema = ServerInfo.QuoteIfNeed(procedure.Schema.Name);
      string name = ServerInfo.QuoteIfNeed(procedure.Name, true);

      if (String.IsNullOrEmpty(schema))
        return name;

      return schema + "." + name;
    }

    protected virtual bool OmitProcedureResult(DbProcedureBase procedure, DataTable result)
    {
      return false;
    }

    public virtual DataTable GetSQLCommandColumns(string commandText)
    {
      DbCommand command = connection.CreateCommand();
      command.CommandText = commandText;
      
      // KeyInfo adds key columns to the schema, and SchemaOnly fetches no rows. The resulting
      // table may be null.
      using (DbDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
      {
        DataTable table = reader.GetSchemaTable();
        if (table != null)
          NormalizeSchemaTable(table);

        return table;
      }
    }

    /// <summary>
    /// An empty table name throws. The schema prefix is used only when the server supports schemas.
    /// </summary>
    public DbDataAdapter GetDataAdapter(string schemaName, string tablename, out string readOnlyMessage)
    {
      readOnlyMessage = String.Empty;

      if(String.IsNullOrEmpty(tablename)) 
        throw new System.ArgumentException("tablename");
      
      DbCommand selectCommand = connection.CreateCommand();
      if (!String.IsNullOrEmpty(schemaName) && ServerInfo.IsSchemasSupported)
        selectCommand.CommandText = "SELECT * FROM " + ServerInfo.Quote(schemaName) + "." + ServerInfo.Quote(tablename);    
      else
        selectCommand.CommandText = "SELECT * FROM " + ServerInfo.Quote(tablename);    

      DbDataAdapter adapter = providerFactory.CreateDataAdapter();
      adapter.SelectCommand = selectCommand;

      // Create the commands for the data update.
      DbCommandBuilder commandBuilder = providerFactory.CreateCommandBuilder();
      commandBuilder.DataAdapter = adapter;
      // Insert, update and delete commands are generated from the SELECT. If generation fails, for
      // example when the table has no key, all three are cleared and the message is returned,
      // which leaves the adapter read-only.
      try
      {
        adapter.InsertCommand = commandBuilder.GetInsertCommand();
        adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
        adapter.DeleteCommand = commandBuilder.GetDeleteCommand();
      }
      catch(Exception ex)
      {
        adapter.InsertCommand = null;
        adapter.UpdateCommand = null;
        adapter.DeleteCommand = null;
        readOnlyMessage = ex.Message;
      }

      return adapter;
    }
    
    public virtual void Open()
    {
      // Any state other than Open, such as Broken, is closed first before reopening. The caches
      // are reset even when the connection was already open.
      if(this.connection.State != System.Data.ConnectionState.Open)
      {
        this.connection.Close();

        this.connection.Open();
      }
      this.serverVersion = null;
      this.currentSchema = string.Empty;
    }
    
    public virtual void Close()
    {
      if(this.connection.State != System.Data.ConnectionState.Closed)
      {
        this.connection.Close();
      }
      this.serverVersion = null;
      this.currentSchema = string.Empty;
    }

    public string CurrentSchema
    {
      get
      {
        // The schema is queried only on an open connection; when closed, the cached value or an
        // empty string is returned. An empty answer is re-queried on the next call.
        if(String.IsNullOrEmpty(this.currentSchema) && this.connection.State == System.Data.ConnectionState.Open)
        {
          if (dbMetadataProvider == null)
            dbMetadataProvider = MetaDataProviderFactory.Create(ServerVersion, connection, connectionStringBuilder);

          currentSchema = dbMetadataProvider.GetCurrentSchema();
        }
        return currentSchema;
      }
    }

   
    public virtual string GetCurrentDatabase()
    {
      if (dbMetadataProvider == null)
        dbMetadataProvider = MetaDataProviderFactory.Create(ServerVersion, connection, connectionStringBuilder);

      string currentDatabase = dbMetadataProvider.Database;
      // When the provider reports no database, the current schema is used instead.
      if (String.IsNullOrEmpty(currentDatabase))
        currentDatabase = CurrentSchema;

      return currentDatabase;
    }

    public string Description
    {
      get { return this.description; }
    }

    public string ConnectionString
    {
      get
      {
        return this.connectionStringBuilder.ConnectionString;
      }
      set
      {
        // An unchanged value is a no-op. Otherwise the builder parses the new string and may
        // throw. The open connection is closed before it is given the new string and stays closed
        // until Open is called.
        if (this.connectionStringBuilder.ConnectionString != value)
        {
          this.connectionStringBuilder.ConnectionString = value;
          this.dbMetadataProvider = null;

          if (this.connection.State == System.Data.ConnectionState.Open)
            this.connection.Close();

          this.connection.ConnectionString = value;
        }
      }
    }

    public string InvariantName
    {
      get { return this.invariantName; }
    }

    public DbConnection Connection
    {
      get { return this.connection; }
    }

    public DbProviderFactory ProviderFactory
    {
      get { return this.providerFactory; }
    }

    public virtual bool IsInitialSchemaCanBeEmpty
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsEmptyInitialSchema
    {
      get
      {
        return false;
      }
    }

    public virtual string GetProviderManifestToken(Version efVersion)
    {
      return this.defaultProviderManifestToken;
    }

    public bool IsBinaryAsGuid
    {
      get
      {
        try
        {
          if (this.connectionStringBuilder != null)
          {
            // The builder's indexer can throw for an absent key, and the cast throws if the value
            // is stored as a string such as "True". Both cases end in the catch and return false.
            return connectionStringBuilder["BinaryAsGuid"] != null ? (bool)connectionStringBuilder["BinaryAsGuid"] : false;
          }
        }
        catch
        {
        }

        return false;
      }
    }

    public virtual bool IsValidProviderManifestToken(string providerManifestToken)
    {
      // Only an exact match with the default token is valid, and the default is an empty string
      // unless a subclass sets it.
      return providerManifestToken == this.defaultProviderManifestToken;
    }
  }

}
