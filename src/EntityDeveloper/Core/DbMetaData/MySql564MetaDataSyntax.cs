namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
  // MySQL 5.6.4 adds fractional seconds: the column query gives DATETIME_PRECISION last.
  internal class MySql564MetaDataSyntax : MySql553MetaDataSyntax
  {
    protected override string ColumnsList
    {
      get { return base.ColumnsList + ", DATETIME_PRECISION"; }
    }
  }
}
