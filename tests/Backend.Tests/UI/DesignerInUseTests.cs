using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Backend.Tests.Core;
using Devart.Shell;
using EntityDeveloper;
using EntityDeveloper.EntityDAC;
using EntityDeveloper.NHibernate;
using EntityDeveloper.Project;
using Xunit;

namespace Backend.Tests.UI
{
    // The designer used as a user would: models saved and opened again through File > Save and
    // File > Open, the wizards and commands on them.
    [Collection("Program")]
    public class DesignerInUseTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "diu_" + Guid.NewGuid().ToString("N"));

        public DesignerInUseTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        // File > Save, Close Model, then the file read as File > Open reads it (the tests' config
        // names no ORM for the open command to choose from).
        private static ContextModel SaveCloseOpen(string file, ModelDescriptor descriptor)
        {
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("Save", "Standard", null));
            ServiceManager.Commands.InvokeCommand("CloseModel", "EdFileCommands", null);
            Assert.Null(ModelProjectManager.Current.ActiveProject);
            ContextModel model = descriptor.CreateContextModel();
            Services.GetModelSerializer(model).Load(file);
            return model;
        }

        // A model as the New Model command hands it to its project, with its diagram open.
        private static void OpenNew(string file, ContextModel model)
        {
            model.FullFileName = file;
            ModelProjectManager.Current.CreateProject(file, model, false).CreateDiagram("Diagram1", model.Classes.ToList(), true);
        }

        private string SQLiteShop()
        {
            string cs = "Data Source=" + Path.Combine(dir, "shop.db");
            Vendor setup = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, cs);
            setup.Open();
            using (var cmd = setup.Connection.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE Category (Id INTEGER PRIMARY KEY, Name VARCHAR(50) NOT NULL);" +
                    "CREATE TABLE Product (Id INTEGER PRIMARY KEY, Title VARCHAR(50), CategoryId INTEGER REFERENCES Category(Id))";
                cmd.ExecuteNonQuery();
            }
            setup.Close();
            return cs;
        }

        // An EntityDAC model with no context name is saved with an empty one and opens again.
        [Fact]
        public void EntityDac_NoContextName_SavesAndOpens()
        {
            string file = Path.Combine(dir, "Dac.enml");
            ShellRunner.Run(main =>
            {
                OpenNew(file, new EntityDacModelDescriptor().CreateContextModel());
                Assert.IsType<EntityContextModel>(SaveCloseOpen(file, new EntityDacModelDescriptor()));
            });
            Assert.Contains("EntityContextName=\"\"", File.ReadAllText(file));
        }

        // The NHibernate model's defaults are written on hibernate-mapping and read back as the
        // model's, not as each class's own.
        [Fact]
        public void NHibernate_ModelDefaults_SurviveSaveAndOpen()
        {
            string file = Path.Combine(dir, "Shop.hbml");
            ShellRunner.Run(main =>
            {
                HibernateContextModel model = (HibernateContextModel)new HibernateModelDescriptor().CreateContextModel();
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                OpenNew(file, model);
                model.DefaultNamespace = "ShopData";
                model.DefaultSchema = "sales";
                model.DefaultLazy = false;

                HibernateContextModel opened = (HibernateContextModel)SaveCloseOpen(file, new HibernateModelDescriptor());
                Assert.Equal("ShopData", opened.DefaultNamespace);
                Assert.Equal("sales", opened.DefaultSchema);
                Assert.False(opened.DefaultLazy);
                HibernateClass openedOrder = (HibernateClass)opened.Classes.Single();
                Assert.Null(openedOrder.Lazy);
                Assert.True(string.IsNullOrEmpty(openedOrder.Namespace));
            });
        }

        // Generate Database Script on a SQLite model offers SQLite as the target server.
        [Fact]
        public void GenerateScript_SQLiteModel_TargetsSQLite()
        {
            string cs = SQLiteShop();
            ShellRunner.Run(main =>
            {
                ContextModel model = new EntityDacModelDescriptor().CreateContextModel();
                model.Connection.ProviderName = ProvidersManager.SQLiteDPInvariantName;
                model.Connection.ConnectionString = cs;
                UpdateWizardTests.ClickThrough(model, UpdateWizardMode.UpdateFromDatabase);
                Assert.Contains("UpdateWizSynchronizationSettingsPage", UpdateWizardTests.ClickThrough(model, UpdateWizardMode.GenerateCreateScript));
                Assert.Same(SQLiteServerInfo.Instance, model.Settings.ModelFirstSettings.TargetServerInfo.TargetServer);
            });
        }
    }
}
