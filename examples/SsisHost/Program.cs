using System;

namespace SsisHost
{
  internal static class Program
  {
    // Usage: SsisHost "<PostgreSQL connection string>"
    private static void Main(string[] args)
    {
      // The connection string is the first argument and is required. Each of the three calls opens
      // its own connection.
      Console.WriteLine("connection test: " + (DataFlowSource.TestConnection(args[0]) ? "succeeded" : "failed"));
      foreach (string table in DataFlowSource.ListTables(args[0]))
      {
        Console.WriteLine(table);
        foreach (string column in DataFlowSource.OutputColumns(args[0], table))
          Console.WriteLine("  " + column);
      }
    }
  }
}
