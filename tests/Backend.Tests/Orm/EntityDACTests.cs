using System;
using System.IO;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.Serialization;
using Xunit;

namespace Backend.Tests.Orm
{
    // Job 1 of the EntityDAC plug-in (part 049): a model made through the plug-in's descriptor is
    // saved as .enml and opens back with its classes, properties, their field types and keys.
    [Collection("Program")]
    public class EntityDACTests
    {
        [Fact]
        public void ModelSavesAndOpens()
        {
            string file = Path.Combine(Path.GetTempPath(), "dac_" + Guid.NewGuid().ToString("N") + ".enml");
            try
            {
                EntityDacModelDescriptor descriptor = new EntityDacModelDescriptor();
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
                order.Properties[0].Type = EntityDataType.Integer;
                order.Properties[0].PrimaryKey = true;
                order.Properties[1].Type = EntityDataType.WideString;
                Services.GetModelSerializer(model).Save(file);
                Assert.Contains("ORDERS", File.ReadAllText(file));

                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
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
                File.Delete(file);
                File.Delete(ModelSettingsSerializer.GetModelSettingsFileName(file));
            }
        }
    }
}
