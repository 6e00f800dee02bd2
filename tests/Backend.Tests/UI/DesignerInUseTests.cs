using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Backend.Tests.Core;
using Crownwood.DotNetMagic.Controls;
using Devart.Diagram;
using Devart.Shell;
using Devart.Shell.Studio;
using Microsoft.Win32;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.NetShell;
using EntityDeveloper;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.NHibernate;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The designer used as a user would: models saved and opened again through File > Save and
    // File > Open, the wizards and commands on them.
    [Collection("Program")]
    public class DesignerInUseTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder under the temp path, so files from other tests or earlier
        /// runs never clash. The "N" format gives 32 hex digits without hyphens.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "diu_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for every fact, so each test starts with an empty folder and
        /// its Dispose removes that folder.
        /// </summary>
        public DesignerInUseTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            // Collecting and waiting for finalizers first lets objects not yet finalized release
            // their file handles. Without this, Delete can fail on files such as the SQLite
            // database.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A file still held open leaves the folder behind rather than failing a test that has
            // already passed. Only IOException is ignored.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // File > Save, Close Model, then the file read as File > Open reads it (the tests' config
        // names no ORM for the open command to choose from).
        private static ContextModel SaveCloseOpen(string file, ModelDescriptor descriptor)
        {
            // Save must report Handled. Otherwise the file read below would not hold this save.
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
            // The next line checks the effect of Close Model rather than its status: no active
            // project may remain.
            ServiceManager.Commands.InvokeCommand("CloseModel", "EdFileCommands", null);
            Assert.Null(ModelProjectManager.Current.ActiveProject);
            // The caller's descriptor picks the ORM of the model read back.
            ContextModel model = descriptor.CreateContextModel();
            // The file is read into a fresh model, not the saved one, so anything the save left
            // out shows up in the returned model.
            Services.GetModelSerializer(model).Load(file);
            return model;
        }

        // A model as the New Model command hands it to its project, with its diagram open.
        private static void OpenNew(string file, ContextModel model)
        {
            // The file name is set before CreateProject, so the model and its project name the
            // same file.
            model.FullFileName = file;
            // The diagram is named Diagram1, and Save_ClearsTheTitlesModifiedMark expects that
            // name at the end of the window title. It holds the classes the model has at this
            // point.
            ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Diagram1", model.Classes.ToList(), true);
        }

        /// <summary>
        /// Looked up once with both Public and NonPublic flags, since CanNext may not be public.
        /// Every timer tick of every wizard reads it.
        /// </summary>
        private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        // Clicks the update wizard through as UpdateWizardTests.ClickThrough does; true when its
        // changes page found model and database identical.
        internal static bool Identical(ContextModel model, UpdateWizardMode mode)
        {
            // This stays false if the changes page is never reached.
            bool identical = false;
            // ShowWizard shows the wizard modally. The WinForms timer still ticks on the same
            // message loop, so its handler drives the wizard from inside.
            using (UpdateWizard wizard = new UpdateWizard(model, mode))
            using (Timer timer = new Timer { Interval = 200 })
            {
                // Every 200 ms the handler reads the changes page if it is showing, then presses
                // Next whenever the page allows it. Once the last page is left, ShowWizard
                // returns.
                timer.Tick += delegate
                {
                    WizardPage page = wizard.Current;
                    if (page is UpdateWizUpdateTreePage)
                        identical = page.Controls.Find("lbEmpty", true).Single().Visible;
                    // Current can be null between pages.
                    if (page != null && (bool)CanNext.GetValue(page))
                        wizard.Next();
                };
                timer.Start();
                wizard.ShowWizard();
            }
            // The result is read after the wizard and the timer are disposed.
            return identical;
        }

        // A database first EntityDAC model of the database.
        internal static ContextModel FromDatabase(Vendor vendor)
        {
            // The new model has no classes until the update wizard reads them from the vendor's
            // database.
            ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
            model.Connection.ProviderName = vendor.InvariantName;
            model.Connection.ConnectionString = vendor.ConnectionString;
            UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
            return model;
        }

        /// <summary>
        /// Creates shop.db in the test's folder with two tables, Product referring to Category, and
        /// returns its connection string.
        /// </summary>
        private string SQLiteShop()
        {
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            setup.Open();
            using (var cmd = setup.Connection.CreateCommand())
            {
                // The two tables give the two classes ConnectionPage_HostsTheVendorsPanel counts.
                // The foreign key gives the association DatabaseExplorer_AddToModelAndDrop
                // expects.
                cmd.CommandText = "CREATE TABLE Category (Id INTEGER PRIMARY KEY, Name VARCHAR(50) NOT NULL);" +
                    "CREATE TABLE Product (Id INTEGER PRIMARY KEY, Title VARCHAR(50), CategoryId INTEGER REFERENCES Category(Id))";
                cmd.ExecuteNonQuery();
            }
            // The connection is closed before the shell runs, so the designer opens the file
            // through its own connection.
            setup.Close();
            return cs;
        }

        // An EntityDAC model with no context name is saved with an empty one and opens again.
        [Fact]
        public void EntityDac_NoContextName_SavesAndOpens()
        {
            string file = Path.Combine(dir, "Dac.enml");
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                model.Database = string.Empty;
                OpenNew(file, model);
                // The opened model must be the descriptor's EntityContextModel, which means the
                // file loaded.
                Assert.IsType<EntityContextModel>(SaveCloseOpen(file, new EntityDacModelDescriptor()));
            });
            // This reads the file on disk after the shell has finished. The attribute must be
            // written, and written empty.
            Assert.Contains("EntityContextName=\"\"", File.ReadAllText(file));
        }

        // The NHibernate model's defaults are written on hibernate-mapping and read back as the
        // model's, not as each class's own.
        [Fact]
        public void NHibernate_ModelDefaults_SurviveSaveAndOpen()
        {
            string file = Path.Combine(dir, "Shop.hbml");
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                OpenNew(file, model);
                // The defaults are set after the project exists, so they reach the file only
                // through the project's Save.
                model.DefaultNamespace = "ShopData";
                model.DefaultSchema = "sales";
                model.DefaultLazy = false;

                HibernateContextModel opened = (HibernateContextModel)SaveCloseOpen(file, new HibernateModelDescriptor());
                Assert.Equal("ShopData", opened.DefaultNamespace);
                Assert.Equal("sales", opened.DefaultSchema);
                Assert.False(opened.DefaultLazy);
                HibernateClass openedOrder = (HibernateClass)opened.Classes.Single();
                // A null Lazy and an empty Namespace on the class show that the model's defaults
                // were not copied onto it.
                Assert.Null(openedOrder.Lazy);
                Assert.True(string.IsNullOrEmpty(openedOrder.Namespace));
            });
        }

        // File > Save takes the modified mark off the main window's title, as off the document's tab.
        [Fact]
        public void Save_ClearsTheTitlesModifiedMark()
        {
            ShellRunner.Run(main =>
            {
                ContextModel model = new HibernateModelDescriptor().CreateContextModel();
                OpenNew(Path.Combine(dir, "Title.hbml"), model);
                // The first save leaves the model unmodified, so the added class is the only
                // change.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
                model.AddClass(model.CreateNewClass());
                // Queued messages run here so the title has caught up with the change before it is
                // read.
                Application.DoEvents();
                Assert.EndsWith("*", ((Form)main).Text);
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
                Application.DoEvents();
                // After the second save the title ends with the diagram name instead of "*".
                Assert.EndsWith("Diagram1", ((Form)main).Text);
            });
        }

        // Generate Database Script on a SQLite model offers SQLite as the target server.
        [Fact]
        public void GenerateScript_SQLiteModel_TargetsSQLite()
        {
            string cs = SQLiteShop();
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                model.Connection.ConnectionString = cs;
                // The first pass reads the tables into the model, and the second generates the
                // create script from that model.
                UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                Assert.Contains("UpdateWizSynchronizationSettingsPage", UpdateWizardTests.ClickThrough(model, UpdateWizardMode.GenerateCreateScript));
                // Compared by reference with the shared SQLiteServerInfo.Instance.
                Assert.Same(SQLiteServerInfo.Instance, model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer);
            });
        }

        // Copy and Paste of a class in Model Explorer paste a copy of it into the model, as often
        // as asked, each under a name and entity set of its own, and the model saves and opens. Its
        // menu items follow their commands' state for the selected class; Edit opens the class's editor.
        [Fact]
        public void ModelExplorer_CopyPasteClass()
        {
            string file = Path.Combine(dir, "Shop.enml");
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                OpenNew(file, model);
                // Model Explorer must be shown before its tool window can be found.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ModelExplorer", "EdViewCommands", null));
                TreeControl tree = ServiceManager.Windows.FindToolWindow(ToolWindows.ModelExplorer).HostedControl.Controls.OfType<TreeControl>().Single();
                // Selects the only class, Order, under the Classes node of the first root node.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<Node>().Single(n => n.Text == "Classes").Nodes.Cast<Node>().Single();
                // The menu items are taken from the manager of the first bar dock control beside
                // the tree. Their captions keep their & mnemonics, so the matches below include
                // them.
                DevExpress.XtraBars.BarItem[] items = tree.Parent.Controls.OfType<DevExpress.XtraBars.BarDockControl>().First().Manager.Items.Cast<DevExpress.XtraBars.BarItem>().ToArray();
                Assert.True(items.Single(i => i.Caption == "New &Property...").Enabled);
                Assert.False(items.Single(i => i.Caption == "New &Member...").Enabled);
                string editor = null;
                // Edit opens a modal editor, and PerformClick returns only when it closes. The
                // timer finds the modal form, records its title and closes it.
                using (Timer timer = new Timer { Interval = 100 })
                {
                    timer.Tick += delegate
                    {
                        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                        // The timer is stopped before the form is closed, so a later tick cannot
                        // close another dialog.
                        if (form != null) { timer.Stop(); editor = form.Text; form.Close(); }
                    };
                    timer.Start();
                    items.Single(i => i.Caption == "&Edit...").PerformClick();
                }
                Assert.Equal("Class Editor", editor);
                // Focus goes back to the tree so that Copy and Paste act on its selection.
                tree.Focus();
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Copy", "Standard", null));
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Paste", "Standard", null));
                // Each paste adds one more copy. Two pastes give Order1 and Order2.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Paste", "Standard", null));
                Assert.Equal(new[] { "Order", "Order1", "Order2" }, model.Classes.Select(c => c.Name));
                // Each class has an entity set of its own: three classes, three distinct sets.
                Assert.Equal(3, model.Classes.Select(c => c.EntitySet).Distinct().Count());
                Assert.Equal(3, SaveCloseOpen(file, new EntityDacModelDescriptor()).Classes.Count);
            });
        }

        // Database Explorer: Add To Model on a table adds its class to the model (and the open
        // diagram); a table dragged from it onto the diagram joins the model too, with the
        // association of the foreign key between them.
        [Fact]
        public void DatabaseExplorer_AddToModelAndDrop()
        {
            string cs = SQLiteShop();
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                model.Connection.ConnectionString = cs;
                OpenNew(Path.Combine(dir, "Shop.enml"), model);
                TreeView tree = ShowDatabaseExplorer().Tree;
                TreeNode connection = tree.Nodes.Cast<TreeNode>().Single();
                // Expanding the connection node loads its children before they are read.
                connection.Expand();
                TreeNode[] tables = connection.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Tables").Nodes.Cast<TreeNode>().ToArray();
                tree.SelectedNode = tables.Single(n => n.Text == "Product");
                // AddToModel acts on the tree's selected table.
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("AddToModel", "EdModelCommands", null));
                // Only Product is added. Category does not come along with the foreign key.
                Assert.EndsWith("Product", model.Classes.Single().Name);
                EdDocument document = (EdDocument)ServiceManager.Documents.ActiveDocument;
                DataObject data = new DataObject();
                // The drop data is keyed by the DbTableBase[] type and holds the table object from
                // the node's Tag.
                data.SetData(typeof(DbTableBase[]), new[] { (DbTableBase)tables.Single(n => n.Text == "Category").Tag });
                // A copy drop at diagram point (300, 200). Execute must report it handled.
                Assert.True(document.Diagram.ControllerService.RootController.Execute(new DragDropCommand(new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy), new PointD(300, 200), true)));
                Assert.Equal(2, model.Classes.Count);
                // The one association is the foreign key from Product to Category, now that both
                // tables are in the model.
                Assert.Single(model.Associations);
            });
        }

        /// <summary>
        /// Shows the Database Explorer tool window and returns the control it hosts.
        /// </summary>
        private static DatabaseExplorerControl ShowDatabaseExplorer()
        {
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("DatabaseExplorer", "EdViewCommands", null));
            return (DatabaseExplorerControl)ServiceManager.Windows.FindToolWindow(ToolWindows.DatabaseExplorer).HostedControl;
        }

        // Edit Connection Properties gives a model with no connection one, which Database Explorer
        // then shows.
        [Fact]
        public void EditConnection_GivesTheModelItsConnection()
        {
            // Only a path is set here. The database is named through the connection editor.
            string db = Path.Combine(dir, "shop.db");
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                OpenNew(Path.Combine(dir, "Shop.enml"), model);
                DatabaseExplorerControl explorer = ShowDatabaseExplorer();
                Assert.EndsWith("(no connection)", explorer.Tree.Nodes[0].Text);
                // The connection editor is modal, so the timer fills it in and presses OK while
                // InvokeCommand waits.
                using (Timer timer = new Timer { Interval = 100 })
                {
                    timer.Tick += delegate
                    {
                        ConnectionEditorForm form = Application.OpenForms.OfType<ConnectionEditorForm>().FirstOrDefault(f => f.Visible);
                        // Keeps ticking until the editor is visible.
                        if (form == null)
                            return;
                        timer.Stop();
                        ComboBox provider = (ComboBox)form.Controls.Find("cbProvider", true).Single();
                        provider.SelectedItem = provider.Items.Cast<object>().Single(i => i.ToString() == ".NET Framework Data Provider for SQLite");
                        form.ConnectionString["Data Source"] = db;
                        form.btOK.PerformClick();
                    };
                    timer.Start();
                    // The finally block clears the provider the editor stored, even when the
                    // command or an assertion fails.
                    try { Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("EditConnection", "EdModelCommands", null)); }
                    finally { ForgetEditorsProvider(); }
                }
                Assert.Equal(ProvidersManager.SQLiteDPInvariantName, model.Connection.ProviderName);
                Assert.Contains(db, model.Connection.ConnectionString);
                // The root node now ends with the provider's invariant name in parentheses instead
                // of "(no connection)".
                Assert.EndsWith("(" + ProvidersManager.SQLiteDPInvariantName + ")", explorer.Tree.Nodes[0].Text);
            });
        }

        // The wizard's connection page hosts the chosen provider's connection panel; what is
        // entered there is the model's connection, from which the model is read.
        [Fact]
        public void ConnectionPage_HostsTheVendorsPanel()
        {
            string cs = SQLiteShop();
            // Drops the "Data Source=" prefix and leaves the database path.
            string db = cs.Substring("Data Source=".Length);
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                List<string> panels = new List<string>();
                using (UpdateWizard wizard = new UpdateWizard(model, UpdateWizardMode.UpdateFromDatabase))
                using (Timer timer = new Timer { Interval = 200 })
                {
                    timer.Tick += delegate
                    {
                        WizardPage page = wizard.Current;
                        // The panels.Count check limits the setup to the first tick that sees the
                        // connection page.
                        if (page is UpdateWizConnectionPage && panels.Count == 0)
                        {
                            SetConnectionFrame frame = (SetConnectionFrame)page.Controls.Find("setConnectionFrame", true).Single();
                            // Setting the provider puts its panel in the frame, and the frame must
                            // then hold exactly one IConnectionUIControl.
                            frame.InvariantProviderName = ProvidersManager.SQLiteDPInvariantName;
                            Control panel = frame.Controls.OfType<IConnectionUIControl>().Cast<Control>().Single();
                            panels.Add(panel.GetType().Name);
                            TextBox dataSource = (TextBox)panel.Controls.Find("tbDataSource", true).Single();
                            dataSource.Text = db;
                            // Raises Leave as tabbing out of the box would, so the panel takes in
                            // the typed path.
                            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dataSource, new object[] { EventArgs.Empty });
                        }
                        // From then on, Next is pressed whenever the page allows it.
                        if (page != null && (bool)CanNext.GetValue(page))
                            wizard.Next();
                    };
                    timer.Start();
                    wizard.ShowWizard();
                }
                Assert.Equal(new[] { "SQLiteConnectionUIControl" }, panels);
                Assert.Equal(ProvidersManager.SQLiteDPInvariantName, model.Connection.ProviderName);
                Assert.Contains(db, model.Connection.ConnectionString);
                // Both tables of shop.db became classes.
                Assert.Equal(2, model.Classes.Count);
            });
        }

        // The connection editor remembers the provider it was left with (a key under the user's
        // HKCU\Software); the runs after this one start without it.
        private static void ForgetEditorsProvider()
        {
            // Walks every key two levels below HKCU\Software. It removes Provider only where its
            // value is the SQLite provider's display name, and opens only those keys writable.
            using (RegistryKey software = Registry.CurrentUser.OpenSubKey("Software"))
                foreach (string company in software.GetSubKeyNames())
                    using (RegistryKey companyKey = software.OpenSubKey(company))
                        foreach (string product in companyKey.GetSubKeyNames())
                            using (RegistryKey key = companyKey.OpenSubKey(product, true))
                                if (".NET Framework Data Provider for SQLite".Equals(key.GetValue("Provider")))
                                    key.DeleteValue("Provider");
        }

        // QuickBooks' panel signs in with its Sign In button at the server Options\OAuthServers
        // puts in the place of the source's own.
        [Fact]
        public void QuickBooksPanel_SignsInAtTheReplacementServer()
        {
            // Port 0 lets the system pick a free loopback port. The listener stops at once so the
            // server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // ShellRunner's static constructor runs before the registry root is read, so its setup
            // is in place first.
            RuntimeHelpers.RunClassConstructor(typeof(ShellRunner).TypeHandle);
            string options = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot + @"Options\OAuthServers";
            // The user id given to the server is the one the panel must show after signing in.
            using (QuickBooksOnlineServer.Server server = new QuickBooksOnlineServer.Server(port, "4620816365", "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET", "at1", "ts1"))
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(options))
                    {
                        // Each value maps one of the source's OAuth server addresses to the local
                        // server's URL.
                        key.SetValue("https://oauth.intuit.com/", server.Url);
                        key.SetValue("https://appcenter.intuit.com/", server.Url);
                    }
                    ShellRunner.Run(main =>
                    {
                        using (Form form = new Form())
                        {
                            // The panel is on a shown form so its controls exist on screen when
                            // the button is clicked.
                            Control panel = new QuickBooksVendor("").GetConnectionFrame();
                            form.Controls.Add(panel);
                            form.Show();
                            ((Button)panel.Controls.Find("btOAuthConnect", true).Single()).PerformClick();
                            Assert.Equal("4620816365", panel.Controls.Find("tbUserId", true).Single().Text);
                        }
                    });
                }
                finally
                {
                    // Passing false means an absent key raises no error. The mapping is removed
                    // even when the test fails.
                    Registry.CurrentUser.DeleteSubKey(options, false);
                }
            }
        }
    }

    // EntityDAC on PostgreSQL: a property added as the Class Editor adds it reaches the database
    // with Update Database From Model, after which model and database compare equal both ways.
    [Collection("Program")]
    public class DesignerInUsePgSqlTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        /// <summary>
        /// xUnit gives every test of this class the same PgSqlServer.
        /// </summary>
        public DesignerInUsePgSqlTests(PgSqlServer server) { this.server = server; }

        [Fact]
        public void EntityDac_AddedPropertyReachesTheDatabase()
        {
            Vendor vendor = server.NewDatabase("CREATE TABLE category (id int PRIMARY KEY, name varchar(50) NOT NULL DEFAULT 'x');" +
                "CREATE TABLE product (id int PRIMARY KEY, category_id int REFERENCES category(id))");
            ShellRunner.Run(main =>
            {
                ContextModel model = DesignerInUseTests.FromDatabase(vendor);
                // Stock is added to the Category class through the action provider, and named
                // after it is added.
                Services.GetActionProvider(model).AddNewProperty(model.Classes.Single(c => c.Name.EndsWith("Category")), true).Name = "Stock";
                UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                // Opening the vendor lets the schema be read straight from the database, apart
                // from the model.
                vendor.Open();
                Assert.Contains("Stock", new LazyDbDataSource(vendor, false).Schemas.SelectMany(s => s.Tables).Single(t => t.Name == "category").Columns.Select(c => c.Name));
                // Compares in both directions. Each must find nothing to change.
                Assert.True(DesignerInUseTests.Identical(model, UpdateWizardMode.UpdateToDatabase));
                Assert.True(DesignerInUseTests.Identical(model, UpdateWizardMode.UpdateFromDatabase));
            });
        }
    }

    // EntityDAC on MariaDB: a nullable column without a default comes in with none, a text default
    // as it is, and model and database then compare equal.
    [Collection("Program")]
    public class DesignerInUseMySqlTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public DesignerInUseMySqlTests(MySqlServer server) { this.server = server; }

        [Fact]
        public void EntityDac_ColumnDefaultsComeInAsTheyAre()
        {
            Vendor vendor = server.NewDatabase("CREATE TABLE category (id int PRIMARY KEY, note varchar(20) NULL, name varchar(20) DEFAULT 'x')");
            // Closed so the wizard opens its own connection to the database.
            vendor.Close();
            ShellRunner.Run(main =>
            {
                ContextModel model = DesignerInUseTests.FromDatabase(vendor);
                // Values follow column order. id and note have no default, and name keeps the
                // quotes of its text default.
                Assert.Equal(new[] { null, null, "'x'" }, model.Classes.Single().Properties.Select(p => p.DefaultValue));
                Assert.True(DesignerInUseTests.Identical(model, UpdateWizardMode.UpdateFromDatabase));
            });
        }
    }
}
