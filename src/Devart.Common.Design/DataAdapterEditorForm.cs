using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The data adapter editor: the connection, the table whose SELECT it reads, the select command with its parameters,
    // and the insert, update and delete commands it generates through the command builder (each editable in the command
    // editor). It edits a local adapter and copies it into the edited one on OK. The provider's form makes the adapter,
    // commands and builder, or they come from the provider's factory.
    public class DataAdapterEditorForm : Form
    {
        protected TabControl tabControl;
        protected TabPage tpTable;
        protected TabPage tpSelect;
        protected Button btPreview;
        protected Button btOK;
        protected Button btCancel;
        protected Button btEditCommand;
        protected ComboBox cbConnection;
        protected TextBox txtConnectionString;
        protected ComboBox cbTableName;
        protected ComboBox cbCommand;
        protected CheckBox chkInsert;
        protected CheckBox chkUpdate;
        protected CheckBox chkDelete;
        protected DataGridView dgFields;
        protected CommandTextFrame selectCommandTextFrame;
        protected ParametersFrame selectParametersFrame;
        protected DbCommandBuilder commandBuilder;
        protected IDbDataAdapter localDataAdapter;
        protected readonly DbProviderFactory providerFactory;
        private readonly bool showSource;
        private IContainer container;
        private IServiceProvider services;

        /// <summary>
        /// With no factory, the constructor still calls CreateDataAdapter and
        /// CreateCommandComponent, whose defaults use the factory; a form made this way must
        /// override both.
        /// </summary>
        public DataAdapterEditorForm() : this(false)
        {
        }

        // showSource: the connection is given by its connection string (a data source has no connection component).
        public DataAdapterEditorForm(bool showSource) : this(showSource, null)
        {
        }

        protected DataAdapterEditorForm(DbProviderFactory factory) : this(false, factory)
        {
        }

        // Edits the commands of a data table's own adapter.
        protected DataAdapterEditorForm(DbDataTable dbDataTable) : this(false, null)
        {
            if (dbDataTable.DataAdapter != null)
                Edit(dbDataTable.DataAdapter, null, null);
        }

        /// <summary>
        /// Order matters. CreateFrames goes before BuildControls, which docks the frames, and both
        /// go before any Edit, which sets the check boxes. Without a factory there is no command
        /// builder until CommandBuilder is set.
        /// </summary>
        private DataAdapterEditorForm(bool showSource, DbProviderFactory factory)
        {
            this.showSource = showSource;
            providerFactory = factory;
            CreateFrames();
            BuildControls();
            localDataAdapter = CreateDataAdapter();
            localDataAdapter.SelectCommand = CreateCommand(null);
            if (factory != null)
            {
                commandBuilder = factory.CreateCommandBuilder();
                // The factory's adapter must derive from DbDataAdapter. The builder generates the
                // modification commands from this adapter's select command.
                commandBuilder.DataAdapter = (System.Data.Common.DbDataAdapter)localDataAdapter;
            }
        }

        internal IDbDataAdapter LocalDataAdapter
        {
            get { return localDataAdapter; }
        }

        internal DbCommandBuilder CommandBuilder
        {
            get { return commandBuilder; }
            set { commandBuilder = value; }
        }

        // The container (the designed form) whose connections the editor offers.
        protected virtual IContainer Form
        {
            get { return container; }
        }

        protected IServiceProvider Services
        {
            get { return services; }
        }

        protected virtual IDbDataAdapter CreateDataAdapter()
        {
            return providerFactory.CreateDataAdapter();
        }

        protected virtual IDbCommand CreateCommand(string commandText)
        {
            IDbCommand command = CreateCommandComponent(null);
            command.CommandText = commandText;
            return command;
        }

        // A new command of the provider (commandNameSuffix: the adapter's command it is made for, if any).
        protected virtual IDbCommand CreateCommandComponent(string commandNameSuffix)
        {
            return providerFactory.CreateCommand();
        }

        // Whether the editor offers to refresh the rows' fields after insert and update (showWarning: tell the user
        // why not), whether table names are qualified by schema, whether identifiers are quoted.
        protected virtual bool CheckAllowRefreshing(bool showWarning)
        {
            return RefreshingFieldsSupport;
        }

        protected virtual bool RefreshingFieldsSupport
        {
            get { return true; }
        }

        protected virtual bool SchemaNameSupport
        {
            get { return true; }
        }

        protected virtual bool QuotingSupport
        {
            get { return true; }
        }

        // Called with each command the editor writes into the edited adapter.
        protected virtual void ApplyCommand(IDbCommand command)
        {
        }

        // Whether the rows of the select command can be previewed (value: whether there is one to preview).
        protected virtual bool SupportsPreview(bool value)
        {
            return value;
        }

        // Whether the select command's text may be written by hand (else it is the chosen table's SELECT).
        protected virtual bool AllowsCustomQuery
        {
            get { return true; }
        }

        protected virtual bool AllowsParameterEdit
        {
            get { return true; }
        }

        protected virtual bool AllowsTableSelection
        {
            get { return true; }
        }

        protected virtual void DescribeStoredProc(IDbCommand command)
        {
        }

        protected virtual CommandEditorForm CreateCommandEditorForm()
        {
            return null;
        }

        protected virtual void CreateFrames()
        {
            selectCommandTextFrame = new CommandTextFrame();
            selectParametersFrame = new ParametersFrame();
        }

        // Quotes each part of a qualified name as the command builder does.
        protected virtual string QuoteIdentifier(string name)
        {
            // Each dot-separated part is unquoted, then quoted. With the quote characters "[" and
            // "]", dbo.Orders becomes [dbo].[Orders], and an already quoted [Orders] stays
            // [Orders] instead of being doubled.
            if (!QuotingSupport)
                return name;
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = QuoteIfNeeded(parts[i]);
            return string.Join(".", parts);
        }

        protected virtual string QuoteIfNeeded(string name)
        {
            // Without a builder, the name is returned unchanged.
            return commandBuilder == null ? name : commandBuilder.QuoteIdentifier(commandBuilder.UnquoteIdentifier(name));
        }

        protected virtual void LoadTableNames(IDbConnection connection, IList list)
        {
            selectCommandTextFrame.LoadNames(connection, list, false);
        }

        // Takes the edited adapter's commands into the local adapter.
        public void Edit(IDbDataAdapter adapter, IContainer container, IServiceProvider services)
        {
            this.container = container;
            this.services = services;
            // The select command is copied into the existing local command, so the frames bound to
            // it stay valid. A null select leaves it empty.
            if (adapter.SelectCommand != null)
                DesignDialogs.CopyCommand(adapter.SelectCommand, localDataAdapter.SelectCommand);
            // The modification commands are replaced by copies, so changes made in the editor
            // reach the edited adapter only through ApplyTo.
            localDataAdapter.InsertCommand = CopyOf(adapter.InsertCommand, "InsertCommand");
            localDataAdapter.UpdateCommand = CopyOf(adapter.UpdateCommand, "UpdateCommand");
            localDataAdapter.DeleteCommand = CopyOf(adapter.DeleteCommand, "DeleteCommand");
            chkInsert.Checked = adapter.InsertCommand != null;
            chkUpdate.Checked = adapter.UpdateCommand != null;
            chkDelete.Checked = adapter.DeleteCommand != null;
            InitDataAdapter();
        }

        private IDbCommand CopyOf(IDbCommand command, string name)
        {
            // A copy made by CreateCommand, so it is the provider's own command type; null stays
            // null.
            if (command == null)
                return null;
            IDbCommand copy = CreateCommand(command.CommandText);
            DesignDialogs.CopyCommand(command, copy);
            return copy;
        }

        // Copies the local adapter's commands into the edited adapter; a command it lacks is made by createCommand.
        internal void ApplyTo(IDbDataAdapter adapter, Func<IDbCommand> createCommand)
        {
            // An existing target command is reused and overwritten, and a missing one is created.
            // A local command that is null sets the target to null.
            adapter.SelectCommand = Apply(localDataAdapter.SelectCommand, adapter.SelectCommand, createCommand);
            adapter.InsertCommand = Apply(localDataAdapter.InsertCommand, adapter.InsertCommand, createCommand);
            adapter.UpdateCommand = Apply(localDataAdapter.UpdateCommand, adapter.UpdateCommand, createCommand);
            adapter.DeleteCommand = Apply(localDataAdapter.DeleteCommand, adapter.DeleteCommand, createCommand);
            // ApplyCommand runs only after all four commands are assigned, and only for those that
            // are not null.
            foreach (IDbCommand command in new[] { adapter.SelectCommand, adapter.InsertCommand, adapter.UpdateCommand, adapter.DeleteCommand })
                if (command != null)
                    ApplyCommand(command);
        }

        private static IDbCommand Apply(IDbCommand source, IDbCommand target, Func<IDbCommand> createCommand)
        {
            if (source == null)
                return null;
            if (target == null)
                target = createCommand();
            DesignDialogs.CopyCommand(source, target);
            return target;
        }

        // Shows the local adapter's connection and select command.
        protected void InitDataAdapter()
        {
            IDbCommand select = localDataAdapter.SelectCommand;
            cbConnection.Items.Clear();
            if (Form != null)
                foreach (IComponent component in Form.Components)
                    if (component is IDbConnection)
                        cbConnection.Items.Add(new ConnectionItem((IDbConnection)component));
            // If the select's connection is not in the container, it is added so it can still be
            // shown as selected.
            if (select.Connection != null)
            {
                ConnectionItem current = null;
                foreach (ConnectionItem item in cbConnection.Items)
                    if (item.Connection == select.Connection)
                        current = item;
                if (current == null)
                    cbConnection.Items.Add(current = new ConnectionItem(select.Connection));
                // Selecting it raises OnConnectionChanged, which returns at once because the
                // connection is already the select's.
                cbConnection.SelectedItem = current;
                // This raises OnConnectionStringChanged, which returns because the strings are
                // equal.
                txtConnectionString.Text = select.Connection.ConnectionString;
            }
            // The frame's setter clears its object list, so that list reloads from this
            // connection.
            selectCommandTextFrame.Connection = select.Connection;
            selectCommandTextFrame.CommandText = select.CommandText;
            selectCommandTextFrame.CommandType = select.CommandType;
            selectParametersFrame.Command = select;
        }

        protected virtual void Init()
        {
            selectCommandTextFrame.Enabled = AllowsCustomQuery;
            selectParametersFrame.Enabled = AllowsParameterEdit;
            cbTableName.Enabled = AllowsTableSelection;
            // Preview is offered only when the select command has text.
            btPreview.Enabled = SupportsPreview(!string.IsNullOrEmpty(localDataAdapter.SelectCommand.CommandText));
            LoadTables();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs on load, after any Edit, so it sees the edited adapter's commands and
            // connection.
            Init();
        }

        private void LoadTables()
        {
            IDbConnection connection = localDataAdapter.SelectCommand.Connection;
            cbTableName.Items.Clear();
            // With no connection or an empty connection string, the list stays empty and no error
            // is shown.
            if (connection == null || string.IsNullOrEmpty(connection.ConnectionString))
                return;
            // The connection is closed afterwards only if it was not open before.
            bool opened = connection.State == ConnectionState.Open;
            try
            {
                ArrayList names = new ArrayList();
                LoadTableNames(connection, names);
                names.Sort();
                cbTableName.Items.AddRange(names.ToArray());
            }
            catch (Exception e)
            {
                DesignDialogs.ShowError(services, e);
            }
            finally
            {
                if (!opened)
                    connection.Close();
            }
        }

        private void ApplySelect()
        {
            IDbCommand select = localDataAdapter.SelectCommand;
            select.CommandText = selectCommandTextFrame.CommandText;
            select.CommandType = selectCommandTextFrame.CommandType;
            // Unlike OnOK, this derives no stored-procedure parameters.
            selectParametersFrame.SyncWithText(select.CommandText);
        }

        private void LoadFields()
        {
            DataTable fields = new DataTable("Fields");
            fields.Columns.Add("Name", typeof(string));
            fields.Columns.Add("Type", typeof(string));
            fields.Columns.Add("Key", typeof(bool));
            try
            {
                DataSet schema = new DataSet();
                // If the schema holds no table, indexing it throws; the error is shown and the
                // grid gets the columns filled so far. For a key Id int and a column Name string,
                // the rows are (Id, Int32, true) and (Name, String, false).
                localDataAdapter.FillSchema(schema, SchemaType.Source);
                DataTable table = schema.Tables[0];
                foreach (DataColumn column in table.Columns)
                    fields.Rows.Add(column.ColumnName, column.DataType.Name, Array.IndexOf(table.PrimaryKey, column) >= 0);
            }
            catch (Exception e)
            {
                DesignDialogs.ShowError(services, e);
            }
            dgFields.DataSource = fields;
        }

        // Generates each checked modification command the local adapter lacks; an unchecked one is dropped.
        private void GenerateCommands()
        {
            // The schema is refreshed only when a checked command is missing, and a builder is
            // needed in that case. A command that already exists is kept even if the select text
            // has changed.
            if ((chkInsert.Checked && localDataAdapter.InsertCommand == null) || (chkUpdate.Checked && localDataAdapter.UpdateCommand == null)
                || (chkDelete.Checked && localDataAdapter.DeleteCommand == null))
            {
                commandBuilder.RefreshSchema();
                if (chkInsert.Checked && localDataAdapter.InsertCommand == null)
                    localDataAdapter.InsertCommand = CopyOf(commandBuilder.GetInsertCommand(), "InsertCommand");
                if (chkUpdate.Checked && localDataAdapter.UpdateCommand == null)
                    localDataAdapter.UpdateCommand = CopyOf(commandBuilder.GetUpdateCommand(), "UpdateCommand");
                if (chkDelete.Checked && localDataAdapter.DeleteCommand == null)
                    localDataAdapter.DeleteCommand = CopyOf(commandBuilder.GetDeleteCommand(), "DeleteCommand");
            }
            if (!chkInsert.Checked)
                localDataAdapter.InsertCommand = null;
            if (!chkUpdate.Checked)
                localDataAdapter.UpdateCommand = null;
            if (!chkDelete.Checked)
                localDataAdapter.DeleteCommand = null;
        }

        private void OnTableChanged(object sender, EventArgs e)
        {
            if (cbTableName.SelectedItem == null)
                return;
            // The type is set to Text first, so the frame holds the SELECT. The modification
            // commands are dropped so they are generated again for the new table.
            selectCommandTextFrame.CommandType = CommandType.Text;
            selectCommandTextFrame.CommandText = "SELECT * FROM " + QuoteIdentifier((string)cbTableName.SelectedItem);
            localDataAdapter.InsertCommand = null;
            localDataAdapter.UpdateCommand = null;
            localDataAdapter.DeleteCommand = null;
            // Written into the local select before LoadFields reads its schema.
            ApplySelect();
            btPreview.Enabled = SupportsPreview(true);
            LoadFields();
        }

        private void OnConnectionChanged(object sender, EventArgs e)
        {
            ConnectionItem item = (ConnectionItem)cbConnection.SelectedItem;
            // Re-selecting the current connection, as InitDataAdapter does, neither reloads nor
            // changes anything.
            if (item == null || item.Connection == localDataAdapter.SelectCommand.Connection)
                return;
            localDataAdapter.SelectCommand.Connection = item.Connection;
            selectCommandTextFrame.Connection = item.Connection;
            LoadTables();
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            IDbConnection connection = localDataAdapter.SelectCommand.Connection;
            // With no connection, typed text is ignored. An unchanged string does nothing.
            if (connection == null || connection.ConnectionString == txtConnectionString.Text)
                return;
            try
            {
                // A string the connection rejects with ArgumentException, as a partly typed one
                // may be, is ignored, and the last accepted string stays. Clearing the tables
                // makes the next drop-down reload them.
                connection.ConnectionString = txtConnectionString.Text;
                cbTableName.Items.Clear();
            }
            catch (ArgumentException)
            {
            }
        }

        private void OnTableDropDown(object sender, EventArgs e)
        {
            if (cbTableName.Items.Count == 0)
                LoadTables();
        }

        private void OnPreview(object sender, EventArgs e)
        {
            try
            {
                // The current text is applied first, so the preview runs what the frame shows.
                // When the fill yields no table, an empty one is shown.
                ApplySelect();
                DataSet rows = new DataSet();
                localDataAdapter.Fill(rows);
                DesignDialogs.ShowRows(services, rows.Tables.Count > 0 ? rows.Tables[0] : new DataTable(), "Data Preview");
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(services, ex);
            }
        }

        private void OnEditCommand(object sender, EventArgs e)
        {
            try
            {
                ApplySelect();
                // Commands are generated first so a checked Insert, Update or Delete command
                // exists to edit. An unchecked one is null and nothing opens.
                GenerateCommands();
                IDbCommand command;
                // Indexes follow the order of cbCommand's items. Index 0 and an unselected -1 both
                // mean the select command.
                switch (cbCommand.SelectedIndex)
                {
                    case 1: command = localDataAdapter.InsertCommand; break;
                    case 2: command = localDataAdapter.UpdateCommand; break;
                    case 3: command = localDataAdapter.DeleteCommand; break;
                    default: command = localDataAdapter.SelectCommand; break;
                }
                CommandEditorForm form = CreateCommandEditorForm();
                if (command == null || form == null)
                    return;
                using (form)
                {
                    form.Edit(command, services);
                    // The editor writes into the local command itself. After OK on the select
                    // command, the frames are refreshed from it.
                    if (DesignDialogs.Show(services, form) == DialogResult.OK && command == localDataAdapter.SelectCommand)
                        InitDataAdapter();
                }
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(services, ex);
            }
        }

        protected virtual void OnOK(object sender, EventArgs e)
        {
            try
            {
                // Each step must succeed before DialogResult is set. On an error, the dialog stays
                // open and shows it.
                ApplySelect();
                IDbCommand select = localDataAdapter.SelectCommand;
                if (select.CommandType == CommandType.StoredProcedure && select.Parameters.Count == 0)
                    DescribeStoredProc(select);
                GenerateCommands();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                DesignDialogs.ShowError(services, ex);
            }
        }

        private void BuildControls()
        {
            tabControl = new TabControl();
            tpTable = new TabPage("Table");
            tpSelect = new TabPage("Select Command");
            btPreview = new Button();
            btOK = new Button();
            btCancel = new Button();
            btEditCommand = new Button();
            cbConnection = new ComboBox();
            txtConnectionString = new TextBox();
            cbTableName = new ComboBox();
            cbCommand = new ComboBox();
            chkInsert = new CheckBox();
            chkUpdate = new CheckBox();
            chkDelete = new CheckBox();
            dgFields = new DataGridView();
            ((ISupportInitialize)dgFields).BeginInit();
            tabControl.SuspendLayout();
            SuspendLayout();

            tabControl.Name = "tabControl";
            tabControl.Location = new Point(8, 8);
            tabControl.Size = new Size(544, 340);
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Visible = false;
            tabControl.TabPages.Add(tpTable);
            tabControl.TabPages.Add(tpSelect);
            // Moving to the Select Command tab writes the frame into the local select and syncs
            // its parameters.
            tabControl.SelectedIndexChanged += delegate { if (tabControl.SelectedTab == tpSelect) ApplySelect(); };

            Label lbConnection = new Label();
            lbConnection.Text = "Connection:";
            lbConnection.Location = new Point(8, 12);
            lbConnection.AutoSize = true;
            cbConnection.Name = "cbConnection";
            cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            cbConnection.Location = new Point(96, 8);
            cbConnection.Size = new Size(424, 21);
            // Only one of the two is visible: the connection string when showSource is set, the
            // connection list otherwise.
            cbConnection.Visible = !showSource;
            cbConnection.SelectedIndexChanged += OnConnectionChanged;
            txtConnectionString.Name = "txtConnectionString";
            txtConnectionString.Location = new Point(96, 8);
            txtConnectionString.Size = new Size(424, 21);
            txtConnectionString.Visible = showSource;
            txtConnectionString.TextChanged += OnConnectionStringChanged;

            Label lbTable = new Label();
            lbTable.Text = "Table:";
            lbTable.Location = new Point(8, 40);
            lbTable.AutoSize = true;
            cbTableName.Name = "cbTableName";
            cbTableName.DropDownStyle = ComboBoxStyle.DropDownList;
            cbTableName.Location = new Point(96, 36);
            cbTableName.Size = new Size(424, 21);
            cbTableName.Visible = false;
            cbTableName.DropDown += OnTableDropDown;
            cbTableName.SelectedIndexChanged += OnTableChanged;

            dgFields.Name = "dgFields";
            dgFields.Location = new Point(8, 64);
            dgFields.Size = new Size(512, 160);
            dgFields.ReadOnly = true;
            dgFields.AllowUserToAddRows = false;
            dgFields.Visible = false;

            chkInsert.Name = "chkInsert";
            chkInsert.Text = "Insert";
            chkInsert.Location = new Point(8, 232);
            chkInsert.Visible = false;
            chkUpdate.Name = "chkUpdate";
            chkUpdate.Text = "Update";
            chkUpdate.Location = new Point(112, 232);
            chkUpdate.Visible = false;
            chkDelete.Name = "chkDelete";
            chkDelete.Text = "Delete";
            chkDelete.Location = new Point(216, 232);
            chkDelete.Visible = false;

            cbCommand.Name = "cbCommand";
            cbCommand.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCommand.Items.AddRange(new object[] { "Select", "Insert", "Update", "Delete" });
            cbCommand.SelectedIndex = 0;
            cbCommand.Location = new Point(8, 284);
            cbCommand.Size = new Size(120, 21);
            btEditCommand.Name = "btEditCommand";
            btEditCommand.Text = "Edit Command...";
            btEditCommand.Location = new Point(136, 283);
            btEditCommand.Size = new Size(120, 23);
            btEditCommand.Click += OnEditCommand;

            tpTable.Controls.AddRange(new Control[] { lbConnection, cbConnection, txtConnectionString, lbTable, cbTableName, dgFields,
                chkInsert, chkUpdate, chkDelete, cbCommand, btEditCommand });

            selectCommandTextFrame.Dock = DockStyle.Top;
            selectCommandTextFrame.Height = 160;
            selectParametersFrame.Dock = DockStyle.Fill;
            tpSelect.Controls.Add(selectParametersFrame);
            // As in the command text frame, the Fill control is added before the Top one so
            // docking lays them out correctly.
            tpSelect.Controls.Add(selectCommandTextFrame);

            btPreview.Name = "btPreview";
            btPreview.Text = "Preview...";
            btPreview.Location = new Point(8, 356);
            btPreview.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btPreview.Visible = false;
            btPreview.Click += OnPreview;
            btOK.Name = "btOK";
            btOK.Text = "OK";
            btOK.Location = new Point(392, 356);
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Click += OnOK;
            btCancel.Name = "btCancel";
            btCancel.Text = "Cancel";
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(472, 356);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AcceptButton = btOK;
            CancelButton = btCancel;
            ClientSize = new Size(560, 388);
            MinimumSize = new Size(568, 420);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;

            tabControl.ResumeLayout(false);
            ((ISupportInitialize)dgFields).EndInit();
            ResumeLayout(false);
        }

        private sealed class ConnectionItem
        {
            public readonly IDbConnection Connection;

            public ConnectionItem(IDbConnection connection)
            {
                Connection = connection;
            }

            public override string ToString()
            {
                // The list shows a connection's site name when it is sited, else its connection
                // string.
                IComponent component = Connection as IComponent;
                if (component != null && component.Site != null)
                    return component.Site.Name;
                return Connection.ConnectionString;
            }
        }
    }
}
