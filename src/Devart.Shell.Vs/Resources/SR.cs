using System.Globalization;
using System.Resources;

namespace Devart.Shell
{
  // Texts of the hosted shell (Resources/SR.resx, embedded as Devart.Shell.Vs.SR.resources).
  internal static class SR
  {
    private static ResourceManager resourceManager;

    internal static ResourceManager ResourceManager
    {
      // Created on first read and reused. The base name must match the embedded resource name, or
      // every lookup throws MissingManifestResourceException.
      get { return resourceManager ?? (resourceManager = new ResourceManager("Devart.Shell.Vs.SR", typeof(SR).Assembly)); }
    }

    /// <summary>
    /// Null means the current UI culture, as ResourceManager.GetString treats a null culture.
    /// </summary>
    internal static CultureInfo Culture { get; set; }

    internal static string DocumentOpenedByAnotherProject { get { return ResourceManager.GetString("DocumentOpenedByAnotherProject", Culture); } }
    internal static string OpenFileDialogCaption { get { return ResourceManager.GetString("OpenFileDialogCaption", Culture); } }
  }
}

namespace Devart.Shell.CommonRes
{
  // The hosted shell's error texts.
  internal static class ErrorsRes
  {
    internal static string CannotOpenEditor { get { return SR.ResourceManager.GetString("CannotOpenEditor", SR.Culture); } }
  }
}
