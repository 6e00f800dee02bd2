using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel.Design;
using Devart.Data.SQLite.Vs.DDEX;
using Microsoft.VisualStudio.Data.Core;
namespace Devart.Data.SQLite.Vs
{
	/// <summary>
	/// This is the class that implements the package.
	/// </summary>
	[ComVisible(true)]
	// This attribute registers menu to be shown when the package is loaded.
	[ProvideMenuResource(1000, 1)]
	// This attribute is needed to let the shell know that this package exposes some menus.
	[PackageRegistration(UseManagedResourcesOnly = true)]
	[Guid("DD56CDC7-B0AA-4cb2-BADB-E8F78EA7BD4B")]
	// Register the provider object factory as a service
	[ProvideService(typeof(SQLiteProviderObjectFactory), ServiceName = "dotConnect for SQLite Provider Object Factory")]
	[ProvideLoadKey("Standard", "1.0", "dotConnect for SQLite", "Devart Software Development", 1006)]
	// Setting Microsoft Visual Studio registry root
	[DefaultRegistryRoot(@"Microsoft\VisualStudio\9.0")]
	internal class SQLiteDataProviderPackage: DataProviderPackage
	{
		public SQLiteDataProviderPackage()
		{
		}

		/// <summary>
		/// Services are added before base.DeclareServices() runs, so the factory is already
		/// registered when the base class finishes declaring its own services.
		/// </summary>
		protected override void DeclareServices()
		{
			// In this method we declare additional services our package provides.
			// We can do it because now all the basic services were initialized.
			// DDEX provider object factory service
			((IServiceContainer)this).AddService(typeof(SQLiteProviderObjectFactory),
				new ServiceCreatorCallback(delegate(IServiceContainer container, Type serviceType)
			{
				// The callback is bound to one type, but checking serviceType keeps it from
				// returning the factory for a different request; any other type gets null.
				if (serviceType == typeof(SQLiteProviderObjectFactory))
					return new SQLiteProviderObjectFactory();
				return null;
			}), true);
			base.DeclareServices();
		}

		protected override Devart.Common.Addin.AddinHelper AddinHelper
		{
			get
			{
				// Lazy creation: the helper is built on first access and the same instance is
				// returned after that.
				if (m_addinHelper == null)
					m_addinHelper = new Devart.Data.SQLite.Addin.SQLiteDataProviderAddinHelper();
				return m_addinHelper;
			}
		}
		protected override string ProviderName
		{
			get { return "Devart dotConnect for SQLite"; }
		}
		protected override string ProviderDetails
		{
			get { return "Devart dotConnect for SQLite\r\nCopyright 2002 - 2022 Devart. All rights reserved.\r\nWeb: www.vendor.example/dotconnect/sqlite\r\nSupport: support@vendor.example"; }
		}
		protected override string ProviderID
		{
			get { return "6.0.0.0"; }
		}
		protected override Guid GuidVsPackageCmdSet
		{
			get { return GuidList.guidVsPackageCmdSet; }
		}
		protected override string ProductShortName
		{
			get { return "dotConnect for SQLite"; }
		}
		protected override string ShortVersion
		{
			// Keeps the first two version parts, so "6.0.0" is reported in its two-part form.
			get { return Devart.Common.Utils.TruncateVersion("6.0.0", 2); }
		}
		protected override string EditionName
		{
			get { return "Trial"; }
		}
	}
}
