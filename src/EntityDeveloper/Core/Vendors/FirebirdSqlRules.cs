using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // Firebird renames and alters columns in place but has no statement that renames a table,
  // which is therefore rebuilt.
  public class FirebirdSqlRules : SqlRules
  {
    public FirebirdSqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }

    public override bool CanRenameTable()
    {
      return false;
    }
  }
}
