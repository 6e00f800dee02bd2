using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.Shell.Vs
{
  // The package that runs the shell inside Visual Studio: when the IDE initializes it, it makes the hosted
  // shell (VsShell) for the product set in ProductInfo, sited on the package's service provider, and starts it.
  [PackageRegistration(UseManagedResourcesOnly = true)]
  [Guid("2B6A1F6E-5C39-4F0B-9D5E-6C3A8E41D7B2")]
  public sealed class ShellPackage : Package
  {
    // The product whose shell runs (set by the product's package before this one initializes).
    public static IProductInfo ProductInfo;

    public VsShell Shell { get; private set; }

    protected override void Initialize()
    {
      base.Initialize();
      Shell = CreateShell(ProductInfo, this);
    }

    // What Initialize does, for a host that hands the IDE's service provider itself.
    public static VsShell CreateShell(IProductInfo productInfo, Microsoft.VisualStudio.OLE.Interop.IServiceProvider site)
    {
      VsShell shell = new VsShell(new VsInitParameters(productInfo, site));
      shell.Start();
      return shell;
    }
  }
}
