using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // PostgreSQL renames tables and columns and alters column types, nullability and defaults in
  // place (ALTER TABLE ... RENAME / ALTER COLUMN).
  public class PgSqlSqlRules : SqlRules
  {
    public PgSqlSqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }
  }
}
