// Plays Visual Studio's part for the designer's VS integration (Devart.EntityDeveloper.Vs): a project in a
// folder holds a model file whose custom tool is the generator of its ORM; the tool is created, sited with a
// plain service provider and run, as Visual Studio runs it when the model is saved.
// Usage: VsHost [model file]   (without a file: a new EF Core model in a temporary folder)
//        VsHost --packages     (the providers' packages: product and DDEX object factory, see Packages.cs)
//        VsHost --shell        (the hosted shell: its package makes VsShell, see ShellHost.cs)
//        VsHost --salesforce [connection string]   (Salesforce's Server Explorer parts, see ServerExplorer.cs)
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Devart.EntityDeveloper.Vs;
using EntityDeveloper;

namespace VsHost
{
  public static class Host
  {
    public static void Main(string[] args)
    {
      if (args.Length > 0 && args[0] == "--shell")
      {
        foreach (string line in ShellHost.Run())
          Console.WriteLine(line);
        return;
      }
      if (args.Length > 0 && args[0] == "--salesforce")
      {
        foreach (string line in ServerExplorerHost.Run(args.Length > 1 ? args[1] : "Host=login.salesforce.com;User Id=admin;Password=secret;Persist Security Info=true"))
          Console.WriteLine(line);
        return;
      }
      if (args.Length > 0 && args[0] == "--packages")
      {
        foreach (Type package in new[] { typeof(Devart.Data.PostgreSql.Vs.PgSqlDataProviderPackage), typeof(Devart.Data.SQLite.Vs.SQLiteDataProviderPackage), typeof(Devart.Data.Salesforce.Vs.SalesforceDataProviderPackage) })
          foreach (string line in PackageHost.Load(package).Lines())
            Console.WriteLine(line);
        return;
      }
      string model = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
      foreach (string line in InProgramDomain(model == null ? (CrossAppDomainDelegate)NewModelAndGenerate : Generate, model))
        Console.WriteLine(line);
    }

    // Runs the custom tool on the model file; gives the tool's output, then the project's items (a nested item
    // indented under the model).
    public static string[] Generate(string modelFile)
    {
      return InProgramDomain(Generate, modelFile);
    }

    // Visual Studio loads the designer with the program's configuration (the ORM plug-ins it names): here a
    // domain of its own with the configuration of the program beside this host.
    private static string[] InProgramDomain(CrossAppDomainDelegate run, string modelFile)
    {
      string exe = typeof(EdGenericConfiguration).Assembly.Location;
      AppDomain domain = AppDomain.CreateDomain("devenv", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
      try
      {
        domain.SetData("model", modelFile);
        domain.DoCallBack(run);
        return (string[])domain.GetData("result");
      }
      finally
      {
        AppDomain.Unload(domain);
      }
    }

    private static void NewModelAndGenerate()
    {
      string folder = Path.Combine(Path.GetTempPath(), "VsHost_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      ModelDescriptor descriptor = EdConfiguration.GetEFCoreDescriptor();
      ContextModel model = descriptor.CreateContextModel();
      model.Name = "ShopContext";
      Class order = model.CreateNewClass();
      model.AddClass(order);
      order.Name = "Order";
      Property id = model.CreateNewProperty();
      order.AddProperty(id);
      id.Name = "Id";
      id.PrimaryKey = true;
      PredefinedTemplateDescriptor template = descriptor.GetPredefinedTemplates().Single(t => t.Name == descriptor.GetDefaultTemplateName(ModelLanguage.CS));
      model.Settings.Templates.Add(new ModelTemplate(template.Name, TemplateType.Predefined, model) { TemplateText = template.TemplateText });
      string file = Path.Combine(folder, "Shop.efml");
      Services.GetModelSerializer(model).Save(file);
      AppDomain.CurrentDomain.SetData("model", file);
      Generate();
    }

    private static void Generate()
    {
      string file = (string)AppDomain.CurrentDomain.GetData("model");
      HostProject project = new HostProject(Path.GetDirectoryName(file), "Shop", HostProject.SdkCSharpKind);
      HostItem item = project.Items.Add(project, file);
      item.Properties["CustomTool"] = EntityDeveloperCodeGenerator.CustomToolName;

      EntityDeveloperCodeGenerator generator = CreateGenerator(Path.GetExtension(file));
      generator.SetSite(new HostServices(item.Object));
      IntPtr[] output = new IntPtr[1];
      uint size;
      string extension;
      generator.DefaultExtension(out extension);
      int hr = generator.Generate(file, File.ReadAllText(file), "Shop", output, out size, null);
      byte[] bytes = new byte[size];
      Marshal.Copy(output[0], bytes, 0, bytes.Length);
      Marshal.FreeCoTaskMem(output[0]);

      var lines = new System.Collections.Generic.List<string> { "hr=" + hr, Path.GetFileNameWithoutExtension(file) + extension + ":" };
      lines.AddRange(Encoding.UTF8.GetString(bytes).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
      lines.Add("project items:");
      foreach (HostItem i in project.Items.Items)
      {
        lines.Add(Path.GetFileName(i.FullPath));
        lines.AddRange(i.Children.Items.Select(c => "  " + Path.GetFileName(c.FullPath) + " (" + c.Properties["ItemType"] + ")"));
      }
      AppDomain.CurrentDomain.SetData("result", lines.ToArray());
    }

    // The custom tool a model file names, by its ORM's extension.
    private static EntityDeveloperCodeGenerator CreateGenerator(string extension)
    {
      switch (extension.ToLowerInvariant())
      {
        case ".efml": return new EFCoreGenerator();
        case ".edml": return new EntityGenerator();
        case ".hbml": return new HibernateGenerator();
        case ".lqml": return new LinqToSqlGenerator();
        case ".daml": return new DataAccessGenerator();
        default: throw new ArgumentException("No generator for " + extension);
      }
    }
  }
}
