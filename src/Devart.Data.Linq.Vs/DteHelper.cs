using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms.Design;
using System.Xml.Linq;
using EnvDTE;
using Microsoft.Win32;
using VSLangProj;

namespace Devart.Data.Linq.Vs
{
  internal static class PackageGuids
  {
    // The command set of the package's menu commands.
    public static readonly Guid guidVsPackageCmdSetGuid = new Guid("9F2A6C4D-1B8E-4D73-A5C0-6E3B7D92F148");
  }

  // The LINQ package's commands over Visual Studio's automation model: the LinqConnect models (.lqml) of the
  // solution's projects and the project items selected in Solution Explorer.
  internal class DteHelper
  {
    internal const string ModelExtension = ".lqml";
    // The run-time assemblies a project with a LinqConnect model references.
    internal static readonly string[] RuntimeAssemblies = { "Devart.Data", "Devart.Data.Linq" };
    internal const string SettingsKey = @"Software\Devart\LinqConnect";
    // The database side of a model the SQL metadata keeps (the rest is code generation).
    private static readonly string[] MetadataAttributes = { "Name", "Member", "Provider", "DbType", "IsPrimaryKey", "IsDbGenerated", "CanBeNull", "IsVersion", "UpdateCheck", "ThisKey", "OtherKey", "IsForeignKey", "Method" };

    private readonly DTE dte;
    private IUIService uiService;

    public DteHelper(DTE dte)
    {
      this.dte = dte;
    }

    public DTE GetDte()
    {
      return dte;
    }

    public void Initialize(IUIService uiService)
    {
      this.uiService = uiService;
    }

    // Adds the run-time assemblies missing from the references of each project that holds a LinqConnect model.
    public void COMCheckReferences()
    {
      foreach (Project project in dte.Solution.Projects)
      {
        VSProject vsProject = project.Object as VSProject;
        if (vsProject == null || !Models(project.ProjectItems).Any())
          continue;
        foreach (string assembly in RuntimeAssemblies)
          if (vsProject.References.Find(assembly) == null)
            vsProject.References.Add(assembly);
      }
    }

    // Regenerates the classes of the selected models (their custom tool).
    public void COMRefreshClasses()
    {
      foreach (ProjectItem model in SelectedModels())
        RefreshClasses(model);
    }

    internal static void RefreshClasses(ProjectItem model)
    {
      ((VSProjectItem)model.Object).RunCustomTool();
    }

    // Opens a LINQ to SQL model (.dbml) in the model designer.
    public void DbmlEdit(ProjectItem projectItem)
    {
      projectItem.Open(Constants.vsViewKindDesigner).Activate();
    }

    // Writes the SQL metadata of each selected model (its tables, types, columns, associations and functions with
    // their database attributes) to <model>.map beside it and adds the file to the project.
    public void ExportSqlMetadata()
    {
      foreach (ProjectItem model in SelectedModels())
      {
        string file = model.FileNames[1];
        XElement database = XDocument.Load(file).Root;
        string map = Path.ChangeExtension(file, ".map");
        new XDocument(Metadata(database)).Save(map);
        model.ContainingProject.ProjectItems.AddFromFile(map);
      }
    }

    private static XElement Metadata(XElement element)
    {
      return new XElement(element.Name,
        element.Attributes().Where(a => a.IsNamespaceDeclaration || MetadataAttributes.Contains(a.Name.LocalName)),
        element.Elements().Where(e => e.Elements().Any() || e.Attributes().Any(a => a.Name.LocalName == "Name")).Select(Metadata));
    }

    // Shows the product and its version.
    public void GACOptionAbout()
    {
      uiService.ShowMessage("LinqConnect " + typeof(DteHelper).Assembly.GetName().Version, "About LinqConnect");
    }

    // Registers the active project's output assembly in the GAC.
    public void GACRegAssembly()
    {
      foreach (Project project in (object[])dte.ActiveSolutionProjects)
      {
        string folder = (string)project.Properties.Item("FullPath").Value;
        string output = Path.Combine(folder, (string)project.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value, (string)project.Properties.Item("OutputFileName").Value);
        GacInstall(output);
      }
    }

    // Registers the LinqConnect run-time assemblies (installed beside the package) in the GAC.
    public void GACRegAssemblyFramework()
    {
      string folder = Path.GetDirectoryName(typeof(DteHelper).Assembly.Location);
      foreach (string assembly in RuntimeAssemblies)
        GacInstall(Path.Combine(folder, assembly + ".dll"));
    }

    private void GacInstall(string path)
    {
      new System.EnterpriseServices.Internal.Publish().GacInstall(path);
      uiService.ShowMessage(Path.GetFileName(path) + " is registered in the GAC.", "LinqConnect");
    }

    // Shows the properties of the selection.
    public void COMActionProperties()
    {
      dte.ExecuteCommand("View.PropertiesWindow", "");
    }

    // Turns on or off the class prefix of the generated classes.
    public void COMTogleUsePrefix()
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
        key.SetValue("UseClassPrefix", UseClassPrefix ? 0 : 1, RegistryValueKind.DWord);
    }

    internal static bool UseClassPrefix
    {
      get
      {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
          return key != null && (int)key.GetValue("UseClassPrefix", 0) != 0;
      }
    }

    private IEnumerable<ProjectItem> SelectedModels()
    {
      return dte.SelectedItems.Cast<SelectedItem>().Select(s => s.ProjectItem).Where(i => i != null && IsModel(i));
    }

    internal static IEnumerable<ProjectItem> Models(ProjectItems items)
    {
      return items.Cast<ProjectItem>().Where(IsModel);
    }

    private static bool IsModel(ProjectItem item)
    {
      return item.Name.EndsWith(ModelExtension, StringComparison.OrdinalIgnoreCase);
    }
  }

  internal static class BuildBeginHandlerFactory
  {
    // Before a build, the models changed since their code was generated are regenerated (null without a DTE).
    public static _dispBuildEvents_OnBuildBeginEventHandler GetBuildEventsHandler(DTE dte)
    {
      if (dte == null)
        return null;
      return (scope, action) =>
      {
        if (action == vsBuildAction.vsBuildActionClean)
          return;
        foreach (Project project in dte.Solution.Projects)
          foreach (ProjectItem model in DteHelper.Models(project.ProjectItems))
          {
            DateTime changed = File.GetLastWriteTimeUtc(model.FileNames[1]);
            if (model.ProjectItems.Cast<ProjectItem>().Any(code => File.GetLastWriteTimeUtc(code.FileNames[1]) < changed))
              DteHelper.RefreshClasses(model);
          }
      };
    }
  }
}
