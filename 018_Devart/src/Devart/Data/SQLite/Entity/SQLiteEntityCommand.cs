/*
 * Runs entity queries through a wrapped provider command and returns the results as
 * SQLiteEntityDataReader over the command's TypeMappings. Parameters come from the wrapped
 * command. Clone copies the wrapped command through ICloneable and throws
 * InvalidOperationException if it cannot; the clone shares the same SQLiteStorage reference.
 */
using System;
using System.Data;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityCommand : DbEntityCommand
  {
    private SQLiteStorage Storage;

    public SQLiteEntityCommand(DbCommandBase internalCommand, SQLiteStorage storage)
      : base(internalCommand)
    {
      this.Storage = storage;
    }

    protected override DbEntityDataReader ExecuteEntityDataReader(CommandBehavior behavior)
    {
      return new SQLiteEntityDataReader(this.InternalCommand.ExecuteReader(behavior), this.TypeMappings);
    }

    public override object Clone()
    {
      ICloneable cloneable = this.InternalCommand as ICloneable;
      if (cloneable == null)
        throw new InvalidOperationException(string.Format("Cannot clone {0} instance.", this.InternalCommand.GetType().FullName));

      return new SQLiteEntityCommand((DbCommandBase)cloneable.Clone(), this.Storage);
    }

    protected override System.Data.Common.DbParameter CreateDbParameter()
    {
      return this.InternalCommand.CreateParameter();
    }
  }
}
