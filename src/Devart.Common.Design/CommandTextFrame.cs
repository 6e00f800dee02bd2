using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // The command text and command type of a command being edited.
    public class CommandTextFrame : UserControl
    {
        protected ComboBox cbCommandType;
        protected TextBox txtCommandText;

        public CommandTextFrame()
        {
            cbCommandType = new ComboBox();
            cbCommandType.Name = "cbCommandType";
            cbCommandType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCommandType.Items.AddRange(new object[] { CommandType.Text, CommandType.StoredProcedure, CommandType.TableDirect });
            cbCommandType.SelectedIndex = 0;
            cbCommandType.Dock = DockStyle.Top;

            txtCommandText = new TextBox();
            txtCommandText.Name = "txtCommandText";
            txtCommandText.Multiline = true;
            txtCommandText.ScrollBars = ScrollBars.Both;
            txtCommandText.AcceptsReturn = true;
            txtCommandText.Font = new Font(FontFamily.GenericMonospace, 9f);
            txtCommandText.Dock = DockStyle.Fill;

            Controls.Add(txtCommandText);
            Controls.Add(cbCommandType);
            Size = new Size(460, 240);
        }

        public string CommandText
        {
            get { return txtCommandText.Text; }
            set { txtCommandText.Text = value ?? ""; }
        }

        public CommandType CommandType
        {
            get { return (CommandType)cbCommandType.SelectedItem; }
            set { cbCommandType.SelectedItem = value; }
        }

        public event EventHandler CommandTextChanged
        {
            add { txtCommandText.TextChanged += value; }
            remove { txtCommandText.TextChanged -= value; }
        }
    }
}
