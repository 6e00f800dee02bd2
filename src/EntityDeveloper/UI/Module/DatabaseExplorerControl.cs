using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.Project;

namespace EntityDeveloper
{
    // The Database Explorer tool window (View > Database Explorer): the database of the active
    // model's connection as a tree (its schemas, their tables and views, their columns), read
    // from the database when the connection's node is first expanded.
    internal class DatabaseExplorerControl : ModelToolWindow
    {
        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        public DatabaseExplorerControl()
        {
            tree.BeforeExpand += Tree_BeforeExpand;
            Controls.Add(tree);
            ModelProject active = ModelProjectManager.Current.ActiveProject;
            SetModel(active != null ? active.Model : null);
        }

        internal TreeView Tree
        {
            get { return tree; }
        }

        protected override void OnModelChanged(ContextModel oldModel, ContextModel newModel)
        {
            tree.Nodes.Clear();
            if (newModel == null || newModel.Connection == null || string.IsNullOrEmpty(newModel.Connection.ProviderName))
                return;
            TreeNode connection = tree.Nodes.Add(newModel.Name + " (" + newModel.Connection.ProviderName + ")");
            connection.Tag = newModel.Connection;
            connection.Nodes.Add(string.Empty);
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            Connection connection = e.Node.Tag as Connection;
            if (connection == null || e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Tag != null || e.Node.Nodes[0].Text.Length > 0)
                return;
            e.Node.Nodes.Clear();
            try
            {
                Vendor vendor = ProvidersManager.GetVendor(connection);
                vendor.Open();
                try
                {
                    foreach (DbSchema schema in new LazyDbDataSource(vendor, false).Schemas)
                    {
                        TreeNode schemaNode = e.Node.Nodes.Add(string.IsNullOrEmpty(schema.Name) ? "(default)" : schema.Name);
                        schemaNode.Tag = schema;
                        AddTables(schemaNode.Nodes.Add("Tables"), schema.Tables);
                        AddTables(schemaNode.Nodes.Add("Views"), schema.Views);
                    }
                }
                finally
                {
                    vendor.Close();
                }
            }
            catch (System.Exception ex)
            {
                e.Node.Nodes.Add(string.Empty);
                e.Cancel = true;
                ServiceManager.Messages.ShowError(this, ex.Message);
            }
        }

        private static void AddTables<T>(TreeNode parent, System.Collections.Generic.IEnumerable<T> tables) where T : DbTableBase
        {
            foreach (T table in tables)
            {
                TreeNode tableNode = parent.Nodes.Add(table.Name);
                tableNode.Tag = table;
                foreach (DbColumn column in table.Columns)
                    tableNode.Nodes.Add(column.Name + " (" + column.ServerDataType + ")").Tag = column;
            }
        }
    }
}
