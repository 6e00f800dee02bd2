using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common.Design;

namespace Devart.Data.Design
{
    // The editor of a provider's data table: the adapter editor over the table's own commands (its SelectCommand and
    // whichever of InsertCommand, UpdateCommand, DeleteCommand the table declares). The adapter, commands and builder
    // come from the provider factory of the table's command type.
    public class DataTableEditorBase : DataAdapterEditorForm
    {
        protected CheckBox chkQuoteNames;
        protected CheckBox chkInsertRefresh;
        protected CheckBox chkUpdateRefresh;
        private readonly DataTable table;
        private bool readOnly;

        public DataTableEditorBase(DataTable table) : base(FactoryOf(table))
        {
            this.table = table;
            chkQuoteNames = NewCheckBox("chkQuoteNames", "Quote names", 320, 232);
            chkQuoteNames.Checked = true;
            chkInsertRefresh = NewCheckBox("chkInsertRefresh", "Refresh on insert", 8, 256);
            chkUpdateRefresh = NewCheckBox("chkUpdateRefresh", "Refresh on update", 160, 256);
            tpTable.Controls.AddRange(new Control[] { chkQuoteNames, chkInsertRefresh, chkUpdateRefresh });
            IDbDataAdapter tableAdapter = new TableCommands(table);
            Edit(tableAdapter, table.Site == null ? null : table.Site.Container, table.Site);
        }

        // A read-only table is shown but not changed.
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                btOK.Enabled = !value;
                tpTable.Enabled = !value;
                selectCommandTextFrame.Enabled = !value;
            }
        }

        private static DbProviderFactory FactoryOf(DataTable table)
        {
            PropertyDescriptor select = TypeDescriptor.GetProperties(table)["SelectCommand"];
            PropertyDescriptor connection = TypeDescriptor.GetProperties(select.PropertyType)["Connection"];
            return DbProviderFactories.GetFactory((DbConnection)Activator.CreateInstance(connection.PropertyType));
        }

        private static CheckBox NewCheckBox(string name, string text, int x, int y)
        {
            CheckBox box = new CheckBox();
            box.Name = name;
            box.Text = text;
            box.AutoSize = true;
            box.Location = new Point(x, y);
            box.Visible = false;
            return box;
        }

        protected override string QuoteIdentifier(string name)
        {
            return chkQuoteNames.Checked ? base.QuoteIdentifier(name) : name;
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
            if (DialogResult != DialogResult.OK)
                return;
            if (localDataAdapter.InsertCommand != null)
                localDataAdapter.InsertCommand.UpdatedRowSource = chkInsertRefresh.Checked ? UpdateRowSource.Both : UpdateRowSource.None;
            if (localDataAdapter.UpdateCommand != null)
                localDataAdapter.UpdateCommand.UpdatedRowSource = chkUpdateRefresh.Checked ? UpdateRowSource.Both : UpdateRowSource.None;
            ApplyTo(new TableCommands(table), CreateTableCommand);
        }

        private IDbCommand CreateTableCommand()
        {
            return CreateCommand(null);
        }

        // The table's command properties seen as an adapter's.
        private sealed class TableCommands : DataAdapter, IDbDataAdapter
        {
            private readonly DataTable table;

            public TableCommands(DataTable table)
            {
                this.table = table;
            }

            private IDbCommand Get(string name)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(table)[name];
                return property == null ? null : (IDbCommand)property.GetValue(table);
            }

            private void Set(string name, IDbCommand value)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(table)[name];
                if (property != null && !ReferenceEquals(property.GetValue(table), value))
                    property.SetValue(table, value);
            }

            public IDbCommand SelectCommand { get { return Get("SelectCommand"); } set { Set("SelectCommand", value); } }
            public IDbCommand InsertCommand { get { return Get("InsertCommand"); } set { Set("InsertCommand", value); } }
            public IDbCommand UpdateCommand { get { return Get("UpdateCommand"); } set { Set("UpdateCommand", value); } }
            public IDbCommand DeleteCommand { get { return Get("DeleteCommand"); } set { Set("DeleteCommand", value); } }
        }
    }
}
