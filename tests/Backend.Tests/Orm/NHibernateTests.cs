using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EntityDeveloper;
using EntityDeveloper.NHibernate;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // Job 1 of the NHibernate plug-in (part 038, assembly EntityDeveloper.Orm.NHibernate): the descriptor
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
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("<class name=\"Order\"", File.ReadAllText(file));

                HibernateContextModel loaded = (HibernateContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Class orderLoaded = loaded.Classes.Single(c => c.Name == "Order");
                Assert.Equal(order.Guid, orderLoaded.Guid);
                Property idLoaded = orderLoaded.Properties.Single(p => p.PrimaryKey);
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(HibernateType.Int32, idLoaded.Type);
                Assert.Equal(HibernateType.String, orderLoaded.Properties.Single(p => p.Name == "Number").Type);
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }

        // Import of mappings: an hbm.xml file becomes classes with their keys, properties and columns.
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
                    "</class></hibernate-mapping>");
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                HibernateActionProvider actions = (HibernateActionProvider)Services.GetActionProvider(model);
                Assert.Empty(actions.ImportMappingFiles(new[] { file }).Childs);

                HibernateClass customer = (HibernateClass)model.Classes.Single();
                Assert.Equal("Customer", customer.Name);
                Assert.Equal("customers", customer.Table);
                HibernateProperty id = (HibernateProperty)customer.Properties.Single(p => p.PrimaryKey);
                Assert.Equal(HibernateType.Int64, id.Type);
                Assert.Equal("customer_id", id.Column.Name);
                HibernateProperty name = (HibernateProperty)customer.Properties.Single(p => p.Name == "Name");
                Assert.Equal(50, name.Column.Length);
                Assert.True(name.Column.NotNull);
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
    }
}
