using EnvDTE;
using Devart.Common.Design;

namespace Devart.Data.QuickBooks.Design
{
  /// <summary>
  /// Represents the QuickBooksLicenseDialogLauncherService class.
  /// </summary>
  public class QuickBooksLicenseDialogLauncherService
  {
    /// <summary>
    /// Shows license dialog.
    /// </summary>
    public static void ActivateLicenseDialog(_DTE applicationObject)
    {
      // All the work is done by the shared LicenseDialogLauncher singleton.
      LicenseDialogLauncher.Instance.ActivateLicenseDialog(applicationObject);
    }
  }
}
