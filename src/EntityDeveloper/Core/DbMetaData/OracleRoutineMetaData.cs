using System.Collections.Generic;

namespace EntityDeveloper.DbMetaData.Data
{
  // An Oracle routine, standalone (empty PackageName) or packaged, with its overloads by
  // overload number ("" when not overloaded).
  internal class OracleRoutineMetaData
  {
    private readonly Dictionary<string, OracleOverloadedRoutineMetaData> overloadedRoutines = new Dictionary<string, OracleOverloadedRoutineMetaData>();

    public string PackageName { get; set; }
    public string Name { get; set; }
    public string Comment { get; set; }
    public bool IsPipelined { get; set; }

    public Dictionary<string, OracleOverloadedRoutineMetaData> OverloadedRoutines
    {
      get { return overloadedRoutines; }
    }

    // The key of a routine among the rows of both dictionary queries.
    public static int CalculateId(string packageName, string name)
    {
      return ((packageName ?? string.Empty) + "." + (name ?? string.Empty)).GetHashCode();
    }
  }
}
