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
    }
}
