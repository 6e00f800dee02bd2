using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Devart.Data.PostgreSql;
using Devart.SSIS.PostgreSql;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace SsisHost
{
  // Does a data flow source's part in the package designer: tests the connection, offers the tables, and
  // builds the output columns of the picked table with their SSIS data types.
  public static class DataFlowSource
  {
    /// <summary>
    /// Opening the connection or running the query throws on failure, so a false result only means
    /// the scalar came back as some value other than 1.
    /// </summary>
    public static bool TestConnection(string connectionString)
    {
      using (var connection = new PgSqlConnection(connectionString))
      {
        connection.Open();
        using (DbCommand command = PostgreSqlConnectionManager.Instance.CreateCommand(connection))
        {
          command.CommandText = "SELECT 1";
          // The unboxing cast requires the scalar to arrive as a boxed int; any other type throws
          // rather than comparing.
          return 1 == (int)command.ExecuteScalar();
        }
      }
    }

    public static string[] ListTables(string connectionString)
    {
      using (var connection = new PgSqlConnection(connectionString))
      {
        connection.Open();
        return PostgreSqlConnectionManager.Instance.GetTables(connection);
      }
    }

    /// <summary>
    /// Each call opens its own connection. The list holds one entry per schema row, in the order
    /// GetTableSchema returns them.
    /// </summary>
    public static List<string> OutputColumns(string connectionString, string table)
    {
      var columns = new List<string>();
      using (var connection = new PgSqlConnection(connectionString))
      {
        connection.Open();
        DataTable schema = PostgreSqlConnectionManager.Instance.GetTableSchema("SELECT * FROM " + table, connection, false);
        foreach (DataRow row in schema.Rows)
        {
          string name;
          DataType type;
          int length, scale, precision, lcid;
          PostgreSqlConnectionManager.Instance.GetColumnDetail(out name, out type, out length, out scale, out precision, out lcid, row);
          // The entry is written as "name type(length,precision,scale)". Precision comes before
          // scale here, although GetColumnDetail hands them back the other way round. lcid is read
          // but never shown.
          columns.Add(name + " " + type + "(" + length + "," + precision + "," + scale + ")");
        }
      }
      return columns;
    }
  }
}
