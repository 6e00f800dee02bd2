using System;
using System.IO;
using System.Linq;
using Devart.EntityDeveloper.Vs;
using EntityDeveloper;
using EntityDeveloper.EntityFrameworkCore;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The designer's Visual Studio integration (part 043, Devart.EntityDeveloper.Vs), with the example VsHost
    // playing Visual Studio's part.
    [Collection("Program")]
    public class EntityDeveloperVsTests
    {
        // The custom tool of a model file reads the model through its ORM's descriptor (the program's
        // configuration names it) and writes the code of the model's template beside the model, nested under the
        // model's item of the project.
        [Theory]
        [InlineData(".efml", typeof(EntityModelDescriptor), null)]
        [InlineData(".edml", typeof(EntityDeveloper.EntityFramework.EntityFrameworkModelDescriptor), null)]
        [InlineData(".hbml", typeof(EntityDeveloper.NHibernate.HibernateModelDescriptor), null)]
        [InlineData(".lqml", typeof(EntityDeveloper.Linq.LinqConnectModelDescriptor), "Devart.Data.SQLite")]
        [InlineData(".daml", typeof(EntityDeveloper.DataAccess.DataAccessModelDescriptor), null)]
        public void CustomToolGeneratesTheModelsCode(string extension, Type descriptorType, string provider)
        {
            string dir = Path.Combine(Path.GetTempPath(), "vs1_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                ModelDescriptor descriptor = (ModelDescriptor)Activator.CreateInstance(descriptorType, true);
                ContextModel model = descriptor.CreateContextModel();
                model.Name = "ShopContext";
                // .lqml is LinqConnect's and LINQ to SQL's: the file's provider tells them apart.
                model.Connection.ProviderName = provider;
                var ef = model as EntityDeveloper.EntityFramework.EntityContextModel;
                if (ef != null)
                {
                    ef.EntityContainerName = "ShopEntities";
                    ef.Namespace = "ShopModel";
                }
                Class order = model.CreateNewClass();
                model.AddClass(order);
                order.Name = "Order";
                PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().First(t => t.Name == (descriptor.GetDefaultTemplateName(ModelLanguage.CS) ?? t.Name));
                model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
                string file = Path.Combine(dir, "Shop" + extension);
                Services.GetModelSerializer(model).Save(file);

                string[] result = Host.Generate(file);

                Assert.True(result[0] == "hr=0", string.Join("\n", result));
                string[] nested = result.SkipWhile(l => l != "Shop" + extension).Skip(1).Select(l => l.Trim()).ToArray();
                string code = nested.First(l => l.EndsWith(".cs (Compile)"));
                Assert.Contains("class Order", File.ReadAllText(Path.Combine(dir, code.Substring(0, code.Length - " (Compile)".Length))));
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        // The EF Core add-item wizard takes the EF Core version from the project's target framework and
        // offers the provider's package of that version (an SDK project for .NET 8 with Npgsql; an old-style
        // project for .NET Framework 4.6.1 with SQL Server and lazy-loading proxies).
        [Fact]
        public void EFCoreWizardChoosesVersionAndPackages()
        {
            Assert.Equal("EF Core 8 Shop_Web appconfig=False available=False: NpgSql.EntityFrameworkCore.PostgreSQL , Microsoft.Extensions.Configuration.Json ",
                Program(NetCoreProjectWithNpgsql));
            Assert.Equal("EF Core 3 Shop appconfig=True available=False: Microsoft.EntityFrameworkCore.SqlServer 3.1.32, Microsoft.EntityFrameworkCore.Proxies 3.1.32",
                Program(NetFrameworkProjectWithSqlServer));
        }

        private static void NetCoreProjectWithNpgsql()
        {
            HostProject project = new HostProject(Path.GetTempPath(), "Shop.Web", HostProject.SdkCSharpKind);
            project.Properties["TargetFrameworkMoniker"] = ".NETCoreApp,Version=v8.0";
            project.Properties["TargetFramework"] = 0x00080000;
            Packages(project, "Npgsql", false);
        }

        private static void NetFrameworkProjectWithSqlServer()
        {
            HostProject project = new HostProject(Path.GetTempPath(), "Shop", HostProject.CSharpKind);
            project.Properties["TargetFrameworkMoniker"] = ".NETFramework,Version=v4.6.1";
            project.Properties["TargetFramework"] = 0x00040601;
            Packages(project, "System.Data.SqlClient", true);
        }

        // The new model's EF Core version and namespace, and the packages the wizard's last page lists (name and
        // version), with whether NuGet can install them (no NuGet in this Visual Studio).
        private static void Packages(HostProject project, string provider, bool lazyLoading)
        {
            EFCoreAddItemWizard wizard = new EFCoreAddItemWizard();
            EntityContextModel model = (EntityContextModel)wizard.CreateModel(new HostDte(project).Object, Path.Combine(project.Folder, "Shop.efml"));
            model.Connection.ProviderName = provider;
            model.Settings.UseLazyLoadingProxies = lazyLoading;
            using (UpdateWizard updateWizard = new UpdateWizard(model, UpdateWizardMode.CreateNewModel))
            {
                UpdateWizardEventArgs listed = null;
                wizard.Attach(updateWizard);
                updateWizard.CheckingForUpdatesStarted += (s, e) => listed = e;
                UpdateWizardNuGetEventArgs page = updateWizard.OnNuGetPackagePageShown();
                wizard.Detach(updateWizard);
                AppDomain.CurrentDomain.SetData("result", "EF Core " + (int)model.Settings.EntityFrameworkCoreVersion + " " + model.DefaultNamespace
                    + " appconfig=" + model.Settings.ConnectionStringInAppConfig + " available=" + page.IsAvailable + ": "
                    + string.Join(", ", listed.Packages.Select(p => p.AssemblyName + " " + p.Version)));
            }
        }

        // In a domain with the program's configuration, as Visual Studio loads the designer.
        private static string Program(CrossAppDomainDelegate run)
        {
            string exe = typeof(EdGenericConfiguration).Assembly.Location;
            AppDomain domain = AppDomain.CreateDomain("devenv", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
            try
            {
                domain.DoCallBack(run);
                return (string)domain.GetData("result");
            }
            finally { AppDomain.Unload(domain); }
        }
    }
}
