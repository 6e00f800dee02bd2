using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Devart.Shell.Studio;
using Microsoft.Win32;
using Backend.Tests.Core;
using Crownwood.DotNetMagic.Controls;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The designer's module in the running program: its menus and commands, model files opened,
    // edited, saved and closed, the Model Explorer and the data preview.
    [Collection("Program")]
    public class ModuleTests
    {
        // A saved model of the test ORM with one class "Order".
        private static string SaveModel()
        {
            // A fresh name for each call, so tests never share a model file.
            string file = Path.Combine(Path.GetTempPath(), "nm_" + Guid.NewGuid().ToString("N") + ".stm");
            ContextModel model = new StoreDescriptor().CreateContextModel();
            model.Name = "Shop";
            Class order = model.CreateNewClass();
            model.AddClass(order);
            order.Name = "Order";
            Services.GetModelSerializer(model).Save(file);
            return file;
        }

        // Opens the model file as the model document factory does once the file is read.
        private static ModelProject OpenModel(string file)
        {
            ContextModel model = new StoreDescriptor().CreateContextModel();
            // Loaded into a fresh model of the same test ORM, so the serializer reads the format
            // it wrote.
            Services.GetModelSerializer(model).Load(file);
            ModelProject project = ModelProjectManager.Current.CreateProject(file, model, false);
            project.CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
            return project;
        }

        private static void Delete(string file)
        {
            // Matches the model file and every file whose name continues it. The .edps project
            // file differs only in extension, so it is deleted separately.
            foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + "*"))
                File.Delete(f);
            File.Delete(Path.ChangeExtension(file, ".edps"));
        }

        /// <summary>
        /// Yields every control under parent depth-first, each parent before its children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control parent)
        {
            foreach (System.Windows.Forms.Control child in parent.Controls)
            {
                yield return child;
                foreach (System.Windows.Forms.Control c in Descendants(child))
                    yield return c;
            }
        }

        [Fact]
        public void Start_AddsDesignerMenusAndCommands_ModelCommandsNeedAModel()
        {
            ShellRunner.Run(mainForm =>
            {
                Assert.True(ServiceManager.Modules.IsModuleLoaded(typeof(EntityDeveloperModule).GUID));
                Assert.NotNull(ServiceManager.CommandBars["EdModelMenu"]);
                // With no document open, the Diagram UI context is inactive.
                Assert.False(ServiceManager.UIContexts.GetUIContextActive("Diagram"));
                Assert.Equal("&New Model...", ServiceManager.Commands.FindCommand("NewFile", "Standard").Text);
                ICommand close = ServiceManager.Commands.FindCommand("CloseModel", "EdFileCommands");
                // With no model, CloseModel is still handled, but the update leaves it disabled.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.UpdateCommand(close, null));
                Assert.False(close.Enabled);
            });
        }

        // Help > Send Feedback and Suggest a Feature open the feedback page in the browser registered
        // for web pages.
        [Fact]
        public void HelpFeedbackCommands_OpenTheFeedbackPage()
        {
            string opened = Path.Combine(Path.GetTempPath(), "fb_" + Guid.NewGuid().ToString("N") + ".txt");
            ShellRunner.Run(mainForm =>
            {
                // Makes opening a web page append the page's address as one line to the opened
                // file. Each of the two commands should then add one line.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\htmlfile\shell\open\command"))
                    key.SetValue("", "/bin/sh -c \"echo $0 >> '" + opened + "'\"");
                try
                {
                    foreach (string name in new[] { "Feedback", "SuggestFeature" })
                        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(name, "Standard", null));
                }
                finally
                {
                    // Removes the whole htmlfile key. Passing false means a missing key raises no
                    // exception.
                    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Classes\htmlfile", false);
                }
            });
            // The page opens in a separate process. This waits up to 100 × 50 ms = 5 s for both
            // lines to appear.
            for (int i = 0; i < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 2); i++)
                System.Threading.Thread.Sleep(50);
            string[] urls = File.ReadAllLines(opened);
            Assert.Equal(2, urls.Length);
            Assert.All(urls, url => Assert.Contains("/feedback/", url));
            File.Delete(opened);
        }

        [Fact]
        public void ModelFile_EditUndoSaveClose()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project = OpenModel(file);
                    EdDocument diagram = (EdDocument)ServiceManager.Documents.ActiveDocument;
                    // The moniker is the file path followed by the diagram name in parentheses.
                    Assert.Equal(file + " (ShopDiagram)", diagram.Moniker);
                    ContextModel model = project.Model;
                    // The rename runs in an undo transaction, so the Undo command can reverse it.
                    Services.GetUndoHelper(model).ExecuteInTransaction("Rename", delegate { model.Classes[0].Name = "Orders"; return true; });
                    Assert.True(diagram.Modified);
                    ServiceManager.Commands.InvokeCommand("Undo", "Standard", null);
                    Assert.Equal("Order", model.Classes[0].Name);
                    // Redo brings back "Orders" before saving, so the saved file must contain it.
                    ServiceManager.Commands.InvokeCommand("Redo", "Standard", null);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
                    Assert.False(project.Modified);
                    Assert.Contains("Orders", File.ReadAllText(file));
                    // The diagram's view file is saved, with its name taken relative to the model
                    // file's folder.
                    Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(file), model.Settings.Diagrams[0].ViewFile)));
                    ServiceManager.Commands.InvokeCommand("CloseModel", "EdFileCommands", null);
                    Assert.Null(ModelProjectManager.Current.ActiveProject);
                    Assert.Empty(ServiceManager.Documents);
                });
            }
            finally { Delete(file); }
        }

        [Fact]
        public void Diagram_ZoomAndNote()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    OpenModel(file);
                    EdDocument document = (EdDocument)ServiceManager.Documents.ActiveDocument;
                    Assert.True(ServiceManager.UIContexts.GetUIContextActive("Diagram"));
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Zoom50", "EdDiagramCommands", null));
                    Assert.Equal(0.5f, document.Diagram.Scale);
                    ServiceManager.Commands.InvokeCommand("ZoomInDiagram", "EdDiagramCommands", null);
                    // One zoom-in step from 0.5 gives 0.625.
                    Assert.Equal(0.625f, document.Diagram.Scale);
                    // A note is a new top-level shape, so the root's child count grows by one.
                    int shapes = document.Diagram.ControllerService.RootController.Shape.Children.Count;
                    ServiceManager.Commands.InvokeCommand("AddNote", "EdModelCommands", null);
                    Assert.Equal(shapes + 1, document.Diagram.ControllerService.RootController.Shape.Children.Count);
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                });
            }
            finally { Delete(file); }
        }

        [Fact]
        public void ModelExplorer_ShowsTheActiveModel()
        {
            string file = SaveModel();
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelProject project = OpenModel(file);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ModelExplorer", "EdViewCommands", null));
                    IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.ModelExplorer);
                    TreeControl tree = window.HostedControl.Controls.OfType<TreeControl>().Single();
                    Node root = tree.Nodes[0];
                    Assert.Equal("Shop", root.Text);
                    Assert.Contains(root.Nodes.Cast<Node>().Single(n => n.Text == "Classes").Nodes.Cast<Node>(), n => n.Text == "Order");
                    // Saved first, so closing finds no unsaved changes and reports success.
                    ModelProjectManager.Current.SaveProject(project, false);
                    Assert.True(ModelProjectManager.Current.CloseProject(project));
                    // Closing the model empties the explorer tree.
                    Assert.Empty(tree.Nodes);
                });
            }
            finally { Delete(file); }
        }

        [Fact]
        public void UpdateCheck_WeekOld_AsksTheUpdateServer_OffersTheNewerVersion()
        {
            string folder = Path.Combine(Path.GetTempPath(), "nm-updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "info.txt"), "Name=Setup.exe\nVersion=99.0.0\n");
            // Port 0 lets the system pick a free port. The listener is stopped so the update
            // server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            StringWriter log = new StringWriter();
            try
            {
                using (UpdateServer.Server server = new UpdateServer.Server(port, folder, log))
                {
                    // Points the program's update service at the local server for the next start.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(new StudioInitParameters(EdProductInfo.Instance).RegistryRoot + @"Options\Update"))
                        key.SetValue("UpdateServiceUrl", server.Url);
                    ShellRunner.Run(mainForm =>
                    {
                        // A last check eight days ago makes the startup check due.
                        ServiceManager.Options.SetValue("GeneralOptions", "LastCheckUpdates", DateTime.Now.AddDays(-8).ToShortDateString());
                        EdUpdateHelper.CheckUpdatesStartup(ServiceManager.Shell.ProductInfo);
                        Form offer = null;
                        Stopwatch time = Stopwatch.StartNew();
                        // The loop pumps messages so the timer can tick and the reply can arrive.
                        // The timer closes the offer once it shows, and the loop gives up after 20
                        // s.
                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                        timer.Tick += delegate
                        {
                            offer = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is EntityDeveloper.Dialogs.CheckProductVersionsForm);
                            if (offer != null) { timer.Stop(); offer.Close(); }
                        };
                        timer.Start();
                        while (offer == null && time.Elapsed.TotalSeconds < 20)
                            Application.DoEvents();
                        timer.Dispose();
                        Assert.NotNull(offer);
                        // A finished check records today as the last check date.
                        Assert.Equal(DateTime.Now.ToShortDateString(), ServiceManager.Options.GetValue("GeneralOptions", "LastCheckUpdates"));
                    });
                }
                // The server log proves the program asked for /info.
                Assert.Contains("GET /info", log.ToString());
            }
            finally { Directory.Delete(folder, true); }
        }

        [Fact]
        public void PreviewData_ShowsTableRows()
        {
            string db = Path.Combine(Path.GetTempPath(), "nm_" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    // Opening the connection creates the database file.
                    using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + db))
                    {
                        connection.Open();
                        using (SQLiteCommand command = new SQLiteCommand("create table t (id integer primary key, name text); insert into t (name) values ('a'), ('b');", connection))
                            command.ExecuteNonQuery();
                        SQLiteDataAdapter adapter = new SQLiteDataAdapter("select * from t", connection);
                        ContextModel model = new StoreDescriptor().CreateContextModel();
                        Services.GetPreviewDocumentFactoryService().CreateDocument("main", "t", adapter, model);
                        // A preview document is titled "schema.table (Data)".
                        IDocument document = ServiceManager.Documents.FindDocument("main.t (Data)");
                        ViewDataFrame frame = (ViewDataFrame)document.Views[document.InitialView].Control;
                        DevExpress.XtraGrid.GridControl grid = Descendants(frame).OfType<DevExpress.XtraGrid.GridControl>().Single();
                        // The grid is bound through a BindingSource to the DataTable that the
                        // adapter filled.
                        DataTable rows = (DataTable)((System.Windows.Forms.BindingSource)grid.DataSource).DataSource;
                        Assert.Equal(new[] { "a", "b" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["name"]).ToArray());
                        ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave);
                    }
                });
            }
            finally { SQLiteConnection.ClearAllPools(); File.Delete(db); }
        }
    }
}
