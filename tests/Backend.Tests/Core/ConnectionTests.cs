using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Program")]
    public class ConnectionTests
    {
        // The connection panel the program picks for the provider, loaded with a connection string.
        private static ConnectionUIControl Frame(string provider, string connectionString, out Vendor vendor)
        {
            vendor = ProvidersManager.GetVendor(provider, "");
            var control = (ConnectionUIControl)vendor.GetConnectionFrame();
            control.ConnectionStringBuilder.ConnectionString = connectionString;
            control.LoadProperties();
            return control;
        }

        private static T Field<T>(Control control, string name) where T : Control
        {
            return (T)control.Controls.Find(name, true)[0];
        }

        [Fact]
        public void SqliteFrameRoundTripsFileAndOpensIt()
        {
            ShellRunner.Run(main =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "conn_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                var control = Frame(ProvidersManager.SQLiteDPInvariantName, "Data Source=" + Path.Combine(dir, "a.db"), out Vendor vendor);
                Assert.IsType<SQLiteConnectionUIControl>(control);
                TextBox file = Field<TextBox>(control, "tbDataSource");
                Assert.Equal(Path.Combine(dir, "a.db"), file.Text);

                string path = Path.Combine(dir, "b.db");
                file.Text = path;
                typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(file, new object[] { EventArgs.Empty });
                Assert.Equal(path, control.ConnectionStringBuilder["Data Source"]);

                using (DbConnection connection = vendor.ProviderFactory.CreateConnection())
                {
                    connection.ConnectionString = control.ConnectionStringBuilder.ConnectionString;
                    connection.Open();
                }
                Assert.True(File.Exists(path));
                control.Dispose();
            });
        }

        // Host, port, user and database go from the connection string into the fields and back.
        private static void RoundTripServerFields<TFrame>(string provider, string connectionString)
        {
            ShellRunner.Run(main =>
            {
                var control = Frame(provider, connectionString, out _);
                Assert.IsType<TFrame>(control);
                Assert.Equal("db1", Field<ComboBox>(control, "cbHost").Text);
                Assert.Equal(5433, Field<NumericUpDown>(control, "nudPort").Value);
                Assert.Equal("ann", Field<TextBox>(control, "tbUserId").Text);
                Assert.Equal("shop", Field<ComboBox>(control, "cbDatabase").Text);

                Field<ComboBox>(control, "cbHost").Text = "db2";
                Field<NumericUpDown>(control, "nudPort").Value = 6000;
                Field<TextBox>(control, "tbUserId").Text = "bob";
                Field<ComboBox>(control, "cbDatabase").Text = "store";
                DbConnectionStringBuilder back = control.ConnectionStringBuilder;
                Assert.Equal(new[] { "db2", "6000", "bob", "store" }, new[] { back["Host"].ToString(), back["Port"].ToString(), back["User Id"].ToString(), back["Database"].ToString() });
                control.Dispose();
            });
        }

        [Fact]
        public void PostgreSqlFrameRoundTripsServerFields()
        {
            RoundTripServerFields<PgSqlConnectionUIControl>(ProvidersManager.NPgSQLInvariantName, "Host=db1;Port=5433;User Id=ann;Database=shop");
        }

        [Fact]
        public void MySqlFrameRoundTripsServerFields()
        {
            RoundTripServerFields<MySqlConnectionUIControl>(ProvidersManager.MySQLConnectorNETInvariantName, "Host=db1;Port=5433;User Id=ann;Database=shop");
        }

        [Fact]
        public void EditorFramePicksProviderAndItsBuilder()
        {
            ShellRunner.Run(main =>
            {
                var frame = new ConnectionEditorFrame { Providers = new List<string> { ProvidersManager.SQLiteDPInvariantName, ProvidersManager.NPgSQLInvariantName } };
                frame.InitConnectionEditorFrame();
                var providers = Field<ComboBox>(frame, "cbProvider");
                Assert.Equal(2, providers.Items.Count);
                Assert.Null(frame.ConnectionString);

                providers.SelectedItem = providers.Items.Cast<object>().Single(i => i.ToString().Contains("PostgreSQL"));
                Assert.Equal(ProvidersManager.NPgSQLInvariantName, frame.CurrentInvariantProviderName);
                Assert.Same(frame.SelectedProvider.GetType(), ProvidersManager.GetVendor(ProvidersManager.NPgSQLInvariantName, "").ProviderFactory.GetType());
                Assert.Equal(frame.SelectedProvider.CreateConnectionStringBuilder().GetType(), frame.ConnectionString.GetType());
                frame.Dispose();
            });
        }

        [Fact]
        public void ProviderNotInstalledIsRefused()
        {
            ShellRunner.Run(main =>
            {
                Assert.Throws<EDApplicationException>(() => ProvidersManager.GetVendor(ProvidersManager.OracleDPManagedInvariantName, "Data Source=db1"));
                Assert.Throws<EDApplicationException>(() => ProvidersManager.GetVendor("No.Such.Provider", ""));
            });
        }
    }
}
