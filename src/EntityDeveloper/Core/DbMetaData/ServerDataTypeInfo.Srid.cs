namespace EntityDeveloper
{
  public partial struct ServerDataTypeInfo
  {
    // The spatial reference id of a spatial type.
    public int Srid { get; set; }
  }
}
