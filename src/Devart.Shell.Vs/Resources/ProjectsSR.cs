using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of the hosted shell's project commands and windows (Resources/ProjectsSR.resx).
  internal static class ProjectsSR
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      // Built on first use. The name must match the embedded resource's manifest name, or every
      // lookup throws MissingManifestResourceException.
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.Vs.ProjectsSR", typeof(ProjectsSR).Assembly)); }
    }

    /// <summary>
    /// Null means each lookup uses the calling thread's current UI culture.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// Each text returns null if its key is missing from the resources, so these names must match
    /// the .resx keys exactly.
    /// </summary>
    internal static string AddFolderCmdText { get { return ResourceManager.GetString("AddFolderCmdText", Culture); } }
    internal static string AddFolderCmdTooltip { get { return ResourceManager.GetString("AddFolderCmdTooltip", Culture); } }
    internal static string AllProjectsFilterFormat { get { return ResourceManager.GetString("AllProjectsFilterFormat", Culture); } }
    internal static string CmdProjectReloadText { get { return ResourceManager.GetString("CmdProjectReloadText", Culture); } }
    internal static string CmdProjectReloadToolTip { get { return ResourceManager.GetString("CmdProjectReloadToolTip", Culture); } }
    internal static string CmdProjectSetAsStartupText { get { return ResourceManager.GetString("CmdProjectSetAsStartupText", Culture); } }
    internal static string CmdProjectSetAsStartupToolTip { get { return ResourceManager.GetString("CmdProjectSetAsStartupToolTip", Culture); } }
    internal static string CmdProjectUnloadText { get { return ResourceManager.GetString("CmdProjectUnloadText", Culture); } }
    internal static string CmdProjectUnloadToolTip { get { return ResourceManager.GetString("CmdProjectUnloadToolTip", Culture); } }
    internal static string EnterSearchString { get { return ResourceManager.GetString("EnterSearchString", Culture); } }
    internal static string FileCloseProjectCmdText { get { return ResourceManager.GetString("FileCloseProjectCmdText", Culture); } }
    internal static string FileCloseProjectCmdTooltip { get { return ResourceManager.GetString("FileCloseProjectCmdTooltip", Culture); } }
    internal static string FileProjectOpenCmdText { get { return ResourceManager.GetString("FileProjectOpenCmdText", Culture); } }
    internal static string FileProjectOpenCmdTooltip { get { return ResourceManager.GetString("FileProjectOpenCmdTooltip", Culture); } }
    internal static string FileRecentProjectsBarDisplayName { get { return ResourceManager.GetString("FileRecentProjectsBarDisplayName", Culture); } }
    internal static string GroupByObjectTypeCmdText { get { return ResourceManager.GetString("GroupByObjectTypeCmdText", Culture); } }
    internal static string GroupByObjectTypeCmdToolTip { get { return ResourceManager.GetString("GroupByObjectTypeCmdToolTip", Culture); } }
    internal static string MoveToProject { get { return ResourceManager.GetString("MoveToProject", Culture); } }
    internal static string ObjectViewCaption { get { return ResourceManager.GetString("ObjectViewCaption", Culture); } }
    internal static string ObjectView_ClearSearchItemText { get { return ResourceManager.GetString("ObjectView_ClearSearchItemText", Culture); } }
    internal static string ObjectView_StartSearchItemText { get { return ResourceManager.GetString("ObjectView_StartSearchItemText", Culture); } }
    internal static string Project { get { return ResourceManager.GetString("Project", Culture); } }
    internal static string ProjectAddExFileCmdText { get { return ResourceManager.GetString("ProjectAddExFileCmdText", Culture); } }
    internal static string ProjectAddExFileCmdTooltip { get { return ResourceManager.GetString("ProjectAddExFileCmdTooltip", Culture); } }
    internal static string ProjectAddNewFileCmdText { get { return ResourceManager.GetString("ProjectAddNewFileCmdText", Culture); } }
    internal static string ProjectAddNewFileCmdTooltip { get { return ResourceManager.GetString("ProjectAddNewFileCmdTooltip", Culture); } }
    internal static string ProjectBarDisplayName { get { return ResourceManager.GetString("ProjectBarDisplayName", Culture); } }
    internal static string ProjectBuildCmdText { get { return ResourceManager.GetString("ProjectBuildCmdText", Culture); } }
    internal static string ProjectBuildCmdTooltip { get { return ResourceManager.GetString("ProjectBuildCmdTooltip", Culture); } }
    internal static string ProjectBuildOrderCmdText { get { return ResourceManager.GetString("ProjectBuildOrderCmdText", Culture); } }
    internal static string ProjectBuildOrderCmdTooltip { get { return ResourceManager.GetString("ProjectBuildOrderCmdTooltip", Culture); } }
    internal static string ProjectCancelBuildCmdText { get { return ResourceManager.GetString("ProjectCancelBuildCmdText", Culture); } }
    internal static string ProjectCancelBuildCmdTooltip { get { return ResourceManager.GetString("ProjectCancelBuildCmdTooltip", Culture); } }
    internal static string ProjectCancelDeployCmdText { get { return ResourceManager.GetString("ProjectCancelDeployCmdText", Culture); } }
    internal static string ProjectCancelDeployCmdTooltip { get { return ResourceManager.GetString("ProjectCancelDeployCmdTooltip", Culture); } }
    internal static string ProjectCfgManagerCmdText { get { return ResourceManager.GetString("ProjectCfgManagerCmdText", Culture); } }
    internal static string ProjectCfgManagerCmdTooltip { get { return ResourceManager.GetString("ProjectCfgManagerCmdTooltip", Culture); } }
    internal static string ProjectConfigurationCmdText { get { return ResourceManager.GetString("ProjectConfigurationCmdText", Culture); } }
    internal static string ProjectConfigurationCmdToolTip { get { return ResourceManager.GetString("ProjectConfigurationCmdToolTip", Culture); } }
    internal static string ProjectDeployCmdText { get { return ResourceManager.GetString("ProjectDeployCmdText", Culture); } }
    internal static string ProjectDeployCmdTooltip { get { return ResourceManager.GetString("ProjectDeployCmdTooltip", Culture); } }
    internal static string ProjectExcludeCmdText { get { return ResourceManager.GetString("ProjectExcludeCmdText", Culture); } }
    internal static string ProjectExcludeCmdTooltip { get { return ResourceManager.GetString("ProjectExcludeCmdTooltip", Culture); } }
    internal static string SortAlphabeticallyCmdText { get { return ResourceManager.GetString("SortAlphabeticallyCmdText", Culture); } }
    internal static string SortAlphabeticallyCmdToolTip { get { return ResourceManager.GetString("SortAlphabeticallyCmdToolTip", Culture); } }
    internal static string SortByObjectTypeCmdText { get { return ResourceManager.GetString("SortByObjectTypeCmdText", Culture); } }
    internal static string SortByObjectTypeCmdToolTip { get { return ResourceManager.GetString("SortByObjectTypeCmdToolTip", Culture); } }
    internal static string ViewInSolutionExplorerCmdText { get { return ResourceManager.GetString("ViewInSolutionExplorerCmdText", Culture); } }
    internal static string ViewObjectViewCmdText { get { return ResourceManager.GetString("ViewObjectViewCmdText", Culture); } }
    internal static string ViewObjectViewCmdToolTip { get { return ResourceManager.GetString("ViewObjectViewCmdToolTip", Culture); } }
    internal static string ViewProjectManagerCmdText { get { return ResourceManager.GetString("ViewProjectManagerCmdText", Culture); } }
    internal static string ViewProjectManagerCmdToolTip { get { return ResourceManager.GetString("ViewProjectManagerCmdToolTip", Culture); } }
  }
}
