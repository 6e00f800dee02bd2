using System.Collections;
using System.Data;
using Devart.Common.Design;

namespace Devart.Data.MySql.Design
{
    // The MySqlDataAdapter editor: MySQL adapter, commands and command builder; the tables of the connection's database.
    internal class MySqlDataAdapterEditorForm : DataAdapterEditorForm
    {
        public MySqlDataAdapterEditorForm(bool showSource) : base(showSource)
        {
            InitializeComponent();
            // The cast needs localDataAdapter to be the MySqlDataAdapter from CreateDataAdapter,
            // so it has to be set by the time this line runs.
            commandBuilder = new MySqlCommandBuilder((MySqlDataAdapter)localDataAdapter);
        }

        public MySqlDataAdapterEditorForm() : base()
        {
            InitializeComponent();
            // Same as the other constructor: the command builder is bound to the local adapter
            // after the controls are set up.
            commandBuilder = new MySqlCommandBuilder((MySqlDataAdapter)localDataAdapter);
        }

        protected override IDbDataAdapter CreateDataAdapter()
        {
            return new MySqlDataAdapter();
        }

        protected override IDbCommand CreateCommand(string commandText)
        {
            return new MySqlCommand();
        }

        protected override void DescribeStoredProc(IDbCommand command)
        {
            MySqlCommandBuilder.DeriveParameters((MySqlCommand)command);
        }

        protected override CommandEditorForm CreateCommandEditorForm()
        {
            return new MySqlCommandEditorForm();
        }

        protected override string QuoteIdentifier(string name)
        {
            return MySqlUtils.QuoteIfNeed(name);
        }

        // The base tables and views of the connection's database.
        protected override void LoadTableNames(IDbConnection connection, IList list)
        {
            // The connection is left open after the list is loaded.
            if (connection.State != ConnectionState.Open)
                connection.Open();
            // DATABASE() is NULL when no database is selected, so the list then gets no names. The
            // names come back sorted.
            using (MySqlDataReader reader = new MySqlCommand("SELECT table_name FROM information_schema.tables WHERE table_schema = DATABASE() ORDER BY table_name",
                (MySqlConnection)connection).ExecuteReader())
                while (reader.Read())
                    list.Add(reader.GetString(0));
        }

        private void InitializeComponent()
        {
            tabControl.SuspendLayout();
            SuspendLayout();
            tabControl.Visible = true;
            btPreview.Visible = true;
            dgFields.Visible = true;
            chkDelete.Visible = true;
            chkUpdate.Visible = true;
            chkInsert.Visible = true;
            cbTableName.Visible = true;
            Controls.AddRange(new System.Windows.Forms.Control[] { btPreview, tabControl, btCancel, btOK });
            Name = "MySqlDataAdapterEditorForm";
            Text = "MySqlDataAdapter Editor";
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
