using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Entity
{
  // The connection EF Core works with: it wraps the provider's own connection and hands out commands
  // that read results through the provider's type mappings.
  internal abstract class DbEntityConnection : DbConnection
  {
    private readonly DbConnection internalConnection;

    protected DbEntityConnection(string connectionString)
    {
      // CreateConnection is called virtually from the constructor. An override therefore runs
      // before the derived constructor body and cannot rely on fields that body sets.
      internalConnection = CreateConnection();
      internalConnection.ConnectionString = connectionString;
    }

    protected DbEntityConnection(DbConnection connection)
    {
      // The given connection becomes owned, so disposing this wrapper disposes it too.
      internalConnection = connection;
    }

    public DbConnection InternalConnection
    {
      get { return internalConnection; }
    }

    protected abstract DbConnection CreateConnection();

    protected abstract DbEntityCommand CreateEntityCommand(DbCommandBase internalCommand);

    public override string ConnectionString
    {
      get { return internalConnection.ConnectionString; }
      set { internalConnection.ConnectionString = value; }
    }

    public override string Database
    {
      get { return internalConnection.Database; }
    }

    public override string DataSource
    {
      get { return internalConnection.DataSource; }
    }

    public override string ServerVersion
    {
      get { return internalConnection.ServerVersion; }
    }

    public override ConnectionState State
    {
      get { return internalConnection.State; }
    }

    public override void ChangeDatabase(string databaseName)
    {
      internalConnection.ChangeDatabase(databaseName);
    }

    public override void Open()
    {
      internalConnection.Open();
    }

    public override void Close()
    {
      internalConnection.Close();
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      // The transaction begins on the inner connection. The wrapper keeps this connection as its
      // owner, so DbTransaction.Connection returns the wrapper.
      return new DbEntityTransaction(this, internalConnection.BeginTransaction(isolationLevel));
    }

    protected override DbCommand CreateDbCommand()
    {
      // The provider connection must create DbCommandBase commands, or the cast throws.
      // EntityConnection is set so the command reports this wrapper, not the inner connection, as
      // its Connection.
      DbEntityCommand command = CreateEntityCommand((DbCommandBase)internalConnection.CreateCommand());
      command.EntityConnection = this;
      return command;
    }

    protected override void Dispose(bool disposing)
    {
      // Only explicit disposal releases the inner connection; the finalizer path leaves it alone.
      if (disposing)
        internalConnection.Dispose();
      base.Dispose(disposing);
    }
  }

  internal abstract class DbEntityCommand : DbCommand, ICloneable
  {
    private readonly DbCommandBase internalCommand;
    private DbEntityTransaction transaction;

    protected DbEntityCommand(DbCommandBase internalCommand)
    {
      this.internalCommand = internalCommand;
    }

    public DbCommandBase InternalCommand
    {
      get { return internalCommand; }
    }

    internal DbEntityConnection EntityConnection { get; set; }

    // The type mappings of the result columns, in their order; null reads every column as the provider returns it.
    public List<IPrimitiveTypeUsage> TypeMappings { get; set; }

    protected abstract DbEntityDataReader ExecuteEntityDataReader(CommandBehavior behavior);

    public abstract object Clone();

    public override string CommandText
    {
      get { return internalCommand.CommandText; }
      set { internalCommand.CommandText = value; }
    }

    public override int CommandTimeout
    {
      get { return internalCommand.CommandTimeout; }
      set { internalCommand.CommandTimeout = value; }
    }

    public override CommandType CommandType
    {
      get { return internalCommand.CommandType; }
      set { internalCommand.CommandType = value; }
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get { return internalCommand.UpdatedRowSource; }
      set { internalCommand.UpdatedRowSource = value; }
    }

    public override bool DesignTimeVisible
    {
      get { return internalCommand.DesignTimeVisible; }
      set { internalCommand.DesignTimeVisible = value; }
    }

    protected override DbConnection DbConnection
    {
      get { return EntityConnection; }
      set
      {
        // Only a DbEntityConnection or null is accepted, and any other connection throws
        // InvalidCastException. The inner command gets the wrapped connection, and null clears
        // both.
        EntityConnection = (DbEntityConnection)value;
        internalCommand.Connection = EntityConnection == null ? null : EntityConnection.InternalConnection;
      }
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get { return internalCommand.Parameters; }
    }

    protected override DbTransaction DbTransaction
    {
      get { return transaction; }
      set
      {
        // The same rule applies to transactions: only those begun through this layer carry the
        // inner transaction the command needs.
        transaction = (DbEntityTransaction)value;
        internalCommand.Transaction = transaction == null ? null : transaction.InternalTransaction;
      }
    }

    public override void Cancel()
    {
      internalCommand.Cancel();
    }

    /// <summary>
    /// Non-query and scalar results come straight from the inner command. TypeMappings apply only
    /// to readers.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      return internalCommand.ExecuteNonQuery();
    }

    public override object ExecuteScalar()
    {
      return internalCommand.ExecuteScalar();
    }

    public override void Prepare()
    {
      internalCommand.Prepare();
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return ExecuteEntityDataReader(behavior);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        internalCommand.Dispose();
      base.Dispose(disposing);
    }
  }

  // A transaction of the wrapped connection, owned by the entity connection that began it.
  internal class DbEntityTransaction : DbTransaction
  {
    private readonly DbEntityConnection connection;
    private readonly DbTransaction internalTransaction;

    public DbEntityTransaction(DbEntityConnection connection, DbTransaction internalTransaction)
    {
      this.connection = connection;
      this.internalTransaction = internalTransaction;
    }

    public DbTransaction InternalTransaction
    {
      get { return internalTransaction; }
    }

    protected override DbConnection DbConnection
    {
      get { return connection; }
    }

    public override IsolationLevel IsolationLevel
    {
      get { return internalTransaction.IsolationLevel; }
    }

    public override void Commit()
    {
      internalTransaction.Commit();
    }

    public override void Rollback()
    {
      internalTransaction.Rollback();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        internalTransaction.Dispose();
      base.Dispose(disposing);
    }
  }

  // Reads the provider's results; GetValue goes through the column's type mapping (GetMappedValue).
  internal abstract class DbEntityDataReader : DbDataReader
  {
    protected readonly DbDataReader reader;
    protected readonly List<IPrimitiveTypeUsage> typeMappings;

    protected DbEntityDataReader(DbDataReader reader, List<IPrimitiveTypeUsage> typeMappings)
    {
      this.reader = reader;
      this.typeMappings = typeMappings;
    }

    protected abstract object GetMappedValue(int ordinal);

    protected abstract TimeSpan GetTimeSpan(int ordinal);

    protected abstract DateTimeOffset GetDateTimeOffset(int ordinal);

    public override object GetValue(int ordinal)
    {
      return GetMappedValue(ordinal);
    }

    public override int GetValues(object[] values)
    {
      // It fills as many slots as both allow. For example, a 3-slot array on a 5-column row gets 3
      // mapped values and the call returns 3.
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = GetValue(i);
      return count;
    }

    /// <summary>
    /// Only TimeSpan and DateTimeOffset are converted here. Other types come from the inner reader
    /// without the column's type mapping.
    /// </summary>
    public override T GetFieldValue<T>(int ordinal)
    {
      if (typeof(T) == typeof(TimeSpan))
        return (T)(object)GetTimeSpan(ordinal);
      if (typeof(T) == typeof(DateTimeOffset))
        return (T)(object)GetDateTimeOffset(ordinal);
      return reader.GetFieldValue<T>(ordinal);
    }

    public override object this[int ordinal] { get { return GetValue(ordinal); } }
    /// <summary>
    /// The name is looked up through the inner reader's ordinals, then the value is read through
    /// the mapping.
    /// </summary>
    public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
    public override int Depth { get { return reader.Depth; } }
    public override int FieldCount { get { return reader.FieldCount; } }
    public override bool HasRows { get { return reader.HasRows; } }
    public override bool IsClosed { get { return reader.IsClosed; } }
    public override int RecordsAffected { get { return reader.RecordsAffected; } }
    /// <summary>
    /// The typed getters read the inner reader directly, so unlike GetValue they skip the type
    /// mappings.
    /// </summary>
    public override bool GetBoolean(int ordinal) { return reader.GetBoolean(ordinal); }
    public override byte GetByte(int ordinal) { return reader.GetByte(ordinal); }
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override char GetChar(int ordinal) { return reader.GetChar(ordinal); }
    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
    public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
    public override DateTime GetDateTime(int ordinal) { return reader.GetDateTime(ordinal); }
    public override decimal GetDecimal(int ordinal) { return reader.GetDecimal(ordinal); }
    public override double GetDouble(int ordinal) { return reader.GetDouble(ordinal); }
    /// <summary>
    /// Enumeration yields records read through this reader rather than the inner one.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    public override Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
    public override float GetFloat(int ordinal) { return reader.GetFloat(ordinal); }
    public override Guid GetGuid(int ordinal) { return reader.GetGuid(ordinal); }
    public override short GetInt16(int ordinal) { return reader.GetInt16(ordinal); }
    public override int GetInt32(int ordinal) { return reader.GetInt32(ordinal); }
    public override long GetInt64(int ordinal) { return reader.GetInt64(ordinal); }
    public override string GetName(int ordinal) { return reader.GetName(ordinal); }
    public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
    public override string GetString(int ordinal) { return reader.GetString(ordinal); }
    public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
    public override bool NextResult() { return reader.NextResult(); }
    public override bool Read() { return reader.Read(); }
    public override DataTable GetSchemaTable() { return reader.GetSchemaTable(); }

    public override void Close()
    {
      reader.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        reader.Dispose();
      base.Dispose(disposing);
    }
  }
}
