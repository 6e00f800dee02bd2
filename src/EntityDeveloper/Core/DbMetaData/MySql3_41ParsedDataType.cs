namespace EntityDeveloper.DbMetaData.Data
{
  // A MySQL 3.x/4.1 column type read from SHOW COLUMNS text: the bare name and its length, or
  // its precision and scale; -1 where the text gives none.
  internal class MySql3_41ParsedDataType
  {
    public MySql3_41ParsedDataType()
    {
      Length = Precision = Scale = -1;
    }

    public string ServerType { get; set; }
    public int Length { get; set; }
    public int Precision { get; set; }
    public int Scale { get; set; }
  }
}
