using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Backend.Tests.Core;
using EntityDeveloper.UpdatingServices;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.NetShell;
using EntityDeveloper.Project;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.Serialization;
using Microsoft.CSharp;
using Xunit;

namespace Backend.Tests.Orm
{
    // The Entity Framework plug-in (part 071, assembly EntityDeveloper.Orm.EntityFramework): the
    // descriptor the program's configuration names for "Entity Framework" makes a model that is saved as
    // .edml and as .edmx (SSDL, CSDL, MSL, designer settings) and opens back. The plug-in is reached as the
    // program reaches it, by the type name in EntityDeveloper.exe.config.
    [Collection("Program")]
    public class EntityFrameworkTests
    {
        private static ModelDescriptor CreateDescriptor()
        {
            XDocument config = XDocument.Load(typeof(EdGenericConfiguration).Assembly.Location + ".config");
            string typeName = config.Root.Element(EdGenericConfiguration.SectionName).Element("ormProviders").Elements("add")
                .Single(e => (string)e.Attribute("name") == "Entity Framework").Attribute("type").Value;
            return (ModelDescriptor)Activator.CreateInstance(Type.GetType(typeName, true), true);
        }

        [Theory]
        [InlineData(".edml")]
        [InlineData(".edmx")]
        public void ModelSavesAndOpens(string extension)
        {
            string file = Path.Combine(Path.GetTempPath(), "ef_" + Guid.NewGuid().ToString("N") + extension);
            try
            {
                ModelDescriptor descriptor = CreateDescriptor();
                Assert.Contains(extension, descriptor.FileExtensions);
                EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                // The names the new-model wizard's model page sets (EntityModelPropertiesFrame.OnDeactivate).
                model.EntityContainerName = "ShopEntities";
                model.Namespace = "ShopModel";
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                Property id = model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = EntityDataType.Int32;
                Class bigOrder = model.CreateNewClass();
                model.AddClass(bigOrder);
                bigOrder.Name = "BigOrder";
                model.AddInheritance(new EntityInheritance((EntityClass)order, (EntityClass)bigOrder));
                Property note = model.CreateNewProperty();
                bigOrder.AddProperty(note);
                note.Name = "Note";
                note.Type = EntityDataType.String;
                note.Nullable = true;
                Services.GetModelSerializer(model).Save(file);
                XNamespace edmx = "http://schemas.microsoft.com/ado/2009/11/edmx";
                XDocument saved = XDocument.Load(file);
                XElement runtime = saved.Root.Element(edmx + "Runtime");
                Assert.NotNull(runtime.Element(edmx + "StorageModels"));
                Assert.Contains(runtime.Element(edmx + "ConceptualModels").Descendants(), e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == "Order");
                Assert.NotNull(runtime.Element(edmx + "Mappings"));
                // A file may declare a derived type before its base: the derived type keeps its nullable property.
                XElement orderType = runtime.Element(edmx + "ConceptualModels").Descendants().Single(e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == "Order");
                orderType.Remove();
                runtime.Element(edmx + "ConceptualModels").Descendants().Single(e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == "BigOrder").AddAfterSelf(orderType);
                saved.Save(file);

                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopEntities", loaded.EntityContainerName);
                Property idLoaded = loaded.Classes.Single(c => c.Name == "Order").Properties.Single();
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(EntityDataType.Int32, idLoaded.Type);
                Assert.True(loaded.Classes.Single(c => c.Name == "BigOrder").Properties.Single().Nullable);
                // The connection string names the embedded resources when the metadata is embedded, the files when it is copied.
                loaded.MetadataArtifactProcessing = MetadataArtifactProcessing.EmbedInOutputAssembly;
                Assert.StartsWith("metadata=res://*/", loaded.FormatConnectionString(ModelLanguage.CS));
                loaded.MetadataArtifactProcessing = MetadataArtifactProcessing.CopyToOutputDirectory;
                Assert.DoesNotContain("res://", loaded.FormatConnectionString(ModelLanguage.CS));
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // The store types the MySQL Connector/NET manifest gives the server: its "tinyint" (an SByte property) is a signed
        // tinyint, its "utinyint" (a Byte property) an unsigned one. A store-type catalogue whose last type is self-closing
        // keeps that type, and well-formed defaults of PostgreSQL's uuid, bytea, time and timestamptz columns are valid.
        [Fact]
        public void MySqlConnectorTinyintTypes()
        {
            foreach (string type in new[] { "tinyint", "utinyint" })
            {
                string serverType = type, defaultValue = null;
                int precision = -1, scale = -1, maxLength = -1;
                bool unsigned = false;
                new MySQLConnectorManifestProvider().DemanifestizeStorageItem(ref serverType, ref precision, ref scale, ref maxLength, ref unsigned, ref defaultValue);
                Assert.Equal("tinyint " + (type == "utinyint"), serverType + " " + unsigned);
            }
            Assert.Equal(new[] { "int", "uuid" }, new Catalogue { Text = "<ProviderManifest><Types><Type Name=\"int\" PrimitiveTypeKind=\"Int32\"></Type>" +
                "<Type Name=\"uuid\" PrimitiveTypeKind=\"Guid\" /></Types></ProviderManifest>" }.EdmPrimitiveTypes.Select(t => t.Name));
            NpgsqlManifestProvider pg = new NpgsqlManifestProvider();
            foreach (string[] typeAndDefault in new[] { new[] { "uuid", "6f9619ff-8b86-d011-b42d-00c04fc964ff" }, new[] { "bytea", "0x0A1B" },
                new[] { "time", "12:30:00.0000000Z" }, new[] { "timestamptz", "2020-01-02 03:04:05+02:00" } })
                Assert.True(pg.IsValidDefaultValue(new EntityDeveloper.EntityFramework.Storage.StorageColumn { DefaultValue = typeAndDefault[1] }, pg.GetEdmPrimitiveType(typeAndDefault[0], -1, -1)), typeAndDefault[0]);
        }

        // A store-type catalogue given as text.
        private class Catalogue : EfManifestProvider
        {
            public string Text;
            public override string InvariantProviderName { get { return ""; } }
            public override string DefaultProviderManifestToken { get { return ""; } }
            protected override string ProviderManifestText { get { return Text; } }
            public override List<StoragePrimitiveType> EdmPrimitiveTypes { get { return ParseProviderManifest(); } }
        }

        private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        // Presses Next whenever the page allows it, until the wizard closes; gives the pages shown. With
        // regenerateStorage the start page's Regenerate Storage box is checked.
        private static List<string> ClickThrough(ContextModel model, UpdateWizardMode mode, bool regenerateStorage = false)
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
                    if (regenerateStorage && page is UpdateWizStartPage)
                        ((CheckBox)typeof(UpdateWizStartPage).GetField("chkQuestion", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Checked = true;
                    if ((bool)CanNext.GetValue(page))
                        wizard.Next();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, wizard.ShowWizard());
            }
            return pages;
        }

        private static Vendor NewSQLiteDatabase(string dir, string sql)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, "Data Source=" + Path.Combine(dir, "shop.db"));
            vendor.Open();
            using (var cmd = vendor.Connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            return vendor;
        }

        // Update Model From Database on a new EF model makes the entities of the tables with their keys,
        // typed properties and the association of the foreign key, a link table's many-to-many association,
        // and their storage tables, from SQLite, PostgreSQL and MariaDB; the model saves and opens again.
        [Theory]
        [InlineData("SQLite")]
        [InlineData("PostgreSQL")]
        [InlineData("MariaDB")]
        public void DatabaseFirst(string server)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef2_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            PgSqlServer pg = server == "PostgreSQL" ? new PgSqlServer() : null;
            MySqlServer my = server == "MariaDB" ? new MySqlServer() : null;
            try
            {
                const string sql = "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL);" +
                    "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id), total numeric(10,2));" +
                    "CREATE TABLE products (id int PRIMARY KEY);" +
                    "CREATE TABLE order_products (order_id int NOT NULL, product_id int NOT NULL, PRIMARY KEY (order_id, product_id), FOREIGN KEY (order_id) REFERENCES orders(id), FOREIGN KEY (product_id) REFERENCES products(id))";
                Vendor vendor = pg != null ? pg.NewDatabase(sql) : my != null ? my.NewDatabase(sql.Replace("REFERENCES customers(id), total numeric(10,2)", ", total numeric(10,2), FOREIGN KEY (customer_id) REFERENCES customers(id)")) : NewSQLiteDatabase(dir, sql);
                string provider = vendor.InvariantName, cs = vendor.Connection.ConnectionString;
                vendor.Close();
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    model.Connection.ProviderName = provider;
                    model.Connection.ConnectionString = cs;
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    Assert.Equal(new[] { "customers", "order_products", "orders", "products" }, model.StorageModel.Entities.Select(t => t.Name).OrderBy(n => n));
                    Class order = model.Classes.Single(c => c.Name.EndsWith("orders", StringComparison.OrdinalIgnoreCase));
                    Assert.Equal(new[] { "id", "customer_id", "total" }, order.Properties.Select(p => p.Name.ToLowerInvariant()));
                    Assert.Equal(new object[] { EntityDataType.Int32, EntityDataType.Int32, EntityDataType.Decimal }, order.Properties.Select(p => p.Type));
                    Assert.True(order.Properties[0].PrimaryKey);
                    // The link table order_products makes no class: it becomes a many-to-many association of orders and products.
                    Assert.Equal(3, model.Classes.Count);
                    Association manyToMany = model.Associations.Single(a => a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many);
                    Assert.Equal(2, model.Associations.Count);
                    // The store types are those of the server's manifest.
                    var orders = model.StorageModel.Entities.Single(t => t.Name == "orders");
                    Assert.Equal(pg != null ? new[] { "int4", "int4", "numeric" } : new[] { "int", "int", "decimal" },
                        orders.Columns.Cast<EntityDeveloper.EntityFramework.Storage.StorageColumn>().Select(c => c.DataType));
                    // The imported model saves with its navigation names and opens again.
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
                    string file = Path.Combine(dir, "shop.edml");
                    Services.GetModelSerializer(model).Save(file);
                    EntityContextModel loaded = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(file);
                    Association association = model.Associations.Single(a => a != manyToMany);
                    Assert.Equal(association.Parent.RelationClass.Name, association.Parent.Name);
                    Assert.Equal(model.Associations.Select(a => a.Name + " " + a.Parent.Name + " " + a.Child.Name), loaded.Associations.Select(a => a.Name + " " + a.Parent.Name + " " + a.Child.Name));
                    // The short form of an entity set mapping (TypeName and StoreEntitySet on EntitySetMapping itself) opens with its table mapping.
                    XDocument xml = XDocument.Load(file);
                    XElement fragment = xml.Descendants().Single(e => e.Name.LocalName == "MappingFragment" && ((string)e.Attribute("StoreEntitySet")).EndsWith("products") && !((string)e.Attribute("StoreEntitySet")).Contains("order"));
                    XElement setMapping = fragment.Parent.Parent;
                    setMapping.SetAttributeValue("TypeName", (string)fragment.Parent.Attribute("TypeName"));
                    setMapping.SetAttributeValue("StoreEntitySet", (string)fragment.Attribute("StoreEntitySet"));
                    setMapping.ReplaceNodes(fragment.Elements());
                    xml.Save(file);
                    loaded = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(file);
                    Assert.Equal("id", ((EntityClass)loaded.Classes.Single(c => c.Name.EndsWith("products", StringComparison.OrdinalIgnoreCase) && !c.Name.ToLowerInvariant().Contains("order"))).ClassMapping.TableMappings.Single().ColumnMappings.Single().Column.Name.ToLowerInvariant());
                });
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

        // Model > Validate in the running program on an EF model: the plug-in's validator lists
        // a storage table no entity maps as a warning, and, as the model names no data provider whose
        // EF6 provider services it could load, says that EF6 validation isn't available for it.
        [Fact]
        public void Validate_WarnsOfUnmappedTable_AndOfNoProvider()
        {
            string file = Path.Combine(Path.GetTempPath(), "efval_" + Guid.NewGuid().ToString("N") + ".edml");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
                    model.FullFileName = file;
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = "Data Source=" + Path.ChangeExtension(file, ".db");
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    EntityDeveloper.EntityFramework.Storage.StorageEntity table = new EntityDeveloper.EntityFramework.Storage.StorageEntity { StorageModel = model.StorageModel };
                    table.Name = "Customers";
                    model.StorageModel.Entities.Add(table);
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                    IErrorListService errors = ServiceManager.ErrorList;
                    IError[] items = Enumerable.Range(0, errors.Count).Select(i => errors[i]).ToArray();
                    Assert.Contains(items, e => e.Category == ErrorCategory.Warning && e.Description == "The storage table 'Customers' in the storage model is not mapped to any entity in the conceptual model.");
                    Assert.Contains(items, e => e.Category == ErrorCategory.Warning && e.Description.StartsWith("Model validation for Entity Framework 6 is not supported for the "));
                    ServiceManager.Documents.CloseDocuments(null, Devart.Shell.SaveOptions.NoSave);
                });
            }
            finally
            {
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }

        // Model > Generate Code in the running program with the template the descriptor offers
        // first ("Entity C#", EntityObject classes and their ObjectContext); the code compiles against
        // Entity Framework 6, the version a new model targets here.
        [Fact]
        public void GenerateCode_EntityTemplate_Compiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "efgen_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Shop.edml");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ModelDescriptor descriptor = CreateDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
                    model.FullFileName = file;
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    Property id = model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = EntityDataType.Int32;
                    id.PrimaryKey = true;
                    PredefinedTemplateDescriptor first = descriptor.GetPredefinedTemplates().First();
                    Assert.Equal("Entity C#", first.Name);
                    model.Settings.Templates.Add(new ModelTemplate(first.Name, TemplateType.Predefined, model) { TemplateText = first.TemplateText });
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    ServiceManager.Documents.CloseDocuments(null, Devart.Shell.SaveOptions.NoSave);
                });

                string code = Path.Combine(dir, "ShopEntities.cs");
                CompilerParameters options = new CompilerParameters { GenerateInMemory = false, OutputAssembly = Path.Combine(dir, "EfShop.dll") };
                options.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Runtime.Serialization.dll",
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EntityFramework.dll") });
                CompilerResults results;
                using (CSharpCodeProvider provider = new CSharpCodeProvider())
                    results = provider.CompileAssemblyFromFile(options, code);
                Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
                Type context = Assembly.LoadFrom(options.OutputAssembly).GetType("ShopModel.ShopEntities", true);
                Assert.NotNull(context.GetProperty("Order"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Retrieve Data (Model Explorer's command) on a class of a model imported from SQLite runs the Entity SQL query of its entity set in the program through
        // Entity Framework 6.4.4 and the EF6 provider of System.Data.SQLite: the grid shows the rows, the SQL page what EF ran.
        [Fact]
        public void PreviewDataRunsThroughEF6()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef6_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Vendor vendor = NewSQLiteDatabase(dir, "CREATE TABLE Orders (Id int PRIMARY KEY, Note varchar(20) NOT NULL); INSERT INTO Orders VALUES (1, 'first'), (2, 'second')");
                string cs = vendor.Connection.ConnectionString;
                vendor.Close();
                ShellRunner.Run(main =>
                {
                    ModelDescriptor descriptor = CreateDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
                    model.FullFileName = Path.Combine(dir, "Shop.edml");
                    ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().First();
                    model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);

                    ServiceManager.Commands.InvokeCommand("RetrieveData", "EdModelCommands", model.Classes.Single());
                    Control frame = (Control)ServiceManager.Documents.OfType<PreviewDataDocument>().Single().Views[0].Control;
                    var rows = ((BindingSource)Find<DevExpress.XtraGrid.GridControl>(frame).DataSource).Cast<object>();
                    Assert.Equal(new[] { "first", "second" }, rows.Select(r => (string)r.GetType().GetProperty("Note").GetValue(r)));
                    Assert.Contains("FROM [Orders]", Find<TextBox>(frame).Text);
                    // An Entity SQL query with a double-quoted string literal runs as well.
                    using (ModelQueryExecutor executor = Services.CreateQueryExecutor(model))
                    {
                        executor.QueryType = QueryType.Regular;
                        executor.Query = "select value o from " + model.Classes.Single().EntitySet + " as o where o.Note = \"second\"";
                        executor.Execute();
                        object row = Assert.Single(((System.Collections.IEnumerable)executor.Result).Cast<object>());
                        Assert.Equal("second", row.GetType().GetProperty("Note").GetValue(row));
                    }
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Update Database From Model on a model-first EF model creates the table of a new entity in
        // SQLite, then adds the column of a new property; the table already there stays.
        [Fact]
        public void UpdateDatabaseFromModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef3_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Vendor vendor = NewSQLiteDatabase(dir, "CREATE TABLE Other (Id INTEGER PRIMARY KEY)");
                string cs = vendor.Connection.ConnectionString;
                vendor.Close();
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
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
                    Assert.Contains("UpdateWizScriptPage", ClickThrough(model, UpdateWizardMode.UpdateToDatabase, true));
                    Assert.Equal(new[] { "Id", "Name" }, Columns(cs, "Products"));
                    add("Price", EntityDataType.Decimal).Nullable = true;
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase, true);
                    Assert.Equal(new[] { "Id", "Name", "Price" }, Columns(cs, "Products"));
                    Assert.NotNull(Columns(cs, "Other"));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Model actions on an EF model open in the program: its database objects are imported
        // (entities with their storage tables), a one-to-one association on the keys becomes a TPT
        // inheritance, a table is split into two entities, an enum type is added (refused for EF 4
        // models), and a class deleted with its storage takes its table along.
        [Fact]
        public void ModelActions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef7_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Vendor vendor = NewSQLiteDatabase(dir, "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50));" +
                    "CREATE TABLE vips (id int PRIMARY KEY REFERENCES customers(id), level int);" +
                    "CREATE TABLE notes (id int PRIMARY KEY, text varchar(50))");
                string cs = vendor.Connection.ConnectionString;
                vendor.Close();
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    model.EntityContainerName = "ShopEntities";
                    model.Namespace = "ShopModel";
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    model.FullFileName = Path.Combine(dir, "Shop.edml");
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("ShopDiagram", new List<Class>(), true);
                    ModelActionProvider actions = Services.GetActionProvider(model);
                    Services.GetVendor(model).Open();
                    List<DbSchemaObject> tables = new LazyDbDataSource(Services.GetVendor(model), false).Schemas.Single().Tables.Cast<DbSchemaObject>().ToList();

                    actions.AddDbObjectsToModel(tables);
                    Assert.Equal(new[] { "customers", "notes", "vips" }, model.StorageModel.Entities.Select(t => t.Name).OrderBy(n => n));
                    Assert.Equal(3, model.Classes.Count);

                    Dictionary<Inheritance, Association> tpt = actions.GetTptConvertibleAssociations(model.Associations.ToList());
                    Assert.True(actions.TransformAssociationsToTptInheritances(tpt));
                    Inheritance inheritance = model.Inheritances.Single();
                    Assert.EndsWith("vips", inheritance.DerivedClass.Name);
                    Assert.Empty(model.Associations);
                    Assert.DoesNotContain(((Class)inheritance.DerivedClass).Properties, p => p.PrimaryKey);

                    Class notes = model.Classes.Single(c => c.Name.EndsWith("notes"));
                    Assert.True(actions.SplitTable(notes, "NoteText", notes.Properties.Where(p => p.Name == "text").ToList()));
                    Class noteText = model.Classes.Single(c => c.Name == "NoteText");
                    Assert.Equal(new[] { "id", "text" }, noteText.Properties.Select(p => p.Name));
                    Assert.Same(model.StorageModel.Entities.Single(t => t.Name == "notes"), ((EntityClass)noteText).ClassMapping.GetDefaultStorageEntity());
                    // The split model saves and opens again.
                    Services.GetModelSerializer(model).Save(model.FullFileName);
                    EntityContextModel loaded = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(model.FullFileName);
                    Assert.Equal(new[] { "id", "text" }, loaded.Classes.Single(c => c.Name == "NoteText").Properties.Select(p => p.Name));
                    Assert.Equal(model.Associations.Select(a => a.Name), loaded.Associations.Select(a => a.Name));

                    Assert.NotNull(actions.AddNewEnumType(false));
                    Assert.Single(model.EnumTypes);
                    model.Settings.EntityFrameworkVersion = EntityFrameworkVersion.Version4;
                    Assert.Throws<EDApplicationException>(() => actions.AddNewEnumType());

                    Class customers = model.Classes.Single(c => c.Name.EndsWith("customers"));
                    Assert.True(actions.DeleteObject(inheritance, false));
                    Assert.True(actions.DeleteObject(customers, true));
                    Assert.DoesNotContain(model.StorageModel.Entities, t => t.Name == "customers");
                    Assert.DoesNotContain(customers, model.Classes);
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Classes copied (Edit > Copy) on the diagram of one EF model are pasted (Edit > Paste) on
        // the diagram of another with their storage: the tables they map to and the constraint of the
        // association between them come along; pasted through the model actions without storage, the
        // copies are left unmapped.
        [Fact]
        public void CopyAndPasteWithStorage()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef7c_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel source = ImportedModel(dir, "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50));" +
                        "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id))");
                    // The navigation properties get their names, as in the association editor (the import leaves them empty).
                    source.Associations.Single().Parent.Name = "Customer";
                    source.Associations.Single().Child.Name = "Orders";
                    Devart.Diagram.Diagram sourceDiagram = ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram;
                    DiagramUtils.AddOnDiagram(sourceDiagram, source, source.Classes.Cast<BaseClass>().ToList(), new List<EnumType>(), false);
                    sourceDiagram.ControllerService.SelectionService.SetSelection(sourceDiagram.ControllerService.Controllers.OfType<ShapeObjectControllerBase>().ToArray());
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Copy", "Standard", null));

                    EntityContextModel target = (EntityContextModel)CreateDescriptor().CreateContextModel();
                    target.EntityContainerName = "SalesEntities";
                    target.Namespace = "SalesModel";
                    target.FullFileName = Path.Combine(dir, "Sales.edml");
                    ModelProjectManager.Current.CreateProject(target.FullFileName, target, false).CreateDiagram("SalesDiagram", new List<Class>(), true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Paste", "Standard", null));
                    Assert.Equal(new[] { "customers", "orders" }, target.StorageModel.Entities.Select(t => t.Name).OrderBy(n => n));
                    Assert.Single(target.StorageModel.Relations);
                    Assert.Single(target.Associations);
                    EntityClass order = (EntityClass)target.Classes.Single(c => c.Name.EndsWith("orders"));
                    Assert.Same(target.StorageModel.Entities.Single(t => t.Name == "orders"), order.ClassMapping.GetDefaultStorageEntity());
                    Assert.NotSame(source.Classes.Single(c => c.Name == order.Name), order);
                    Devart.Diagram.Diagram targetDiagram = ((EdDocument)ServiceManager.Documents.ActiveDocument).Diagram;
                    Assert.Equal(2, targetDiagram.ControllerService.Controllers.OfType<ShapeObjectControllerBase>().Count());

                    Assert.True(target.GetActionProvider().PasteObjects(source.GetActionProvider().CopyObjects(source.Classes.Cast<object>().ToList()), false));
                    Assert.Equal(4, target.Classes.Count);
                    Assert.Equal(2, target.StorageModel.Entities.Count);
                    Assert.All(target.Classes.Skip(2), c => Assert.Empty(((EntityClass)c).ClassMapping.TableMappings));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Create Storage and Mapping on several classes that have storage: Yes recreates it, and
        // an abstract one among them that the user skips keeps its table.
        [Fact]
        public void CreateStorageAndMappingSkipsAbstractClass()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef7m_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ImportedModel(dir, "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50));" +
                        "CREATE TABLE vips (id int PRIMARY KEY REFERENCES customers(id), level int)");
                    ModelActionProvider actions = model.GetActionProvider();
                    Assert.True(actions.TransformAssociationsToTptInheritances(actions.GetTptConvertibleAssociations(model.Associations.ToList())));
                    Class customers = model.Classes.Single(c => c.Name.EndsWith("customers"));
                    customers.InheritanceModifier = ClassInheritanceModifier.Abstract;
                    Queue<string> answers = new Queue<string>(new[] { "Yes", "Skip" });
                    Timer timer = new Timer { Interval = 50 };
                    timer.Tick += delegate
                    {
                        Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                        Button button = form == null ? null : Find<Button>(form, b => b.Text.Replace("&", "") == (answers.Count > 0 ? answers.Peek() : "Cancel"));
                        if (button != null && answers.Count > 0)
                            answers.Dequeue();
                        button?.PerformClick();
                    };
                    timer.Start();
                    try { model.StorageModel.ActionProvider.CreateStorageAndMapping(model.Classes.Cast<ModelObjectBase>().ToList()); }
                    finally { timer.Dispose(); }
                    Assert.Empty(answers);
                    Assert.Contains(model.StorageModel.Entities, t => t.Name == "customers");
                    Assert.Same(model.StorageModel.Entities.Single(t => t.Name == "customers"), ((EntityClass)customers).ClassMapping.GetDefaultStorageEntity());
                    // A class without storage, chosen with one of its properties, gets a table with a column for each property.
                    Class note = model.CreateNewClass();
                    model.AddClass(note);
                    note.Name = "Note";
                    foreach (string name in new[] { "Id", "Text", "Done" })
                    {
                        Property property = model.CreateNewProperty();
                        note.AddProperty(property);
                        property.Name = name;
                        property.Type = name == "Text" ? EntityDataType.String : EntityDataType.Int32;
                        property.PrimaryKey = name == "Id";
                    }
                    model.StorageModel.ActionProvider.CreateStorageAndMapping(new List<ModelObjectBase> { note, note.Properties[1] });
                    Assert.Equal(new[] { "Id", "Text", "Done" }, ((EntityClass)note).ClassMapping.GetDefaultStorageEntity().Columns.Select(c => c.Name));
                    // Columns moved to index -1 go to the end, in their order.
                    var noteColumns = ((EntityClass)note).ClassMapping.GetDefaultStorageEntity().Columns;
                    model.StorageModel.ActionProvider.MoveColumns(noteColumns.Take(2).ToList(), -1);
                    Assert.Equal(new[] { "Done", "Id", "Text" }, noteColumns.Select(c => c.Name));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Edit > Find in Model on an EF model searches what the plug-in's search service names, the
        // storage tables and columns among them.
        [Fact]
        public void FindInModel()
        {
            string file = Path.Combine(Path.GetTempPath(), "ef9_" + Guid.NewGuid().ToString("N") + ".edml");
            ShellRunner.Run(main =>
            {
                EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
                model.EntityContainerName = "ShopEntities";
                model.Namespace = "ShopModel";
                model.FullFileName = file;
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                EntityDeveloper.EntityFramework.Storage.StorageEntity table = new EntityDeveloper.EntityFramework.Storage.StorageEntity { StorageModel = model.StorageModel };
                table.Name = "Orders";
                model.StorageModel.Entities.Add(table);
                ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Find", "EdEditCommands", null));
                typeof(FindReplaceControl).GetProperty("FindWhat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(FindReplaceHelper.FindReplaceControl, "order");
                List<ISearchResult> found = new List<ISearchResult>();
                FindReplaceHelper.FindAll(found);
                Assert.Equal(new[] { "Order", "Orders" }, found.Cast<Devart.Shell.Utils.SearchResult>().Select(r => r.LineText));
            });
        }

        // Shows an editor, makes the edit in it once it is up and presses OK; a message the editor shows
        // instead of closing fails the edit.
        private static void Edit(Func<bool> show, Action<Form> edit)
        {
            Exception failure = null;
            Form editor = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (form == null || form == editor)
                    return;
                if (editor != null)
                {
                    failure = failure ?? new Exception(AllText(form));
                    form.Close();
                    editor.Close();
                    return;
                }
                editor = form;
                form.BeginInvoke((Action)delegate
                {
                    try
                    {
                        edit(form);
                        form.ValidateChildren();
                        ((Button)form.Controls.Find("btOK", true).Single()).PerformClick();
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
            Assert.True(saved, editor?.Text);
        }

        private static string AllText(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(AllText));
        }

        private static T Find<T>(Control parent, Func<T, bool> fits = null) where T : Control
        {
            T found = parent as T;
            return found != null && (fits == null || fits(found)) ? found : parent.Controls.Cast<Control>().Select(c => Find(c, fits)).FirstOrDefault(c => c != null);
        }

        private static void SetText(Form form, string name, string value)
        {
            form.Controls.Find(name, true).Single().Text = value;
        }

        // An EF model open in the program with the tables of a SQLite database imported.
        private static EntityContextModel ImportedModel(string dir, string sql)
        {
            Vendor vendor = NewSQLiteDatabase(dir, sql);
            string cs = vendor.Connection.ConnectionString;
            vendor.Close();
            EntityContextModel model = (EntityContextModel)CreateDescriptor().CreateContextModel();
            model.EntityContainerName = "ShopEntities";
            model.Namespace = "ShopModel";
            model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
            model.Connection.ConnectionString = cs;
            model.FullFileName = Path.Combine(dir, "Shop.edml");
            ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("ShopDiagram", new List<Class>(), true);
            Services.GetVendor(model).Open();
            model.GetActionProvider().AddDbObjectsToModel(new LazyDbDataSource(Services.GetVendor(model), false).Schemas.Single().Tables.Cast<DbSchemaObject>().ToList());
            return model;
        }

        // The editors of the conceptual model (inheritance, class, property, mapping details,
        // association, complex type, method, model properties) open for their objects (as a double-click
        // opens them) and OK saves the edit into the model.
        [Fact]
        public void ModelEditorsSaveTheirChange()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef8_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ImportedModel(dir, "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50));" +
                        "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id), note varchar(50));" +
                        "CREATE TABLE vips (id int PRIMARY KEY REFERENCES customers(id), level int)");
                    ModelDialogProvider dialogs = model.GetDialogProvider();
                    ModelActionProvider actions = model.GetActionProvider();
                    Assert.True(actions.TransformAssociationsToTptInheritances(actions.GetTptConvertibleAssociations(model.Associations.ToList())));
                    Inheritance inheritance = model.Inheritances.Single();
                    Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, new List<BaseClass>(), true),
                        f => ((ComboBox)f.Controls.Find("cbType", true).Single()).SelectedIndex = (int)InheritanceType.TPC);
                    Assert.Equal(InheritanceType.TPC, inheritance.Type);
                    // A table-per-hierarchy derived class whose condition alone names the discriminator keeps it on OK.
                    EntityClass customer = (EntityClass)model.Classes.Single(c => c.Name.EndsWith("customers"));
                    EntityClass gold = (EntityClass)model.CreateNewClass();
                    model.AddClass(gold);
                    gold.Name = "Gold";
                    var goldTable = new EntityDeveloper.EntityFramework.Mapping.EntityTableMapping(gold, customer.ClassMapping.GetDefaultStorageEntity());
                    goldTable.Conditions.Add(new EntityDeveloper.EntityFramework.Mapping.ConditionMapping { Column = (EntityDeveloper.EntityFramework.Storage.StorageColumn)customer.ClassMapping.GetDefaultStorageEntity().Columns.Single(c => c.Name == "name"), Value = "gold" });
                    gold.ClassMapping.TableMappings.Add(goldTable);
                    var tph = new EntityInheritance(customer, gold) { Type = InheritanceType.TPH };
                    model.AddInheritance(tph);
                    Edit(() => dialogs.ShowInheritanceEditor(tph, true, new List<BaseClass>(), true), f => { });
                    Assert.Equal("name gold", string.Join(",", gold.ClassMapping.GetDefaultTableMapping().Conditions.Select(c => c.Column.Name + " " + c.Value)));
                    Class order = model.Classes.Single(c => c.Name.EndsWith("orders"));
                    Edit(() => dialogs.ShowClassEditor(order, true, false, false), f => SetText(f, "tbName", "Purchase"));
                    Assert.Equal("Purchase", order.Name);
                    Property note = order.Properties.Single(p => p.Name == "note");
                    Edit(() => dialogs.ShowPropertyEditor(note, true, false), f => SetText(f, "tbName", "Remark"));
                    Assert.Equal("Remark", note.Name);
                    Assert.Equal(50, ((EntityProperty)note).MaxLength);
                    // Mapping details: the note column is unmapped by choosing (None) for it in the column grid.
                    Edit(() => { dialogs.ShowMappingDetailsDialog(order); return true; }, f =>
                    {
                        DataGridView grid = (DataGridView)f.Controls.Find("dgColumnsMapping", true).Single();
                        grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((string)r.Cells["clColumn"].Value).StartsWith("note")).Cells["clProperty"];
                        grid.BeginEdit(false);
                        ((ComboBox)grid.EditingControl).SelectedItem = "(None)";
                        grid.EndEdit();
                    });
                    Assert.DoesNotContain(((EntityClass)order).ClassMapping.TableMappings.Single().ColumnMappings, m => m.Column.Name == "note");
                    Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model properties edit", true), f => SetText(f, "tbNamespace", "SalesModel"));
                    Assert.Equal("SalesModel", model.Namespace);
                    Association association = model.Associations.Single();
                    Edit(() => dialogs.ShowAssociationEditor(association, false), f => SetText(f, "tbName", "CustomerPurchases"));
                    Assert.Equal("CustomerPurchases", association.Name);
                    ComplexType address = model.CreateNewComplexType();
                    address.Name = "Address";
                    model.AddComplexType(address);
                    Edit(() => dialogs.ShowComplexTypeEditor(address, true, false), f => SetText(f, "tbName", "Location"));
                    Assert.Equal("Location", address.Name);
                    Method method = model.CreateNewMethod();
                    method.Name = "GetOrders";
                    model.AddMethod(method);
                    Edit(() => dialogs.ShowMethodEditor(method, true, false), f => SetText(f, "tbMethodName", "FindOrders"));
                    Assert.Equal("FindOrders", method.Name);
                    // Stored procedure mapping binds an update procedure's parameters to an identity key by name, and an
                    // insert procedure's one parameter, by position, to the property the key's identity leaves.
                    ((EntityProperty)customer.Properties.Single(p => p.Name == "id")).StoreGeneratedPattern = StoreGeneratedPattern.Identity;
                    foreach (var procedure in new[] { new { Mapping = (EntityClassMethodMapping)customer.UpdateMethodMapping, Parameters = new[] { "id", "name" } },
                        new { Mapping = (EntityClassMethodMapping)customer.InsertMethodMapping, Parameters = new[] { "text" } } })
                    {
                        var function = new EntityDeveloper.EntityFramework.Storage.StorageFunction { Name = "set_customer" };
                        foreach (string parameter in procedure.Parameters)
                            function.InsertParameter(function.Parameters.Count, new EntityDeveloper.EntityFramework.Storage.StorageParameter(parameter));
                        procedure.Mapping.Function = function;
                        typeof(EntityClassMethodMapping).GetMethod("MapArguments", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(procedure.Mapping, null);
                        Assert.Equal(procedure.Parameters.Length == 1 ? "text name" : "id id,name name", string.Join(",", procedure.Mapping.ArgumentMappings.Select(a => a.Parameter.Name + " " + a.Property?.Name)));
                    }
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // The editors of the storage model (table, column, defining query, constraint, stored
        // procedure) open for their objects and OK saves the edit.
        [Fact]
        public void StorageEditorsSaveTheirChange()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ef8s_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityContextModel model = ImportedModel(dir, "CREATE TABLE customers (id int PRIMARY KEY, name varchar(50), memo text);" +
                        "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id));" +
                        "CREATE TABLE notes (id int PRIMARY KEY)");
                    object dialogs = model.GetDialogProvider();
                    Func<string, object, bool> show = (name, storageObject) => (bool)dialogs.GetType().GetMethod(name).Invoke(dialogs, new[] { storageObject, true });
                    var customers = model.StorageModel.Entities.Single(t => t.Name == "customers");
                    Edit(() => show("ShowEntityEditor", customers), f => SetText(f, "tbName", "clients"));
                    Assert.Equal("clients", customers.Name);
                    var constraint = model.StorageModel.Relations.Cast<EntityDeveloper.EntityFramework.Storage.StorageRelation>().Single();
                    Edit(() => show("ShowRelationEditor", constraint), f => SetText(f, "tbName", "FK_orders_clients"));
                    Assert.Equal("FK_orders_clients", constraint.Name);
                    var name = customers.Columns.Single(c => c.Name == "name");
                    Edit(() => show("ShowColumnEditor", name), f =>
                    {
                        CheckBox nullable = (CheckBox)f.Controls.Find("nullableCheckBox", true).Single();
                        nullable.Focus();
                        nullable.Checked = false;
                        f.Controls.Find("tbName", true).Single().Focus();
                        SetText(f, "tbName", "full_name");
                    });
                    Assert.Equal("full_name", name.Name);
                    Assert.False(name.Nullable);
                    // A column whose type the column editor does not list (text, as a model file may give it) keeps its type.
                    var memo = (EntityDeveloper.EntityFramework.Storage.StorageColumn)customers.Columns.Single(c => c.Name == "memo");
                    memo.DataType = "text";
                    Edit(() => show("ShowColumnEditor", memo), f => SetText(f, "tbName", "remark"));
                    Assert.Equal("remark", memo.Name);
                    Assert.Equal("text", memo.DataType);
                    // A table defined by a query: the query is edited as SQL text, its columns kept as they are.
                    var notes = (EntityDeveloper.EntityFramework.Storage.StorageEntity)model.StorageModel.Entities.Single(t => t.Name == "notes");
                    notes.DefiningQuery = "SELECT id FROM orders";
                    Edit(() => show("ShowEntityEditor", notes), f => SetText(f, "sqlTextBox", "SELECT id FROM customers"));
                    Assert.Equal("SELECT id FROM customers", notes.DefiningQuery);
                    var procedure = new EntityDeveloper.EntityFramework.Storage.StorageFunction { Name = "get_orders" };
                    model.StorageModel.Functions.Add(procedure);
                    Edit(() => show("ShowFunctionEditor", procedure), f => SetText(f, "tbFunctionName", "find_orders"));
                    Assert.Equal("find_orders", procedure.Name);
                    // A function with command text opens in the SQL editor, whose parameters page reads the model's types.
                    procedure.CommandText = "SELECT id FROM orders";
                    Edit(() => show("ShowFunctionEditor", procedure), f => SetText(f, "sqlTextBox", "SELECT id FROM customers"));
                    Assert.Equal("SELECT id FROM customers", procedure.CommandText);
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static string[] Columns(string cs, string table)
        {
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            vendor.Open();
            try { return new LazyDbDataSource(vendor, false).Schemas.Single().Tables.SingleOrDefault(t => t.Name == table)?.Columns.Select(c => c.Name).ToArray(); }
            finally { vendor.Close(); }
        }
    }
}
