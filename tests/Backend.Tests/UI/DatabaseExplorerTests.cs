using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // View > Database Explorer: the database of the active model's connection (a SQLite file).
    [Collection("Program")]
    public class DatabaseExplorerTests
    {
        [Fact]
        public void DatabaseExplorer_ShowsTheTablesOfTheModelsDatabase()
        {
            // A unique folder, so runs never share a database file.
            string dir = Path.Combine(Path.GetTempPath(), "dbx_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            string file = Path.Combine(dir, "shop.stm");
            try
            {
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                // The table is created over a separate connection, which is closed before the
                // program starts.
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name TEXT NOT NULL)";
                    cmd.ExecuteNonQuery();
                }
                setup.Close();

                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new StoreDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    // Saved first so the project has a file behind it.
                    Services.GetModelSerializer(model).Save(file);
                    ModelProject project = ModelProjectManager.Current.CreateProject(file, model, false);
                    // The diagram opens as a document, giving an active model whose connection the
                    // explorer shows.
                    project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("DatabaseExplorer", "EdViewCommands", null));
                    DatabaseExplorerControl explorer = (DatabaseExplorerControl)ServiceManager.Windows.FindToolWindow(ToolWindows.DatabaseExplorer).HostedControl;
                    TreeNode connection = explorer.Tree.Nodes.Cast<TreeNode>().Single();
                    connection.Expand();
                    // The connection node has a single child, and "Tables" is among that child's
                    // nodes.
                    TreeNode customers = connection.Nodes.Cast<TreeNode>().Single().Nodes.Cast<TreeNode>().Single(n => n.Text == "Tables")
                        .Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("Customers", customers.Text);
                    // Columns show as "name (type)", in table order.
                    Assert.Equal(new[] { "Id (INTEGER)", "Name (TEXT)" }, customers.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                    ModelProjectManager.Current.RemoveProject(project);
                    // Once the documents are closed and the project is removed, the explorer has
                    // no connection left to show.
                    Assert.Empty(explorer.Tree.Nodes);
                });
            }
            finally
            {
                // Runs pending finalizers so that objects still holding files in the folder can
                // release them before it is deleted.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // A folder that can't be deleted is left behind and does not fail the test.
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }
    }
}
