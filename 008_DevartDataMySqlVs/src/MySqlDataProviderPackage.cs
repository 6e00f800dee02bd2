/*
 * A Visual Studio package that loads in the background and exposes a provider object factory as an
 * asynchronous service. Initialization first awaits the base package, then registers a callback
 * that builds the factory on demand. The remaining overrides supply the name, version, edition and
 * about text used by the base package class, and lazily cache one support-interfaces object.
 */
namespace Devart.Data.MySql.Vs
{

  using System;
  using System.Runtime.InteropServices;
  using Microsoft.VisualStudio.Shell;
  using System.Threading.Tasks;
  using System.Threading;
  using System.Runtime.CompilerServices;


  /// <summary>
  /// The two autoload entries let the package load in the background under either UI context, and
  /// the service entry marks the factory as queryable through the asynchronous service provider.
  /// </summary>
  [PackageRegistrationAttribute(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
  [ProvideMenuResource(1000, 1)]
  [Guid("56ECB50E-9170-472e-8EED-67E016185FAB")]
  [ProvideAutoLoadAttribute("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideAutoLoadAttribute("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideServiceAttribute(typeof(DDEX.MySqlProviderObjectFactory), ServiceName = "dotConnect for MySQL Provider Object Factory", IsAsyncQueryable = true)] 
  [ComVisible(true)]
  internal class MySqlDataProviderPackage : Common.Vs.Package
  {
    public MySqlDataProviderPackage() : base()
    {
    }

    protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      // Base setup is awaited before the service is added, so the factory callback is registered
      // only after the base package has initialized.
      await base.InitializeAsync(cancellationToken, progress);

      ((IAsyncServiceContainer)this).AddService(typeof(DDEX.MySqlProviderObjectFactory), PkgProviderObjectFactory, true);
    }

    /// <summary>
    /// Registered with promotion set to true, so the service is published beyond this package; the
    /// factory is created only on the first request.
    /// </summary>
    private Task<object> PkgProviderObjectFactory(IAsyncServiceContainer container, CancellationToken cancellationToken, Type serviceType)
    {
      if (serviceType == typeof(DDEX.MySqlProviderObjectFactory))
        return Task.FromResult((object)new DDEX.MySqlProviderObjectFactory());
      // A request for any other type completes with null instead of throwing.
      return Task.FromResult((object)null);
    }

    protected override Common.Addin.SupInts GetSupInts()
    {
      // Created on the first call and returned from then on, so every caller shares one instance.
      if (supInts == null)
        supInts = new Addin.SupInts();
      return supInts;
    }

    protected override string GetName()
    {
      return "Devart dotConnect for MySQL";
    }

    protected override string GetAdditionalText()
    {
      return "Devart dotConnect for MySQL\r\nCopyright 2002 - 2023 Devart. All rights reserved.\r\nWeb: www.vendor.example/dotconnect/mysql\r\nSupport: support@vendor.example";
    }

    protected override string GetVersion()
    {
      return "9.1.151.0";
    }

    protected override Guid GetGuidPackage()
    {
      return Consts.guidPackage;
    }

    protected override string GetFullName()
    {
      return "dotConnect for MySQL";
    }

    protected override string GetShortVersion()
    {
      return Common.Utils.TruncateVersion("9.1.151", 2);
    }

    protected override string GetEdition()
    {
      return "Professional";
    }
  }


}
