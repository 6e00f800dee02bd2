using System.Data;

namespace EntityDeveloper.DbMetaData.Data
{
  // One argument of an Oracle routine as the dictionary lists it; the function result is the
  // unnamed argument at position 0.
  internal class OracleArgumentMetaData
  {
    public string Name { get; set; }
    public string DataType { get; set; }
    public ParameterDirection Direction { get; set; }
    public int Position { get; set; }
    public int Length { get; set; }
    public int Precision { get; set; }
    public int Scale { get; set; }
    public bool IsUnsigned { get; set; }
    public bool IsReturnValue { get; set; }
  }
}
