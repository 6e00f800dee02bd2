/*
 * When no relational options extension is given, storage is built from a fixed connection string
 * naming blank.sqlite with FailIfMissing=False. Otherwise the base resolves the storage.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteDesignTimeOptions : SQLiteOptions
  {
    public SQLiteDesignTimeOptions() : base()
    {
    }

    protected override Devart.Common.Entity.ServerStorage GetStorage(RelationalOptionsExtension relationalOptionsExtension)
    {
      if (relationalOptionsExtension == null)
        return SQLiteStorageFactory.Instance.CreateStorage("FILE=blank.sqlite;FailIfMissing=False;");
      return base.GetStorage(relationalOptionsExtension);
    }
  }
}
