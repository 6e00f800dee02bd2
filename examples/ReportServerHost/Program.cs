using System;
using System.Collections.Generic;
using System.IO;

namespace ReportServerHost
{
  internal static class Program
  {
    // The data extension as a report server's configuration names it.
    private const string Extension = "Devart.Data.SQLite.ReportingServices.SQLiteConnectionWrapper, Devart.Data.SQLite.ReportingServices";

    private static void Main()
    {
      // Each run gets its own file, which is deleted in the finally block even when something
      // fails.
      string file = Path.Combine(Path.GetTempPath(), "report_" + Guid.NewGuid().ToString("N") + ".db");
      try
      {
        using (var connection = new Devart.Data.SQLite.SQLiteConnection("Data Source=" + file))
        {
          connection.Open();
          new Devart.Data.SQLite.SQLiteCommand("CREATE TABLE sales (region varchar(20), amount int); INSERT INTO sales VALUES ('north', 10), ('south', 25), ('east', 40)", connection).ExecuteNonQuery();
        }
        // Only amounts of at least 20 pass, so this prints south 25 and then east 40.
        var rows = ReportHost.RunDataSet(Extension, "Data Source=" + file, "SELECT region, amount FROM sales WHERE amount >= @min ORDER BY amount", new Dictionary<string, object> { { "min", 20 } });
        foreach (var row in rows)
          Console.WriteLine(row["region"] + "\t" + row["amount"]);
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
