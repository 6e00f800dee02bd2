using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
    // Shared steps of the design-time editors.
    internal static class DesignDialogs
    {
        // A dialog goes through the host's IUIService where the host offers one (it owns the dialog's parent window).
        public static DialogResult Show(IServiceProvider services, Form form)
        {
            IUIService ui = services == null ? null : (IUIService)services.GetService(typeof(IUIService));
            return ui != null ? ui.ShowDialog(form) : form.ShowDialog();
        }

        public static void ShowError(IServiceProvider services, Exception e)
        {
            IUIService ui = services == null ? null : (IUIService)services.GetService(typeof(IUIService));
            if (ui != null)
                ui.ShowError(e);
            else
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Copies a command (text, type, connection, row source and parameters) into another one of the same provider.
        public static void CopyCommand(IDbCommand source, IDbCommand target)
        {
            target.CommandText = source.CommandText;
            target.CommandType = source.CommandType;
            target.Connection = source.Connection;
            target.UpdatedRowSource = source.UpdatedRowSource;
            if (ReferenceEquals(source, target))
                return;
            target.Parameters.Clear();
            foreach (IDbDataParameter parameter in source.Parameters)
            {
                IDbDataParameter copy = target.CreateParameter();
                // Every settable property that differs from a new parameter's, the provider's own type among them;
                // DbType first, since setting it resets the provider's type.
                List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(parameter))
                    if (!property.IsReadOnly)
                        properties.Insert(property.Name == "DbType" ? 0 : properties.Count, property);
                foreach (PropertyDescriptor property in properties)
                {
                    object value = property.GetValue(parameter);
                    if (!Equals(value, property.GetValue(copy)))
                        property.SetValue(copy, value);
                }
                target.Parameters.Add(copy);
            }
        }

        // Shows rows in a read-only grid.
        public static void ShowRows(IServiceProvider services, DataTable table, string caption)
        {
            using (Form form = new Form())
            {
                form.Text = caption;
                form.ClientSize = new System.Drawing.Size(560, 360);
                form.StartPosition = FormStartPosition.CenterParent;
                DataGridView grid = new DataGridView();
                grid.Name = "dgPreview";
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = true;
                grid.DataSource = table;
                form.Controls.Add(grid);
                Show(services, form);
            }
        }
    }
}
