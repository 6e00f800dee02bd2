/*
 * Registers a Visual Studio package that can load in the background and publishes an async
 * provider object factory service. The constructor adjusts the process-wide
 * ServicePointManager.SecurityProtocol before any initialization runs. InitializeAsync then runs
 * the base setup and registers the factory service callback. On the UI thread it registers a data
 * explorer command target, which Dispose later releases. The remaining overrides hand fixed name,
 * version and edition strings to the base class.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;
using Devart.Common;
using Devart.Common.Vs;
using Devart.Common.Addin;
using Devart.Data.Salesforce.Addin;
using Devart.Data.Salesforce.Vs.DDEX;

namespace Devart.Data.Salesforce.Vs
{
  /// <summary>
  /// The background autoload entries mean initialization may start off the UI thread, so
  /// InitializeAsync switches threads itself before touching UI-bound objects.
  /// </summary>
  [ProvideMenuResource(1000, 1)]
  [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
  [Guid("7768FAA7-5107-4F2C-B6B4-BCFD567BAF0D")]
  [ProvideService(typeof(SalesforceProviderObjectFactory), ServiceName = "dotConnect for Salesforce Provider Object Factory", IsAsyncQueryable = true)]
  [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)]
  [ComVisible(true)]
  internal class SalesforceDataProviderPackage : CommonPackageBase
  {
    private AddinHelperBase addinHelper;
    private DataExplorerCommandTarget dataExplorerCommandTarget;

    public SalesforceDataProviderPackage()
    {
      SetupSecurityProtocols();
    }

    protected override async System.Threading.Tasks.Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      await base.InitializeAsync(cancellationToken, progress);

      (this as IAsyncServiceContainer).AddService(typeof (SalesforceProviderObjectFactory), new AsyncServiceCreatorCallback(this.CreateAsyncService), true);

      if (IsManagedExperience())
        return;

      dataExplorerCommandTarget = new DataExplorerCommandTarget(this);
      // The command target is constructed before this switch, but Register runs only after it, on
      // the main thread.
      await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
      dataExplorerCommandTarget.Register();
    }

    /// <summary>
    /// Each matching query gets a new factory, while any other requested type gets a completed task
    /// holding null.
    /// </summary>
    private Task<object> CreateAsyncService(IAsyncServiceContainer container, CancellationToken cancellationToken, Type serviceType)
    {
      if (serviceType == typeof (SalesforceProviderObjectFactory))
        return System.Threading.Tasks.Task.FromResult<object>(new SalesforceProviderObjectFactory());
      return System.Threading.Tasks.Task.FromResult<object>(null);
    }

    private static bool IsManagedExperience()
    {
      return false;
    }

    protected override void Dispose(bool disposing)
    {
      // The target stays null when initialization never created it, so disposal is guarded.
      if (this.dataExplorerCommandTarget != null)
        this.dataExplorerCommandTarget.Dispose();
      base.Dispose(disposing);
    }

    protected override AddinHelperBase AddinHelper
    {
      get
      {
        // Created on first access and reused afterwards.
        if (this.addinHelper == null)
          this.addinHelper = new SalesforceAddin();
        return this.addinHelper;
      }
    }

    protected override string ProviderName
    {
      get
      {
        return "Devart dotConnect for Salesforce";
      }
    }

    protected override string ProviderDetails
    {
      get
      {
          return "Devart dotConnect for Salesforce\r\nCopyright 2011-2024 Devart. All rights reserved.\r\nWeb: www.vendor.example/dotconnect/salesforce\r\nSupport: support@vendor.example";
      }
    }

    protected override string ProviderID
    {
      get
      {
        return "5.1.10.0";
      }
    }

    protected override Guid GuidVsPackageCmdSet
    {
      get
      {
        return ProviderIds.ProviderFactoryGuid;
      }
    }

    protected override string ProductShortName
    {
      get
      {
        return "dotConnect for Salesforce";
      }
    }

    protected override string ShortVersion
    {
      get
      {
        return Devart.Common.Utils.TruncateVersion("5.1.10", 2);
      }
    }

    protected override string EditionName
    {
      get
      {
        return "Trial";
      }
    }

    private void SetupSecurityProtocols()
    {
      try
      {
        SecurityProtocolType securityProtocol = System.Net.ServicePointManager.SecurityProtocol;
        // Only the exact legacy settings Ssl3|Tls, Tls alone or Ssl3 alone are upgraded; any other
        // value, such as one already including newer protocols, is left untouched.
        if (securityProtocol != (SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls) && securityProtocol != SecurityProtocolType.Tls && securityProtocol != SecurityProtocolType.Ssl3)
          return;
        SecurityProtocolType securityProtocolType = System.Net.SecurityProtocolType.Tls;
        // Starting from Tls, newer flags are added only if the runtime's enum defines the matching
        // values, so Ssl3|Tls becomes Tls|Tls11|Tls12 where both exist and Ssl3 is dropped.
        foreach (int protocolValue in typeof (SecurityProtocolType).GetEnumValues())
        {
          if (protocolValue == 768)
            securityProtocolType |= System.Net.SecurityProtocolType.Tls11;
          else if (protocolValue == 3072)
            securityProtocolType |= System.Net.SecurityProtocolType.Tls12;
        }
        // The assignment comes last, so an exception swallowed by the catch leaves the original
        // setting in place.
        System.Net.ServicePointManager.SecurityProtocol = securityProtocolType;
      }
      catch
      {
      }
    }
  }
}
