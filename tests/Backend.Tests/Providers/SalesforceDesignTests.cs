extern alias salesforce;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using salesforce::Devart.Data.Salesforce;
using Devart.Data.Salesforce.Design;
using Xunit;
using static Backend.Tests.Providers.MySqlDesignTests;

namespace Backend.Tests.Providers
{
    // The Salesforce design time (059) in a designer host, without a server: the editors open for real (modal, under
    // Xvfb) and save what they edit; signing in, listing tables and creating loader columns need the server and are
    // not run here. No licence is installed: the connection designer shows its notice, the licence dialog says so.
    [Collection("Program")]
    public class SalesforceDesignTests
    {
        // The user at a dialog the host shows: acts on it; the dialog ends with the result the action gives it.
        private static Func<Form, DialogResult> Shown(Action<Form> act)
        {
            return form =>
            {
                Assert.True(form.Visible);
                act(form);
                return form.DialogResult;
            };
        }

        [Fact]
        public void ConnectionDesignerShowsTheNoticeAndItsConnectFormKeepsTheStringOnCancel()
        {
            const string login = "Host=login.example;User Id=ann;Password=secret;Security Token=tok";
            var connection = new SalesforceConnection(login);
            string before = connection.ConnectionString;
            string user = null;
            bool notice = false;
            string[] verbs = null;
            OnUiThread(() =>
            {
                var host = new DesignHost();
                IDesigner designer = host.Open(connection, "salesforceConnection1");
                verbs = designer.Verbs.Cast<DesignerVerb>().Select(v => v.Text).ToArray();
                host.Ui.User = Shown(form =>
                {
                    user = Find<TextBox>(form, "edUser").Text;
                    Find<Button>(form, "btCancel").PerformClick();
                });
                designer.Verbs[0].Invoke();
                // The notice comes on its own thread as a message box: the user closes it.
                for (Stopwatch wait = Stopwatch.StartNew(); !notice && wait.Elapsed < TimeSpan.FromSeconds(20); Thread.Sleep(20))
                {
                    Application.DoEvents();
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        if (form.GetType().Assembly == typeof(Form).Assembly)
                        {
                            notice = true;
                            form.BeginInvoke((Action)form.Close);
                        }
                }
            });
            Assert.True(notice, "the licence notice was not shown");
            Assert.Contains("Refresh Metadata", verbs);
            Assert.Equal("ann", user);
            Assert.Equal(before, connection.ConnectionString);
        }

        [Fact]
        public void CommandEditorSavesTheTextAndItsParameters()
        {
            var connection = new SalesforceConnection();
            var command = new SalesforceCommand(null, connection);
            bool listed = false;
            OnUiThread(() =>
            {
                var host = new DesignHost();
                host.Add(connection, "salesforceConnection1");
                host.Add(command, "salesforceCommand1");
                // The command names no designer of its own (see the report): the design time's is made as the host would.
                var designer = new SalesforceCommandDesigner();
                designer.Initialize(command);
                host.Ui.User = Shown(form =>
                {
                    Find<TextBox>(form, "txtCommandText").Text = "SELECT Name FROM Account WHERE Name = $name";
                    Find<TabControl>(form, "tabControl").SelectedIndex = 1;
                    listed = Find<ListView>(form, "lvParamName").Items.Cast<ListViewItem>().Any(i => i.Text == "name");
                    Find<Button>(form, "btOK").PerformClick();
                });
                designer.Verbs[0].Invoke();
                Assert.Null(host.Ui.Error);
                Assert.Contains("CommandText", host.Changed);
            });
            Assert.True(listed, "the parameters tab does not list the parameter");
            Assert.Equal("SELECT Name FROM Account WHERE Name = $name", command.CommandText);
            Assert.Equal("name", command.Parameters[0].ParameterName);
        }

        [Fact]
        public void AdapterEditorSavesTheSelectCommandAndTheLoaderDesignerOffersItsVerb()
        {
            var connection = new SalesforceConnection();
            var adapter = new SalesforceDataAdapter();
            adapter.SelectCommand = new SalesforceCommand(null, connection);
            var loader = new SalesforceLoader();
            string[] verbs = null;
            OnUiThread(() =>
            {
                var host = new DesignHost();
                host.Add(connection, "salesforceConnection1");
                IDesigner designer = host.Open(adapter, "salesforceDataAdapter1");
                host.Ui.User = Shown(form =>
                {
                    Find<TextBox>(form, "txtCommandText").Text = "SELECT Id, Name FROM Account";
                    Find<Button>(form, "btOK").PerformClick();
                });
                designer.Verbs[0].Invoke();
                Assert.Null(host.Ui.Error);
                Assert.Contains("SelectCommand", host.Changed);
                verbs = host.Open(loader, "salesforceLoader1").Verbs.Cast<DesignerVerb>().Select(v => v.Text).ToArray();
            });
            Assert.Equal("SELECT Id, Name FROM Account", adapter.SelectCommand.CommandText);
            Assert.Same(connection, adapter.SelectCommand.Connection);
            Assert.Null(adapter.InsertCommand);
            Assert.Equal(new[] { "Create Columns" }, verbs);
        }

        // On a connection opened behind the licence check against the replacement server, the editor lists its tables.
        [Fact]
        public void AdapterEditorListsTheTablesOfAnOpenConnection()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            object[] tables = null;
            using (var server = new SalesforceServer.Server(port, "admin", "secret"))
            using (var connection = new SalesforceConnection("Host=" + server.Url + ";User Id=admin;Password=secret"))
            {
                connection.OpenInternal();
                var adapter = new SalesforceDataAdapter { SelectCommand = new SalesforceCommand(null, connection) };
                OnUiThread(() =>
                {
                    var host = new DesignHost();
                    host.Add(connection, "salesforceConnection1");
                    IDesigner designer = host.Open(adapter, "salesforceDataAdapter1");
                    host.Ui.User = Shown(form =>
                    {
                        tables = Find<ComboBox>(form, "cbTableName").Items.Cast<object>().ToArray();
                        Find<Button>(form, "btCancel").PerformClick();
                    });
                    designer.Verbs[0].Invoke();
                    Assert.Null(host.Ui.Error);
                });
            }
            Assert.Equal(new object[] { "Account", "Contact" }, tables);
        }

        [Fact]
        public void LicenceDialogSaysNoLicenceIsInstalledAndProductInfoShows()
        {
            string state = null;
            bool info = false;
            OnUiThread(() =>
            {
                var user = new System.Windows.Forms.Timer { Interval = 100 };
                user.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        if (form.Controls.Find("lbState", true).Length > 0)
                        {
                            state = form.Controls.Find("lbState", true)[0].Text;
                            form.Close();
                        }
                        else if (form.GetType().Assembly == typeof(Form).Assembly)
                        {
                            info = true;
                            form.Close();
                        }
                };
                user.Start();
                SalesforceLicenseDialogLauncherService.ActivateLicenseDialog((EnvDTE.DTE)null);
                new ProductInfoDialog(null, 1).ShowMessage();
                user.Dispose();
            });
            Assert.StartsWith("No licence is installed", state);
            Assert.True(info, "the product information was not shown");
        }
    }
}
