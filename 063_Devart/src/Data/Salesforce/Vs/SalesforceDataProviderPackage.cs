/*
 * Registers a Visual Studio package that the shell may load in the background, and exposes a
 * provider object factory as an async service. It also supplies product name, description, version
 * and license strings to its base class through overrides. The constructor first adjusts the
 * process-wide security protocol setting. InitializeAsync then awaits base setup, registers the
 * factory, and constructs dk before switching to the main thread to call it. Dispose releases dk
 * before handing over to the base class.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Data.Services;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using EnvDTE;
using Devart.Data.Salesforce.Vs.DDEX;
using Devart.Data.Salesforce.Addin;
using Devart.Common.Addin;
using Devart.Common.Vs;
using Devart.Common;

namespace Devart.Data.Salesforce.Vs
{
  /// <summary>
  /// Two auto-load rules let the shell load the package in the background, one of them whenever a
  /// solution exists.
  /// </summary>
  [ProvideMenuResource(1000, 1)]
  [ProvideAutoLoad("ADFC4E64-0397-11D1-9F4E-00A0C911004F", Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideAutoLoad(UIContextGuids80.SolutionExists, Microsoft.VisualStudio.Shell.PackageAutoLoadFlags.BackgroundLoad)]
  [ProvideService(typeof(SalesforceProviderObjectFactory), ServiceName = "dotConnect for Salesforce Provider Object Factory", IsAsyncQueryable = true)]
  [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
  [ComVisible(true)]
  [Guid("7768FAA7-5107-4F2C-B6B4-BCFD567BAF0D")]
  internal class SalesforceDataProviderPackage : PackageBase
  {
    public SalesforceDataProviderPackage() : base()
    {
      EnableTlsProtocols();
    }

    protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      // The true argument promotes the factory registration to the shell's container. The factory
      // itself is created only when first requested, through CreateServiceAsync.
      await base.InitializeAsync(cancellationToken, progress);
      ((IAsyncServiceContainer)this).AddService(typeof(SalesforceProviderObjectFactory), new Microsoft.VisualStudio.Shell.AsyncServiceCreatorCallback(CreateServiceAsync), true);
      if (!SkipAddin())
      {
        dk = new Devart.Data.Salesforce.Vs.a(this);
        // dk is constructed on the current thread, and only the call below is moved to the main
        // thread. Cancelling the token aborts the switch, so that call never happens.
        await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
        dk.di();
      }
    }

    private static bool SkipAddin()
    {
      return false;
    }

    /// <summary>
    /// dk stays null if InitializeAsync never reached its construction, hence the check.
    /// </summary>
    protected override void Dispose(bool A_0)
    {
      if (dk != null)
        dk.Dispose();
      base.b(A_0);
    }

    /// <summary>
    /// Returns a new factory for its own type on each call. Any other type gets an already
    /// completed task whose result is null.
    /// </summary>
    private Task<object> CreateServiceAsync(IAsyncServiceContainer container, CancellationToken cancellationToken, Type serviceType)
    {
      if (serviceType == typeof(SalesforceProviderObjectFactory))
      {
        return Task.FromResult<object>(new SalesforceProviderObjectFactory());
      }
      return Task.FromResult<object>(null);
    }

    /// <summary>
    /// Builds the add-in on the first call and returns that same instance on later calls.
    /// </summary>
    protected override AddinManager GetAddin()
    {
      if (dj == null)
        dj = new SalesforceAddin();
      return dj;
    }

    protected override string GetProductName()
    {
      return "Devart dotConnect for Salesforce";
    }

    protected override string GetDescription()
    {
      return string.Format("Devart dotConnect for Salesforce{0}Copyright 2011-2024 Devart. All rights reserved.{0}Web: www.vendor.example/products{0}Support: support@vendor.example", "\r\n");
    }

    protected override string GetVersion()
    {
      return "5.1.10.0";
    }

    protected override Guid GetPackageId()
    {
      return PackageIds.b;
    }

    protected override string GetShortName()
    {
      return "dotConnect for Salesforce";
    }

    protected override string GetShortVersion()
    {
      return Utils.TruncateVersion("5.1.10", 2);
    }

    protected override string GetLicenseType()
    {
      return "Trial";
    }

    /// <summary>
    /// Runs from the constructor. The empty catch swallows any exception, so a failure leaves the
    /// setting unchanged and construction goes on.
    /// </summary>
    private void EnableTlsProtocols()
    {
      try
      {
        SecurityProtocolType Tls = ServicePointManager.SecurityProtocol;
        // Only the three older values are replaced: Ssl3, Tls, or both combined. Any other value,
        // for example one that already includes Tls12, is left untouched.
        if (((Tls == (SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls)) || (Tls == SecurityProtocolType.Tls) || (Tls == SecurityProtocolType.Ssl3)))
        {
          // The new mask starts from Tls alone, so Ssl3 is dropped.
          SecurityProtocolType tlsMask = SecurityProtocolType.Tls;
          // Enable Tls 1.1 and 1.2 if exist
          foreach (int val in Enum.GetValues(typeof(SecurityProtocolType)))
          {
            // A version is added only if the enum defines its value. Example: starting from
            // Ssl3|Tls with both values present, the mask ends as Tls|Tls11|Tls12.
            if (val == 0x300 /*SecurityProtocolType.Tls11*/)
            {
              tlsMask = tlsMask | SecurityProtocolType.Tls11;
            }
            else if (val == 0xC00 /*SecurityProtocolType.Tls12*/)
            {
              tlsMask = tlsMask | SecurityProtocolType.Tls12;
            }
          }
          // ServicePointManager is static, so this changes the protocols for every connection in
          // the process, not only this package's.
          ServicePointManager.SecurityProtocol = tlsMask;
        }
      }
      catch
      {
      }
    }
  }
}
