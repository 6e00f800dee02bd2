/*
 * Defines the Visual Studio package that hosts the PostgreSQL data provider. Its attributes
 * declare the package GUID, registry root, menu resource, load key and the provider object factory
 * service it offers. Initialize registers that factory as a callback-created service before
 * running the base initialization, so the factory object is built only when first requested. The
 * property overrides supply the names, version strings, command-set GUID and add-in helper for the
 * base trial package class.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using Microsoft.Win32;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using RegistrationAttribute = Microsoft.VisualStudio.Shell.RegistrationAttribute;

namespace Devart.Data.PostgreSql.Vs
{
  [ComVisible(true)]
  [Guid("1247EEE5-87CB-42f7-B5F0-B397168892AB")]
  [DefaultRegistryRoot("Microsoft\\VisualStudio\\9.0")]
  [PackageRegistration(UseManagedResourcesOnly = true)]
  [ProvideMenuResource(1000, 1)]
  [ProvideLoadKeyAttribute("Standard", "3.20", "dotConnect for PostgreSQL", "Devart Software Development", 1006)]
  [ProvideService(typeof(DDEX.PgSqlProviderObjectFactory), ServiceName = "dotConnect for PostgreSQL Provider Object Factory")]
  internal class PgSqlDataProviderPackage : TrialPackage
  {
    public PgSqlDataProviderPackage()
      : base()
    {
    }

    protected override void Initialize()
    {
      IServiceContainer container = this;
      // The callback defers creating the factory until a caller asks for the service; passing true
      // promotes the service to the parent container as well.
      container.AddService(typeof(DDEX.PgSqlProviderObjectFactory), new ServiceCreatorCallback(CreateProviderObjectFactoryService), true);
      base.Initialize();
    }

    private object CreateProviderObjectFactoryService(IServiceContainer container, Type serviceType)
    {
      // Only the factory type is served; any other requested type yields null.
      if (serviceType == typeof(DDEX.PgSqlProviderObjectFactory))
        return new DDEX.PgSqlProviderObjectFactory();
      return null;
    }


    protected override Devart.Common.Addin.ProviderHelper AddinHelper
    { 
      get
      {
        // Created on first access and cached in the base-class field, so later reads return the
        // same helper.
        if (_addinHelper == null)
          _addinHelper = new Devart.Data.PostgreSql.Addin.AddinHelper();
        return _addinHelper;
      }
    }
    protected override string ProviderName { get { return "Devart dotConnect for PostgreSQL"; } }
    protected override string ProviderDetails { get { return "Devart dotConnect for PostgreSQL\r\nCopyright 2002 - 2024 Devart. All rights reserved.\r\nWeb: www.vendor.example/dotconnect/postgresql\r\nSupport: support@vendor.example"; } }
    /// <summary>
    /// Returns a four-part version number, not a name.
    /// </summary>
    protected override string ProviderID { get { return "8.3.10.0"; } }
    protected override Guid GuidVsPackageCmdSet { get { return GuidList.guidVsPackageCmdSet; } }
    protected override string ProductShortName { get { return "dotConnect for PostgreSQL"; } }
    protected override string ShortVersion { get { return Devart.Common.Utils.TruncateVersion("8.3.10", 2); } }
    protected override string EditionName { get { return "Trial"; } }
  }
}
