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
using EntityDeveloper.DataAccess;
using EntityDeveloper.Project;
using EntityDeveloper.Serialization;
using EntityDeveloper.UpdatingServices;
using Xunit;

namespace Backend.Tests.Orm
{
    // The Telerik Data Access plug-in (part 035, assembly EntityDeveloper.Orm.DataAccess), reached as
    // the program reaches it: by the descriptor type its configuration (EntityDeveloper.exe.config) names.
    [Collection("Program")]
    public class DataAccessTests
    {
        private static DataAccessModelDescriptor CreateDescriptor()
        {
            XDocument config = XDocument.Load(typeof(EdGenericConfiguration).Assembly.Location + ".config");
            string typeName = config.Root.Element(EdGenericConfiguration.SectionName).Element("ormProviders").Elements("add")
                .Single(e => (string)e.Attribute("name") == "Telerik Data Access").Attribute("type").Value;
            return (DataAccessModelDescriptor)Activator.CreateInstance(Type.GetType(typeName, true), true);
        }

        // A model made through the descriptor is saved as .daml (with its settings file) and
        // opens back with its class, key property, column and model defaults.
        [Fact]
        public void ModelSavesAndOpens()
        {
            string file = Path.Combine(Path.GetTempPath(), "da_" + Guid.NewGuid().ToString("N") + ".daml");
            try
            {
                DataAccessModelDescriptor descriptor = CreateDescriptor();
                Assert.Contains(".daml", descriptor.FileExtensions);
                DataAccessContextModel model = (DataAccessContextModel)descriptor.CreateContextModel();
                model.Name = "ShopModel";
                model.DefaultLoadBehavior = DataAccessLoadBehavior.Eager;
                DataAccessClass order = (DataAccessClass)model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                DataAccessProperty id = (DataAccessProperty)model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = DataAccessType.Int32;
                id.PrimaryKey = true;
                id.Column.Name = "ORDER_ID";
                id.Column.SqlType = "integer";
                // A derived class stored in the same table, its discriminator column's Not Null left unset.
                Class special = model.CreateNewClass();
                model.AddClass(special);
                special.Name = "SpecialOrder";
                Inheritance inheritance = model.CreateNewInheritance();
                inheritance.BaseClass = order;
                inheritance.DerivedClass = special;
                model.AddInheritance(inheritance);
                order.Discriminator.Column.NotNull = null;
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("Order", File.ReadAllText(file));

                DataAccessContextModel loaded = (DataAccessContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopModel", loaded.Name);
                Assert.Equal(DataAccessLoadBehavior.Eager, loaded.DefaultLoadBehavior);
                Assert.Contains(loaded.Inheritances, i => i.DerivedClass.Name == "SpecialOrder");
                DataAccessProperty idLoaded = (DataAccessProperty)loaded.Classes.Single(c => c.Name == "Order").Properties.Single();
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(DataAccessType.Int32, idLoaded.Type);
                Assert.True(idLoaded.PrimaryKey);
                Assert.Equal("ORDER_ID", idLoaded.Column.GetUsedName());
                Assert.Equal("integer", idLoaded.Column.SqlType);
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }
    

        // An .rlinq model opens (imported) with its namespace, class, table, key and columns,
        // and gets the predefined Data Access template, which Generate Code runs.
        [Fact]
        public void RLinqModelImports()
        {
            string dir = Path.Combine(Path.GetTempPath(), "da_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Shop.rlinq");
            File.WriteAllText(file,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<DomainModel name=\"ShopModel\" xmlns=\"http://www.telerik.com/ORM\">" +
                "<orm:orm name=\"ShopModel\" default-schema=\"shop\" xmlns:orm=\"http://tempuri.org/ORM\">" +
                "<orm:namespace name=\"Shop.Data\" default=\"true\">" +
                "<orm:class name=\"Order\"><orm:table name=\"orders\" />" +
                "<orm:field name=\"_id\" property=\"Id\" type=\"System.Int32\">" +
                "<orm:column name=\"order_id\" sql-type=\"integer\" nullable=\"false\" primary-key=\"true\" ado-type=\"Int32\" /></orm:field>" +
                "<orm:field name=\"_note\" property=\"Note\" type=\"System.String\">" +
                "<orm:column name=\"note\" sql-type=\"varchar\" nullable=\"true\" length=\"40\" ado-type=\"Varchar\" /></orm:field>" +
                "</orm:class></orm:namespace></orm:orm></DomainModel>");
            try
            {
                ShellRunner.Run(main =>
                {
                    DataAccessModelDescriptor descriptor = CreateDescriptor();
                    Assert.Contains(".rlinq", descriptor.FileExtensions);
                    DataAccessContextModel model = (DataAccessContextModel)descriptor.CreateContextModel();
                    Services.GetModelSerializer(model).Load(file);
                    Assert.Equal("ShopModel", model.Name);
                    Assert.Equal("Shop.Data", model.DefaultNamespace);
                    DataAccessClass order = (DataAccessClass)model.Classes.Single();
                    Assert.Equal("Order", order.Name);
                    Assert.Equal("orders", order.Table);
                    DataAccessProperty id = (DataAccessProperty)order.Properties.Single(p => p.Name == "Id");
                    Assert.True(id.PrimaryKey);
                    Assert.False(id.Nullable);
                    Assert.Equal(DataAccessType.Int32, id.Type);
                    Assert.Equal("order_id", id.Column.GetUsedName());
                    DataAccessProperty note = (DataAccessProperty)order.Properties.Single(p => p.Name == "Note");
                    Assert.True(note.Nullable);
                    Assert.Equal(40, note.Column.Length);
                    Assert.Equal("Telerik Data Access C#", model.Settings.Templates.Single().Name);
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                });
                Assert.Contains("public partial class Order", File.ReadAllText(Path.Combine(dir, "ShopModel.cs")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // The version member that an .rlinq class's concurrency element names by its field
        // is imported as the class's version property.
        [Fact]
        public void RLinqModelImportsVersionMember()
        {
            string file = Path.Combine(Path.GetTempPath(), "da_" + Guid.NewGuid().ToString("N") + ".rlinq");
            File.WriteAllText(file,
                "<DomainModel name=\"ShopModel\" xmlns=\"http://www.telerik.com/ORM\">" +
                "<orm:orm name=\"ShopModel\" xmlns:orm=\"http://tempuri.org/ORM\"><orm:namespace name=\"Shop\" default=\"true\">" +
                "<orm:class name=\"Order\"><orm:table name=\"orders\" /><orm:concurrency strategy=\"version\" field-name=\"_rowVersion\" />" +
                "<orm:field name=\"_id\" property=\"Id\" type=\"System.Int32\"><orm:column name=\"id\" sql-type=\"integer\" primary-key=\"true\" ado-type=\"Int32\" /></orm:field>" +
                "<orm:field name=\"_rowVersion\" property=\"RowVersion\" type=\"System.Int32\"><orm:column name=\"row_version\" sql-type=\"integer\" ado-type=\"Int32\" /></orm:field>" +
                "</orm:class></orm:namespace></orm:orm></DomainModel>");
            try
            {
                DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                Services.GetModelSerializer(model).Load(file);
                Assert.Equal(new[] { "RowVersion" }, model.Classes.Single().Properties.Cast<DataAccessProperty>().Where(p => p.Version).Select(p => p.Name));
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

        // Update Model From Database on a Data Access model makes classes with their keys,
        // typed properties, columns and the association of the foreign key, from SQLite, PostgreSQL
        // and MariaDB; a second run after a new column adds its property.
        [Theory]
        [InlineData("SQLite")]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void DatabaseFirst(string server)
        {
            string dir = Path.Combine(Path.GetTempPath(), "da2_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            PgSqlServer pg = server == "PostgreSQL" ? new PgSqlServer() : null;
            MySqlServer my = server == "MariaDB" ? new MySqlServer() : null;
            try
            {
                string customers = "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL)";
                string orders = "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id), total numeric(10,2))";
                string provider = ProvidersManager.SQLiteDPInvariantName, cs;
                Vendor vendor = null;
                if (pg != null)
                {
                    vendor = pg.NewDatabase(customers + ";" + orders);
                    provider = ProvidersManager.NPgSQLInvariantName;
                }
                else if (my != null)
                {
                    vendor = my.NewDatabase(customers + " ENGINE=InnoDB;" + orders.Replace("customer_id int NOT NULL REFERENCES customers(id)", "customer_id int NOT NULL, FOREIGN KEY (customer_id) REFERENCES customers(id)") + " ENGINE=InnoDB");
                    provider = ProvidersManager.MySQLConnectorNETInvariantName;
                }
                cs = vendor == null ? NewSQLiteDatabase(dir, customers + ";" + orders) : vendor.Connection.ConnectionString;
                ShellRunner.Run(main =>
                {
                    DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    model.Connection.ProviderName = provider;
                    model.Connection.ConnectionString = cs;
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    Assert.Equal(new[] { "customers", "orders" }, model.Classes.Select(c => c.Name).OrderBy(n => n));
                    DataAccessClass order = (DataAccessClass)model.Classes.Single(c => c.Name == "orders");
                    Assert.Equal("orders", order.Table);
                    Assert.Equal(new[] { "id", "customer_id", "total" }, order.Properties.Select(p => p.Name));
                    DataAccessProperty id = (DataAccessProperty)order.Properties[0];
                    Assert.True(id.PrimaryKey);
                    Assert.Equal("customer_id", ((DataAccessProperty)order.Properties[1]).Column.GetUsedName());
                    Assert.True(order.Properties[2].Nullable);
                    Assert.Single(model.Associations);

                    Execute(provider, cs, "ALTER TABLE customers ADD email varchar(80)");
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    Assert.Equal(new[] { "id", "name", "email" }, model.Classes.Single(c => c.Name == "customers").Properties.Select(p => p.Name));
                });
                if (vendor != null)
                    vendor.Close();
            }
            finally
            {
                pg?.Dispose();
                my?.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static void Execute(string provider, string cs, string sql)
        {
            Vendor vendor = ProvidersManager.GetVendor(provider, cs);
            vendor.Open();
            try
            {
                using (var cmd = vendor.Connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
            finally { vendor.Close(); }
        }

        // Update Database From Model on a model-first Data Access model creates its table in
        // SQLite, then adds the columns of new properties and keeps the other table; the model-first
        // mapper writes a column default into the property's SQL type as it stands.
        [Fact]
        public void UpdateDatabaseFromModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "da3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE Other (Id INTEGER PRIMARY KEY)");
                ShellRunner.Run(main =>
                {
                    DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    DataAccessClass product = (DataAccessClass)model.CreateNewClass();
                    model.AddClass(product);
                    product.Name = "Product";
                    Func<string, DataAccessType, DataAccessProperty> add = (name, type) =>
                    {
                        DataAccessProperty property = (DataAccessProperty)model.CreateNewProperty();
                        product.AddProperty(property);
                        property.Name = name;
                        property.Type = type;
                        return property;
                    };
                    add("Id", DataAccessType.Int32).PrimaryKey = true;
                    add("Name", DataAccessType.Varchar);
                    Assert.Contains("UpdateWizScriptPage", ClickThrough(model, UpdateWizardMode.UpdateToDatabase));
                    Assert.Equal(new[] { "Other", "Products" }, Tables(cs));
                    Assert.Equal(new[] { "Id", "Name" }, Table(cs, "Products").Columns.Select(c => c.Name));
                    add("Price", DataAccessType.Decimal).Nullable = true;
                    model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer = SQLiteServerInfo.Instance;
                    DataAccessProperty stock = add("Stock", DataAccessType.Int32);
                    stock.Column.Default = "0";
                    CreateDescriptor().CreateModelMapper(model).AddPropertyMapping(stock);
                    Assert.Equal("int DEFAULT 0", stock.Column.SqlType);
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    Assert.Equal(new[] { "Id", "Name", "Price", "Stock" }, Table(cs, "Products").Columns.Select(c => c.Name));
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

        // A cascading foreign key read from the database is created again with its cascade
        // when the model updates another database.
        [Fact]
        public void UpdateDatabaseKeepsCascadeDelete()
        {
            string dir = Path.Combine(Path.GetTempPath(), "da3c_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE customers (id int PRIMARY KEY);CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id) ON DELETE CASCADE)");
                string target = "Data Source=" + Path.Combine(dir, "target.db");
                ShellRunner.Run(main =>
                {
                    DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    model.Connection.ConnectionString = target;
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                });
                Assert.Equal(DbChangeAction.Cascade, Table(target, "orders").ForeignKeys.Single().DeleteAction);
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static string[] Tables(string cs)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try { return new LazyDbDataSource(vendor, false).Schemas.Single().Tables.Select(t => t.Name).OrderBy(n => n).ToArray(); }
            finally { vendor.Close(); }
        }

        private static DbTable Table(string cs, string name)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try { return new LazyDbDataSource(vendor, false).Schemas.Single().Tables.SingleOrDefault(t => t.Name == name); }
            finally { vendor.Close(); }
        }

        // Model > Validate reports a class without a key as an error, and nothing once it has one.
        [Fact]
        public void ValidationReportsClassWithoutKey()
        {
            string file = Path.Combine(Path.GetTempPath(), "da4_" + Guid.NewGuid().ToString("N") + ".daml");
            try
            {
                ShellRunner.Run(main =>
                {
                    DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    model.FullFileName = file;
                    DataAccessClass order = (DataAccessClass)model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    DataAccessProperty id = (DataAccessProperty)model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = DataAccessType.Int32;
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                    Func<string[]> validate = () =>
                    {
                        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                        IErrorListService errors = ServiceManager.ErrorList;
                        return Enumerable.Range(0, errors.Count).Where(i => errors[i].Category == ErrorCategory.Error).Select(i => errors[i].Description).ToArray();
                    };
                    Assert.Equal(new[] { "Class 'Order' has no primary key." }, validate());
                    id.PrimaryKey = true;
                    Assert.Empty(validate());
                });
            }
            finally
            {
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // Model > Generate Code with the plug-in's "Telerik Data Access C#" template writes the
        // context and persistent classes, which compile.
        [Fact]
        public void GeneratedCodeCompiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "da5_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    DataAccessModelDescriptor descriptor = CreateDescriptor();
                    DataAccessContextModel model = (DataAccessContextModel)descriptor.CreateContextModel();
                    model.Name = "ShopContext";
                    model.FullFileName = Path.Combine(dir, "Shop.daml");
                    DataAccessClass order = (DataAccessClass)model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    foreach (var p in new[] { Tuple.Create("Id", DataAccessType.Int32, false), Tuple.Create("Note", DataAccessType.Varchar, false), Tuple.Create("Total", DataAccessType.Decimal, true) })
                    {
                        DataAccessProperty property = (DataAccessProperty)model.CreateNewProperty();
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
                parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll" });
                using (var compiler = new Microsoft.CSharp.CSharpCodeProvider())
                {
                    var results = compiler.CompileAssemblyFromFile(parameters, code);
                    Assert.Empty(results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
                }
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Opens a dialog with show, lets change edit the first form it shows and presses OK; the
        // dialog must report the change as saved.
        private static void Edit(Func<bool> show, Action<Form> change)
        {
            Exception failure = null;
            Form edited = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !f.InvokeRequired && f.Modal && f.Visible);
                if (form == null)
                    return;
                if (edited != null)
                {
                    // OK did not close the dialog (or a message came up over it).
                    failure = failure ?? new Exception("still open: " + form.Text + " " + string.Join(" | ", form.Controls.Cast<Control>().Select(c => c.Text)));
                    form.Close();
                    return;
                }
                edited = form;
                try
                {
                    change(form);
                    Find<Button>(form, "btOK").PerformClick();
                }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            bool saved;
            try { saved = show(); }
            finally { timer.Dispose(); }
            if (failure != null)
                throw failure;
            Assert.True(saved);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        private static void Enter(Form form, string box, string text)
        {
            TextBox textBox = Find<TextBox>(form, box);
            textBox.Focus();
            textBox.Text = text;
        }

        // Each editor of the Data Access dialog provider opens on its object and saves what
        // is edited in it: class, property, complex type, enum type, method, association,
        // inheritance, model properties, and the model settings' configuration page (runtime backend, cache and
        // logging settings), which the model file keeps.
        [Fact]
        public void EditorDialogsSaveTheirChanges()
        {
            string file = Path.Combine(Path.GetTempPath(), "da6_" + Guid.NewGuid().ToString("N") + ".daml");
            try
            {
                ShellRunner.Run(main =>
                {
                    DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    ModelDialogProvider dialogs = Services.GetDialogProvider(model);
                    Func<string, DataAccessClass> newClass = name =>
                    {
                        DataAccessClass cls = (DataAccessClass)model.CreateNewClass();
                        model.AddClass(cls);
                        cls.Name = name;
                        DataAccessProperty key = (DataAccessProperty)model.CreateNewProperty();
                        cls.AddProperty(key);
                        key.Name = "Id";
                        key.Type = DataAccessType.Int32;
                        key.PrimaryKey = true;
                        return cls;
                    };
                    DataAccessClass order = newClass("Order"), customer = newClass("Customer"), vip = newClass("Vip");

                    Edit(() => dialogs.ShowClassEditor(order, true, false, false), f => Enter(f, "tbTable", "ORDERS"));
                    Assert.Equal("ORDERS", order.Table);
                    DataAccessProperty id = (DataAccessProperty)order.Properties[0];
                    Edit(() => dialogs.ShowPropertyEditor(id, true, false), f => Enter(f, "tbName", "OrderId"));
                    Assert.Equal("OrderId", id.Name);

                    ComplexType address = model.CreateNewComplexType();
                    model.AddComplexType(address);
                    address.Name = "Address";
                    Edit(() => dialogs.ShowComplexTypeEditor(address), f => Enter(f, "tbName", "PostalAddress"));
                    Assert.Equal("PostalAddress", address.Name);

                    EnumType status = model.CreateNewEnumType();
                    model.AddEnumType(status);
                    status.Name = "Status";
                    Edit(() => dialogs.ShowEnumTypeEditor(status), f => Enter(f, "tbName", "OrderStatus"));
                    Assert.Equal("OrderStatus", status.Name);

                    Method method = model.CreateNewMethod();
                    model.AddMethod(method);
                    method.Name = "GetOrders";
                    ((DataAccessMethod)method).Procedure = "get_orders";
                    Edit(() => dialogs.ShowMethodEditor(method, true, false), f => Enter(f, "tbMethodName", "LoadOrders"));
                    Assert.Equal("LoadOrders", method.Name);

                    // A one-to-many association made many-to-many in its editor: both ends become Many.
                    DataAccessAssociation association = (DataAccessAssociation)model.CreateNewAssociation();
                    association.Parent.RelationClass = customer;
                    association.Child.RelationClass = order;
                    association.Child.Multiplicity = Multiplicity.Many;
                    association.Name = "Customer_Order";
                    Edit(() => dialogs.ShowAssociationEditor(association, true), f =>
                    {
                        Enter(f, "tbName1", "Orders");
                        ComboBox cardinality = Find<ComboBox>(f, "cbCardinality");
                        // The plug-ins' cardinality spellings are aliases, so the entries are compared by value.
                        Assert.Equal(Cardinality.OneToMany, Enum.Parse(typeof(Cardinality), (string)cardinality.SelectedItem));
                        cardinality.SelectedIndex = (int)Cardinality.ManyToMany;
                    });
                    Assert.Equal("Orders", association.Parent.Name);
                    Assert.Equal(new[] { Multiplicity.Many, Multiplicity.Many }, new[] { association.Parent.Multiplicity, association.Child.Multiplicity });

                    Inheritance inheritance = model.CreateNewInheritance();
                    inheritance.BaseClass = customer;
                    inheritance.DerivedClass = vip;
                    Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, new List<BaseClass>(), true), f => Enter(f, "tbDerivDiscrValue", "VIP"));
                    Assert.Equal("VIP", vip.DiscriminatorValue);

                    Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model properties edit", true), f => Enter(f, "tbDefaultSchema", "sales"));
                    Assert.Equal("sales", model.DefaultSchema);

                    DataAccessConfigurationSettings configuration = ((DataAccessModelSettings)model.Settings).ConfigurationSettings;
                    Edit(() => dialogs.ShowModelSettingsDialog("Model.Configuration"), f =>
                    {
                        PropertyGrid grid = f.Controls.Find("propertyGrid", true).OfType<PropertyGrid>().Single();
                        Assert.Same(configuration, grid.SelectedObject);
                        configuration.CacheEnabled = true;
                        configuration.LogEvents = DataAccessLoggingLevel.Normal;
                        configuration.CommandTimeout = 45;
                        Find<RadioButton>(f, "rbNotSaveConfiguration").Checked = true;
                    });
                    Assert.False(configuration.EnableSaveConfiguration);
                    Services.GetModelSerializer(model).Save(file);

                    DataAccessContextModel loaded = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(file);
                    DataAccessConfigurationSettings kept = ((DataAccessModelSettings)loaded.Settings).ConfigurationSettings;
                    Assert.Equal(true, kept.CacheEnabled);
                    Assert.Equal(DataAccessLoggingLevel.Normal, kept.LogEvents);
                    Assert.Equal(45, kept.CommandTimeout);
                    Assert.False(kept.EnableSaveConfiguration);
                    Assert.Equal("ORDERS", ((DataAccessClass)loaded.Classes.Single(c => c.Name == "Order")).Table);
                });
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // The column editor of a column override, left with Cancel after No mapping is chosen in
        // it, leaves the override's mapping mode as it was.
        [Fact]
        public void ColumnEditorCancelKeepsMappingMode()
        {
            ShellRunner.Run(main =>
            {
                DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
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
                var value = new EntityDeveloper.Mapping.PropertyMappingValue(new EntityDeveloper.Mapping.PropertyMappingKey(new object[] { shipTo }), order, street, new DataAccessColumn());
                street.PropertyMapping.SpecificSource.Add(value);
                var frame = new EntityDeveloper.DataAccess.Dialogs.DataAccessColumnFrame { Model = model, MappingValue = value };
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (form == null)
                        return;
                    timer.Stop();
                    Find<ComboBox>(form, "cbMappingMode").SelectedIndex = 2;
                    form.Close();
                };
                timer.Start();
                try { Assert.False(Services.GetDialogProvider(model).ShowDialog(frame, "Column edit", true)); }
                finally { timer.Dispose(); }
                Assert.Equal(EntityDeveloper.Mapping.ColumnMappingState.Custom, value.MappingState);
            });
        }

        // A many-to-many association's editor accepts a map row whose property is left
        // blank, and keeps the mapped properties.
        [Fact]
        public void ManyToManyEditorSkipsRowWithoutProperty()
        {
            ShellRunner.Run(main =>
            {
                DataAccessContextModel model = (DataAccessContextModel)CreateDescriptor().CreateContextModel();
                DataAccessClass[] classes = new[] { "Customer", "Order" }.Select(name =>
                {
                    DataAccessClass cls = (DataAccessClass)model.CreateNewClass();
                    model.AddClass(cls);
                    cls.Name = name;
                    DataAccessProperty key = (DataAccessProperty)model.CreateNewProperty();
                    cls.AddProperty(key);
                    key.Name = "Id";
                    key.Type = DataAccessType.Int32;
                    key.PrimaryKey = true;
                    return cls;
                }).ToArray();
                DataAccessAssociation association = (DataAccessAssociation)model.CreateNewAssociation();
                association.Parent.RelationClass = classes[0];
                association.Child.RelationClass = classes[1];
                association.Parent.Multiplicity = association.Child.Multiplicity = Multiplicity.Many;
                association.Name = "Customer_Order";
                association.Parent.Properties.Add(classes[0].Properties[0]);
                association.Child.Properties.Add(classes[1].Properties[0]);
                Edit(() => Services.GetDialogProvider(model).ShowAssociationEditor(association, true), f =>
                {
                    DataGridView grid = Find<DataGridView>(f, "dgViewParent");
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(grid, "", "note");
                    grid.Rows.Add(row);
                });
                Assert.Equal(new[] { "Id" }, association.Parent.Properties.Select(p => p.Name));
            });
        }

        // A LINQ query on a Data Access model is generated and prepared up to loading the
        // Telerik runtime, which is not installed here: the executor ends with its own message that
        // names the missing assembly and where to configure it.
        [Fact]
        public void QueryStopsAtTheMissingRuntime()
        {
            ShellRunner.Run(main =>
            {
                DataAccessModelDescriptor descriptor = CreateDescriptor();
                Assert.True(descriptor.IsQueryExecutionSupported);
                DataAccessContextModel model = (DataAccessContextModel)descriptor.CreateContextModel();
                model.Name = "ShopContext";
                using (ModelQueryExecutor executor = Services.CreateQueryExecutor(model))
                {
                    executor.Query = "from o in context.Orders select o";
                    executor.QueryType = QueryType.LINQ;
                    EDApplicationException error = Assert.Throws<EDApplicationException>(() => executor.Execute());
                    Assert.StartsWith("Could not find the assembly 'Telerik.OpenAccess.dll'. Specify the paths to the required assemblies in the EntityDeveloper.exe.config file.", error.Message);
                }
            });
        }
    }
}
