using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.Project;
using EntityDeveloper.UpdatingServices;
using Backend.Tests.Core;
using Backend.Tests.UI;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // The EntityDAC plug-in (part 049): a model made through the plug-in's descriptor is
    // saved as .enml and opens back with its classes, properties, their field types and keys.
    [Collection("Program")]
    public class EntityDACTests
    {
        [Fact]
        public void ModelSavesAndOpens()
        {
            // A GUID in the name keeps runs from meeting each other's files.
            string file = Path.Combine(Path.GetTempPath(), "dac_" + Guid.NewGuid().ToString("N") + ".enml");
            try
            {
                EntityDacModelDescriptor descriptor = new EntityDacModelDescriptor();
                // The temporary file uses this extension, so the descriptor must offer it.
                Assert.Contains(".enml", descriptor.FileExtensions);
                EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                model.Name = "ShopModel";
                model.ContextName = "ShopContext";
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                ((EntityClass)order).Source = "ORDERS";
                foreach (string name in new[] { "Id", "Note" })
                {
                    Property property = model.CreateNewProperty();
                    order.AddProperty(property);
                    property.Name = name;
                }
                // The indexes follow the order in which the properties were added.
                order.Properties[0].Type = EntityDataType.Integer;
                order.Properties[0].PrimaryKey = true;
                order.Properties[1].Type = EntityDataType.WideString;
                Services.GetModelSerializer(model).Save(file);
                // The raw text is checked before reloading, so a missing table source cannot be
                // hidden by a default on load.
                Assert.Contains("ORDERS", File.ReadAllText(file));

                // A fresh model from the same descriptor means nothing carries over from the saved
                // one.
                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                // Loading sets the model's file name to the loaded path.
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopModel", loaded.Name);
                Assert.Equal("ShopContext", loaded.ContextName);
                EntityClass orderLoaded = (EntityClass)loaded.Classes.Single();
                Assert.Equal("Order", orderLoaded.Name);
                Assert.Equal("ORDERS", orderLoaded.Source);
                Assert.Equal(new[] { "Id", "Note" }, orderLoaded.Properties.Select(p => p.Name).ToArray());
                Assert.Equal(EntityDataType.Integer, orderLoaded.Properties[0].Type);
                Assert.True(orderLoaded.Properties[0].PrimaryKey);
                Assert.Equal(EntityDataType.WideString, orderLoaded.Properties[1].Type);
            }
            finally
            {
                // The model settings file saved beside the model is removed as well. File.Delete
                // does not fail when either file is absent.
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // Model > Validate in the running program lists the plug-in's errors and warnings.
        [Fact]
        public void Validate_ListsModelErrors()
        {
            string file = Path.Combine(Path.GetTempPath(), "dacv_" + Guid.NewGuid().ToString("N") + ".enml");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    model.FullFileName = file;
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    foreach (string name in new[] { "Total", "Sum" })
                    {
                        Property property = model.CreateNewProperty();
                        order.AddProperty(property);
                        property.Name = name;
                        ((EntityProperty)property).Source = "TOTAL";
                    }
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                    IErrorListService errors = ServiceManager.ErrorList;
                    // Only entries in the Error category are collected.
                    string[] found = Enumerable.Range(0, errors.Count).Where(i => errors[i].Category == ErrorCategory.Error).Select(i => errors[i].Description).ToArray();
                    // The messages are compared word for word, so any rewording in the plug-in
                    // breaks these asserts.
                    Assert.Contains("Class 'Order' has no primary key.", found);
                    Assert.Contains("The property Source 'TOTAL' in the class 'Order' has been used already.", found);
                });
            }
            finally
            {
                // The project leaves its .edps beside the model file. File.Delete does nothing
                // when the file is missing.
                File.Delete(Path.ChangeExtension(file, ".edps"));
            }
        }

        // Update Model From Database (the plug-in's model builder) reads a database into
        // the model: tables as classes with their sources, columns as typed properties with the
        // key, the foreign key as an association. Here SQLite; PostgreSQL and MariaDB below.
        [Fact]
        public void UpdateModelFromDatabase_SQLite()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dacdb_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            try
            {
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = ShopSql("INTEGER", "REAL");
                    cmd.ExecuteNonQuery();
                }
                // The setup connection is closed before the model builder opens its own connection
                // on the same file.
                setup.Close();
                // SQLite's INTEGER and REAL read back as Int64 and Double. Tables sit in the
                // schema main.
                ReadsShop(setup, "main.orders", EntityDataType.Int64, EntityDataType.Double);
            }
            finally
            {
                // Forcing a collection and running finalizers lets objects still holding the
                // database file let go of it before the directory is deleted. An IOException that
                // remains is ignored, so cleanup never hides the test's own outcome.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Model first, the plug-in's mapper gives the new class its table and columns (the
        // table named in the plural); Update Database From Model (its model-to-database converter
        // and differences rejector) creates them in a SQLite database.
        [Fact]
        public void UpdateDatabaseFromModel_SQLite()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dacmf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            try
            {
                ShellRunner.Run(main =>
                {
                    ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    // Both the target server and storage synchronization are set before any class
                    // is added, so the mapper sees every later edit.
                    model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer = SQLiteServerInfo.Instance;
                    model.Settings.ModelFirstSettings.StorageSynchronizationEnabled = true;
                    // The model's project carries its edits to the model-first mapper.
                    ModelProject project = ModelProjectManager.Current.CreateProject(Path.Combine(dir, "Shop.enml"), model, false);
                    // The project is removed in finally so that it does not stay open in the
                    // shared program for later tests.
                    try
                    {
                        Class customer = model.CreateNewClass();
                        model.AddClass(customer);
                        customer.Name = "Customer";
                        foreach (string name in new[] { "Id", "Name" })
                        {
                            Property property = model.CreateNewProperty();
                            customer.AddProperty(property);
                            property.Name = name;
                        }
                        customer.Properties[0].Type = EntityDataType.Integer;
                        customer.Properties[0].PrimaryKey = true;
                        customer.Properties[1].Type = EntityDataType.WideString;
                        customer.Properties[1].MaxLength = 50;
                        // A text default with an apostrophe becomes a SQL literal with it doubled.
                        customer.Properties[1].DefaultValue = "O'Brien";

                        // The wizard has to reach its script page, which means it produced a
                        // script for the differences.
                        Assert.Contains("UpdateWizScriptPage", UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateToDatabase));
                        // The class Customer maps to the plural table Customers.
                        DbTable table = UpdateWizardTests.Table(cs, "Customers");
                        Assert.Equal(new[] { "Id", "Name" }, table.Columns.Select(c => c.Name));
                        Assert.Equal("Id", Assert.Single(table.PrimaryKey.Columns).Name);
                        Assert.Equal(50, table.Columns[1].MaxLength);

                        // With a key column rule naming the entity, renaming the class renames the key column by the
                        // member naming rules, as adding the key named it.
                        model.Settings.ModelFirstSettings.DbObjectMemberRules.CodeCase = NameCase.Upper;
                        model.Settings.ModelFirstSettings.PrimaryKeyColumnRule = "%entity name%_%property name%";
                        customer.Name = "Client";
                        // With the class renamed, the rule joins "Client" and "Id" as "Client_Id",
                        // and the upper-case code case turns it into "CLIENT_ID".
                        Assert.Equal("CLIENT_ID", ((EntityProperty)customer.Properties[0]).Source);
                    }
                    finally { ModelProjectManager.Current.RemoveProject(project); }
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // A property added to a model from the database with a column name
        // (Source) and no server type reaches the database with Update Database From Model, under
        // that name and with the type its .NET type gives (SQLite; the converter is the same for
        // every server).
        [Fact]
        public void UpdateDatabaseFromModel_AddsNamedColumnWithoutServerType()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dacsrc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            try
            {
                Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                setup.Open();
                using (var cmd = setup.Connection.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE products (id INTEGER PRIMARY KEY)";
                    cmd.ExecuteNonQuery();
                }
                setup.Close();
                ShellRunner.Run(main =>
                {
                    ContextModel model = DesignerInUseTests.FromDatabase(setup);
                    EntityProperty stock = (EntityProperty)model.GetActionProvider().AddNewProperty(model.Classes.Single(), true);
                    stock.Name = "Stock";
                    stock.Type = EntityDataType.Integer;
                    // The lower-case Source has to match the column name asserted below exactly.
                    stock.Source = "stock";
                    UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                    // The new column comes after the existing id.
                    Assert.Equal(new[] { "id", "stock" }, UpdateWizardTests.Table(cs, "products").Columns.Select(c => c.Name));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // Model > Generate Code runs the plug-in's templates: code-mapped entities with their
        // metadata classes, attribute-mapped entities, XML-mapped entities with the mapping file,
        // each with the context.
        [Fact]
        public void Generate_WritesTheTemplatesOutput()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dacgen_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityDacModelDescriptor descriptor = new EntityDacModelDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Name = "Shop";
                    model.ContextName = "ShopContext";
                    model.FullFileName = Path.Combine(dir, "Shop.enml");
                    Class customer = model.CreateNewClass();
                    model.AddClass(customer);
                    customer.Name = "Customer";
                    ((EntityClass)customer).Source = "CUSTOMERS";
                    foreach (string name in new[] { "Id", "Name" })
                    {
                        Property property = model.CreateNewProperty();
                        customer.AddProperty(property);
                        property.Name = name;
                    }
                    customer.Properties[0].Type = EntityDataType.Integer;
                    customer.Properties[0].PrimaryKey = true;
                    ((EntityProperty)customer.Properties[1]).Source = "CUST_NAME";
                    customer.Properties[1].Type = EntityDataType.WideString;
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);

                    // Each template writes the unit Shop.pas, so they run one at a time.
                    List<string> units = new List<string>();
                    foreach (PredefinedTemplateDescriptor template in descriptor.GetPredefinedTemplates().Where(t => t.Name.EndsWith("MappedEntity")))
                    {
                        // Clearing the templates leaves exactly one in use per run.
                        model.Settings.Templates.Clear();
                        model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText, IsUsed = true });
                        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                        // The unit is read right after each run, before the next template
                        // overwrites it.
                        units.Add(File.ReadAllText(Path.Combine(dir, "Shop.pas")));
                    }
                    // Three templates are expected to end in MappedEntity: code, attribute and XML
                    // mapped.
                    Assert.Equal(3, units.Count);
                    Assert.All(units, u => Assert.Contains("TCustomer = class", u));
                    Assert.All(units, u => Assert.Contains("property Customers: TList", u));
                    // The two fragments are each searched anywhere in the unit.
                    Assert.Contains(units, u => u.Contains("class function TCustomerMetadata.TableName") && u.Contains("Result := 'CUST_NAME';"));
                    Assert.Contains(units, u => u.Contains("[Table('CUSTOMERS')]") && u.Contains("[Column('CUST_NAME')]"));
                    // Shop.xml is read once after the loop.
                    Assert.Contains("<property name=\"Name\" column=\"CUST_NAME\" />", File.ReadAllText(Path.Combine(dir, "Shop.xml")));
                    // Generated documents are closed without saving, so no save prompt is left in
                    // the shared program.
                    ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Each of the seven id generators offered for a key property in the Properties window
        // is chosen there, gets its setting edited and opens back from the saved .enml.
        [Fact]
        public void IdGeneratorsChosenInPropertyGridSave()
        {
            string file = Path.Combine(Path.GetTempPath(), "dacgen_" + Guid.NewGuid().ToString("N") + ".enml");
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityDacModelDescriptor descriptor = new EntityDacModelDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Name = "ShopModel";
                    model.ContextName = "ShopContext";
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    Property id = model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = EntityDataType.Integer;
                    id.PrimaryKey = true;
                    ServiceManager.Commands.InvokeCommand("ShowProperties", "Standard", null);
                    ServiceManager.PropertyBrowser.SelectedObject = id;
                    PropertyGrid grid = FindGrid(((IToolWindow)ServiceManager.PropertyBrowser.Window).HostedControl);
                    // The IdGenerator item is looked up again on every use, since setting a value
                    // or refreshing the grid can replace its items. A GridItem held from before
                    // could be stale.
                    Func<GridItem> item = () =>
                    {
                        GridItem root = grid.SelectedGridItem;
                        // Climbing to the root lets the search cover the whole grid whatever item
                        // is selected. It needs a selected item to start from.
                        while (root.Parent != null)
                            root = root.Parent;
                        return All(root).First(i => i.PropertyDescriptor != null && i.PropertyDescriptor.Name == "IdGenerator");
                    };
                    System.ComponentModel.TypeConverter converter = item().PropertyDescriptor.Converter;
                    // The standard values include null (no generator), which is dropped. The
                    // remaining order must match the list on the next line exactly.
                    string[] kinds = converter.GetStandardValues((System.ComponentModel.ITypeDescriptorContext)item()).Cast<IdGenerator>()
                        .Where(g => g != null).Select(g => converter.ConvertToString(g)).ToArray();
                    Assert.Equal(new[] { "Identity", "Increment", "Sequence", "TableHiLo", "SequenceHiLo", "Guid", "Custom" }, kinds);
                    foreach (string kind in kinds)
                    {
                        item().PropertyDescriptor.SetValue(id, converter.ConvertFromString((System.ComponentModel.ITypeDescriptorContext)item(), kind));
                        grid.Refresh();
                        GridItem fires = item().GridItems.Cast<GridItem>().SingleOrDefault(i => i.Label == "Generator Fires");
                        // Identity is the only kind allowed to have no Generator Fires entry.
                        // Every other kind must show one.
                        Assert.True(fires != null || kind == "Identity", kind);
                        if (fires != null)
                            fires.PropertyDescriptor.SetValue(id.IdGenerator, EntityGeneratorFires.OnSave);
                        // The same file is overwritten for each kind, so each reload checks only
                        // the kind just chosen.
                        Services.GetModelSerializer(model).Save(file);

                        EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                        Services.GetModelSerializer(loaded).Load(file);
                        IdGenerator generator = loaded.Classes.Single().Properties.Single().IdGenerator;
                        // Comparing the Type objects requires the reload to build the very same
                        // generator class.
                        Assert.Same(id.IdGenerator.GetType(), generator.GetType());
                        Assert.Equal(kind, generator.Name);
                        if (fires != null)
                            Assert.Equal("OnSave", generator.Parameters["GeneratorFires"]);
                    }
                });
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        private static IEnumerable<GridItem> All(GridItem item)
        {
            // Pre-order: the item first, then all its descendants.
            return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(All));
        }

        private static PropertyGrid FindGrid(Control parent)
        {
            // The search is depth first. It returns the parent itself when it is a grid, and null
            // when there is no grid anywhere below it.
            return parent as PropertyGrid ?? parent.Controls.Cast<Control>().Select(FindGrid).FirstOrDefault(g => g != null);
        }

        // Opens a dialog with show, lets change edit the form it shows and presses OK; the dialog
        // must report the change as saved.
        private static void Edit(Func<bool> show, Action<Form> change)
        {
            Exception failure = null;
            Form edited = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // The last visible modal form on this thread is the topmost dialog. Forms that
                // need Invoke belong to other threads and are skipped.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !f.InvokeRequired && f.Modal && f.Visible);
                if (form == null)
                    return;
                // Any modal form found after the first one was edited means OK did not close it.
                // The form is closed so that show returns and the failure can be reported.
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
                    // Clicked after this tick, so the timer still ticks while a message is shown.
                    Button ok = Find<Button>(form, "btOK");
                    form.BeginInvoke((Action)ok.PerformClick);
                }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            bool saved;
            // The timer is disposed even when show throws, so it never acts on a dialog opened
            // later.
            try { saved = show(); }
            finally { timer.Dispose(); }
            // The recorded failure is thrown before saved is checked, so the real cause shows
            // instead of a bare false.
            if (failure != null)
                throw failure;
            Assert.True(saved);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws when no control of that name and type exists, so a renamed control
            // fails the test at once.
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        private static void Enter(Form form, string box, string text)
        {
            // Find with child search returns every match by name. Only the first visible one is
            // typed into.
            Control edit = form.Controls.Find(box, true).First(c => c.Visible);
            edit.Focus();
            edit.Text = text;
            // Leaving the box (for OK) writes it through its binding.
            foreach (Binding binding in edit.DataBindings)
                binding.WriteValue();
        }

        // Each editor of the plug-in's dialog provider opens on its object in the running
        // program and keeps the change confirmed with OK: class, property, method, association,
        // inheritance, enum type, complex type, class mapping, model properties.
        [Fact]
        public void EditorDialogsSaveTheirChanges()
        {
            ShellRunner.Run(main =>
            {
                EntityContextModel model = (EntityContextModel)new EntityDacModelDescriptor().CreateContextModel();
                model.Name = "Shop";
                model.ContextName = "ShopContext";
                ModelDialogProvider dialogs = Services.GetDialogProvider(model);
                Func<string, EntityClass> newClass = name =>
                {
                    EntityClass cls = (EntityClass)model.CreateNewClass();
                    model.AddClass(cls);
                    cls.Name = name;
                    Property key = model.CreateNewProperty();
                    cls.AddProperty(key);
                    key.Name = "Id";
                    key.Type = EntityDataType.Integer;
                    key.PrimaryKey = true;
                    return cls;
                };
                EntityClass order = newClass("Order"), customer = newClass("Customer"), vip = newClass("Vip");

                Edit(() => dialogs.ShowClassEditor(customer, true, false, false), f => Enter(f, "tbName", "Client"));
                Assert.Equal("Client", customer.Name);
                EntityProperty id = (EntityProperty)order.Properties[0];
                Edit(() => dialogs.ShowPropertyEditor(id, true, false), f => Enter(f, "tbSource", "ORDER_ID"));
                Assert.Equal("ORDER_ID", id.Source);

                Method method = model.CreateNewMethod();
                model.AddMethod(method);
                method.Name = "GetOrders";
                Edit(() => dialogs.ShowMethodEditor(method, true, false), f => Enter(f, "tbSource", "get_orders"));
                Assert.Equal("get_orders", ((EntityMethod)method).Source);

                Association association = model.CreateNewAssociation();
                association.Parent.RelationClass = customer;
                association.Child.RelationClass = order;
                association.Child.Multiplicity = Multiplicity.Many;
                Edit(() => dialogs.ShowAssociationEditor(association, true), f => Enter(f, "tbName1", "Orders"));
                // The box tbName1 edits the name of the parent end.
                Assert.Equal("Orders", association.Parent.Name);

                Inheritance inheritance = model.CreateNewInheritance();
                inheritance.BaseClass = customer;
                inheritance.DerivedClass = vip;
                Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, new List<BaseClass>(), true),
                    f => Find<ComboBox>(f, "cbInheritenceType").SelectedItem = Inheritance.TypeDescriptions[(int)InheritanceType.TablePerType]);
                Assert.Equal(InheritanceType.TablePerType, inheritance.Type);

                EnumType status = model.CreateNewEnumType();
                model.AddEnumType(status);
                status.Name = "Status";
                Edit(() => dialogs.ShowEnumTypeEditor(status), f => Enter(f, "tbName", "OrderStatus"));
                Assert.Equal("OrderStatus", status.Name);

                ComplexType address = model.CreateNewComplexType();
                model.AddComplexType(address);
                address.Name = "Address";
                Edit(() => dialogs.ShowComplexTypeEditor(address), f => Enter(f, "tbName", "PostalAddress"));
                Assert.Equal("PostalAddress", address.Name);

                Edit(() => dialogs.ShowClassMappingDitailsDialog(order), f => Enter(f, "tbTable", "ORDERS"));
                Assert.Equal("ORDERS", order.Source);

                Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model properties edit", true), f => Enter(f, "tbContextName", "StoreContext"));
                Assert.Equal("StoreContext", model.ContextName);
            });
        }

        // Model > New Association with the dialog's defaults ("Add foreign key
        // properties to the child class" ticked) adds the association and the child's foreign key
        // property, which a key with an id generator gives; both open back from the saved .enml.
        [Fact]
        public void NewAssociation_AddsForeignKeyProperty()
        {
            string file = Path.Combine(Path.GetTempPath(), "dacfk_" + Guid.NewGuid().ToString("N") + ".enml");
            try
            {
                ShellRunner.Run(main =>
                {
                    EntityDacModelDescriptor descriptor = new EntityDacModelDescriptor();
                    EntityContextModel model = (EntityContextModel)descriptor.CreateContextModel();
                    model.Name = "Shop";
                    foreach (string name in new[] { "Customer", "Order" })
                    {
                        Class cls = model.CreateNewClass();
                        model.AddClass(cls);
                        cls.Name = name;
                        Property key = model.CreateNewProperty();
                        cls.AddProperty(key);
                        key.Name = "Id";
                        key.Type = EntityDataType.Integer;
                        key.PrimaryKey = true;
                        key.IdGenerator = new EntityIdentityGenerator();
                    }
                    // Nothing is changed in the dialog, so its defaults are accepted. show reports
                    // success only when an association was returned.
                    Edit(() => model.GetActionProvider().AddNewAssociation() != null, f => { });
                    Services.GetModelSerializer(model).Save(file);

                    EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(file);
                    Association association = loaded.Associations.Single();
                    Assert.Equal("Customer", association.Parent.RelationClass.Name);
                    // The foreign key property is named from the parent class and its key:
                    // "Customer" + "Id" gives "CustomerId".
                    Assert.Equal("CustomerId", association.Child.Properties.Single().Name);
                    // The foreign key property is added after the child's own key.
                    Assert.Equal(new[] { "Id", "CustomerId" }, association.Child.RelationClass.Properties.Select(p => p.Name));
                });
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        /// <summary>
        /// Both statements go in one command text, separated by ';'. The same integer type is used
        /// for the keys and for orders.customer, and the single REFERENCES gives the builder
        /// exactly one foreign key, hence one association.
        /// </summary>
        internal static string ShopSql(string integer, string real)
        {
            return "CREATE TABLE customers (id " + integer + " PRIMARY KEY, name VARCHAR(50) NOT NULL);" +
                "CREATE TABLE orders (id " + integer + " PRIMARY KEY, customer " + integer + " NOT NULL REFERENCES customers(id), total " + real + ")";
        }

        internal static void ReadsShop(Vendor vendor, string source, EntityDataType integer, EntityDataType real)
        {
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                model.Connection.ProviderName = vendor.InvariantName;
                model.Connection.ConnectionString = vendor.ConnectionString;
                // Class names are expected without a schema prefix ("Orders"), while Source still
                // carries the schema.
                model.Settings.DatabaseFirstSettings.UseSchemaAsPrefix = false;
                UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);

                // The names are sorted because the order in which tables are read is not fixed
                // here.
                Assert.Equal(new[] { "Customers", "Orders" }, model.Classes.Select(c => c.Name).OrderBy(n => n));
                EntityClass order = (EntityClass)model.Classes.Single(c => c.Name == "Orders");
                Assert.Equal(source, order.Source);
                // Properties follow column order, and the names come from the columns: id,
                // customer, total become Id, Customer, Total.
                Assert.Equal(new[] { "Id", "Customer", "Total" }, order.Properties.Select(p => p.Name));
                Assert.Equal(new object[] { integer, integer, real }, order.Properties.Select(p => p.Type));
                Assert.Equal(new[] { true, false, false }, order.Properties.Select(p => p.PrimaryKey));
                Association association = model.Associations.Single();
                Assert.Equal("Customers", association.Parent.RelationClass.Name);
                // The child end must be the same class instance found by name, not a copy.
                Assert.Same(order, association.Child.RelationClass);
            });
        }
    }
}

namespace Backend.Tests.Orm
{
    /// <summary>
    /// xUnit runs tests of one collection one after another. That keeps tests driving the shared
    /// running program from overlapping. The fixture gives every test in this class one server.
    /// </summary>
    [Collection("Program")]
    public class EntityDACPgSqlTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public EntityDACPgSqlTests(PgSqlServer server) { this.server = server; }

        [Fact]
        public void UpdateModelFromDatabase_PgSql()
        {
            // The types int and float8 are PostgreSQL's. They are expected to read back as Integer
            // and Double, with the source in the public schema.
            Vendor vendor = server.NewDatabase(EntityDACTests.ShopSql("int", "float8"));
            // The setup connection is closed, so the model builder reads through its own
            // connection made from the vendor's connection string.
            vendor.Close();
            EntityDACTests.ReadsShop(vendor, "public.orders", EntityDataType.Integer, EntityDataType.Double);
        }
    }

    [Collection("Program")]
    public class EntityDACMySqlTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public EntityDACMySqlTests(MySqlServer server) { this.server = server; }

        [Fact]
        public void UpdateModelFromDatabase_MariaDB()
        {
            // On MariaDB the schema is the database itself. The expected source is therefore
            // prefixed with the database named in the connection string.
            Vendor vendor = server.NewDatabase(EntityDACTests.ShopSql("int", "double"));
            vendor.Close();
            EntityDACTests.ReadsShop(vendor, vendor.GetConnectionStringDatabase() + ".orders", EntityDataType.Integer, EntityDataType.Double);
        }
    }
}
