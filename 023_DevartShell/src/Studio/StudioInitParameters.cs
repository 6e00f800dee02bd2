/*
 * Holds startup settings for a studio-style shell, and its constructor fills the inherited IDE and
 * storage fields from the product info it receives.
 */
using System;
using System.Text;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace Devart.Shell.Studio
{
  public class StudioInitParameters : ShellInitParameters
  {
    public GUIMode GUIMode;
    public string MainFormCaption;
    public SplashSettings SplashSettings;
    public string DefaultLayoutResourceName;
    public Assembly DefaultLayoutResourceAssembly;
    public bool OpenFilesInNewInstance;
    public bool AutoUseConsole;
    public bool UseCommandLine = true;

    public StudioInitParameters(IProductInfo productInfo)
    {
      this.ProductInfo = productInfo;
      IdeType = IdeType.Vcl;
      IdeVersion = productInfo.Version;
      IdeEdition = string.Empty;
      string company = productInfo.GetString(ProductInfoString.DeveloperName);
      string product = productInfo.GetString(ProductInfoString.ProductName);
      // The registry key path ends with a backslash; for developer X and product Y it is
      // Software\X\Y\.
      RegistryRoot = string.Format(CultureInfo.CurrentCulture, @"Software\{0}\{1}\", company, product);
      // Unlike the registry key path, this relative folder path has no trailing separator.
      ConfigFolderName = Path.Combine(company, product);
    }

  }
}
