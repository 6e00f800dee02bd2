using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Backend.Tests.Core;
using Devart.Data.MySql;
using Xunit;

namespace Backend.Tests.Providers
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other, so these designer
    /// tests do not share the UI and server state with other "Program" tests at the same time.
    /// </summary>
    [Collection("Program")]
    public class MySqlDesignTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlDesignTests(MySqlServer server)
        {
            this.server = server;
        }

        // The host's dialog service: shows each dialog without a modal loop and lets the test act as the user.
        internal sealed class UserAtDialogs : IUIService
        {
            public Func<Form, DialogResult> User;
            public Exception Error;

            public DialogResult ShowDialog(Form form)
            {
                form.Show();
                Application.DoEvents();
                try { return User(form); }
                finally { form.Hide(); }
            }

            /// <summary>
            /// Only the first reported error is kept, so the assertion after the verb shows the
            /// original cause and not a later follow-on error.
            /// </summary>
            public void ShowError(Exception ex) { Error = Error ?? ex; }
            public void ShowError(string message) { ShowError(new Exception(message)); }
            /// <summary>
            /// The message is dropped and only the exception is recorded.
            /// </summary>
            public void ShowError(Exception ex, string message) { ShowError(ex); }
            public bool CanShowComponentEditor(object component) { return false; }
            public IWin32Window GetDialogOwnerWindow() { return null; }
            public void SetUIDirty() { }
            public bool ShowToolWindow(Guid toolWindow) { return false; }
            public bool ShowComponentEditor(object component, IWin32Window parent) { return false; }
            public void ShowMessage(string message) { }
            public void ShowMessage(string message, string caption) { }
            public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons) { return DialogResult.OK; }
            /// <summary>
            /// Each read returns a new empty table, so a style a dialog stores there is not kept.
            /// </summary>
            public System.Collections.IDictionary Styles { get { return new System.Collections.Hashtable(); } }
        }

        // The designer host's part: the container the components are sited in, its dialog and change services.
        internal sealed class DesignHost : Container, IComponentChangeService
        {
            public readonly UserAtDialogs Ui = new UserAtDialogs();
            public readonly List<string> Changed = new List<string>();
            public event ComponentChangedEventHandler ComponentChanged;
            /// <summary>
            /// Only ComponentChanged is ever raised. The other events accept handlers and discard
            /// them.
            /// </summary>
            public event ComponentChangingEventHandler ComponentChanging { add { } remove { } }
            public event ComponentEventHandler ComponentAdded { add { } remove { } }
            public event ComponentEventHandler ComponentAdding { add { } remove { } }
            public event ComponentEventHandler ComponentRemoved { add { } remove { } }
            public event ComponentEventHandler ComponentRemoving { add { } remove { } }
            public event ComponentRenameEventHandler ComponentRename { add { } remove { } }

            /// <summary>
            /// Components sited in this container ask their site for services, and the site
            /// forwards here. They get Ui and this host for the two overridden types, and
            /// Container's answer for any other type.
            /// </summary>
            protected override object GetService(Type service)
            {
                return service == typeof(IUIService) ? Ui : service == typeof(IComponentChangeService) ? this : base.GetService(service);
            }

            public void OnComponentChanging(object component, MemberDescriptor member) { }

            public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
            {
                // The names recorded here are what the tests check, for example "UpdateCommand". A
                // change reported with a null member throws here.
                Changed.Add(member.Name);
                if (ComponentChanged != null)
                    ComponentChanged(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
            }

            // As the host opens a component: sited, with the designer its type names.
            public IDesigner Open(IComponent component, string name)
            {
                // The component is sited before its designer is created and initialized, so the
                // designer can reach the host's services through the site.
                Add(component, name);
                // CreateDesigner returns null when the type names no designer, and Initialize
                // would then throw NullReferenceException.
                IDesigner designer = TypeDescriptor.CreateDesigner(component, typeof(IDesigner));
                designer.Initialize(component);
                return designer;
            }
        }

        internal static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested containers too. Single throws unless exactly one control has the
            // name, and the cast throws if that control is of another type.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Windows Forms dialogs need an STA thread. A failure on that thread is wrapped and
        /// rethrown on the test thread so xUnit reports it. A dialog still waiting after a minute
        /// fails the test instead of hanging the run.
        /// </summary>
        internal static void OnUiThread(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() => { try { action(); } catch (Exception ex) { failure = ex; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the editor did not close");
            if (failure != null)
                throw new Exception("on the UI thread", failure);
        }

        private string ConnectionString
        {
            // With pooling off, closing a connection ends its server session.
            get { return "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=test;Pooling=false"; }
        }

        private void Execute(string sql)
        {
            // Connects to the mysql database because test may not exist yet. It creates test first
            // so the sql can name test.<table>.
            using (var connection = new MySqlConnection(ConnectionString.Replace("Database=test", "Database=mysql")))
            {
                connection.Open();
                new MySqlCommand("CREATE DATABASE IF NOT EXISTS test", connection).ExecuteNonQuery();
                new MySqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        // Opens an adapter on a connection in the host and runs its designer's verb, the user acting at the dialogs.
        private MySqlDataAdapter EditAdapter(Func<Form, UserAtDialogs, DialogResult> user, List<string> changed)
        {
            MySqlDataAdapter adapter = null;
            OnUiThread(() =>
            {
                var host = new DesignHost();
                var connection = new MySqlConnection(ConnectionString);
                host.Add(connection, "mySqlConnection1");
                adapter = new MySqlDataAdapter();
                // The select command carries the adapter's connection. Its text is left empty for
                // the editor to fill.
                adapter.SelectCommand = new MySqlCommand(null, connection);
                IDesigner designer = host.Open(adapter, "mySqlDataAdapter1");
                // The callback also receives Ui, so it can replace User for any nested dialog the
                // editor opens.
                host.Ui.User = form => user(form, host.Ui);
                // The designer's first verb is taken to be the adapter editor.
                designer.Verbs[0].Invoke();
                Assert.Null(host.Ui.Error);
                changed.AddRange(host.Changed);
            });
            return adapter;
        }

        [Fact]
        public void AdapterEditorGeneratesCommandsAndCommandEditorEditsOne()
        {
            // A unique table name per run keeps repeated runs against the same server from
            // colliding.
            string table = "t_" + Guid.NewGuid().ToString("N");
            Execute("CREATE TABLE test." + table + " (id int PRIMARY KEY, name varchar(20))");
            Execute("INSERT INTO test." + table + " VALUES (1, 'one')");
            var changed = new List<string>();
            MySqlDataAdapter adapter = EditAdapter((editor, ui) =>
            {
                Find<ComboBox>(editor, "cbTableName").SelectedItem = table;
                Find<CheckBox>(editor, "chkUpdate").Checked = true;
                Find<ComboBox>(editor, "cbCommand").SelectedItem = "Update";
                // The command editor is shown through the same ShowDialog, so User has to be
                // swapped before btEditCommand is clicked.
                ui.User = commandEditor =>
                {
                    var text = Find<TextBox>(commandEditor, "txtCommandText");
                    // If the generated text lacks "`name` = @p2" the replacement does nothing, and
                    // the UPPER assertion at the end fails.
                    text.Text = text.Text.Replace("`name` = @p2", "`name` = UPPER(@p2)");
                    Find<Button>(commandEditor, "btOK").PerformClick();
                    return commandEditor.DialogResult;
                };
                Find<Button>(editor, "btEditCommand").PerformClick();
                Find<Button>(editor, "btOK").PerformClick();
                return editor.DialogResult;
            }, changed);

            Assert.Contains("UpdateCommand", changed);
            Assert.Equal("SELECT * FROM " + table, adapter.SelectCommand.CommandText);
            // Only chkUpdate was checked, so no insert or delete command is generated.
            Assert.Null(adapter.InsertCommand);
            Assert.Null(adapter.DeleteCommand);
            // The edited update command is the adapter's own and works.
            var data = new DataTable();
            adapter.Fill(data);
            data.Rows[0]["name"] = "uno";
            Assert.Equal(1, adapter.Update(data));
            // Fill and Update open and close the connection themselves, but ExecuteScalar needs it
            // already open.
            adapter.SelectCommand.Connection.Open();
            // "UNO" shows the UPPER edit made in the command editor is the command the adapter
            // ran.
            Assert.Equal("UNO", new MySqlCommand("SELECT name FROM " + table, adapter.SelectCommand.Connection).ExecuteScalar());
        }

        [Fact]
        public void StoredProcedureSelectGetsItsParametersFromTheServer()
        {
            string procedure = "p_" + Guid.NewGuid().ToString("N");
            // One parameter of each direction, each with a different type, so direction, type and
            // size can only match if they are read from the server.
            Execute("CREATE PROCEDURE test." + procedure + "(IN a int, INOUT b bigint, OUT c varchar(10)) SELECT a");
            MySqlDataAdapter adapter = EditAdapter((editor, ui) =>
            {
                Find<ComboBox>(editor, "cbCommandType").SelectedItem = CommandType.StoredProcedure;
                Find<TextBox>(editor, "txtCommandText").Text = procedure;
                Find<Button>(editor, "btOK").PerformClick();
                return editor.DialogResult;
            }, new List<string>());

            MySqlParameterCollection parameters = adapter.SelectCommand.Parameters;
            Assert.Equal(new[] { "a", "b", "c" }, parameters.Cast<MySqlParameter>().Select(p => p.ParameterName));
            Assert.Equal(new[] { ParameterDirection.Input, ParameterDirection.InputOutput, ParameterDirection.Output }, parameters.Cast<MySqlParameter>().Select(p => p.Direction).ToArray());
            Assert.Equal(new[] { MySqlType.Int, MySqlType.BigInt, MySqlType.VarChar }, parameters.Cast<MySqlParameter>().Select(p => p.MySqlType).ToArray());
            // Size 10 comes from varchar(10).
            Assert.Equal(10, parameters["c"].Size);
        }
    }
}
