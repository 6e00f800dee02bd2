using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // MySQL renames tables (RENAME TABLE) and changes or renames columns with CHANGE COLUMN.
  public class MySqlSqlRules : SqlRules
  {
    public MySqlSqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }
  }
}
