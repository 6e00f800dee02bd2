using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Common.Addin
{
  // What a provider's package adds to Visual Studio beside its DDEX provider, made once per package. The packages
  // name it by their generation: ProviderHelper (TrialPackage), AddinHelper (DataProviderPackage), SupInts (Package).
  public abstract class AddinHelperBase
  {
    private readonly IServiceProvider serviceProvider;

    protected AddinHelperBase()
    {
    }

    // The add-in of a provider that reaches Visual Studio through the given services (null: the global ones).
    protected AddinHelperBase(IServiceProvider serviceProvider)
    {
      this.serviceProvider = serviceProvider;
    }

    // The product the add-in registers (names, registry path, the provider's component types).
    internal virtual IAddInAttribute CreateAddinInfo()
    {
      return null;
    }

    internal virtual void ShowLicenseDialog()
    {
    }

    internal virtual void Reset()
    {
    }

    protected virtual System.Windows.Forms.Form CreateOptionsForm()
    {
      return null;
    }

    // The toolbox item of a provider's component: one of the default type.
    protected virtual System.Drawing.Design.ToolboxItem GetToolboxItem(Type defaultToolboxItemType, Type componentClass)
    {
      return (System.Drawing.Design.ToolboxItem)Activator.CreateInstance(defaultToolboxItemType, componentClass);
    }

    internal virtual bool SupportsDataSourceNode
    {
      get { return false; }
    }

    internal virtual bool SupportsSolutionExplorer
    {
      get { return false; }
    }

    internal virtual bool SupportsSetupWizard
    {
      get { return false; }
    }

    internal virtual bool SupportsProductRegistration
    {
      get { return false; }
    }

    internal virtual bool SupportsUpgrade
    {
      get { return false; }
    }

    // The automation object of the hosting Visual Studio.
    protected EnvDTE.DTE getFrameworkServices()
    {
      object dte = serviceProvider != null ? serviceProvider.GetService(typeof(EnvDTE.DTE)) : Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
      return (EnvDTE.DTE)dte;
    }
  }

  public abstract class ProviderHelper : AddinHelperBase
  {
  }

  public abstract class AddinHelper : AddinHelperBase
  {
  }
}

// The providers' packages (Devart.Data.<Provider>.Vs) reach these bases without a using: they stand in the
// namespace the providers' namespaces share.
namespace Devart.Data
{
  // The base of a provider's synchronously loaded package: it reports the product (name, details with the edition,
  // version) to the About box of Visual Studio.
  public abstract class PackageBase : Microsoft.VisualStudio.Shell.Package, IVsInstalledProduct
  {
    protected abstract string ProviderName { get; }
    protected abstract string ProviderDetails { get; }
    protected abstract string ProviderID { get; }
    protected abstract Guid GuidVsPackageCmdSet { get; }
    protected abstract string ProductShortName { get; }
    protected abstract string ShortVersion { get; }
    protected abstract string EditionName { get; }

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

  // A package whose add-in part is a ProviderHelper, made when the package is initialized.
  public abstract class TrialPackage : PackageBase
  {
    protected Devart.Common.Addin.ProviderHelper _addinHelper;

    protected abstract Devart.Common.Addin.ProviderHelper AddinHelper { get; }

    protected override void Initialize()
    {
      base.Initialize();
      Devart.Common.Addin.ProviderHelper helper = AddinHelper;
    }
  }

  // A package whose add-in part is an AddinHelper; it declares its services (DeclareServices) once the basic
  // services of the package are initialized.
  public abstract class DataProviderPackage : PackageBase
  {
    protected Devart.Common.Addin.AddinHelper m_addinHelper;

    protected abstract Devart.Common.Addin.AddinHelper AddinHelper { get; }

    protected override void Initialize()
    {
      base.Initialize();
      DeclareServices();
    }

    protected virtual void DeclareServices()
    {
      Devart.Common.Addin.AddinHelper helper = AddinHelper;
    }
  }
}
