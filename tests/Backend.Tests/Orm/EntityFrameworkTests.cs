using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.Project;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.Serialization;
using Microsoft.CSharp;
using Xunit;

namespace Backend.Tests.Orm
{
    // Jobs 1, 4 and 5 of the Entity Framework plug-in (part 071, assembly EntityDeveloper.Orm.EntityFramework): the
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
                Services.GetModelSerializer(model).Save(file);
                XNamespace edmx = "http://schemas.microsoft.com/ado/2009/11/edmx";
                XElement runtime = XDocument.Load(file).Root.Element(edmx + "Runtime");
                Assert.NotNull(runtime.Element(edmx + "StorageModels"));
                Assert.Contains(runtime.Element(edmx + "ConceptualModels").Descendants(), e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == "Order");
                Assert.NotNull(runtime.Element(edmx + "Mappings"));

                EntityContextModel loaded = (EntityContextModel)descriptor.CreateContextModel();
                Services.GetModelSerializer(loaded).Load(file);
                Assert.Equal(file, loaded.FullFileName);
                Assert.Equal("ShopEntities", loaded.EntityContainerName);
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

        // Job 4: Model > Validate in the running program on an EF model: the plug-in's validator lists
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

        // Job 5: Model > Generate Code in the running program with the template the descriptor offers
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
    }
}
