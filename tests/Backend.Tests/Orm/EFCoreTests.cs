using System;
using System.IO;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // Job 1 of the EF Core plug-in (part 072): a model made through the plug-in's descriptor is
    // saved as .efml (with its settings file) and opens back with its classes, properties and
    // EF Core version.
    [Collection("Program")]
    public class EFCoreTests
    {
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
    }
}
