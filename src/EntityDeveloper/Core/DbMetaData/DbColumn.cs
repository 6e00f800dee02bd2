namespace EntityDeveloper
{
  // Two facets of a column that the data type generators read: a fixed-length type (char
  // rather than varchar) and case-sensitive comparison.
  public partial class DbColumn
  {
    public bool IsFixedLength { get; set; }

    public bool IsCaseSensitive { get; set; }

    // The spatial reference id of a geometry or geography column; 0 for other columns.
    public int Srid { get; set; }
  }
}
