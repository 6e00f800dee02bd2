using System;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Backend.Tests.Core;
using Devart.Data.PostgreSql;
using Devart.SSIS.Salesforce;
using Devart.SSIS.Salesforce.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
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
        new PgSqlCommand("CREATE SCHEMA " + schema + "; CREATE TABLE " + schema + ".\"Orders\" (id integer, code varchar(20), note text, total numeric(10,2), paid timestamptz, data bytea, tags int[], shipped timestamp, due time)", connection).ExecuteNonQuery();
      }
      Assert.True(DataFlowSource.TestConnection(connectionString));
      Assert.Contains(schema + ".\"Orders\"", DataFlowSource.ListTables(connectionString));
      Assert.Equal(new[] {
        "id DT_I4(0,0,0)", "code DT_WSTR(20,0,0)", "note DT_NTEXT(0,0,0)", "total DT_NUMERIC(0,10,2)",
        "paid DT_DBTIMESTAMPOFFSET(0,0,6)", "data DT_IMAGE(0,0,0)", "tags DT_WSTR(0,0,0)",
        "shipped DT_DBTIMESTAMP(0,0,0)", "due DT_DBTIME(0,0,0)" },
        DataFlowSource.OutputColumns(connectionString, schema + ".\"Orders\""));
    }

    private sealed class InfoEvents : IDTSInfoEvents
    {
      public string Errors = "";

      public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
      {
        Errors += description;
      }
    }

    // The package's Salesforce connection manager keeps its secrets out of the connection string and
    // in its saved XML, builds the connection with them, and the provider's licence check refuses to open it
    // before any request reaches the server. The fields' SSIS types map without a connection.
    [Fact]
    public void SalesforceConnectionManagerBuildsItsConnectionAndTheLicenceRefusesTheOpen()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      using (var server = new SalesforceServer.Server(port, "admin", "secret" + "TOKEN"))
      {
        ConnectionManager manager = new Connections().Add("DevartSalesforce");
        manager.ConnectionString = "Host=http://127.0.0.1:" + port + ";User Id=admin;Password=secret;Security Token=TOKEN";
        Assert.DoesNotContain("secret", manager.ConnectionString);
        var events = new InfoEvents();
        Assert.Equal(DTSExecResult.Success, ((SalesforceConnectionManager)manager.InnerObject).Validate(events));

        var saved = new XmlDocument();
        ((IDTSComponentPersist)manager.InnerObject).SaveToXML(saved, events);
        ConnectionManager loaded = new Connections().Add("DevartSalesforce");
        ((IDTSComponentPersist)loaded.InnerObject).LoadFromXML(saved.DocumentElement, events);
        var connection = (DbConnection)loaded.AcquireConnection(null);
        var built = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
        Assert.Equal(new[] { "admin", "secret", "TOKEN" }, new[] { "User Id", "Password", "Security Token" }.Select(key => built[key]));
        // A secret changed after a connection was built is the one the next connection uses.
        ((SalesforceConnectionManager)loaded.InnerObject).Password = "changed";
        Assert.Equal("changed", new DbConnectionStringBuilder { ConnectionString = ((DbConnection)loaded.AcquireConnection(null)).ConnectionString }["Password"]);

        // The provider's own exception (the provider is not referenced here: its SQLite types clash with the SQLite provider's).
        Assert.Equal("SalesforceException", Assert.ThrowsAny<DbException>(() => connection.Open()).GetType().Name);
        Assert.Empty(server.Log);
        Assert.Equal("", events.Errors);
      }

      string typeName;
      DataType type;
      int length, precision, scale, subType;
      uint flags;
      MetaDataProvider.GetDotNetAndSSISType(true, true, "0", "0", 18, "STRING", out typeName, out type, out length, out precision, out scale, out subType, out flags);
      Assert.Equal("DT_WSTR 18", type + " " + length);
      MetaDataProvider.GetDotNetAndSSISType(false, true, "18", "2", 0, "DOUBLE", out typeName, out type, out length, out precision, out scale, out subType, out flags);
      Assert.Equal("DT_NUMERIC 18 2 System.Decimal", type + " " + precision + " " + scale + " " + typeName);
      MetaDataProvider.GetDotNetAndSSISType(false, false, "0", "0", 32000, "STRING", out typeName, out type, out length, out precision, out scale, out subType, out flags);
      Assert.Equal(DataType.DT_NTEXT, type);
    }

    // The lookup component's editor opens on the component's connection and offers its upstream
    // columns, naming same-named ones by their source; the connection manager's editor opens on the manager.
    // Both close with Cancel, and the designer is told that nothing changed.
    [Fact]
    public void SalesforceComponentEditorsOpenUnderTheDesigner()
    {
      string[] offered = null, connection = null;
      object edited = null;
      Exception failure = null;
      var thread = new Thread(() =>
      {
        try
        {
          var connections = new Connections();
          ConnectionManager manager = connections.Add("DevartSalesforce");
          var component = new PipelineComponent(new[] { "Devart Salesforce" }, new[] { "Lookup Object", "Constraints", "LookupFields" });
          component.RuntimeConnectionCollection["Devart Salesforce"].ConnectionManagerID = manager.ID;
          component.AddUpstreamColumn("Orders", "AccountId", DataType.DT_WSTR);
          component.AddUpstreamColumn("Customers", "AccountId", DataType.DT_WSTR);
          component.AddUpstreamColumn("Orders", "Total", DataType.DT_R8);

          var user = new System.Windows.Forms.Timer { Interval = 100 };
          user.Tick += delegate
          {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
              if (form is LookupEditorForm)
              {
                var grid = (DataGridView)form.Controls.Find("dgViewConstraint", true)[0];
                offered = ((DataGridViewComboBoxColumn)grid.Columns["InputColumns"]).Items.Cast<object>().Select(item => item.ToString()).ToArray();
                connection = ((ComboBox)form.Controls.Find("cbConnection", true)[0]).Items.Cast<object>().Select(item => item.ToString()).ToArray();
              }
              else if (form is SalesforceLoginDialog)
                edited = ((PropertyGrid)form.Controls.Find("pgProperties", true)[0]).SelectedObject;
              ((Button)form.Controls.Find("btCancel", true)[0]).PerformClick();
            }
          };
          user.Start();
          IDtsComponentUI lookup = new SalesforceLookupComponentUI();
          lookup.Initialize(component, null);
          Assert.False(lookup.Edit(null, null, connections));
          IDtsConnectionManagerUI managerUI = new SalesforceConnectionManagerUI();
          managerUI.Initialize(manager, null);
          Assert.False(managerUI.Edit(null, connections, new ConnectionManagerUIArgs()));
          user.Dispose();
        }
        catch (Exception e)
        {
          failure = e;
        }
      });
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      thread.Join();
      Assert.Null(failure);
      Assert.Equal(new[] { "", "Orders.AccountId", "Customers.AccountId", "Total" }, offered);
      Assert.Equal(new[] { "DevartSalesforce 1" }, connection);
      Assert.IsType<SalesforceConnectionManager>(edited);
    }
  }
}
