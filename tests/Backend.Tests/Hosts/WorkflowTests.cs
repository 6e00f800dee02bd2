using System;
using System.Collections.Generic;
using System.IO;
using Backend.Tests.Core;
using Devart.Data.MySql;
using WorkflowTrackingHost;
using Xunit;

namespace Backend.Tests.Hosts
{
  [Collection("Program")]
  public class WorkflowTests : IClassFixture<MySqlServer>
  {
    private readonly MySqlServer server;

    public WorkflowTests(MySqlServer server)
    {
      this.server = server;
    }

    private string NewTrackingDatabase()
    {
      // The GUID in "N" format is 32 hex digits with no hyphens, so "wf_" plus it is a valid
      // unquoted database name, and each test run writes into a database of its own.
      string name = "wf_" + Guid.NewGuid().ToString("N");
      // The string ends at "Database=" so a database name can be appended: first "mysql" to create
      // the new database, then the new database itself. With pooling off, disposing a connection
      // ends its server session.
      string connectionString = "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Pooling=false;Database=";
      using (var connection = new MySqlConnection(connectionString + "mysql"))
      {
        connection.Open();
        // utf8mb4, the packaged server's default (the test server's own is latin1).
        new MySqlCommand("CREATE DATABASE " + name + " CHARACTER SET utf8mb4", connection).ExecuteNonQuery();
        connection.ChangeDatabase(name);
        // The tracking schema script is read from a Scripts folder beside the test output and run
        // against the new database as one command.
        new MySqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts", "MySqlTracking.sql")), connection).ExecuteNonQuery();
      }
      return connectionString + name;
    }

    private static List<string> Rows(MySqlConnection connection, string sql)
    {
      var rows = new List<string>();
      using (var reader = new MySqlCommand(sql, connection).ExecuteReader())
        while (reader.Read())
        {
          var values = new object[reader.FieldCount];
          reader.GetValues(values);
          // A DBNull value renders as an empty string, which is why expected rows end in "|" where
          // state or child_name is null.
          rows.Add(string.Join("|", values));
        }
      return rows;
    }

    [Fact]
    public void TrackingRecordsOfAWorkflowRunAreWrittenToMariaDb()
    {
      string connectionString = NewTrackingDatabase();
      Guid instanceId = Guid.NewGuid();
      TrackingHost.RunWorkflow(connectionString, instanceId);
      using (var connection = new MySqlConnection(connectionString))
      {
        connection.Open();
        Assert.Equal(new[] {
          "0|WorkflowInstanceRecord|Started|",
          "1|ActivityScheduledRecord||Ship",
          "2|ActivityStateRecord|Closed|",
          "3|CustomTrackingRecord||",
          "4|WorkflowInstanceRecord|Completed|" },
          Rows(connection, "SELECT record_number, record_type_name, state, child_name FROM wf_record WHERE instance_id = '" + instanceId + "' ORDER BY record_number"));
        // This query is not filtered by instance, so it counts every value in this test's own
        // database.
        Assert.Equal(new[] { "Quantity|3", "Address|Main St" },
          Rows(connection, "SELECT v.name, v.value FROM wf_record r JOIN wf_value v ON v.collection_id IN (r.arguments_id, r.variables_id) ORDER BY v.collection_id"));
        Assert.Equal(new[] { "Shipped|Carrier|Post" },
          Rows(connection, "SELECT r.name, a.`key`, a.annotation FROM wf_annotation a JOIN wf_record r ON r.id = a.record_id"));
      }
    }
  }
}
