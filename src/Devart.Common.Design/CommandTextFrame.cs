using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The command text and command type of a command being edited. The object box lists the tables of the command's
    // connection (loaded when it drops down); choosing one writes its SELECT (with "All" checked) or its name at the
    // caret into the text.
    public class CommandTextFrame : UserControl
    {
        protected ComboBox cbCommandType;
        protected ComboBox cbDBObject;
        protected CheckBox chkAll;
        protected TextBox txtCommandText;
        private IDbConnection connection;

        public CommandTextFrame()
        {
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 28;

            cbCommandType = new ComboBox();
            cbCommandType.Name = "cbCommandType";
            cbCommandType.DropDownStyle = ComboBoxStyle.DropDownList;
            // Only these three types can be chosen. The getter unboxes SelectedItem, so an item
            // must always be selected; index 0 ensures this at the start.
            cbCommandType.Items.AddRange(new object[] { CommandType.Text, CommandType.StoredProcedure, CommandType.TableDirect });
            cbCommandType.SelectedIndex = 0;
            cbCommandType.Location = new Point(0, 2);
            cbCommandType.Width = 120;

            cbDBObject = new ComboBox();
            cbDBObject.Name = "cbDBObject";
            cbDBObject.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDBObject.Location = new Point(128, 2);
            cbDBObject.Width = 200;
            cbDBObject.DropDown += OnObjectDropDown;
            cbDBObject.SelectedIndexChanged += OnObjectChanged;

            chkAll = new CheckBox();
            chkAll.Name = "chkAll";
            chkAll.Text = "All";
            chkAll.Checked = true;
            chkAll.Location = new Point(336, 4);
            chkAll.Width = 60;
            top.Controls.AddRange(new Control[] { cbCommandType, cbDBObject, chkAll });

            txtCommandText = new TextBox();
            txtCommandText.Name = "txtCommandText";
            txtCommandText.Multiline = true;
            txtCommandText.ScrollBars = ScrollBars.Both;
            txtCommandText.AcceptsReturn = true;
            txtCommandText.Font = new Font(FontFamily.GenericMonospace, 9f);
            txtCommandText.Dock = DockStyle.Fill;

            // The text box is added before the top panel. Docking is laid out from the last-added
            // control, so the panel takes the top strip and the text box fills the rest.
            Controls.Add(txtCommandText);
            Controls.Add(top);
            Size = new Size(460, 240);
        }

        public string CommandText
        {
            get { return txtCommandText.Text; }
            // Null becomes "", so the getter never returns null.
            set { txtCommandText.Text = value ?? ""; }
        }

        public CommandType CommandType
        {
            get { return (CommandType)cbCommandType.SelectedItem; }
            set { cbCommandType.SelectedItem = value; }
        }

        // The connection whose objects the object box lists.
        public IDbConnection Connection
        {
            get { return connection; }
            set
            {
                connection = value;
                // Clearing the list makes the next drop-down load the new connection's tables.
                cbDBObject.Items.Clear();
            }
        }

        public event EventHandler CommandTextChanged
        {
            add { txtCommandText.TextChanged += value; }
            remove { txtCommandText.TextChanged -= value; }
        }

        // The provider's connection services.
        protected virtual ConnectionHelperService GetConnectionHelper
        {
            get { return ConnectionHelperService; }
        }

        protected virtual ConnectionHelperService ConnectionHelperService
        {
            get { return null; }
        }

        // Adds the names of the connection's tables to list (bCombo: the list is the object box's); a provider's frame
        // overrides one of the two.
        protected virtual void LoadTableNames(IDbConnection connection, IList list, bool bCombo)
        {
            // The default needs a DbConnection; the cast throws for any other connection.
            GetTableList(connection, list, bCombo);
        }

        protected virtual void GetTableList(IDbConnection connection, IList list, bool allTables)
        {
            foreach (object name in SqlParser.GetTableNames((DbConnection)connection))
                list.Add(name);
        }

        /// <summary>
        /// Lets the adapter editor reach the protected loader. It passes false for bCombo.
        /// </summary>
        internal void LoadNames(IDbConnection connection, IList list, bool bCombo)
        {
            LoadTableNames(connection, list, bCombo);
        }

        protected virtual string QuoteQualifiedName(string tableName)
        {
            return QuoteIfNeeded(tableName);
        }

        protected virtual string QuoteIfNeeded(string unquotedIdentifier)
        {
            return unquotedIdentifier;
        }

        private void OnObjectDropDown(object sender, EventArgs e)
        {
            // Tables load only once per connection. A list left empty, with no tables or after an
            // error, is loaded again on the next drop-down.
            if (cbDBObject.Items.Count > 0 || connection == null)
                return;
            // The connection is closed afterwards only if it was not open before, so it is left as
            // it was found.
            bool opened = connection.State == ConnectionState.Open;
            try
            {
                ArrayList names = new ArrayList();
                LoadTableNames(connection, names, true);
                names.Sort();
                cbDBObject.Items.AddRange(names.ToArray());
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (!opened)
                    connection.Close();
            }
        }

        private void OnObjectChanged(object sender, EventArgs e)
        {
            if (cbDBObject.SelectedItem == null)
                return;
            // The loaded names must be strings, both for this cast and for the Sort above.
            string name = QuoteQualifiedName((string)cbDBObject.SelectedItem);
            // Three outcomes. Text with "All" checked replaces the whole text, so Orders becomes
            // "SELECT * FROM Orders" when no quoting applies. Text without "All" puts the name in
            // place of the selection. Any other type takes the name as the whole text.
            if (CommandType == CommandType.Text && chkAll.Checked)
                CommandText = "SELECT * FROM " + name;
            else if (CommandType == CommandType.Text)
                txtCommandText.SelectedText = name;
            else
                CommandText = name;
        }
    }
}
