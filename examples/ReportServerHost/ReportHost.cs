using System;
using System.Collections.Generic;
using Microsoft.ReportingServices.DataProcessing;

namespace ReportServerHost
{
  // Does a report server's part for one data set: loads the data extension named in its configuration,
  // asks the command for the query's parameters, fills them from the report's parameter values and reads
  // the rows.
  public static class ReportHost
  {
    public static List<Dictionary<string, object>> RunDataSet(string extensionType, string connectionString, string query, IDictionary<string, object> reportParameters)
    {
      var rows = new List<Dictionary<string, object>>();
      using (var connection = (IDbConnection)Activator.CreateInstance(Type.GetType(extensionType, true)))
      {
        connection.SetConfiguration(null);
        connection.ConnectionString = connectionString;
        connection.Open();
        using (IDbCommand command = connection.CreateCommand())
        {
          command.CommandType = CommandType.Text;
          command.CommandText = query;
          foreach (IDataParameter found in ((IDbCommandAnalysis)command).GetParameters())
          {
            IDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = found.ParameterName;
            parameter.Value = reportParameters[found.ParameterName.TrimStart('@')];
            command.Parameters.Add(parameter);
          }
          using (IDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult))
            while (reader.Read())
            {
              var row = new Dictionary<string, object>();
              for (int i = 0; i < reader.FieldCount; i++)
                row[reader.GetName(i)] = reader.GetValue(i);
              rows.Add(row);
            }
        }
      }
      return rows;
    }
  }
}
