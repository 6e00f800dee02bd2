using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EntityDeveloper;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // Job 1 of the Entity Framework plug-in (part 071, assembly EntityDeveloper.Orm.EntityFramework): the
    // descriptor the program's configuration names for "Entity Framework" makes a model that is saved as
    // .edml and as .edmx (CSDL, SSDL, MSL, designer settings) and opens back. The plug-in is reached as the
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
                object int32 = Enum.Parse(descriptor.GetType().Assembly.GetType("EntityDeveloper.EntityFramework.EntityDataType", true), "Int32");
                ContextModel model = descriptor.CreateContextModel();
                model.Name = "ShopModel";
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                Property id = model.CreateNewProperty();
                order.AddProperty(id);
                id.Name = "Id";
                id.Type = int32;
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("Order", File.ReadAllText(file));

                ContextModel loaded = descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Property idLoaded = loaded.Classes.Single(c => c.Name == "Order").Properties.Single();
                Assert.Equal("Id", idLoaded.Name);
                Assert.Equal(int32, idLoaded.Type);
            }
            finally
            {
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }
    }
}
