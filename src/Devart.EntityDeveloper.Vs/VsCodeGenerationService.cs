using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EnvDTE;
using EntityDeveloper.TemplateEngine;

namespace Devart.EntityDeveloper.Vs
{
  using EntityDeveloper = global::EntityDeveloper;

  // Code generation for a model file of a Visual Studio project: the templates' output is written beside the
  // model (or into the template's destination folder) and joined to the project, files beside the model nested
  // under the model's item.
  internal abstract class VsCodeGenerationService : EntityDeveloper.CodeGenerationService
  {
    private static readonly string[] CodeExtensions = { ".cs", ".vb" };

    protected VsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(model)
    {
      ProjectItem = projectItem;
      FileChangesSuspender = fileChangesSuspender;
    }

    public ProjectItem ProjectItem { get; private set; }
    public FileChangesSuspender FileChangesSuspender { get; private set; }
    // The build action given to the generated files that are not code (null: the one the project chooses).
    public string BuildActionName { get; set; }

    public void Generate()
    {
      Generate(true, Model.Settings.Templates.Where(t => t.IsUsed));
    }

    protected override void Save(List<OutputFile> outputFiles)
    {
      foreach (OutputFile file in outputFiles)
      {
        string fileName = GetFullFileName(file);
        FileChangesSuspender.Suspend(fileName);
        try
        {
          Save(fileName, file.Source, file.OverwriteMode);
        }
        finally
        {
          FileChangesSuspender.Resume(fileName);
        }
        ProjectItems items = string.IsNullOrEmpty(file.OutputInfo.DestinationFolder) ? ProjectItem.ProjectItems : ProjectItem.ContainingProject.ProjectItems;
        ProjectItem item = items.FindProjectItem(Path.GetFileName(fileName)) ?? items.AddFromFile(fileName);
        if (BuildActionName != null && !CodeExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase))
          item.Properties.Item("ItemType").Value = BuildActionName;
      }
      EntityDeveloper.Services.GetModelSerializer(Model).SaveXmlMappingFiles();
      base.Save(outputFiles);
    }

    protected override void CleanUp(GeneratedFile file)
    {
      string fileName = GetFullFileName(file);
      ProjectItem item = ProjectItem.ProjectItems.FindProjectItem(Path.GetFileName(fileName));
      if (item != null)
        item.Remove();
      DeleteFile(fileName);
    }

    private string GetFullFileName(GeneratedFile file)
    {
      string modelFolder = Path.GetDirectoryName(Model.FullFileName);
      if (string.IsNullOrEmpty(file.OutputInfo.DestinationFolder))
        return Path.Combine(modelFolder, file.FileName);
      return Path.Combine(EntityDeveloper.ModelUtils.GetFullFileName(file.OutputInfo.DestinationFolder, modelFolder), file.FileName);
    }
  }

  internal class EntityVsCodeGenerationService : VsCodeGenerationService
  {
    public EntityVsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(projectItem, model, fileChangesSuspender) { }
  }

  internal class EFCoreVsCodeGenerationService : VsCodeGenerationService
  {
    public EFCoreVsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(projectItem, model, fileChangesSuspender) { }
  }

  internal class HibernateVsCodeGenerationService : VsCodeGenerationService
  {
    public HibernateVsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(projectItem, model, fileChangesSuspender) { }
  }

  internal class LinqVsCodeGenerationService : VsCodeGenerationService
  {
    public LinqVsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(projectItem, model, fileChangesSuspender) { }
  }

  internal class DataAccessVsCodeGenerationService : VsCodeGenerationService
  {
    public DataAccessVsCodeGenerationService(ProjectItem projectItem, EntityDeveloper.ContextModel model, FileChangesSuspender fileChangesSuspender)
      : base(projectItem, model, fileChangesSuspender) { }
  }
}
