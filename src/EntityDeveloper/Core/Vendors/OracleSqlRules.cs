using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // Oracle renames tables and columns (RENAME COLUMN from 9i on) and modifies columns in place,
  // but a column can't be made or unmade an identity one by MODIFY: such a column is rebuilt.
  public class OracleSqlRules : SqlRules
  {
    public OracleSqlRules(Version serverVersion)
      : base(serverVersion)
    {
    }

    public override bool CanRenameColumn(DbColumnDifference difference)
    {
      return ServerVersion == null || ServerVersion.Major >= 9;
    }

    public override bool CanAlterColumn(DbColumnDifference difference)
    {
      return !difference.IdentityDiffer;
    }
  }
}
