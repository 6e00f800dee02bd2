using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of Resources/StringsRes.resx (embedded as Devart.Shell.StringsRes.resources).
  internal static class StringsRes
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      // Built once on first access. The name must match the embedded resource, or every property
      // below fails with MissingManifestResourceException.
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.StringsRes", typeof(StringsRes).Assembly)); }
    }

    /// <summary>
    /// When left null, the lookup uses the thread's current UI culture.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// Each read performs a fresh lookup under Culture. A key absent from the resx yields null
    /// rather than an exception, so renaming an entry there silently breaks the matching property
    /// here.
    /// </summary>
    internal static string OpenCmdText { get { return ResourceManager.GetString("OpenCmdText", Culture); } }
    internal static string OpenCmdTooltip { get { return ResourceManager.GetString("OpenCmdTooltip", Culture); } }
    internal static string AdditionalCancel { get { return ResourceManager.GetString("AdditionalCancel", Culture); } }
    internal static string CardCaptionFormat { get { return ResourceManager.GetString("CardCaptionFormat", Culture); } }
    internal static string DevartCopyrightFormat { get { return ResourceManager.GetString("DevartCopyrightFormat", Culture); } }
    internal static string DoNotShowMessageAgain { get { return ResourceManager.GetString("DoNotShowMessageAgain", Culture); } }
    internal static string DockingManager_HideAll { get { return ResourceManager.GetString("DockingManager_HideAll", Culture); } }
    internal static string DockingManager_ShowAll { get { return ResourceManager.GetString("DockingManager_ShowAll", Culture); } }
    internal static string ErrorReportClosing { get { return ResourceManager.GetString("ErrorReportClosing", Culture); } }
    internal static string ErrorReportProblem { get { return ResourceManager.GetString("ErrorReportProblem", Culture); } }
    internal static string ErrorReportRestart { get { return ResourceManager.GetString("ErrorReportRestart", Culture); } }
    internal static string FilteredObjects { get { return ResourceManager.GetString("FilteredObjects", Culture); } }
    internal static string FindStatus { get { return ResourceManager.GetString("FindStatus", Culture); } }
    internal static string FolderNotExistWarning { get { return ResourceManager.GetString("FolderNotExistWarning", Culture); } }
    internal static string NotFoundStatus { get { return ResourceManager.GetString("NotFoundStatus", Culture); } }
    internal static string PassedEnd { get { return ResourceManager.GetString("PassedEnd", Culture); } }
    internal static string SendMailFailed { get { return ResourceManager.GetString("SendMailFailed", Culture); } }
    internal static string SendMailAttachFiles { get { return ResourceManager.GetString("SendMailAttachFiles", Culture); } }
    internal static string SaveReadOnlyFileCaption { get { return ResourceManager.GetString("SaveReadOnlyFileCaption", Culture); } }
    internal static string SaveReadOnlyFileText { get { return ResourceManager.GetString("SaveReadOnlyFileText", Culture); } }
  }
}
