using System;
using Backend.Tests.Core;
using Devart.Data.PostgreSql;
using SsisHost;
using Xunit;

namespace Backend.Tests.Hosts
{
  [Collection("Program")]
  public class SsisTests : IClassFixture<PgSqlServer>
  {
    private readonly PgSqlServer server;

    public SsisTests(PgSqlServer server)
    {
      this.server = server;
    }

    [Fact]
    public void PostgreSqlConnectionManagerTestsListsTablesAndMapsColumnTypes()
    {
      string connectionString = "Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=postgres;Pooling=false";
      string schema = "s" + Guid.NewGuid().ToString("N");
      using (var connection = new PgSqlConnection(connectionString))
      {
        connection.Open();
        new PgSqlCommand("CREATE SCHEMA " + schema + "; CREATE TABLE " + schema + ".\"Orders\" (id integer, code varchar(20), note text, total numeric(10,2), paid timestamptz, data bytea, tags int[])", connection).ExecuteNonQuery();
      }
      Assert.True(DataFlowSource.TestConnection(connectionString));
      Assert.Contains(schema + ".\"Orders\"", DataFlowSource.ListTables(connectionString));
      Assert.Equal(new[] {
        "id DT_I4(0,0,0)", "code DT_WSTR(20,0,0)", "note DT_NTEXT(0,0,0)", "total DT_NUMERIC(0,10,2)",
        "paid DT_DBTIMESTAMPOFFSET(0,0,6)", "data DT_IMAGE(0,0,0)", "tags DT_WSTR(0,0,0)" },
        DataFlowSource.OutputColumns(connectionString, schema + ".\"Orders\""));
    }
  }
}
