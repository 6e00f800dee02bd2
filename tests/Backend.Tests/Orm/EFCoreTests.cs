using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell.Utils;
using System.Xml.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;
using EntityDeveloper.EntityFrameworkCore.Configuration;
using EntityDeveloper.EntityFrameworkCore.Dialogs;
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

        // Runs in a domain of the program's own, with its config as the build installs it: the EF Core folder it names is the
        // one the program started by other tests loads, so the process holds one native SQLite of EF Core.
        private static void WithProgramConfiguration(CrossAppDomainDelegate run)
        {
            string exe = typeof(EdGenericConfiguration).Assembly.Location;
            AppDomain domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
            try { domain.DoCallBack(run); }
            finally { AppDomain.Unload(domain); }
        }

        private static void ReadProgramConfiguration()
        {
            Assert.IsType<EntityModelDescriptor>(EdGenericConfiguration.Instance.GetOrmProvider("EF Core"));
            Assert.Contains("System.Data.SqlClient", EdGenericConfiguration.Instance.GetDatabaseProviders());
            Assert.IsType<EntityConfigurationSection>(ProductInfo.OpenConfiguration().GetSection("entityDeveloper/EFCore"));
        }

        // A model made through the plug-in's descriptor is saved as .efml (with its settings
        // file) and opens back with its classes, properties (a NOT NULL one too) and EF Core version.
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
                Property note = model.CreateNewProperty();
                order.AddProperty(note);
                note.Name = "Note";
                note.Nullable = false;
                // A derived class stored in the same table, its discriminator column's Not Null left unset.
                Class special = model.CreateNewClass();
                model.AddClass(special);
                special.Name = "SpecialOrder";
                Inheritance inheritance = model.CreateNewInheritance();
                inheritance.BaseClass = order;
                inheritance.DerivedClass = special;
                model.AddInheritance(inheritance);
                ((EntityClass)order).Discriminator.Column.NotNull = null;
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("Order", File.ReadAllText(file));

                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopModel", loaded.Name);
                Assert.Equal(EntityFrameworkCoreVersion.Version3, loaded.Settings.EntityFrameworkCoreVersion);
                Property idLoaded = loaded.Classes.Single(c => c.Name == "Order").Properties[0];
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(EntityDataType.Int32, idLoaded.Type);
                Assert.False(loaded.Classes.Single(c => c.Name == "Order").Properties[1].Nullable);
                Assert.Contains(loaded.Inheritances, i => i.DerivedClass.Name == "SpecialOrder");
                // A new model's version, EF Core 8, is kept too.
                model.Settings.EntityFrameworkCoreVersion = ((EntityContextModel)descriptor.CreateContextModel()).Settings.EntityFrameworkCoreVersion;
                Services.GetModelSerializer(model).Save(file);
                loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(EntityFrameworkCoreVersion.Version8, loaded.Settings.EntityFrameworkCoreVersion);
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

        // Update Model From Database on an EF Core model makes entity classes with their keys,
        // typed properties and the association of the foreign key, from SQLite, PostgreSQL and MariaDB.
        [Theory]
        [InlineData("SQLite")]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void DatabaseFirst(string server)
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc2_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            PgSqlServer pg = server == "PostgreSQL" ? new PgSqlServer() : null;
            MySqlServer maria = server == "MariaDB" ? new MySqlServer() : null;
            try
            {
                string provider = ProvidersManager.SQLiteDPInvariantName, cs;
                string sql = "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL);" +
                    "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL, total numeric(10,2), FOREIGN KEY (customer_id) REFERENCES customers(id))";
                if (pg == null && maria == null)
                    cs = NewSQLiteDatabase(dir, "CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT NOT NULL);" +
                        "CREATE TABLE orders (id INTEGER PRIMARY KEY, customer_id INTEGER NOT NULL REFERENCES customers(id), total REAL)");
                else
                {
                    Vendor vendor = pg != null ? pg.NewDatabase(sql) : maria.NewDatabase(sql);
                    provider = pg != null ? ProvidersManager.NPgSQLInvariantName : ProvidersManager.MySQLConnectorNETInvariantName;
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
                    // SQLite's INTEGER is 64-bit, the servers' int 32-bit.
                    Assert.Equal(server == "SQLite" ? EntityDataType.Int64 : EntityDataType.Int32, order.Properties[1].Type);
                    // A column read as System.Char (by a type rule) becomes a String property, as a char column holds text.
                    Assert.Equal(EntityDataType.String, typeof(char).ToEntityDataType(false));
                    Assert.True(order.Properties[0].PrimaryKey);
                    Assert.Single(model.Associations);
                    // A well-formed default of a Guid, binary, time or date-time-with-offset column is a value, not a database function.
                    ModelBuilder builder = model.GetModelBuilder();
                    foreach (object[] typeAndDefault in new[] { new object[] { typeof(Guid), "6f9619ff-8b86-d011-b42d-00c04fc964ff" }, new object[] { typeof(byte[]), "0x0A1B" },
                        new object[] { typeof(TimeSpan), "12:30:00" }, new object[] { typeof(DateTimeOffset), "2020-01-02 03:04:05+02:00" } })
                        Assert.True((bool)builder.GetType().GetMethod("CanConvertDefaultValue").Invoke(builder, new[] { typeAndDefault[1], typeAndDefault[0] }), typeAndDefault[0].ToString());
                });
            }
            finally
            {
                pg?.Dispose();
                maria?.Dispose();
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

        // Model > Generate Code with the plug-in's "EF Core C#" template writes the context and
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

        // Model > Validate checks the model against its EF Core version: a DateOnly property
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

        // Update Database From Model on a model-first EF Core model creates its table (named after the class set) in SQLite,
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
                    // An abstract table-per-hierarchy root keyed by two properties, with an enum property generated on
                    // add, and a table-per-type derived class: both tables keep the key's order, and Update Model From
                    // Database finds each class by its table.
                    EntityClass line = (EntityClass)model.CreateNewClass(), special = (EntityClass)model.CreateNewClass(), note = (EntityClass)model.CreateNewClass();
                    model.AddClass(line);
                    line.Name = "Line";
                    line.InheritanceModifier = ClassInheritanceModifier.Abstract;
                    model.AddClass(special);
                    special.Name = "SpecialLine";
                    model.AddClass(note);
                    note.Name = "LineNote";
                    EnumType kind = model.CreateNewEnumType();
                    kind.Name = "Kind";
                    model.AddEnumType(kind);
                    product = line; // add() now adds to Line
                    add("OrderId", EntityDataType.Int32).PrimaryKey = true;
                    add("LineNo", EntityDataType.Int32).PrimaryKey = true;
                    EntityProperty kindProperty = (EntityProperty)add("Kind", EntityDataType.Int32);
                    kindProperty.Type = kind;
                    kindProperty.ValueGenerated = EntityValueGenerated.OnAdd;
                    Inheritance inheritance = model.CreateNewInheritance();
                    inheritance.BaseClass = line;
                    inheritance.DerivedClass = special;
                    model.AddInheritance(inheritance);
                    Inheritance tpt = model.CreateNewInheritance();
                    tpt.BaseClass = line;
                    tpt.DerivedClass = note;
                    tpt.Type = InheritanceType.TablePerType;
                    model.AddInheritance(tpt);
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    Assert.Contains("PRIMARY KEY (OrderId, LineNo)", CreateSql(cs, "Lines"));
                    Assert.Contains("PRIMARY KEY (OrderId, LineNo)", CreateSql(cs, "LineNotes"));
                    NewSQLiteDatabase(dir, "ALTER TABLE Lines ADD COLUMN Note TEXT; ALTER TABLE LineNotes ADD COLUMN Text TEXT"); // the same file
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    Assert.Contains(line.Properties, p => p.Name == "Note");
                    Assert.Contains(note.Properties, p => p.Name == "Text");
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Retrieve Data (Model Explorer's command) on an entity class runs its LINQ query through EF Core 3.1, read from the folder the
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
                    // A .NET 8 model with its connection string named in the app's config, as Model > Settings saves it.
                    model.Settings.TargetFramework = TargetFramework.Net8;
                    model.Settings.AppConnectionStringName = "ShopConnectionString";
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

                    ServiceManager.Commands.InvokeCommand("RetrieveData", "EdModelCommands", order);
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

        // A model with the objects the editors and actions work on: Customer 1 - * Order (by CustomerId),
        // SpecialOrder : Order, an enum type, a complex type and a method.
        private static EntityContextModel ShopModel()
        {
            EntityContextModel model = (EntityContextModel)new EntityModelDescriptor().CreateContextModel();
            model.Name = "Shop";
            Func<EntityClass, string, EntityDataType, Property> add = (cls, name, type) =>
            {
                Property property = model.CreateNewProperty();
                cls.AddProperty(property);
                property.Name = name;
                property.Type = type;
                property.PrimaryKey = name == "Id";
                return property;
            };
            Func<string, EntityClass> entity = name =>
            {
                EntityClass cls = (EntityClass)model.CreateNewClass();
                model.AddClass(cls);
                cls.Name = name;
                add(cls, "Id", EntityDataType.Int32);
                return cls;
            };
            EntityClass customer = entity("Customer"), order = entity("Order"), special = entity("SpecialOrder");
            add(order, "Note", EntityDataType.String);
            Association association = model.CreateNewAssociation();
            association.Name = "Customer_Orders";
            association.Parent.RelationClass = customer;
            association.Child.RelationClass = order;
            association.Child.Multiplicity = Multiplicity.Many;
            association.Parent.Properties.Add(customer.Properties[0]);
            association.Child.Properties.Add(add(order, "CustomerId", EntityDataType.Int32));
            model.AddAssociation(association);
            Inheritance inheritance = model.CreateNewInheritance();
            inheritance.BaseClass = order;
            inheritance.DerivedClass = special;
            model.AddInheritance(inheritance);
            EnumType status = model.CreateNewEnumType();
            status.Name = "Status";
            model.AddEnumType(status);
            ComplexType address = model.CreateNewComplexType();
            address.Name = "Address";
            model.AddComplexType(address);
            Method method = model.CreateNewMethod();
            method.Name = "GetOrders";
            model.AddMethod(method);
            return model;
        }

        // Shows an editor, makes the edit in it once it is up and presses OK; a message the editor shows
        // instead of closing fails the edit, unless it has the button answer (pressed once).
        private static void Edit(Func<bool> show, Action<Form> edit, string answer = null)
        {
            Exception failure = null;
            Form editor = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (form == null || form == editor)
                    return;
                Button button = form.Controls.OfType<Button>().FirstOrDefault(b => answer != null && b.Text.Replace("&", "") == answer);
                if (editor != null && button != null)
                {
                    answer = null;
                    button.PerformClick();
                    return;
                }
                if (editor != null)
                {
                    failure = failure ?? new Exception(AllText(form));
                    form.Close();
                    editor.Close();
                    return;
                }
                editor = form;
                // Outside the timer's tick, so that the timer answers a message the OK shows.
                form.BeginInvoke((Action)delegate
                {
                    try
                    {
                        edit(form);
                        // Leaving the edited box for OK validates it (the bound value is written).
                        form.ValidateChildren();
                        Named<Button>(form, "btOK").PerformClick();
                    }
                    catch (Exception ex) { failure = ex; form.Close(); }
                });
            };
            timer.Start();
            bool saved;
            try { saved = show(); }
            finally { timer.Dispose(); }
            if (failure != null)
                throw failure;
            Assert.True(saved);
        }

        private static string AllText(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(AllText));
        }

        private static T Named<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Each editor of the plug-in opens for its model object (as a double-click on the diagram opens it)
        // and OK saves the edit into the model.
        [Fact]
        public void EditorsSaveTheirChange()
        {
            ShellRunner.Run(main =>
            {
                EntityContextModel model = ShopModel();
                EntityDialogProvider dialogs = (EntityDialogProvider)model.GetDialogProvider();
                EntityClass order = (EntityClass)model.Classes.Single(c => c.Name == "Order");
                Association association = model.Associations.Single();
                Func<Form, string, string, string> text = (form, name, value) => Named<Control>(form, name).Text = value;

                Edit(() => dialogs.ShowClassEditor(order), f => text(f, "tbName", "Purchase"));
                Assert.Equal("Purchase", order.Name);
                Property note = order.Properties.Single(p => p.Name == "Note");
                Edit(() => dialogs.ShowPropertyEditor(note, true, false), f => text(f, "tbName", "Remark"));
                Assert.Equal("Remark", note.Name);
                Edit(() => dialogs.ShowAssociationEditor(association, false), f => text(f, "tbName1", "Orders"));
                Assert.Equal("Orders", association.Parent.Name);
                Edit(() => dialogs.ShowInheritanceEditor(model.Inheritances.Single(), true, null, false), f => text(f, "tbDerivDiscrValue", "2"));
                Assert.Equal("2", ((EntityClass)model.Classes.Single(c => c.Name == "SpecialOrder")).DiscriminatorValue);
                Edit(() => dialogs.ShowEnumTypeEditor(model.EnumTypes.Single()), f => text(f, "tbName", "State"));
                Assert.Equal("State", model.EnumTypes.Single().Name);
                Edit(() => dialogs.ShowComplexTypeEditor(model.ComplexTypes.Single(), true, false), f => text(f, "tbName", "Location"));
                Assert.Equal("Location", model.ComplexTypes.Single().Name);
                Edit(() => dialogs.ShowMethodEditor(model.Methods.Single(), true, false), f => text(f, "tbMethodName", "FindOrders"));
                Assert.Equal("FindOrders", model.Methods.Single().Name);
                // Model > Settings: the General page is the plug-in's frame; a new model's EF Core 8 and its target (.NET 8) are kept.
                Edit(() => dialogs.ShowModelSettingsDialog(), f => text(f, "tbContextNamespace", "Shop.Data"));
                Assert.Equal("Shop.Data", model.ContextNamespace);
                Assert.Equal(TargetFramework.Net8, model.Settings.TargetFramework);
                // An EF Core 3 model: a TPC inheritance keeps its type through OK, and a TPH inheritance given a base
                // whose own inheritance is TPT takes TPT, though its type list held TPH only.
                model.Settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
                Inheritance special = model.Inheritances.Single();
                special.Type = InheritanceType.TablePerConcreteType;
                Edit(() => dialogs.ShowInheritanceEditor(special, true, null, false), f => { });
                Assert.Equal(InheritanceType.TablePerConcreteType, special.Type);
                special.Type = InheritanceType.TablePerType;
                EntityClass gift = (EntityClass)model.CreateNewClass();
                model.AddClass(gift);
                gift.Name = "Gift";
                Inheritance giftInheritance = model.CreateNewInheritance();
                giftInheritance.BaseClass = model.Classes.Single(c => c.Name == "Customer");
                giftInheritance.DerivedClass = gift;
                model.AddInheritance(giftInheritance);
                Edit(() => dialogs.ShowInheritanceEditor(giftInheritance, true, null, true), f => Named<ComboBox>(f, "cbBaseClass").SelectedItem = special.DerivedClass);
                Assert.Equal(InheritanceType.TablePerType, giftInheritance.Type);
                // Choosing EF Core 5 drops the .NET Framework item the model had selected: the first item left is chosen.
                model.Settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version3;
                model.Settings.TargetFramework = TargetFramework.Framework4_6;
                Edit(() => dialogs.ShowModelSettingsDialog(), f => Named<ComboBox>(f, "cbEfVersion").SelectedItem = "EF Core 5");
                Assert.Equal(EntityFrameworkCoreVersion.Version5, model.Settings.EntityFrameworkCoreVersion);
                Assert.Equal(TargetFramework.NetCore30, model.Settings.TargetFramework);
                // A stored version the provider isn't offered (Salesforce has no EF Core 2) is kept.
                model.Connection.ProviderName = ProvidersManager.dcSalesforceInvariantName;
                model.Settings.EntityFrameworkCoreVersion = EntityFrameworkCoreVersion.Version2;
                Edit(() => dialogs.ShowModelSettingsDialog(), f => text(f, "tbContextNamespace", "Shop.Model"));
                Assert.Equal("Shop.Model", model.ContextNamespace);
                Assert.Equal(EntityFrameworkCoreVersion.Version2, model.Settings.EntityFrameworkCoreVersion);
            });
        }

        // Model > New Enum Type: members typed into the editor's grid join the enum; opening the editor again keeps
        // them, and Undo takes back one typed there (its row's edit is part of the editor's undo step).
        [Fact]
        public void EnumEditorGridAddsMembers()
        {
            ShellRunner.Run(main =>
            {
                EntityContextModel model = ShopModel();
                model.FullFileName = Path.Combine(Path.GetTempPath(), "Enums.efml");
                ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", null, true);
                Action<Form, string> type = (f, name) =>
                {
                    DataGridView grid = Named<DataGridView>(f, "gridMembers");
                    grid.CurrentCell = grid.Rows[grid.RowCount - 1].Cells[0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = name;
                    grid.EndEdit();
                    grid.CurrentCell = grid.Rows[grid.RowCount - 1].Cells[0];
                };
                Edit(() => ServiceManager.Commands.InvokeCommand("AddEnumType", "EdModelCommands", null) == CommandStatus.Handled, f => { type(f, "Red"); type(f, "Green"); });
                EnumType color = model.EnumTypes.Last();
                Assert.Equal(new[] { "Red", "Green" }, color.Members.Select(m => m.Name));
                Edit(() => model.GetDialogProvider().ShowEnumTypeEditor(color), f => type(f, "Blue"));
                Assert.Equal(new[] { "Red", "Green", "Blue" }, color.Members.Select(m => m.Name));
                ServiceManager.Commands.InvokeCommand("Undo", "Standard", null);
                Assert.Equal(new[] { "Red", "Green" }, color.Members.Select(m => m.Name));
            });
        }

        // The model commands as the Model menu and Model Explorer invoke them (through the command service, Model
        // Explorer with its selected object): what they add is in the model and on the diagram, and stays there
        // through Save, Close Model and opening the model again.
        [Fact]
        public void ModelCommandsAddToModelAndDiagram_AndSurviveSaveAndOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efcmd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Shop.efml");
            Func<string, object, CommandStatus> run = (name, o) => ServiceManager.Commands.InvokeCommand(name, "EdModelCommands", o);
            Func<EdDocument, object, bool> shown = (d, o) => d.Diagram.GetService<Devart.Diagram.DiagramSyncService>().GetViewModel(o) != null;
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ShopModel();
                    model.FullFileName = file;
                    Class customer = model.Classes.Single(c => c.Name == "Customer"), order = model.Classes.Single(c => c.Name == "Order");
                    model.Associations.Single().Parent.Name = "Customer";
                    model.Associations.Single().Child.Name = "Orders";
                    ModelProject project = ModelProjectManager.Current.CreateProject(file, model, false);
                    EdDocument shop = (EdDocument)project.CreateDiagram("Shop", new List<Class> { customer, order }, true);

                    Edit(() => run("AddClass", null) == CommandStatus.Handled, f => Named<Control>(f, "tbName").Text = "Product");
                    Class product = model.Classes.Single(c => c.Name == "Product");
                    Assert.True(shown(shop, product));
                    Edit(() => run("AddAssociation", null) == CommandStatus.Handled, f =>
                    {
                        Named<ComboBox>(f, "cbCardinality").SelectedIndex = 0;
                        Named<Control>(f, "tbName1").Text = "Buyer";
                        Named<Control>(f, "tbName2").Text = "Purchases";
                    });
                    Association added = model.Associations.Last();
                    Assert.Equal(2, model.Associations.Count);
                    Assert.True(shown(shop, added));
                    Edit(() => run("AddEnumType", null) == CommandStatus.Handled, f => Named<Control>(f, "tbName").Text = "Color");
                    Assert.True(shown(shop, model.EnumTypes.Single(e => e.Name == "Color")));
                    run("AddNote", null);
                    Assert.Single(shop.Diagram.ModelService.RootModel.Children.OfType<NoteVwModel>());

                    run("AddDiagram", null);
                    EdDocument second = project.OpenedDiagrams.Single(d => d != shop);
                    run("AddOnDiagramWithRelated", customer);
                    Assert.True(shown(second, customer) && shown(second, order) && !shown(second, product));
                    Services.GetSelectionService(model).SelectObject(null, customer);
                    run("Rename", customer);
                    TextBox box = second.Diagram.Controls.OfType<TextBox>().Single();
                    box.Text = "Client";
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
                    Assert.Equal("Client", customer.Name);

                    ServiceManager.Commands.InvokeCommand("Save", "Standard", null);
                    ServiceManager.Commands.InvokeCommand("CloseModel", "EdFileCommands", null);
                    Assert.Empty(ModelProjectManager.Current.OpenedProjects);

                    ContextModel opened = new EntityModelDescriptor().CreateContextModel();
                    Services.GetModelSerializer(opened).Load(file);
                    Assert.Equal(new[] { "Shop", "Diagram1" }, opened.Settings.Diagrams.Select(d => d.Name));
                    Assert.Contains(opened.Classes, c => c.Name == "Product");
                    Assert.Contains(opened.EnumTypes, e => e.Name == "Color");
                    Assert.Equal(2, opened.Associations.Count);
                    project = ModelProjectManager.Current.CreateProject(file, opened, false);
                    EdDocument shopAgain = (EdDocument)project.OpenDiagram(opened.Settings.Diagrams[0]), secondAgain = (EdDocument)project.OpenDiagram(opened.Settings.Diagrams[1]);
                    Assert.True(shown(shopAgain, opened.Classes.Single(c => c.Name == "Product")));
                    Assert.Single(shopAgain.Diagram.ModelService.RootModel.Children.OfType<NoteVwModel>());
                    Assert.True(shown(secondAgain, opened.Classes.Single(c => c.Name == "Client")));
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Model Explorer's Find On Diagrams on a class of a saved and closed diagram (found in its view file) opens
        // that diagram with the class's shape selected.
        [Fact]
        public void FindOnDiagramsOpensAClosedDiagram()
        {
            string dir = Path.Combine(Path.GetTempPath(), "effind_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ShopModel();
                    model.FullFileName = Path.Combine(dir, "Shop.efml");
                    Class order = model.Classes.Single(c => c.Name == "Order");
                    ModelProject project = ModelProjectManager.Current.CreateProject(model.FullFileName, model, false);
                    project.CreateDiagram("Shop", null, true);
                    ServiceManager.Commands.InvokeCommand("AddOnDiagram", "EdModelCommands", order);
                    ServiceManager.Commands.InvokeCommand("AddDiagram", "EdModelCommands", null);
                    Assert.True(project.OpenedDiagrams.Single(d => d.ModelDiagram.Name != "Shop").Modified);
                    ServiceManager.Commands.InvokeCommand("Save", "Standard", null);
                    ServiceManager.Documents.CloseDocument(project.OpenedDiagrams.Single(d => d.ModelDiagram.Name == "Shop"), Devart.Shell.SaveOptions.NoSave);

                    ServiceManager.Commands.InvokeCommand("FindOnDiagrams", "EdModelCommands", order);
                    EdDocument shop = project.OpenedDiagrams.Single(d => d.ModelDiagram.Name == "Shop");
                    Assert.Same(shop, ServiceManager.Documents.ActiveDocument);
                    Assert.Same(shop.Diagram.GetService<Devart.Diagram.DiagramSyncService>().GetViewModel(order), shop.Diagram.ControllerService.SelectionService.PrimarySelection.Model);
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Model > New Template (one of the plug-in's templates) and New Blank Template (a template file beside the
        // model, written in the template editor and saved): the model uses them and Generate Code runs them.
        [Fact]
        public void NewTemplatesAreRunByGenerateCode()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eftmpl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ShopModel();
                    model.FullFileName = Path.Combine(dir, "Shop.efml");
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                    Edit(() => ServiceManager.Commands.InvokeCommand("AddTemplate", "EdModelCommands", null) == CommandStatus.Handled,
                        f => f.Controls.OfType<ListBox>().Single().SelectedItem = new EntityModelDescriptor().GetPredefinedTemplates().Single(t => t.Name == "EF Core C#"));
                    ServiceManager.Commands.InvokeCommand("AddBlankTemplate", "EdModelCommands", null);
                    Assert.Equal(new[] { "EF Core C#", "Template" }, model.Settings.Templates.Select(t => t.Name));
                    Assert.True(File.Exists(Path.Combine(dir, "Template.tmpl")));
                    TemplateDocument blank = ServiceManager.Documents.OfType<TemplateDocument>().Single(d => d.ModelTemplate.Name == "Template");
                    ((ICodeEditor)((Control)blank.Views[0].Control).Controls.Find("rtbText", true).Single()).AppendText("<#@ template language=\"C#\" #><# output.Extension = \".txt\"; output.PushOutputRedirection(\"Counts\"); #><#= model.Classes.Count #> classes<# output.PopOutputRedirection(); #>");
                    ServiceManager.Commands.InvokeCommand("Save", "Standard", null);

                    ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null);
                    Assert.Equal("3 classes", File.ReadAllText(Path.Combine(dir, "Counts.txt")).TrimStart('\uFEFF'));
                    Assert.Contains("public partial class Shop : DbContext", File.ReadAllText(Path.Combine(dir, "Shop.cs")));
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A class's Raw SQL Query property opens the SQL query editor (as its editor in the property grid does);
        // OK stores the query and, once asked, regenerates the class's properties from the query's result on SQLite.
        [Fact]
        public void SqlQueryRegeneratesProperties()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efc7_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, Note TEXT NOT NULL)");
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ShopModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    EntityClass customer = (EntityClass)model.Classes.Single(c => c.Name == "Customer");
                    const string query = "SELECT Id, Note FROM Orders";
                    var grid = new PropertyGrid { SelectedObject = customer };
                    GridItem item = grid.SelectedGridItem.Parent.Parent.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "Raw SQL Query");
                    var editor = (System.Drawing.Design.UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
                    Edit(() => query == (string)editor.EditValue((System.ComponentModel.ITypeDescriptorContext)item, null, item.Value),
                        f => Named<Control>(f, "sqlTextBox").Text = query, "Yes");
                    Assert.Equal(query, customer.RawSQLQuery);
                    Assert.Equal(new[] { "Id", "Note" }, customer.Properties.Select(p => p.Name));
                    Assert.Equal(EntityDataType.String, customer.Properties[1].Type);
                    Assert.True(customer.Properties[0].PrimaryKey);
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // The model actions of the plug-in: table splitting moves properties into a new class on the same
        // table joined one-to-one, a one-to-one association becomes a TPT inheritance, and a property in an
        // association can't be deleted while another can.
        [Fact]
        public void ModelActions()
        {
            ShellRunner.Run(main =>
            {
                EntityContextModel model = ShopModel();
                ModelActionProvider actions = model.GetActionProvider();
                EntityClass order = (EntityClass)model.Classes.Single(c => c.Name == "Order");
                order.Table = "Orders";
                ((EntityProperty)order.Properties.Single(p => p.Name == "Note")).ValueGenerated = EntityValueGenerated.OnAddOrUpdate;

                Assert.True(actions.SplitTable(order, "OrderNote", order.Properties.Where(p => p.Name == "Note").ToList()));
                EntityClass orderNote = (EntityClass)model.Classes.Single(c => c.Name == "OrderNote");
                Assert.Equal(new[] { "Id", "Note" }, orderNote.Properties.Select(p => p.Name));
                Assert.Equal(EntityValueGenerated.OnAddOrUpdate, ((EntityProperty)orderNote.Properties[1]).ValueGenerated);
                Assert.Equal("Orders", orderNote.Table);
                Association split = model.Associations.Single(a => a.Child.RelationClass == orderNote);
                Assert.NotEqual(Multiplicity.Many, split.Parent.Multiplicity);
                Assert.NotEqual(Multiplicity.Many, split.Child.Multiplicity);

                Dictionary<Inheritance, Association> convertible = actions.GetTptConvertibleAssociations(new List<Association> { split });
                Assert.True(actions.TransformAssociationsToTptInheritances(convertible));
                Assert.DoesNotContain(split, model.Associations);
                Inheritance tpt = model.Inheritances.Single(i => i.DerivedClass == orderNote);
                Assert.Same(order, tpt.BaseClass);
                Assert.Equal(new[] { "Note" }, orderNote.Properties.Select(p => p.Name));

                Property customerId = order.Properties.Single(p => p.Name == "CustomerId");
                string error = null;
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (message == null)
                        return;
                    timer.Dispose();
                    error = AllText(message);
                    message.Close();
                };
                timer.Start();
                Assert.ThrowsAny<Exception>(() => actions.DeleteObject(customerId, false));
                Assert.Contains("The property 'CustomerId' cannot be deleted because it is participating in the association.", error);
                Assert.Contains(customerId, order.Properties);
                Assert.True(actions.DeleteObject(orderNote.Properties.Single(), false));
                Assert.Empty(orderNote.Properties);
            });
        }

        // Edit > Find in Model searches the targets the plug-in names (its search service), the model's
        // methods among them.
        [Fact]
        public void FindInModel()
        {
            string file = Path.Combine(Path.GetTempPath(), "efc8_" + Guid.NewGuid().ToString("N") + ".efml");
            ShellRunner.Run(main =>
            {
                EntityContextModel model = ShopModel();
                model.FullFileName = file;
                ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Find", "EdEditCommands", null));
                typeof(FindReplaceControl).GetProperty("FindWhat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(FindReplaceHelper.FindReplaceControl, "order");
                var found = new List<ISearchResult>();
                FindReplaceHelper.FindAll(found);
                Assert.Equal(new[] { "Order", "SpecialOrder", "Customer_Orders", "GetOrders" }, found.Cast<SearchResult>().Select(r => r.LineText));
            });
        }

        // The column editor of a column override, left with Cancel after No mapping is chosen in
        // it, leaves the override's mapping mode as it was.
        [Fact]
        public void ColumnEditorCancelKeepsMappingMode()
        {
            ShellRunner.Run(main =>
            {
                EntityContextModel model = (EntityContextModel)new EntityModelDescriptor().CreateContextModel();
                Class order = model.CreateNewClass();
                model.AddClass(order);
                ComplexType address = model.CreateNewComplexType();
                model.AddComplexType(address);
                MapableProperty street = (MapableProperty)model.CreateNewProperty();
                address.AddProperty(street);
                street.Name = "Street";
                Property shipTo = model.CreateNewProperty();
                order.AddProperty(shipTo);
                shipTo.Name = "ShipTo";
                shipTo.Type = address;
                var value = new EntityDeveloper.Mapping.PropertyMappingValue(new EntityDeveloper.Mapping.PropertyMappingKey(new object[] { shipTo }), order, street, new EntityColumn());
                street.PropertyMapping.SpecificSource.Add(value);
                var frame = new EntityColumnFrame { Model = model, MappingValue = value };
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (form == null)
                        return;
                    timer.Stop();
                    form.Controls.Find("cbMappingMode", true).OfType<ComboBox>().First().SelectedIndex = 2;
                    form.Close();
                };
                timer.Start();
                try { Assert.False(Services.GetDialogProvider(model).ShowDialog(frame, "Column edit", true)); }
                finally { timer.Dispose(); }
                Assert.Equal(EntityDeveloper.Mapping.ColumnMappingState.Custom, value.MappingState);
            });
        }

        private static T Find<T>(Control parent) where T : Control
        {
            return parent as T ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        // The CREATE TABLE statement SQLite keeps for the table (its key in the order the statement gave).
        private static string CreateSql(string cs, string name)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try
            {
                using (var cmd = vendor.Connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT sql FROM sqlite_master WHERE name = '" + name + "'";
                    return (string)cmd.ExecuteScalar();
                }
            }
            finally { vendor.Close(); }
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
