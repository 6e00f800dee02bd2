using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // SQLite's ALTER TABLE only renames a table and adds columns; any other column change is
  // made by the optimizer rebuilding the table, so a renamed column is rebuilt too.
  public class SqliteSqlRules : SqlRules
  {
    public SqliteSqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }

    public override bool CanRenameColumn(DbColumnDifference difference)
    {
      return false;
    }
  }
}
