using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.Project;
using EntityDeveloper.NHibernate;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // The NHibernate plug-in (part 038, assembly EntityDeveloper.Orm.NHibernate): the descriptor
    // the program's configuration names for "NHibernate" makes a model that is saved as .hbml (a
    // hibernate-mapping document, with its settings file) and opens back with its class, key and
    // properties.
    [Collection("Program")]
    public class NHibernateTests
    {
        [Fact]
        public void ModelSavesAndOpens()
        {
            string file = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N") + ".hbml");
            try
            {
                XDocument config = XDocument.Load(typeof(EdGenericConfiguration).Assembly.Location + ".config");
                string typeName = config.Root.Element(EdGenericConfiguration.SectionName).Element("ormProviders").Elements("add")
                    .Single(e => (string)e.Attribute("name") == "NHibernate").Attribute("type").Value;
                HibernateModelDescriptor descriptor = (HibernateModelDescriptor)Activator.CreateInstance(Type.GetType(typeName, true), true);
                Assert.Contains(".hbml", descriptor.FileExtensions);
                HibernateContextModel model = (HibernateContextModel)descriptor.CreateContextModel();
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                Property id = model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = HibernateType.Int32;
                id.PrimaryKey = true;
                Property number = model.CreateNewProperty();
                order.AddProperty(number);
                number.Name = "Number";
                number.Type = HibernateType.String;
                // Order 1 - 1 Invoice and Order 1 - * Invoice: written as one-to-one at both ends and as a set with its
                // many-to-one, read back as the same two associations.
                Class invoice = model.CreateNewClass();
                model.AddClass(invoice);
                invoice.Name = "Invoice";
                Property invoiceId = model.CreateNewProperty();
                invoice.AddProperty(invoiceId);
                invoiceId.Name = "Id";
                invoiceId.Type = HibernateType.Int32;
                invoiceId.PrimaryKey = true;
                foreach (Multiplicity multiplicity in new[] { Multiplicity.One, Multiplicity.Many })
                {
                    Association association = model.CreateNewAssociation();
                    association.Parent.RelationClass = order;
                    association.Child.RelationClass = invoice;
                    association.Parent.Name = multiplicity == Multiplicity.Many ? "Owner" : "Order";
                    association.Child.Name = multiplicity == Multiplicity.Many ? "Invoices" : "Invoice";
                    association.Parent.Multiplicity = Multiplicity.One;
                    association.Child.Multiplicity = multiplicity;
                    model.AddAssociation(association);
                }
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("<class name=\"Order\"", File.ReadAllText(file));
                Assert.Contains("<one-to-one name=\"Invoice\"", File.ReadAllText(file));

                HibernateContextModel loaded = (HibernateContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Class orderLoaded = loaded.Classes.Single(c => c.Name == "Order");
                Assert.Equal(order.Guid, orderLoaded.Guid);
                Property idLoaded = orderLoaded.Properties.Single(p => p.PrimaryKey);
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(HibernateType.Int32, idLoaded.Type);
                Assert.Equal(HibernateType.String, orderLoaded.Properties.Single(p => p.Name == "Number").Type);
                Assert.Equal(new[] { "Order Invoice One", "Owner Invoices ZeroOrMore" }, loaded.Associations.Select(a => a.Parent.Name + " " + a.Child.Name + " " + a.Child.Multiplicity).OrderBy(n => n));
                // The names Model Explorer shows: a new association's, "Parent_Child".
                Assert.Equal(new[] { "Order_Invoice", "Order_Invoice1" }, loaded.Associations.Select(a => a.Name).OrderBy(n => n));
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // Import of mappings: an hbm.xml file becomes classes with their keys, properties and columns, and
        // a one-to-many set with its many-to-one (classes named within the mapping's namespace) one association.
        [Fact]
        public void HbmXmlImports()
        {
            string file = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N") + ".hbm.xml");
            try
            {
                File.WriteAllText(file,
                    "<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" namespace=\"Shop\" assembly=\"Shop\">" +
                    "<class name=\"Customer\" table=\"customers\">" +
                    "<id name=\"Id\" type=\"Int64\" column=\"customer_id\"><generator class=\"native\" /></id>" +
                    "<property name=\"Name\" type=\"String\"><column name=\"name\" length=\"50\" not-null=\"true\" /></property>" +
                    "<set name=\"Orders\" inverse=\"true\"><key column=\"customer_id\" /><one-to-many class=\"Order\" /></set>" +
                    "</class><class name=\"Order\"><id name=\"Id\" type=\"Int64\" />" +
                    "<many-to-one name=\"Customer\" class=\"Customer\" column=\"customer_id\" /></class></hibernate-mapping>");
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                HibernateActionProvider actions = (HibernateActionProvider)Services.GetActionProvider(model);
                Assert.Empty(actions.ImportMappingFiles(new[] { file }).Childs);

                HibernateClass customer = (HibernateClass)model.Classes.First();
                Assert.Equal("Customer", customer.Name);
                Assert.Equal("customers", customer.Table);
                HibernateProperty id = (HibernateProperty)customer.Properties.Single(p => p.PrimaryKey);
                Assert.Equal(HibernateType.Int64, id.Type);
                Assert.Equal("customer_id", id.Column.Name);
                HibernateProperty name = (HibernateProperty)customer.Properties.Single(p => p.Name == "Name");
                Assert.Equal(50, name.Column.Length);
                Assert.True(name.Column.NotNull);
                Association orders = model.Associations.Single();
                Assert.Equal(new object[] { customer, "Customer", model.Classes[1], "Orders", Multiplicity.Many },
                    new object[] { orders.Parent.RelationClass, orders.Parent.Name, orders.Child.RelationClass, orders.Child.Name, orders.Child.Multiplicity });

                // A map collection is read as the set is.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<set name=\"Orders\" inverse=\"true\"><key column=\"customer_id\" />", "<map name=\"Orders\" inverse=\"true\"><key column=\"customer_id\" /><index column=\"id\" type=\"Int64\" />").Replace("</set>", "</map>"));
                model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                Assert.Empty(((HibernateActionProvider)Services.GetActionProvider(model)).ImportMappingFiles(new[] { file }).Childs);
                Assert.Equal(HibernateCollectionType.Map, ((HibernateRelationProperty)model.Associations.Single().Child).CollectionType);

                // Relations declared on one side only keep their kind: the end the mapping implies is a collection for a
                // many-to-one, and a single object for a one-to-one and a one-to-many.
                File.WriteAllText(file,
                    "<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\" namespace=\"Shop\" assembly=\"Shop\">" +
                    "<class name=\"Order\"><id name=\"Id\" type=\"Int64\" /><one-to-one name=\"Invoice\" class=\"Invoice\" />" +
                    "<many-to-one name=\"Customer\" class=\"Customer\" column=\"customer_id\" />" +
                    "<set name=\"Notes\"><key column=\"order_id\" /><one-to-many class=\"Note\" /></set></class>" +
                    "<class name=\"Invoice\"><id name=\"Id\" type=\"Int64\" /></class><class name=\"Customer\"><id name=\"Id\" type=\"Int64\" /></class>" +
                    "<class name=\"Note\"><id name=\"Id\" type=\"Int64\" /></class></hibernate-mapping>");
                model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                Assert.Empty(((HibernateActionProvider)Services.GetActionProvider(model)).ImportMappingFiles(new[] { file }).Childs);
                Assert.Equal(new[] { "/Notes ZeroOrOne ZeroOrMore", "Customer/ One ZeroOrMore", "Invoice/ One ZeroOrOne" },
                    model.Associations.Select(a => a.Parent.Name + "/" + a.Child.Name + " " + a.Parent.Multiplicity + " " + a.Child.Multiplicity).OrderBy(n => n, StringComparer.Ordinal));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Import of mappings embedded in an assembly: its *.hbm.xml resources are read.
        [Fact]
        public void AssemblyMappingsImport()
        {
            string folder = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string mapping = Path.Combine(folder, "Shop.Product.hbm.xml");
                File.WriteAllText(mapping,
                    "<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\"><class name=\"Product\">" +
                    "<id name=\"Id\" type=\"Int32\" /><property name=\"Title\" type=\"String\" /></class></hibernate-mapping>");
                System.CodeDom.Compiler.CompilerParameters options = new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = Path.Combine(folder, "Shop.dll") };
                options.EmbeddedResources.Add(mapping);
                var results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, "namespace Shop { public class Product { public virtual int Id { get; set; } public virtual string Title { get; set; } } }");
                Assert.Empty(results.Errors);

                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                ((HibernateActionProvider)Services.GetActionProvider(model)).ImportMappingFiles(new[] { options.OutputAssembly });
                Class product = model.Classes.Single();
                Assert.Equal("Product", product.Name);
                Assert.Equal(new[] { "Id", "Title" }, product.Properties.Select(p => p.Name));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        // Model > Validate (job 4) in the running program: a class without a key is an error.
        [Fact]
        public void ValidateListsModelErrors()
        {
            string file = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N") + ".hbml");
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                    model.FullFileName = file;
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Validate", "EdModelCommands", null));
                    IErrorListService errors = ServiceManager.ErrorList;
                    Assert.Contains(Enumerable.Range(0, errors.Count).Select(i => errors[i]), e => e.Category == ErrorCategory.Error && e.Description == "Class 'Order' has no primary key.");
                    ServiceManager.Documents.CloseDocuments(null, Devart.Shell.SaveOptions.NoSave);
                });
            }
            finally
            {
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // Model > Generate Code (job 5) in the running program with the "NHibernate C#" and
        // "Fluent NHibernate" templates: entity classes and fluent mappings that compile, and the
        // model's hbm.xml mapping.
        [Fact]
        public void GenerateWritesClassesAndMapping()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ShellRunner.Run(mainForm =>
                {
                    HibernateModelDescriptor descriptor = new HibernateModelDescriptor();
                    HibernateContextModel model = (HibernateContextModel)descriptor.CreateContextModel();
                    model.Name = "Shop";
                    model.FullFileName = Path.Combine(dir, "Shop.hbml");
                    HibernateClass order = (HibernateClass)model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    order.Namespace = "Shop";
                    Property id = model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = HibernateType.Int32;
                    id.PrimaryKey = true;
                    foreach (PredefinedTemplateDescriptor template in descriptor.GetPredefinedTemplates().Where(t => t.Name == "NHibernate C#" || t.Name == "NHibernate FluentMapping C#"))
                        model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                    ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("ShopDiagram", model.Classes.ToList(), true);
                    Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Generate", "EdModelCommands", null));
                    ServiceManager.Documents.CloseDocuments(null, Devart.Shell.SaveOptions.NoSave);
                });
                var options = new System.CodeDom.Compiler.CompilerParameters { GenerateInMemory = true };
                options.ReferencedAssemblies.Add("System.Core.dll");
                options.ReferencedAssemblies.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FluentNHibernate.dll"));
                options.ReferencedAssemblies.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NHibernate.dll"));
                var results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromFile(options, Path.Combine(dir, "Shop.cs"), Path.Combine(dir, "ShopMapping.cs"));
                Assert.Empty(results.Errors);
                Assert.NotNull(results.CompiledAssembly.GetType("Shop.Order").GetProperty("Id"));
                Assert.NotNull(results.CompiledAssembly.GetType("Shop.OrderMap"));
                Assert.Contains("<class name=\"Order\" namespace=\"Shop\"", File.ReadAllText(Path.Combine(dir, "Shop.hbm.xml")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // The NHibernate configuration settings of the model's properties (job 7) are kept in the
        // model's settings file.
        [Fact]
        public void ConfigurationSettingsSaveAndOpen()
        {
            string file = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N") + ".hbml");
            try
            {
                HibernateModelDescriptor descriptor = new HibernateModelDescriptor();
                HibernateContextModel model = (HibernateContextModel)descriptor.CreateContextModel();
                HibernateConfigurationSettings settings = ((HibernateModelSettings)model.Settings).ConfigurationSettings;
                settings.ProxyFactory = HibernateConfigurationProxyFactory.LinFu;
                settings.DialectClass = "NHibernate.Dialect.SQLiteDialect";
                settings.ShowSQL = true;
                Services.GetModelSerializer(model).Save(file);

                HibernateContextModel loaded = (HibernateContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                HibernateConfigurationSettings loadedSettings = ((HibernateModelSettings)loaded.Settings).ConfigurationSettings;
                Assert.Equal(HibernateConfigurationProxyFactory.LinFu, loadedSettings.ProxyFactory);
                Assert.Equal("NHibernate.Dialect.SQLiteDialect", loadedSettings.DialectClass);
                Assert.True(loadedSettings.ShowSQL);
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // In the Properties window an id generator is chosen for the key and edited, and a
        // filter and a type definition are added to the model through their collection editors; all
        // three save with the .hbml model and open back.
        [Fact]
        public void GeneratorsFiltersTypeDefsEditInPropertyGridSave()
        {
            string file = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N") + ".hbml");
            try
            {
                ShellRunner.Run(main =>
                {
                    HibernateModelDescriptor descriptor = new HibernateModelDescriptor();
                    HibernateContextModel model = (HibernateContextModel)descriptor.CreateContextModel();
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Order";
                    Property id = model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = HibernateType.Int32;
                    id.PrimaryKey = true;
                    ServiceManager.Commands.InvokeCommand("ShowProperties", "Standard", null);
                    PropertyGrid grid = FindGrid(((IToolWindow)ServiceManager.PropertyBrowser.Window).HostedControl);
                    Func<string, GridItem> item = name =>
                    {
                        GridItem root = grid.SelectedGridItem;
                        while (root.Parent != null)
                            root = root.Parent;
                        return All(root).First(i => i.PropertyDescriptor != null && i.PropertyDescriptor.Name == name);
                    };

                    ServiceManager.PropertyBrowser.SelectedObject = id;
                    TypeConverter converter = item("IdGenerator").PropertyDescriptor.Converter;
                    Assert.Contains("seqhilo", converter.GetStandardValues((ITypeDescriptorContext)item("IdGenerator")).Cast<IdGenerator>()
                        .Where(g => g != null).Select(g => converter.ConvertToString(g)));
                    item("IdGenerator").PropertyDescriptor.SetValue(id, converter.ConvertFromString((ITypeDescriptorContext)item("IdGenerator"), "seqhilo"));
                    grid.Refresh();
                    GridItem sequence = item("IdGenerator").GridItems.Cast<GridItem>().Single(i => i.PropertyDescriptor.Name == "Sequence");
                    sequence.PropertyDescriptor.SetValue(id.IdGenerator, "order_seq");

                    ServiceManager.PropertyBrowser.SelectedObject = model;
                    foreach (string collection in new[] { "Filters", "TypeDefs" })
                    {
                        GridItem entry = item(collection);
                        UITypeEditor editor = (UITypeEditor)entry.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
                        Edit(() => { editor.EditValue((ITypeDescriptorContext)entry, new EditorService(grid), entry.Value); return true; },
                            form => Buttons(form).First(b => b.Text.Replace("&", "") == "Add").PerformClick());
                    }
                    model.TypeDefs.Single().FullTypeName = "NHibernate.Type.EnumStringType";
                    Services.GetModelSerializer(model).Save(file);

                    HibernateContextModel loaded = (HibernateContextModel)descriptor.CreateContextModel();
                    Services.GetModelSerializer(loaded).Load(file);
                    IdGenerator generator = loaded.Classes.Single().Properties.Single().IdGenerator;
                    Assert.IsType<SeqHiLoGenerator>(generator);
                    Assert.Equal("order_seq", generator.Parameters["sequence"]);
                    Assert.Equal("Filter1", loaded.Filters.Single().Name);
                    Assert.Equal("TypeDef1", loaded.TypeDefs.Single().Name);
                    Assert.Equal("NHibernate.Type.EnumStringType", loaded.TypeDefs.Single().FullTypeName);
                });
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        private static System.Collections.Generic.IEnumerable<GridItem> All(GridItem item)
        {
            return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(All));
        }

        private static System.Collections.Generic.IEnumerable<Button> Buttons(Control parent)
        {
            return parent.Controls.OfType<Button>().Concat(parent.Controls.Cast<Control>().SelectMany(Buttons));
        }

        // The grid's view, which shows the dialogs of the property editors.
        private class EditorService : IServiceProvider
        {
            private readonly Control grid;

            public EditorService(Control grid)
            {
                this.grid = grid;
            }

            public object GetService(Type serviceType)
            {
                return Descendants(grid).FirstOrDefault(serviceType.IsInstanceOfType);
            }

            private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
            {
                return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
            }
        }

        private static PropertyGrid FindGrid(Control parent)
        {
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
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (form == null)
                    return;
                if (edited != null)
                {
                    failure = failure ?? new Exception("still open: " + form.Text);
                    form.Close();
                    return;
                }
                edited = form;
                try
                {
                    change(form);
                    (form.Controls.Find("btOK", true).OfType<Button>().FirstOrDefault() ?? (Button)form.AcceptButton).PerformClick();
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

        private static void Enter(Form form, string box, string text)
        {
            TextBox textBox = form.Controls.Find(box, true).OfType<TextBox>().First();
            textBox.Focus();
            textBox.Text = text;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        // Each editor of the dialog provider opens on its object and saves what is edited in
        // it: class, property, complex type, enum type, method, association, inheritance, model
        // properties and the NHibernate configuration page of the model settings.
        [Fact]
        public void EditorDialogsSaveTheirChanges()
        {
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                ModelDialogProvider dialogs = Services.GetDialogProvider(model);
                Func<string, HibernateClass> newClass = name =>
                {
                    HibernateClass cls = (HibernateClass)model.CreateNewClass();
                    model.AddClass(cls);
                    cls.Name = name;
                    HibernateProperty key = (HibernateProperty)model.CreateNewProperty();
                    cls.AddProperty(key);
                    key.Name = "Id";
                    key.Type = HibernateType.Int32;
                    key.PrimaryKey = true;
                    return cls;
                };
                HibernateClass order = newClass("Order"), customer = newClass("Customer"), vip = newClass("Vip");

                Edit(() => dialogs.ShowClassEditor(order, true, false, false), f => Enter(f, "tbTable", "ORDERS"));
                Assert.Equal("ORDERS", order.Table);
                Property id = order.Properties[0];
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
                Edit(() => dialogs.ShowMethodEditor(method, true, false), f => Enter(f, "tbName", "LoadOrders"));
                Assert.Equal("LoadOrders", method.Name);

                Association association = model.CreateNewAssociation();
                association.Parent.RelationClass = customer;
                association.Child.RelationClass = order;
                association.Child.Multiplicity = Multiplicity.Many;
                Edit(() => dialogs.ShowAssociationEditor(association, true), f => Enter(f, "tbPropertyName", "Orders"));
                Assert.Equal("Orders", association.Parent.Name);

                Inheritance inheritance = model.CreateNewInheritance();
                inheritance.BaseClass = customer;
                inheritance.DerivedClass = vip;
                Edit(() => dialogs.ShowInheritanceEditor(inheritance, true, new System.Collections.Generic.List<BaseClass>(), true), f => Enter(f, "tbDerivDiscrValue", "VIP"));
                Assert.Equal("VIP", ((HibernateClass)vip).DiscriminatorValue);

                Edit(() => dialogs.ShowDialog(dialogs.CreateModelPropertiesFrame(), "Model properties edit", true), f => Enter(f, "tbDefaultSchema", "sales"));
                Assert.Equal("sales", model.DefaultSchema);

                HibernateConfigurationSettings configuration = ((HibernateModelSettings)model.Settings).ConfigurationSettings;
                Edit(() => dialogs.ShowModelSettingsDialog("Model.Configuration"), f =>
                {
                    PropertyGrid grid = f.Controls.Find("propertyGrid", true).OfType<PropertyGrid>().Single();
                    Assert.Same(configuration, grid.SelectedObject);
                    System.ComponentModel.TypeDescriptor.GetProperties(grid.SelectedObject)["ShowSQL"].SetValue(grid.SelectedObject, true);
                });
                Assert.True(configuration.ShowSQL);
            });
        }

        // The property editor of a complex-typed property saves Insert, cleared on its General
        // tab, when OK is pressed on its Mapping tab.
        [Fact]
        public void PropertyEditorSavesGeneralTabFromMappingTab()
        {
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                HibernateClass order = (HibernateClass)model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                ComplexType address = model.CreateNewComplexType();
                model.AddComplexType(address);
                address.Name = "Address";
                HibernateProperty shipTo = (HibernateProperty)model.CreateNewProperty();
                order.AddProperty(shipTo);
                shipTo.Name = "ShipTo";
                shipTo.Type = address;
                Edit(() => Services.GetDialogProvider(model).ShowPropertyEditor(shipTo, true, false), f =>
                {
                    Find<CheckBox>(f, "chbInsert").Checked = false;
                    Find<TabControl>(f, "tabControl").SelectedTab = Find<TabPage>(f, "tpMapping");
                });
                Assert.False(shipTo.Insert);
            });
        }

        // The column editor of a column override, left with Cancel after No mapping is chosen in
        // it, leaves the override's mapping mode as it was.
        [Fact]
        public void ColumnEditorCancelKeepsMappingMode()
        {
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                HibernateClass order = (HibernateClass)model.CreateNewClass();
                model.AddClass(order);
                ComplexType address = model.CreateNewComplexType();
                model.AddComplexType(address);
                HibernateProperty street = (HibernateProperty)model.CreateNewProperty();
                address.AddProperty(street);
                street.Name = "Street";
                HibernateProperty shipTo = (HibernateProperty)model.CreateNewProperty();
                order.AddProperty(shipTo);
                shipTo.Name = "ShipTo";
                shipTo.Type = address;
                street.SetColumn(new HibernateColumn(), new EntityDeveloper.Mapping.PropertyMappingKey(new object[] { shipTo }), order);
                EntityDeveloper.Mapping.PropertyMappingValue value = street.PropertyMapping.SpecificSource.Single();
                var frame = new EntityDeveloper.NHibernate.Dialogs.HibernateColumnFrame { Model = model, MappingValue = value };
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

        // Moving Order's relation to Customer into the complex type of Order.ShipTo leaves a column
        // override of Order.Id that the relation has no part in as it was, once.
        [Fact]
        public void RelationMappingMoveKeepsOtherOverridesOnce()
        {
            HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
            HibernateClass order = (HibernateClass)model.CreateNewClass(), customer = (HibernateClass)model.CreateNewClass(), bigOrder = (HibernateClass)model.CreateNewClass();
            model.AddClass(order);
            model.AddClass(customer);
            model.AddClass(bigOrder);
            HibernateProperty id = (HibernateProperty)model.CreateNewProperty();
            order.AddProperty(id);
            id.Name = "Id";
            id.Type = HibernateType.Int32;
            id.PrimaryKey = true;
            ComplexType address = model.CreateNewComplexType();
            model.AddComplexType(address);
            HibernateProperty shipTo = (HibernateProperty)model.CreateNewProperty();
            order.AddProperty(shipTo);
            shipTo.Name = "ShipTo";
            shipTo.Type = address;
            Association association = model.CreateNewAssociation();
            association.Parent.RelationClass = customer;
            association.Child.RelationClass = order;
            association.Child.Multiplicity = Multiplicity.Many;
            model.AddAssociation(association);
            Inheritance inheritance = model.CreateNewInheritance();
            inheritance.BaseClass = order;
            inheritance.DerivedClass = bigOrder;
            id.SetColumn(new HibernateColumn(), new EntityDeveloper.Mapping.PropertyMappingKey(new object[] { inheritance }), order);

            ((HibernateRelationProperty)association.Parent).RelationPropertyMapping.MovePropertyMapping(shipTo);
            Assert.Same(inheritance, id.PropertyMapping.SpecificSource.Single().MappingKey.PropertyPath.Single());
        }

        // Database First on a join table gives one many-to-many (its class and one-to-manys go); New Association
        // from the Model menu with its first end Many (the ends' names are the editor's, from the classes) and New
        // Enum Type and New Complex Type (used by no class): all of them survive Save, Close Model and Open, and the reopened diagram's connectors run from
        // their parents' shapes (the file gives the new association back with its ends the other way round).
        [Fact]
        public void ManyToManyAndEnumTypeSurviveSaveAndOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Shop.hbml");
            Func<string, bool> run = name => ServiceManager.Commands.InvokeCommand(name, "EdModelCommands", null) == CommandStatus.Handled;
            try
            {
                string cs = NHibernateDatabaseTests.NewSQLiteDatabase(dir, "CREATE TABLE Customer (Id INTEGER PRIMARY KEY); CREATE TABLE Note (Id INTEGER PRIMARY KEY); CREATE TABLE Tag (Id INTEGER PRIMARY KEY);" +
                    "CREATE TABLE CustomerTag (CustomerId INTEGER NOT NULL REFERENCES Customer (Id), TagId INTEGER NOT NULL REFERENCES Tag (Id), PRIMARY KEY (CustomerId, TagId))");
                ShellRunner.Run(main =>
                {
                    ContextModel model = new HibernateModelDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    NHibernateDatabaseTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                    model.FullFileName = file;
                    ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
                    Edit(() => run("AddAssociation"), f => ((ComboBox)f.Controls.Find("cbMultiplicity", true)[0]).SelectedIndex = 1);
                    Edit(() => run("AddEnumType"), f => Enter(f, "tbName", "Color"));
                    Edit(() => run("AddComplexType"), f => { });
                    ServiceManager.Commands.InvokeCommand("Save", "Standard", null);
                    ServiceManager.Commands.InvokeCommand("CloseModel", "EdFileCommands", null);

                    ContextModel opened = new HibernateModelDescriptor().CreateContextModel();
                    Services.GetModelSerializer(opened).Load(file);
                    Assert.Equal(new[] { "Customer", "Note", "Tag" }, opened.Classes.Select(c => c.Name));
                    Assert.Equal(new[] { "Tags Customers *", "Note Customers 1" }, opened.Associations.Select(a => a.Parent.Name + " " + a.Child.Name + " " + MultiplicityConverter.ToString(a.Parent.Multiplicity)));
                    Assert.Equal("Color", opened.EnumTypes.Single().Name);
                    Assert.Equal(model.ComplexTypes.Single().Name, opened.ComplexTypes.Single().Name);
                    EntityDeveloper.NetShell.EdDocument diagram = (EntityDeveloper.NetShell.EdDocument)ModelProjectManager.Current.CreateProject(file, opened, false).OpenDiagram(opened.Settings.Diagrams[0]);
                    Devart.Diagram.DiagramSyncService shapes = diagram.Diagram.GetService<Devart.Diagram.DiagramSyncService>();
                    Assert.All(opened.Associations, a => Assert.Same(shapes.GetViewModel(a.Parent.RelationClass), ((Devart.Diagram.ILinkModel)shapes.GetViewModel(a)).OutModel));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(dir, true);
            }
        }
    }

    // Database first (job 2): Update Model From Database makes a class of a table with its key, its
    // columns mapped and their types, from SQLite, PostgreSQL and MariaDB on loopback.
    [Collection("Program")]
    public class NHibernateDatabaseTests : IClassFixture<PgSqlServer>, IClassFixture<MySqlServer>
    {
        private const string CreateTable = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name VARCHAR(50) NOT NULL)";
        private static readonly PropertyInfo CanNext = typeof(WizardPage).GetProperty("CanNext", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        private readonly PgSqlServer pgSql;
        private readonly MySqlServer mySql;

        public NHibernateDatabaseTests(PgSqlServer pgSql, MySqlServer mySql)
        {
            this.pgSql = pgSql;
            this.mySql = mySql;
        }

        // Presses Next whenever the page allows it, until the wizard closes.
        internal static void ClickThrough(ContextModel model, UpdateWizardMode mode)
        {
            using (UpdateWizard wizard = new UpdateWizard(model, mode))
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    if (wizard.Current != null && (bool)CanNext.GetValue(wizard.Current))
                        wizard.Next();
                };
                timer.Start();
                Assert.Equal(DialogResult.OK, wizard.ShowWizard());
            }
        }

        internal static string NewSQLiteDatabase(string dir, string sql)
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

        // Runs the wizard from the program's start and checks the class made of the table.
        private static void UpdateModelFrom(string provider, string connectionString)
        {
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                model.Connection.ProviderName = provider;
                model.Connection.ConnectionString = connectionString;
                ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                HibernateClass customer = (HibernateClass)model.Classes.First();
                Assert.Equal("customers", customer.Table.ToLowerInvariant());
                HibernateProperty id = (HibernateProperty)customer.Properties.Single(p => p.PrimaryKey);
                Assert.Equal("id", id.Column.Name.ToLowerInvariant());
                HibernateProperty name = (HibernateProperty)customer.Properties.Single(p => !p.PrimaryKey);
                Assert.Equal(HibernateType.String, name.Type);
                Assert.Equal(50, name.Column.Length);
            });
        }

        [Fact]
        public void UpdateModelFromSQLite()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                UpdateModelFrom(ProvidersManager.SQLiteDPInvariantName, NewSQLiteDatabase(dir, CreateTable));
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UpdateModelFromPgSql()
        {
            Vendor vendor = pgSql.NewDatabase(CreateTable);
            vendor.Close();
            UpdateModelFrom(ProvidersManager.NPgSQLInvariantName, vendor.ConnectionString);
        }

        [Fact]
        public void UpdateModelFromMariaDb()
        {
            Vendor vendor = mySql.NewDatabase(CreateTable);
            vendor.Close();
            UpdateModelFrom(ProvidersManager.MySQLConnectorNETInvariantName, vendor.ConnectionString);
        }

        // An HQL query runs from the designer on NHibernate (the path to its assemblies
        // from the program's NHibernate options) against a SQLite database.
        [Fact]
        public void HqlQueryRuns()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, CreateTable + "; INSERT INTO Customers VALUES (1, 'Ann')");
                ShellRunner.Run(main =>
                {
                    ServiceManager.Options.SetValue("NHibernateOptions", "NHibernateAssembliesPath", AppDomain.CurrentDomain.BaseDirectory);
                    HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                    model.Name = "Shop";
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    HibernateConfigurationSettings settings = ((HibernateModelSettings)model.Settings).ConfigurationSettings;
                    settings.DriverClass = "NHibernate.Driver.SQLite20Driver";
                    settings.DialectClass = "NHibernate.Dialect.SQLiteDialect";
                    HibernateClass customer = (HibernateClass)model.CreateNewClass();
                    model.AddClass(customer);
                    customer.Name = "Customers";
                    foreach (string name in new[] { "Id", "Name" })
                    {
                        Property property = model.CreateNewProperty();
                        customer.AddProperty(property);
                        property.Name = name;
                    }
                    customer.Properties[0].Type = HibernateType.Int32;
                    customer.Properties[0].PrimaryKey = true;
                    customer.Properties[1].Type = HibernateType.String;
                    HibernateModelDescriptor descriptor = new HibernateModelDescriptor();
                    PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Single(t => t.Name == "NHibernate C#");
                    model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                    using (ModelQueryExecutor executor = Services.CreateQueryExecutor(model))
                    {
                        executor.Query = "from Customers";
                        executor.QueryType = QueryType.NormalQuery;
                        executor.Execute();
                        object row = Assert.Single(((System.Collections.IEnumerable)executor.Result).Cast<object>());
                        Assert.Equal("Ann", row.GetType().GetProperty("Name").GetValue(row));
                    }

                    // Retrieve Data on the class of the model saved and opened again, from Model Explorer: the
                    // preview runs the class's HQL through NHibernate from beside the program.
                    ServiceManager.Options.SetValue("NHibernateOptions", "NHibernateAssembliesPath", "");
                    string file = Path.Combine(dir, "Shop.hbml");
                    Services.GetModelSerializer(model).Save(file);
                    HibernateContextModel opened = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                    Services.GetModelSerializer(opened).Load(file);
                    ModelProjectManager.Current.CreateProject(file, opened, false).CreateDiagram("Shop", opened.Classes.ToList(), true);
                    ServiceManager.Commands.InvokeCommand("RetrieveData", "EdModelCommands", opened.Classes.Single());
                    Control frame = (Control)ServiceManager.Documents.OfType<EntityDeveloper.NetShell.PreviewDataDocument>().Single().Views[0].Control;
                    System.Collections.Generic.List<Control> controls = new System.Collections.Generic.List<Control> { frame };
                    for (int i = 0; i < controls.Count; i++)
                        controls.AddRange(controls[i].Controls.Cast<Control>());
                    object shown = Assert.Single(((BindingSource)controls.OfType<DevExpress.XtraGrid.GridControl>().Single().DataSource).Cast<object>());
                    Assert.Equal("Ann", shown.GetType().GetProperty("Name").GetValue(shown));
                });
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(dir, true);
            }
        }

        // Model first (job 3): Update Database From Model creates the table of a new class with its
        // key and columns.
        [Fact]
        public void UpdateSQLiteFromModel()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nh_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string cs = NewSQLiteDatabase(dir, "CREATE TABLE Other (Id INTEGER PRIMARY KEY)");
                ShellRunner.Run(main =>
                {
                    HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                    model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                    model.Connection.ConnectionString = cs;
                    Class order = model.CreateNewClass();
                    model.AddClass(order);
                    order.Name = "Orders";
                    Property id = model.CreateNewProperty();
                    order.AddProperty(id);
                    id.Name = "Id";
                    id.Type = HibernateType.Int32;
                    id.PrimaryKey = true;
                    Property title = model.CreateNewProperty();
                    order.AddProperty(title);
                    title.Name = "Title";
                    title.Type = HibernateType.String;
                    ClickThrough(model, UpdateWizardMode.UpdateToDatabase);
                });
                Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
                vendor.Open();
                try
                {
                    var columns = new System.Collections.Generic.List<string>();
                    using (var cmd = vendor.Connection.CreateCommand())
                    {
                        cmd.CommandText = "SELECT name, pk FROM pragma_table_info('Orders')";
                        using (var reader = cmd.ExecuteReader())
                            while (reader.Read())
                                columns.Add(reader.GetString(0) + (reader.GetInt64(1) > 0 ? " (key)" : ""));
                    }
                    Assert.Equal(new[] { "Id (key)", "Title" }, columns);
                }
                finally
                {
                    vendor.Close();
                }
            }
            finally
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Directory.Delete(dir, true);
            }
        }
    }
}
