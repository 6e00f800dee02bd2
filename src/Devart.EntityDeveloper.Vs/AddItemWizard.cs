using System;
using System.IO;
using System.Linq;
using EnvDTE;
using System.Windows.Forms;

namespace Devart.EntityDeveloper.Vs
{
  using EntityDeveloper = global::EntityDeveloper;

  // The wizard behind Add New Item for a model: makes the model of its ORM with the project's settings, runs
  // the designer's create-model wizard (its last page offers the packages the model needs), then saves the
  // model into the project with the code generator as its custom tool.
  internal abstract class AddItemWizard
  {
    protected DTE dte;
    private EntityDeveloper.UpdateWizardEventArgs packages;

    protected abstract EntityDeveloper.ModelDescriptor GetModelDescriptor();

    protected virtual void SetModelSettings(EntityDeveloper.ContextModel model, DTE dte)
    {
      model.Name = EntityDeveloper.NamesValidator.GetValidIdentifier(Path.GetFileNameWithoutExtension(model.FullFileName ?? "Model")) + "Context";
    }

    protected virtual void UpdateWizardStarting(EntityDeveloper.UpdateWizard wizard)
    {
    }

    protected virtual void UpdateWizardFinished(EntityDeveloper.UpdateWizard wizard)
    {
    }

    // The first project selected in Solution Explorer.
    protected Project GetActiveProject()
    {
      object[] projects = (object[])dte.ActiveSolutionProjects;
      return projects.Length > 0 ? (Project)projects[0] : null;
    }

    // The new model of the wizard's ORM, named after its file, with the settings of the active project.
    internal EntityDeveloper.ContextModel CreateModel(DTE dte, string fileName)
    {
      this.dte = dte;
      EntityDeveloper.ContextModel model = GetModelDescriptor().CreateContextModel();
      model.FullFileName = fileName;
      SetModelSettings(model, dte);
      return model;
    }

    // Joins the wizard: its last page asks for the package list (CheckingForUpdatesStarted) and, once the user
    // accepts it, has the packages installed (InstallingUpdatesStarted).
    internal void Attach(EntityDeveloper.UpdateWizard wizard)
    {
      wizard.NuGetPackagePageShown += Wizard_NuGetPackagePageShown;
      wizard.NuGetPackagePageAccepted += Wizard_NuGetPackagePageAccepted;
      UpdateWizardStarting(wizard);
    }

    internal void Detach(EntityDeveloper.UpdateWizard wizard)
    {
      UpdateWizardFinished(wizard);
      wizard.NuGetPackagePageShown -= Wizard_NuGetPackagePageShown;
      wizard.NuGetPackagePageAccepted -= Wizard_NuGetPackagePageAccepted;
    }

    // Outside the app config (SDK projects: .NET Core, .NET 5 and later) the generated context reads its
    // connection string from appsettings.json.
    protected void AddConfigurationPackageIfNeed(EntityDeveloper.UpdateWizardEventArgs args, bool supportNetTargeting, Version targetFramework)
    {
      if (supportNetTargeting && !args.Model.Settings.ConnectionStringInAppConfig)
        args.Packages.Add(new EntityDeveloper.AssemblyItem { AssemblyName = "Microsoft.Extensions.Configuration.Json", Enabled = true });
    }

    // A template that generates Data Annotations validation needs its attributes' package.
    protected void AddValidationPackageIfNeed(EntityDeveloper.UpdateWizardEventArgs args)
    {
      if (args.Model.Settings.Templates.Any(t => t.IsUsed && t.Properties.Any(p => p.Property.Name == "ValidationFramework" && EntityDeveloper.TemplateEngine.ValidationFramework.DataAnnotations.Equals(p.Value))))
        args.Packages.Add(new EntityDeveloper.AssemblyItem { AssemblyName = "System.ComponentModel.Annotations", Enabled = true });
    }

    // Add New Item: returns the new model's file, or null when the wizard was cancelled.
    public string Run(DTE dte, string fileName)
    {
      EntityDeveloper.ContextModel model = CreateModel(dte, fileName);
      using (EntityDeveloper.UpdateWizard wizard = new EntityDeveloper.UpdateWizard(model, EntityDeveloper.UpdateWizardMode.CreateNewModel))
      {
        Attach(wizard);
        try
        {
          if (wizard.ShowWizard(Devart.Shell.ServiceManager.Windows.DialogOwner) != DialogResult.OK)
            return null;
        }
        finally
        {
          Detach(wizard);
        }
      }
      EntityDeveloper.Services.GetModelSerializer(model).Save(fileName);
      Project project = GetActiveProject();
      if (project != null)
        project.ProjectItems.AddFromFile(fileName).Properties.Item("CustomTool").Value = EntityDeveloperCodeGenerator.CustomToolName;
      return fileName;
    }

    private void Wizard_NuGetPackagePageShown(object source, EntityDeveloper.UpdateWizardNuGetEventArgs args)
    {
      EntityDeveloper.UpdateWizardEventArgs e = ((EntityDeveloper.UpdateWizard)source).OnCheckingForUpdatesStarted();
      packages = e;
      args.PackageName = string.Join(", ", e.Packages.Select(p => p.AssemblyName));
      args.Version = e.Packages.Select(p => p.Version).FirstOrDefault();
      args.IsAvailable = e.CanInstall;
      args.IsNeeded = e.CanInstall && e.Packages.Any(p => p.Enabled);
    }

    private void Wizard_NuGetPackagePageAccepted(object source, EntityDeveloper.UpdateWizardNuGetEventArgs args)
    {
      if (packages == null)
        return;
      packages.InstallPackages = args.IsNeeded;
      ((EntityDeveloper.UpdateWizard)source).OnInstallingUpdatesStarted(packages);
    }
  }
}
