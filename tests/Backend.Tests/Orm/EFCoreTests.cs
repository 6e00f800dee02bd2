using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;
using EntityDeveloper.EntityFrameworkCore.Configuration;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using EntityDeveloper.Serialization;
using EntityDeveloper.UpdatingServices;
using Xunit;

namespace Backend.Tests.Orm
{
    // The EF Core plug-in (part 072), job by job.
    [Collection("Program")]
    public class EFCoreTests
    {
        // The program's configuration (EntityDeveloper.exe.config, read in a domain of its own as the
        // program reads it) names the plug-in's descriptor and holds its section entityDeveloper/EFCore.
        [Fact]
        public void ProgramConfigurationReachesThePlugin()
        {
            WithProgramConfiguration(ReadProgramConfiguration);
        }

        // Runs in a domain of the program's own: its config as the build installs it with this copy of the
        // program (the EF Core folder is the one beside it).
        private static void WithProgramConfiguration(CrossAppDomainDelegate run)
        {
            string exe = typeof(EdGenericConfiguration).Assembly.Location;
            string config = Path.Combine(Path.GetTempPath(), "efcore_" + Guid.NewGuid().ToString("N") + ".config");
            XDocument document = XDocument.Load(exe + ".config");
            document.Root.Element("entityDeveloper").Element("EFCore").SetAttributeValue("core-assemblies-path", Path.Combine(Path.GetDirectoryName(exe), "EFCore"));
            document.Save(config);
            AppDomain domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = config });
            try { domain.DoCallBack(run); }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        private static void ReadProgramConfiguration()
        {
            Assert.IsType<EntityModelDescriptor>(EdGenericConfiguration.Instance.GetOrmProvider("EF Core"));
            Assert.Contains("System.Data.SqlClient", EdGenericConfiguration.Instance.GetDatabaseProviders());
            Assert.IsType<EntityConfigurationSection>(ProductInfo.OpenConfiguration().GetSection("entityDeveloper/EFCore"));
        }

        // Job 1: a model made through the plug-in's descriptor is saved as .efml (with its settings
        // file) and opens back with its classes, properties and EF Core version.
        [Fact]
        public void ModelSavesAndOpens()
        {
            string file = Path.Combine(Path.GetTempPath(), "efcore_" + Guid.NewGuid().ToString("N") + ".efml");
            try
            {
                EntityModelDescriptor descriptor = new EntityModelDescriptor();
                Assert.Contains(".efml", descriptor.FileExtensions);
                EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                model.Name = "ShopModel";
                model.Settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                Property id = model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = EntityDataType.Int32;
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("Order", File.ReadAllText(file));

                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopModel", loaded.Name);
                Assert.Equal(EntityFrameworkCoreVersion.Version3, loaded.Settings.EntityFrameworkCoreVersion);
                Property idLoaded = loaded.Classes.Single(c => c.Name == "Order").Properties.Single();
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(EntityDataType.Int32, idLoaded.Type);
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        // Presses Next whenever the page allows it, until the wizard closes; gives the pages shown.
        private static List<string> ClickThrough(ContextModel model, UpdateWizardMode mode)
        {
            List<string> pages = new List<string>();
            using (UpdateWizard wizard = new UpdateWizard(model, mode))
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    WizardPage page = wizard.Current;
                    if (page == null)
                        return;
                    if (pages.LastOrDefault() != page.GetType().Name)
                        pages.Add(page.GetType().Name);
                    if ((bool)CanNext.GetValue(page))
                        wizard.Next();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, wizard.ShowWizard());
            }
            return pages;
        }

        private static string NewSQLiteDatabase(string dir, string sql)
        {
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            setup.Open();
            using (var cmd = setup.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            setup.Close();
            return cs;
        }

        // Job 2: Update Model From Database on an EF Core model makes entity classes with their keys,
        // typed properties and the association of the foreign key, from SQLite and from PostgreSQL.
        [Theory]
        [InlineData("SQLite")]
        [InlineData("PostgreSQL")]
        public void DatabaseFirst(string server)
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc2_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            PgSqlServer pg = server == "PostgreSQL" ? new PgSqlServer() : null;
            try
            {
                string provider = ProvidersManager.SQLiteDPInvariantName, cs;
                if (pg == null)
                    cs = NewSQLiteDatabase(dir, "CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT NOT NULL);" +
                        "CREATE TABLE orders (id INTEGER PRIMARY KEY, customer_id INTEGER NOT NULL REFERENCES customers(id), total REAL)");
                else
                {
                    Vendor vendor = pg.NewDatabase("CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL);" +
                        "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id), total numeric(10,2))");
                    provider = ProvidersManager.NPgSQLInvariantName;
                    cs = vendor.Connection.ConnectionString;
                    vendor.Close();
                }
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)new EntityModelDescriptor().CreateContextModel();
                    model.Connection.ProviderName = provider;
                    model.Connection.ConnectionString = cs;
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    Assert.Equal(new[] { "customers", "orders" }, model.Classes.Select(c => c.Name).OrderBy(n => n));
                    Class order = model.Classes.Single(c => c.Name == "orders");
                    Assert.Equal(new[] { "id", "customer_id", "total" }, order.Properties.Select(p => p.Name));
                    // SQLite's INTEGER is 64-bit, PostgreSQL's int 32-bit.
                    Assert.Equal(pg == null ? EntityDataType.Int64 : EntityDataType.Int32, order.Properties[1].Type);
                    Assert.True(order.Properties[0].PrimaryKey);
                    Assert.Single(model.Associations);
                });
            }
            finally
            {
                pg?.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static string Package(string id, string version, string file)
        {
            string root = Environment.GetEnvironmentVariable("NUGET_PACKAGES") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
            return Path.Combine(root, id.ToLowerInvariant(), version, "lib", "netstandard2.0", file);
        }

        // Job 5: Model > Generate Code with the plug-in's "EF Core C#" template writes the context and
        // entity classes, which compile against EF Core 3.1.
        [Fact]
        public void GeneratedCodeCompilesAgainstEFCore31()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc5_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityModelDescriptor descriptor = new EntityModelDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Name = "ShopContext";
                    model.FullFileName = Path.Combine(dir, "Shop.efml");
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    foreach (var p in new[] { Tuple.Create("Id", EntityDataType.Int32, false), Tuple.Create("Note", EntityDataType.String, false), Tuple.Create("Total", EntityDataType.Decimal, true) })
                    {
                        Property property = model.CreateNewProperty();
                        order.AddProperty(property);
                        property.Name = p.Item1;
                        property.Type = p.Item2;
                        property.Nullable = p.Item3;
                        property.PrimaryKey = p.Item1 == "Id";
                    }
                    PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Single(t => t.Name == descriptor.GetDefaultTemplateName(ModelLanguage.CS));
                    model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                });
                string code = Path.Combine(dir, "ShopContext.cs");
                Assert.Contains("public virtual System.Decimal? Total", File.ReadAllText(code));
                var parameters = new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = Path.Combine(dir, "Shop.dll") };
                parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll",
                    Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "Facades", "netstandard.dll"),
                    Package("Microsoft.EntityFrameworkCore", "3.1.32", "Microsoft.EntityFrameworkCore.dll"),
                    Package("Microsoft.EntityFrameworkCore.Relational", "3.1.32", "Microsoft.EntityFrameworkCore.Relational.dll"),
                    Package("Microsoft.EntityFrameworkCore.Abstractions", "3.1.32", "Microsoft.EntityFrameworkCore.Abstractions.dll"),
                    Package("Microsoft.Bcl.AsyncInterfaces", "1.1.1", "Microsoft.Bcl.AsyncInterfaces.dll") });
                using (var compiler = new Microsoft.CSharp.CSharpCodeProvider())
                {
                    var results = compiler.CompileAssemblyFromFile(parameters, code);
                    Assert.Empty(results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
                    Assert.True(File.Exists(parameters.OutputAssembly));
                }
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Job 4: Model > Validate checks the model against its EF Core version: a DateOnly property
        // over SQLite is an error for EF Core 5 and valid for EF Core 8.
        [Fact]
        public void ValidationFollowsTheEFCoreVersion()
        {
            string file = Path.Combine(Path.GetTempPath(), "efc4_" + Guid.NewGuid().ToString("N") + ".efml");
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)new EntityModelDescriptor().CreateContextModel();
                    model.Name = "Calendar";
                    model.FullFileName = file;
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    Class day = model.CreateNewClass();
                    model.AddClass(day);
                    day.Name = "Holiday";
                    foreach (var p in new[] { Tuple.Create("Id", EntityDataType.Int32), Tuple.Create("Day", EntityDataType.DateOnly) })
                    {
                        Property property = model.CreateNewProperty();
                        day.AddProperty(property);
                        property.Name = p.Item1;
                        property.Type = p.Item2;
                        property.PrimaryKey = p.Item1 == "Id";
                    }
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Calendar", model.Classes.ToList(), true);
                    Func<EntityFrameworkCoreVersion, string[]> validate = version =>
                    {
                        model.Settings.EntityFrameworkCoreVersion = version;
                        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                        IErrorListService errors = ServiceManager.ErrorList;
                        return Enumerable.Range(0, errors.Count).Where(i => errors[i].Category == ErrorCategory.Error).Select(i => errors[i].Description).ToArray();
                    };
                    Assert.Equal(new[] { "Invalid class 'Holiday': The property 'Day' is not valid. Type 'DateOnly' is not supported by Entity Framework Core 1, 2, 3, and 5." },
                        validate(EntityFrameworkCoreVersion.Version5));
                    Assert.Empty(validate(EntityFrameworkCoreVersion.Version8));
                });
            }
            finally
            {
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }

        // Job 3: Update Database From Model on a model-first EF Core model creates its table (named after the class set) in SQLite,
        // then adds the column of a new property.
        [Fact]
        public void UpdateDatabaseFromModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE Other (Id INTEGER PRIMARY KEY)");
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)new EntityModelDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    Class product = model.CreateNewClass();
                    model.AddClass(product);
                    product.Name = "Product";
                    Func<string, EntityDataType, Property> add = (name, type) =>
                    {
                        Property property = model.CreateNewProperty();
                        product.AddProperty(property);
                        property.Name = name;
                        property.Type = type;
                        return property;
                    };
                    add("Id", EntityDataType.Int32).PrimaryKey = true;
                    add("Name", EntityDataType.String);
                    Assert.Contains("UpdateWizScriptPage", ClickThrough(model, UpdateWizardMode.UpdateToDatabase));
                    Assert.Equal(new[] { "Id", "Name" }, Table(cs, "Products").Columns.Select(c => c.Name));
                    add("Price", EntityDataType.Decimal).Nullable = true;
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    Assert.Equal(new[] { "Id", "Name", "Price" }, Table(cs, "Products").Columns.Select(c => c.Name));
                    Assert.NotNull(Table(cs, "Other"));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Job 6: Preview Data on an entity class runs its LINQ query through EF Core 3.1, read from the folder the
        // program's config section entityDeveloper/EFCore names, against SQLite: the grid shows the rows, the SQL page what EF Core ran.
        [Fact]
        public void PreviewDataRunsThroughEFCore31()
        {
            WithProgramConfiguration(PreviewData);
        }

        // (The program's exception types don't cross to the test's domain: a failure comes back as text.)
        private static void PreviewData()
        {
            try { PreviewClass(); }
            catch (Exception e) { throw new Exception(e.ToString()); }
        }

        private static void PreviewClass()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc6_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, Note TEXT NOT NULL); INSERT INTO Orders VALUES (1, 'first'), (2, 'second')");
                ShellRunner.Run(main =>
                {
                    EntityModelDescriptor descriptor = new EntityModelDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Name = "ShopContext";
                    model.FullFileName = Path.Combine(dir, "Shop.efml");
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    order.EntitySet = "Orders";
                    foreach (var p in new[] { Tuple.Create("Id", EntityDataType.Int32), Tuple.Create("Note", EntityDataType.String) })
                    {
                        Property property = model.CreateNewProperty();
                        order.AddProperty(property);
                        property.Name = p.Item1;
                        property.Type = p.Item2;
                        property.PrimaryKey = p.Item1 == "Id";
                    }
                    PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Single(t => t.Name == descriptor.GetDefaultTemplateName(ModelLanguage.CS));
                    model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);

                    model.GetDialogProvider().ShowClassPreviewData(order);
                    Control frame = (Control)ServiceManager.Documents.OfType<PreviewDataDocument>().Single().Views[0].Control;
                    var rows = ((BindingSource)Find<DevExpress.XtraGrid.GridControl>(frame).DataSource).Cast<object>();
                    Assert.Equal(new[] { "first", "second" }, rows.Select(r => (string)r.GetType().GetProperty("Note").GetValue(r)));
                    Assert.Contains("FROM \"Orders\"", Find<TextBox>(frame).Text);
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            return parent as T ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        private static DbTable Table(string cs, string name)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try { return new LazyDbDataSource(vendor, false).Schemas.Single().Tables.SingleOrDefault(t => t.Name == name); }
            finally { vendor.Close(); }
        }
    }
}
