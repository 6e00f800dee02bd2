/*
 * Adapts a SQLiteConnection to the entity connection base and keeps the SQLiteStorage that each
 * created SQLiteEntityCommand receives. The storage is read lazily, on Open or when the first
 * command is created, and is kept once read.
 */
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityConnection : DbEntityConnection, ISQLiteConnectionAdapter
  {
    private SQLiteStorage Storage;

    public SQLiteEntityConnection(string connectionString)
      : base(connectionString)
    {
    }

    public SQLiteEntityConnection(DbConnection connection)
      : base(connection)
    {
    }

    #region Overrides

    protected override DbConnection CreateConnection()
    {
      return new SQLiteConnection();
    }

    protected override DbEntityCommand CreateEntityCommand(DbCommandBase internalCommand)
    {
      if (this.Storage == null)
        this.ReadStorage();
      return new SQLiteEntityCommand(internalCommand, this.Storage);
    }

    public override void Open()
    {
      base.Open();

      // this is necessary because other methods in this class use `this.Storage` 
      if (this.Storage == null)
        this.ReadStorage();
    }

    /// <summary>
    /// If the internal connection is closed, it is opened only long enough to build the storage and
    /// is closed again in finally, so the caller's connection state is restored even when storage
    /// creation throws.
    /// </summary>
    private void ReadStorage()
    {
      bool needClose = this.InternalConnection.State == ConnectionState.Closed;

      try
      {
        if (needClose)
          this.InternalConnection.Open();
        this.Storage = SQLiteStorageFactory.Instance.CreateStorage((SQLiteConnection)this.InternalConnection);
      }
      finally
      {
        if (needClose)
          this.InternalConnection.Close();
      }
    }

    SQLiteConnection ISQLiteConnectionAdapter.Connection
    {
      get
      {
        return (SQLiteConnection)this.InternalConnection;
      }
    }
    #endregion
  }
}
