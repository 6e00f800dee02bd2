using System;
using System.IO;
using System.Linq;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.DataAccess;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.Linq;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // Model Explorer's Retrieve Data on the ORMs whose runtime can't be had here, through the command service
    // with the selected class: LinqConnect and Data Access reach their executor, which ends in the program's
    // message naming what is missing; EntityDAC (which runs no queries) and LINQ to SQL (which has no
    // executor) leave the command disabled.
    [Collection("Program")]
    public class ModelCommandsTests
    {
        /// <summary>
        /// Opens a model of the given ORM with one class "Order" keyed by Id, plus a SQLite
        /// connection and a diagram. It returns the class, which serves as the command's selected
        /// object.
        /// </summary>
        private static Class OpenWithClass(ModelDescriptor descriptor)
        {
            ContextModel model = descriptor.CreateContextModel();
            model.Name = "ShopContext";
            // The ORM's first file extension makes the project of that ORM's kind.
            model.FullFileName = Path.Combine(Path.GetTempPath(), "Shop" + descriptor.FileExtensions[0]);
            model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
            model.Connection.ConnectionString = "Data Source=shop.db";
            // Not every ORM has a default C# template, so a missing one is skipped.
            PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().FirstOrDefault(t => t.Name == descriptor.GetDefaultTemplateName(ModelLanguage.CS));
            if (template != null)
                model.Settings.Templates.Add(new ModelTemplate(template.DisplayName, template.Name, model));
            Class order = model.CreateNewClass();
            model.AddClass(order);
            order.Name = "Order";
            order.EntitySet = "Orders";
            Property id = model.CreateNewProperty();
            order.AddProperty(id);
            id.Name = "Id";
            id.PrimaryKey = true;
            ModelProjectManager.Current.CreateProject(model.FullFileName, model, false).CreateDiagram("Shop", model.Classes.ToList(), true);
            return order;
        }

        [Fact]
        public void RetrieveDataWithoutTheRuntime()
        {
            ShellRunner.Run(main =>
            {
                ICommand retrieve = ServiceManager.Commands.FindCommand("RetrieveData", "EdModelCommands");
                // Passing true lets Activator use a non-public parameterless constructor.
                Class order = OpenWithClass((ModelDescriptor)Activator.CreateInstance(typeof(DataAccessModelDescriptor), true));
                // The command reaches this ORM's executor. That executor fails with the program's
                // message naming the assembly it could not load.
                Assert.StartsWith("Could not find the assembly 'Telerik.OpenAccess.dll'",
                    Assert.Throws<EDApplicationException>(() => ServiceManager.Commands.InvokeCommand(retrieve, order)).Message);
                order = OpenWithClass(new LinqConnectModelDescriptor());
                Assert.Contains("`Devart' could not be found", Assert.Throws<EDApplicationException>(() => ServiceManager.Commands.InvokeCommand(retrieve, order)).Message);
                foreach (ModelDescriptor descriptor in new ModelDescriptor[] { new EntityDacModelDescriptor(), new MsLinqModelDescriptor() })
                {
                    // Only the command's state is updated, with the class as context. For these
                    // two ORMs it must end up disabled.
                    ServiceManager.Commands.UpdateCommand(retrieve, OpenWithClass(descriptor));
                    Assert.False(retrieve.Enabled);
                }
                ServiceManager.Documents.CloseDocuments(null, SaveOptions.NoSave);
            });
        }
    }
}
