using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of Resources/GlossaryRes.resx (embedded as Devart.Shell.GlossaryRes.resources).
  internal static class GlossaryRes
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      // Created lazily like the other resource classes. The base name has to follow any rename of
      // the namespace or the resx file, or the first lookup throws
      // MissingManifestResourceException.
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.GlossaryRes", typeof(GlossaryRes).Assembly)); }
    }

    /// <summary>
    /// Separate from the Culture of ErrorsRes and StringsRes, so each class is switched on its own.
    /// Null falls back to the current UI culture on every lookup.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// Every property looks the string up again on each read. Nothing is cached here, so a culture
    /// change applies to the next read. Each property name must equal its resx key exactly. A key
    /// missing from both the requested culture and the neutral resources yields null, which callers
    /// then pass on as text.
    /// </summary>
    internal static string Code { get { return ResourceManager.GetString("Code", Culture); } }
    internal static string Design { get { return ResourceManager.GetString("Design", Culture); } }
    internal static string AbortButton { get { return ResourceManager.GetString("AbortButton", Culture); } }
    internal static string Alpha { get { return ResourceManager.GetString("Alpha", Culture); } }
    internal static string AnyFileFilter { get { return ResourceManager.GetString("AnyFileFilter", Culture); } }
    internal static string Beta { get { return ResourceManager.GetString("Beta", Culture); } }
    internal static string CTP { get { return ResourceManager.GetString("CTP", Culture); } }
    internal static string CancelButton { get { return ResourceManager.GetString("CancelButton", Culture); } }
    internal static string CancelButtonText { get { return ResourceManager.GetString("CancelButtonText", Culture); } }
    internal static string CloseButton { get { return ResourceManager.GetString("CloseButton", Culture); } }
    internal static string Debugging { get { return ResourceManager.GetString("Debugging", Culture); } }
    internal static string Delete { get { return ResourceManager.GetString("Delete", Culture); } }
    internal static string FinishBtnText { get { return ResourceManager.GetString("FinishBtnText", Culture); } }
    internal static string GenericFileFilter { get { return ResourceManager.GetString("GenericFileFilter", Culture); } }
    internal static string HelpButton { get { return ResourceManager.GetString("HelpButton", Culture); } }
    internal static string IgnoreButton { get { return ResourceManager.GetString("IgnoreButton", Culture); } }
    internal static string LookInPlaceAllOpenDocuments { get { return ResourceManager.GetString("LookInPlaceAllOpenDocuments", Culture); } }
    internal static string LookInPlaceCurrentDocument { get { return ResourceManager.GetString("LookInPlaceCurrentDocument", Culture); } }
    internal static string LookInPlaceCurrentProject { get { return ResourceManager.GetString("LookInPlaceCurrentProject", Culture); } }
    internal static string LookInPlaceCurrentWindow { get { return ResourceManager.GetString("LookInPlaceCurrentWindow", Culture); } }
    internal static string LookInPlaceSelection { get { return ResourceManager.GetString("LookInPlaceSelection", Culture); } }
    internal static string NoButton { get { return ResourceManager.GetString("NoButton", Culture); } }
    internal static string NoToAllButton { get { return ResourceManager.GetString("NoToAllButton", Culture); } }
    internal static string OkButton { get { return ResourceManager.GetString("OkButton", Culture); } }
    internal static string OverwriteButton { get { return ResourceManager.GetString("OverwriteButton", Culture); } }
    internal static string Ready { get { return ResourceManager.GetString("Ready", Culture); } }
    internal static string RegularExpressions { get { return ResourceManager.GetString("RegularExpressions", Culture); } }
    internal static string RetryButton { get { return ResourceManager.GetString("RetryButton", Culture); } }
    internal static string SaveAsButton { get { return ResourceManager.GetString("SaveAsButton", Culture); } }
    internal static string Text { get { return ResourceManager.GetString("Text", Culture); } }
    internal static string TextFileFilter { get { return ResourceManager.GetString("TextFileFilter", Culture); } }
    internal static string UserSettingsFileFilter { get { return ResourceManager.GetString("UserSettingsFileFilter", Culture); } }
    internal static string Wildcards { get { return ResourceManager.GetString("Wildcards", Culture); } }
    internal static string XmlFileFilter { get { return ResourceManager.GetString("XmlFileFilter", Culture); } }
    internal static string YesButton { get { return ResourceManager.GetString("YesButton", Culture); } }
    internal static string YesToAllButton { get { return ResourceManager.GetString("YesToAllButton", Culture); } }
  }
}
