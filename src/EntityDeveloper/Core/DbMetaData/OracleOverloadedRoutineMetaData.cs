using System.Collections.Generic;

namespace EntityDeveloper.DbMetaData.Data
{
  // One overload of an Oracle routine: its arguments and, for a function, its result. It is a
  // function when it has a result that is not a record or cursor.
  internal class OracleOverloadedRoutineMetaData
  {
    private readonly List<OracleArgumentMetaData> arguments = new List<OracleArgumentMetaData>();

    public string OverloadVersion { get; set; }
    public FunctionType RoutineType { get; set; }
    public OracleArgumentMetaData ReturnValue { get; set; }

    public List<OracleArgumentMetaData> Arguments
    {
      get { return arguments; }
    }

    public bool IsFunction
    {
      get { return ReturnValue != null && RoutineType != FunctionType.StoredProcedure; }
    }
  }
}
