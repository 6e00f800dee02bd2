using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // DB2 renames tables (RENAME TABLE) and, from 9.7 on, columns (ALTER TABLE ... RENAME
  // COLUMN); an identity can't be added to or taken from a column in place.
  public class DB2SqlRules : SqlRules
  {
    public DB2SqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }

    public override bool CanRenameColumn(DbColumnDifference difference)
    {
      return ServerVersion == null || ServerVersion >= new Version(9, 7);
    }

    public override bool CanAlterColumn(DbColumnDifference difference)
    {
      return !difference.IdentityDiffer;
    }
  }
}
