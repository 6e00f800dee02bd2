using System;

namespace EntityDeveloper.UpdatingServices.Database
{
  // What SQL Server changes in place: sp_rename renames tables and columns, but no ALTER COLUMN
  // adds or drops IDENTITY, so such a column is rebuilt. SQL Server Compact renames tables only.
  public class SqlServerSqlRules : SqlRules
  {
    private readonly bool compact;

    public SqlServerSqlRules(Version serverVersion, bool compact)
      : base(serverVersion)
    {
      this.compact = compact;
    }

    public override bool CanRenameColumn(DbColumnDifference difference)
    {
      return !compact;
    }

    public override bool CanAlterColumn(DbColumnDifference difference)
    {
      return !difference.IdentityDiffer;
    }
  }
}
