using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EntityDeveloper;
using EntityDeveloper.DataAccess;
using EntityDeveloper.Serialization;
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

        // Job 1: a model made through the descriptor is saved as .daml (with its settings file) and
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
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("Order", File.ReadAllText(file));

                DataAccessContextModel loaded = (DataAccessContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopModel", loaded.Name);
                Assert.Equal(DataAccessLoadBehavior.Eager, loaded.DefaultLoadBehavior);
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
    

        // Job 1: an .rlinq model opens (imported) with its namespace, class, table, key and columns,
        // and gets the predefined Data Access template.
        [Fact]
        public void RLinqModelImports()
        {
            string file = Path.Combine(Path.GetTempPath(), "da_" + Guid.NewGuid().ToString("N") + ".rlinq");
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
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
