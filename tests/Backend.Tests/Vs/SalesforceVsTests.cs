extern alias salesforce;
using System;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Devart.Data.Salesforce.Vs.DDEX;
using Microsoft.VisualStudio.Data;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // Salesforce's Server Explorer parts (part 064), driven as VsHost plays Server Explorer (examples/VsHost/ServerExplorer.cs).
    [Collection("Program")]
    public class SalesforceVsTests
    {
        // Loaded as VsHost loads it, the package's asynchronous service callback makes its DDEX object factory
        // and the package reports its product, version and (trial) edition.
        [Fact]
        public void PackageServesItsFactoryAndReportsTheProduct()
        {
            PackageReport report = PackageHost.Load(typeof(Devart.Data.Salesforce.Vs.SalesforceDataProviderPackage));

            Assert.IsType<SalesforceProviderObjectFactory>(report.Factory);
            Assert.Equal("5.1.10.0", report.Id);
            Assert.EndsWith("\r\nEdition: Trial", report.Details);
            Assert.Equal("dotConnect for Salesforce 5.1 Trial", report.Title);

            // Its Server Explorer command target claims the refresh command as supported and enabled.
            var refresh = new[] { new Microsoft.VisualStudio.OLE.Interop.OLECMD { cmdID = 12292 } };
            Guid commands = new Guid("74d21311-2aee-11d1-8bfb-00a0c90f26f7");
            Assert.Equal(0, new Devart.Data.Salesforce.Vs.DataExplorerCommandTarget(null).QueryStatus(ref commands, 1, refresh, IntPtr.Zero));
            Assert.Equal(3u, refresh[0].cmdf);
        }

        // Connection UI: the connection dialog's properties are complete once User Id and Password are set;
        // Host and Security Token are optional.
        [Fact]
        public void ConnectionPropertiesAreCompleteWithUserAndPassword()
        {
            SalesforceConnectionProperties properties = new SalesforceConnectionProperties("Host=login.salesforce.com;User Id=ann@example.com");
            Assert.False(properties.IsComplete);

            properties["Password"] = "secret";
            Assert.True(properties.IsComplete);
        }

        private static Control Field(Control control, string name)
        {
            return control.Controls.Find(name, true).Single();
        }

        // Connection UI: the factory's connection control, shown, loads the connection string; a password
        // typed in completes the properties and shows masked in the dialog's connection string.
        [Fact]
        public void ConnectionDialogEditsTheConnectionProperties()
        {
            DataConnectionUIControl control;
            using (Form dialog = ServerExplorerHost.ConnectionDialog(ServerExplorerHost.SalesforceFactory(), "Host=login.salesforce.com;User Id=ann@example.com", out control))
            {
                dialog.Show();
                Assert.Equal("ann@example.com", Field(control, "tbUserId").Text);
                Assert.False(control.ConnectionProperties.IsComplete);

                Field(control, "tbPassword").Text = "secret";
                Assert.True(control.ConnectionProperties.IsComplete);
                Assert.Equal("secret", control.ConnectionProperties["Password"]);
                Assert.Contains("Password=******", Field(control, "tbConnectionString").Text);
            }
        }

        // Enumeration: the enumerator the data object support names for tables reaches the provider's
        // connection, which the licence check refuses; the concept mapper it names types columns from the native
        // type names of the metadata without a connection.
        [Fact]
        public void TableEnumerationStopsAtTheLicenceCheck()
        {
            DataConnection connection = ServerExplorerHost.Connect(ServerExplorerHost.SalesforceFactory(), "User Id=admin;Password=secret");

            LicenseException refused = Assert.Throws<LicenseException>(() => ServerExplorerHost.Enumerate(connection, "Table", null));
            Assert.Contains("No licence", refused.Message);

            Assert.Equal(DbType.Double, ServerExplorerHost.MapToConcept(connection, "ProviderDbType", "double"));
            Assert.Equal(typeof(DateTime), ServerExplorerHost.MapToConcept(connection, "FrameworkDataType", "datetime"));
            Assert.Equal((int)salesforce::Devart.Data.Salesforce.SalesforceType.Int, ServerExplorerHost.MapToConcept(connection, "ProviderDataType", "int"));

            // A connection that is made but fails to open leaves the connection unlocked: the next enumeration, on
            // another thread, fails to open as well instead of waiting for ever.
            var enumerator = new SalesforceDataObjectEnumerator { Connection = new DataConnection(new MadeConnectionSupport()) };
            Assert.Throws<salesforce::Devart.Data.Salesforce.SalesforceException>(() => enumerator.EnumerateObjects("Table", null, null, null, null));
            var again = System.Threading.Tasks.Task.Run(() => Record.Exception(() => enumerator.EnumerateObjects("Table", null, null, null, null)));
            Assert.True(again.Wait(10000));
            Assert.IsType<salesforce::Devart.Data.Salesforce.SalesforceException>(again.Result);
        }

        // Connection support whose connection is made without the provider factory (whose licence check refuses).
        private sealed class MadeConnectionSupport : Microsoft.VisualStudio.Data.AdoDotNet.AdoDotNetConnectionSupport
        {
            private readonly object connection = new salesforce::Devart.Data.Salesforce.SalesforceConnection("User Id=admin;Password=secret");

            public MadeConnectionSupport() : base("Devart.Data.Salesforce") { }

            public override object ProviderObject { get { return connection; } }
        }

        // Identifier resolution: the connection's converter right-aligns a name into the type's parts and
        // quotes a reserved word back; the resolver keeps a full identifier.
        [Fact]
        public void ConnectionConvertsAndResolvesIdentifiers()
        {
            DataConnection connection = ServerExplorerHost.Connect(ServerExplorerHost.SalesforceFactory(), "User Id=admin;Password=secret");
            DataObjectIdentifierConverter converter = (DataObjectIdentifierConverter)connection.ConnectionSupport.GetService(typeof(DataObjectIdentifierConverter));
            DataObjectIdentifierResolver resolver = (DataObjectIdentifierResolver)connection.ConnectionSupport.GetService(typeof(DataObjectIdentifierResolver));

            Assert.Equal(new object[] { "", "Name" }, converter.ConvertToArray("Column", "Name"));
            Assert.Equal(new object[] { "Account", "Name" }, converter.ConvertToArray("Column", " Account.Name"));
            Assert.Equal("Account.\"Group\"", converter.ConvertToString("Column", new object[] { "Account", "Group" }));
            Assert.Throws<FormatException>(() => converter.ConvertToArray("Column", "a.b.c"));
            Assert.Equal(new object[] { "Account" }, resolver.ExpandIdentifier("Table", new object[] { "Account" }, false));
        }
    }
}
