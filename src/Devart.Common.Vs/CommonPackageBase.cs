using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

// The add-in helpers override the internal members of AddinHelperBase.
[assembly: InternalsVisibleTo("Devart.Data.Salesforce.Vs")]

namespace Devart.Common.Addin
{
  // What an add-in registers of its product.
  public class IAddInAttribute
  {
    public string FeedbackUrl { get; set; }
    public string Name { get; set; }
    public string RegistryPath { get; set; }
    public string DataSourceName { get; set; }
    public string DataSourceShortName { get; set; }
    public string DataProviderName { get; set; }
    public string DataProviderShortName { get; set; }
    public string HelpDocName { get; set; }
    public string[] Providers { get; set; }
  }
}

namespace Devart.Common.Vs
{
  // The base of a provider's asynchronously loaded package: it makes the provider's add-in part when initialized and
  // reports the product (name, details with the edition, version) to the About box of Visual Studio.
  public abstract class CommonPackageBase : AsyncPackage, IVsInstalledProduct
  {
    protected abstract Devart.Common.Addin.AddinHelperBase AddinHelper { get; }
    protected abstract string ProviderName { get; }
    protected abstract string ProviderDetails { get; }
    protected abstract string ProviderID { get; }
    protected abstract Guid GuidVsPackageCmdSet { get; }
    protected abstract string ProductShortName { get; }
    protected abstract string ShortVersion { get; }
    protected abstract string EditionName { get; }

    protected override System.Threading.Tasks.Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      Devart.Common.Addin.AddinHelperBase helper = AddinHelper;
      return base.InitializeAsync(cancellationToken, progress);
    }

    // The product as the About box lists it: "<short name> <short version> <edition>".
    public string ProductTitle
    {
      get { return ProductShortName + " " + ShortVersion + " " + EditionName; }
    }

    int IVsInstalledProduct.IdBmpSplash(out uint pIdBmp)
    {
      pIdBmp = 0;
      return 1;
    }

    int IVsInstalledProduct.OfficialName(out string pbstrName)
    {
      pbstrName = ProviderName;
      return 0;
    }

    int IVsInstalledProduct.ProductID(out string pbstrPID)
    {
      pbstrPID = ProviderID;
      return 0;
    }

    int IVsInstalledProduct.ProductDetails(out string pbstrProductDetails)
    {
      pbstrProductDetails = ProviderDetails + "\r\nEdition: " + EditionName;
      return 0;
    }

    int IVsInstalledProduct.IdIcoLogoForAboutbox(out uint pIdIco)
    {
      pIdIco = 0;
      return 1;
    }
  }
}
