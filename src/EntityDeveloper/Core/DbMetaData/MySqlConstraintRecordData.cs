namespace EntityDeveloper.DbMetaData.Data
{
  // A MySQL key row: a foreign key's row also names the table and column it references.
  public class MySqlConstraintRecordData : ConstraintRecordData
  {
    public string ReferenceTableName { get; set; }

    public string ReferenceColumnName { get; set; }
  }
}
