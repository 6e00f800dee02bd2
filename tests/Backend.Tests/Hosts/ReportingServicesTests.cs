using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Data.SQLite.ReportingServices;
using Devart.Data.SQLite.ReportingServices.Design;
using Microsoft.ReportingServices.DataProcessing;
using ReportServerHost;
using Xunit;

namespace Backend.Tests.Hosts
{
  [Collection("Program")]
  public class ReportingServicesTests : IDisposable
  {
    private readonly string file = Path.Combine(Path.GetTempPath(), "rs_" + Guid.NewGuid().ToString("N") + ".db");

    public void Dispose()
    {
      File.Delete(file);
    }

    [Fact]
    public void ReportDataSetRunsThroughTheExtensionWithItsParameters()
    {
      using (var connection = new Devart.Data.SQLite.SQLiteConnection("Data Source=" + file))
      {
        connection.Open();
        new Devart.Data.SQLite.SQLiteCommand("CREATE TABLE t (name varchar(20), amount int); INSERT INTO t VALUES ('a', 10), ('b', 25), ('@min', 40)", connection).ExecuteNonQuery();
      }
      var rows = ReportHost.RunDataSet(typeof(SQLiteConnectionWrapper).AssemblyQualifiedName, "Data Source=" + file,
        "SELECT name FROM t -- above @floor\nWHERE amount >= @min AND name <> '@min' AND amount < @max + @min ORDER BY amount",
        new Dictionary<string, object> { { "min", 20 }, { "max", 30 } });
      Assert.Equal(new object[] { "b" }, rows.Select(r => r["name"]).ToArray());
    }

    [Fact]
    public void AnalysisLeavesOutDeclaredAndSystemVariables()
    {
      using (var connection = new SQLiteConnectionWrapper())
      {
        IDbCommand command = connection.CreateCommand();
        command.CommandText = "DECLARE @x int, @d int; SET @s = 1; SELECT @@rowcount, [@b] FROM t WHERE a = @a AND b = ? AND c = ? AND e = @a AND f = @d AND g = @s";
        var names = ((IDbCommandAnalysis)command).GetParameters().Cast<IDataParameter>().Select(p => p.ParameterName);
        Assert.Equal(new[] { "@a", "?", "?" }, names);
      }
    }

    [Fact]
    public void QueryDesignerEditsTheReportCommand()
    {
      using (var connection = new SQLiteConnectionWrapper())
      using (var designer = new SQLiteQueryDesigner())
      {
        IDbCommand command = connection.CreateCommand();
        command.CommandText = "SELECT 1";
        designer.Command = command;
        Assert.True(designer.InitializeQueryDesigner());
        TextBox editor = designer.Controls.OfType<TextBox>().Single();
        Assert.Equal("SELECT 1", editor.Text);
        editor.Text = "SELECT 2";
        Assert.Equal("SELECT 2", command.CommandText);
        command.CommandType = CommandType.StoredProcedure;
        Assert.False(designer.InitializeQueryDesigner());
      }
    }
  }
}
