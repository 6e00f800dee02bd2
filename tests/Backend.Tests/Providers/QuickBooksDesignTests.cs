using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Devart.Common.Vs.DDEX;
using Devart.Data.QuickBooks;
using Devart.Data.QuickBooks.Design;
using Microsoft.Win32;
using QuickBooksOnlineServer;
using Xunit;
using static Backend.Tests.Providers.MySqlDesignTests;

namespace Backend.Tests.Providers
{
    // The QuickBooks design time (058) in a designer host against the replacement service
    // (examples/QuickBooksOnlineServer). No licence is installed: the connection designer shows its notice and Open
    // refuses, so the editors work on a connection opened behind the check.
    [Collection("Program")]
    public class QuickBooksDesignTests : IDisposable
    {
        private const string Login = "Company Id=4620816365;Consumer Key=YOUR_CONSUMER_KEY;Consumer Secret=YOUR_CONSUMER_SECRET;Access Token=at1;Access Token Secret=ts1";
        private readonly Server server;

        public QuickBooksDesignTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new Server(port, "4620816365", "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET", "at1", "ts1");
            Redirect.Register(server.Url);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static readonly string Product = new QuickBooksOAuthProvider(false).ProductName;

        // The licence notice that the connection's designer shows from a thread of its own, found by its title; null when
        // none is shown.
        private static Form Notice()
        {
            try { return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Product); }
            catch (InvalidOperationException) { return null; }
        }

        private static QuickBooksConnection Connect()
        {
            var connection = new QuickBooksConnection(Login);
            connection.OpenInternal();
            return connection;
        }

        [Fact]
        public void ConnectionDesignerSignsInThroughTheReplacementServer()
        {
            string options = @"Software\Devart\" + Product + @"\Options\OAuthServers";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(options))
            {
                key.SetValue("https://oauth.intuit.com/", server.Url);
                key.SetValue("https://appcenter.intuit.com/", server.Url);
            }
            var connection = new QuickBooksConnection();
            var changed = new List<string>();
            var errors = new List<string>();
            bool notice = false;
            try
            {
                OnUiThread(() =>
                {
                    var host = new DesignHost();
                    IDesigner designer = host.Open(connection, "quickBooksConnection1");
                    // The user: waits for the licence notice and closes it, and goes on once its thread has let go of the
                    // toolkit (Mono's toolkit breaks when two threads draw at once); in the sign-in window follows the
                    // sign-in page, which sends the browser back to the callback address, and goes there. Another box of
                    // the product is an error.
                    for (Stopwatch wait = Stopwatch.StartNew(); Notice() == null && wait.Elapsed < TimeSpan.FromSeconds(10); Thread.Sleep(20)) { }
                    Form shown = Notice();
                    notice = shown != null;
                    if (notice)
                    {
                        shown.BeginInvoke((Action)shown.Close);
                        FieldInfo open = typeof(QuickBooksConnectionDesigner).GetNestedType("MessageDisplay", BindingFlags.NonPublic)
                            .GetField("alreadyThereIsMessageBox", BindingFlags.NonPublic | BindingFlags.Static);
                        for (Stopwatch wait = Stopwatch.StartNew(); (bool)open.GetValue(null) && wait.Elapsed < TimeSpan.FromSeconds(10); Thread.Sleep(20)) { }
                        Thread.Sleep(200);
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    var user = new System.Windows.Forms.Timer { Interval = 100 };
                    user.Tick += delegate
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                            if (form is OAuthConnectionForm && Find<TextBox>(form, "txtAddress").Text.StartsWith(server.Url))
                            {
                                HttpWebRequest request = WebRequest.CreateHttp(Find<TextBox>(form, "txtAddress").Text);
                                request.AllowAutoRedirect = false;
                                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                                    Find<TextBox>(form, "txtAddress").Text = response.Headers["Location"];
                                Find<Button>(form, "btGo").PerformClick();
                            }
                            else if (form.Text == Product)
                            {
                                errors.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) ?? form.Text);
                                form.Close();
                            }
                    };
                    user.Start();
                    designer.Verbs[0].Invoke();
                    user.Dispose();
                    changed.AddRange(host.Changed);
                });
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKey(options, false);
            }
            Assert.Empty(errors);
            Assert.True(notice, "the licence notice was not shown");
            var signedIn = new QuickBooksConnectionStringBuilder(connection.ConnectionString);
            Assert.Equal("4620816365", signedIn.CompanyId);
            Assert.Equal("at1", signedIn.AccessToken);
            Assert.Contains("ConnectionString", changed);
            Assert.Throws<QuickBooksException>(() => connection.Open());
        }

        [Fact]
        public void CommandEditorRunsTheCommandAndSavesItsText()
        {
            using (QuickBooksConnection connection = Connect())
            {
                new QuickBooksCommand("INSERT INTO Customer (DisplayName) VALUES ('Cedar')", connection).ExecuteNonQuery();
                var command = new QuickBooksCommand(null, connection);
                var changed = new List<string>();
                DataTable shown = null;
                OnUiThread(() =>
                {
                    var host = new DesignHost();
                    host.Add(connection, "quickBooksConnection1");
                    IDesigner designer = host.Open(command, "quickBooksCommand1");
                    host.Ui.User = editor =>
                    {
                        TextBox text = Find<TextBox>(editor, "txtCommandText");
                        text.Text = "SELECT DisplayName FROM Customer";
                        host.Ui.User = rows => { shown = (DataTable)Find<DataGridView>(rows, "dgPreview").DataSource; return DialogResult.OK; };
                        Find<Button>(editor, "btExecute").PerformClick();
                        text.Text = "SELECT DisplayName FROM Customer WHERE DisplayName = :name";
                        Find<Button>(editor, "btOK").PerformClick();
                        return editor.DialogResult;
                    };
                    designer.Verbs[0].Invoke();
                    Assert.Null(host.Ui.Error);
                    changed.AddRange(host.Changed);
                });
                Assert.Equal("Cedar", shown.Rows[0]["DisplayName"]);
                Assert.Equal("SELECT DisplayName FROM Customer WHERE DisplayName = :name", command.CommandText);
                Assert.Equal("name", command.Parameters[0].ParameterName);
                Assert.Contains("CommandText", changed);
            }
        }

        [Fact]
        public void AdapterEditorAndLoaderTableEditorPickTheTable()
        {
            using (QuickBooksConnection connection = Connect())
            {
                new QuickBooksCommand("INSERT INTO Vendor (DisplayName) VALUES ('Oak')", connection).ExecuteNonQuery();
                var adapter = new QuickBooksDataAdapter();
                adapter.SelectCommand = new QuickBooksCommand(null, connection);
                var loader = new QuickBooksLoader(null, connection);
                var user = new DropDownUser(loader, "Vendor");
                var changed = new List<string>();
                OnUiThread(() =>
                {
                    var host = new DesignHost();
                    host.Add(connection, "quickBooksConnection1");
                    IDesigner designer = host.Open(adapter, "quickBooksDataAdapter1");
                    host.Ui.User = editor =>
                    {
                        Find<ComboBox>(editor, "cbTableName").SelectedItem = "Vendor";
                        Find<CheckBox>(editor, "chkUpdate").Checked = true;
                        Find<Button>(editor, "btOK").PerformClick();
                        return editor.DialogResult;
                    };
                    designer.Verbs[0].Invoke();
                    Assert.Null(host.Ui.Error);
                    changed.AddRange(host.Changed);
                    // The loader: its designer and its table name's drop-down, as the attributes name them.
                    Assert.IsType<QuickBooksLoaderDesigner>(host.Open(loader, "quickBooksLoader1"));
                    var editor = (UITypeEditor)TypeDescriptor.GetProperties(loader)["TableName"].GetEditor(typeof(UITypeEditor));
                    loader.TableName = (string)editor.EditValue(user, user, null);
                });
                Assert.Contains("Customer", user.Shown);
                Assert.Equal("Vendor", loader.TableName);
                Assert.Contains("UpdateCommand", changed);
                Assert.Equal("SELECT * FROM Vendor", adapter.SelectCommand.CommandText);
                Assert.Null(adapter.InsertCommand);
                var table = new DataTable();
                adapter.Fill(table);
                table.Rows[0]["CompanyName"] = "Oak Ltd";
                Assert.Equal(1, adapter.Update(table));
                Assert.Equal("Oak Ltd", new QuickBooksCommand("SELECT CompanyName FROM Vendor", connection).ExecuteScalar());
            }
        }

        // The user at a property's drop-down: picks the given item of the list shown.
        private sealed class DropDownUser : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly string pick;
            public readonly List<object> Shown = new List<object>();

            public DropDownUser(object instance, string pick)
            {
                Instance = instance;
                this.pick = pick;
            }

            public object Instance { get; private set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type service) { return service == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }

            public void DropDownControl(Control control)
            {
                var list = (ListBox)control;
                Shown.AddRange(list.Items.Cast<object>());
                list.SelectedItem = pick;
            }
        }
    }
}
