using System;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Common.Addin
{
  // What a provider's package adds to Visual Studio beside its DDEX provider, made once per package.
  public abstract class SupInts : AddinHelperBase
  {
  }
}

namespace Devart.Common.Vs
{
  // The base of a provider's Visual Studio package: it makes the provider's add-in part when initialized and
  // reports the product (name, details with the edition, version) to the About box of Visual Studio.
  public abstract class Package : AsyncPackage, IVsInstalledProduct
  {
    protected Devart.Common.Addin.SupInts supInts;

    protected override System.Threading.Tasks.Task InitializeAsync(System.Threading.CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      GetSupInts();
      return base.InitializeAsync(cancellationToken, progress);
    }

    protected abstract Devart.Common.Addin.SupInts GetSupInts();
    protected abstract string GetName();
    protected abstract string GetAdditionalText();
    protected abstract string GetVersion();
    protected abstract Guid GetGuidPackage();
    protected abstract string GetFullName();
    protected abstract string GetShortVersion();
    protected abstract string GetEdition();

    // The product as the About box lists it: "<full name> <short version> <edition>".
    public string ProductTitle
    {
      get { return GetFullName() + " " + GetShortVersion() + " " + GetEdition(); }
    }

    int IVsInstalledProduct.IdBmpSplash(out uint pIdBmp)
    {
      pIdBmp = 0;
      return 1;
    }

    int IVsInstalledProduct.OfficialName(out string pbstrName)
    {
      pbstrName = GetName();
      return 0;
    }

    int IVsInstalledProduct.ProductID(out string pbstrPID)
    {
      pbstrPID = GetVersion();
      return 0;
    }

    int IVsInstalledProduct.ProductDetails(out string pbstrProductDetails)
    {
      pbstrProductDetails = GetAdditionalText() + "\r\nEdition: " + GetEdition();
      return 0;
    }

    int IVsInstalledProduct.IdIcoLogoForAboutbox(out uint pIdIco)
    {
      pIdIco = 0;
      return 1;
    }
  }
}

namespace Devart.Common
{
  public static class Utils
  {
    // "9.1.151" cut to 2 parts is "9.1".
    public static string TruncateVersion(string version, int parts)
    {
      string[] split = version.Split('.');
      return string.Join(".", split, 0, Math.Min(parts, split.Length));
    }
  }
}

namespace Devart.Common
{
  public static class Utility
  {
    // Whether the hosting Visual Studio is an Express edition (they run as their own executables: VCSExpress,
    // VBExpress, VWDExpress, WDExpress).
    public static bool CheckVsExpress()
    {
      return System.Diagnostics.Process.GetCurrentProcess().ProcessName.IndexOf("Express", StringComparison.OrdinalIgnoreCase) >= 0;
    }
  }
}
