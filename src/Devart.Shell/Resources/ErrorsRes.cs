using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of Resources/ErrorsRes.resx (embedded as Devart.Shell.ErrorsRes.resources).
  internal static class ErrorsRes
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      // Created on first use. Two threads may each build a manager, and the last one stored wins.
      // The base name must match the embedded resource name, or the first GetString throws
      // MissingManifestResourceException.
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.ErrorsRes", typeof(ErrorsRes).Assembly)); }
    }

    /// <summary>
    /// Null means the ResourceManager uses the current UI culture.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    /// <summary>
    /// Keys are case-sensitive and must match the resx entries; a missing key yields null rather
    /// than an exception.
    /// </summary>
    internal static string DocumentationNotAvailable { get { return ResourceManager.GetString("DocumentationNotAvailable", Culture); } }
    internal static string EditorInvalidValue { get { return ResourceManager.GetString("EditorInvalidValue", Culture); } }
    internal static string EmptyFileName { get { return ResourceManager.GetString("EmptyFileName", Culture); } }
    internal static string FileNameHasInvalidCharacters { get { return ResourceManager.GetString("FileNameHasInvalidCharacters", Culture); } }
    internal static string FileNotExists { get { return ResourceManager.GetString("FileNotExists", Culture); } }
    internal static string FileSizeTooLarge { get { return ResourceManager.GetString("FileSizeTooLarge", Culture); } }
    internal static string FolderNotExists { get { return ResourceManager.GetString("FolderNotExists", Culture); } }
    internal static string InvalidFolderName { get { return ResourceManager.GetString("InvalidFolderName", Culture); } }
    internal static string InvalidRegex { get { return ResourceManager.GetString("InvalidRegex", Culture); } }
    internal static string InvalidValue { get { return ResourceManager.GetString("InvalidValue", Culture); } }
    internal static string OutOfMemoryMessage { get { return ResourceManager.GetString("OutOfMemoryMessage", Culture); } }
    internal static string Startup_UnknownError { get { return ResourceManager.GetString("Startup_UnknownError", Culture); } }
    internal static string AppStartupFailed { get { return ResourceManager.GetString("AppStartupFailed", Culture); } }
  }
}
