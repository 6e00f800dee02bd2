using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Devart.Common.Addin;
using Devart.Common.Vs;
using Devart.Common;
using Devart.Data.PostgreSql.Vs.DDEX;
using Devart.Data.PostgreSql.Addin;
using Devart.Data.PostgreSql.Vs;

namespace Devart.Data.PostgreSql.Vs {
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	/// </summary>
	// This attribute tells the registration utility (RegPkg.exe) that this class needs
	// to be registered as package.
	[PackageRegistration(UseManagedResourcesOnly = true)]
	// A Visual Studio component can be registered under different regitry roots; for instance
	// when you debug your package you want to register it in the experimental hive. This
	// attribute specifies the registry root to use if no one is provided to regpkg.exe with
	// the /root switch.
	[DefaultRegistryRootAttribute("Microsoft\\VisualStudio\\9.0")]
	// In order be loaded inside Visual Studio in a machine that has not the VS SDK installed,
	// package needs to have a valid load key (it can be requested at http://msdn.microsoft.com/vstudio/extend).
	[ProvideLoadKey("Standard", "3.20", "dotConnect for PostgreSQL", "Devart Software Development", 1006)]
	// This attribute is needed to let the shell know that this package exposes some menus.
	[ProvideMenuResource(1000, 1)]
	[ProvideService(typeof(PgSqlProviderObjectFactory), ServiceName = "dotConnect for PostgreSQL Provider Object Factory")]
	[Guid("1247EEE5-87CB-42f7-B5F0-B397168892AB")] // GuidPackage 
	[ComVisible(true)]
	class PgSqlDataProviderPackage : DataProviderPackageBase {
		public PgSqlDataProviderPackage() {
		}

		/// <summary>
		/// The factory is registered before base initialization runs, so it can already be resolved
		/// during that step. Passing true promotes it to the shell, so other packages can request
		/// it too; the callback builds it only on first request.
		/// </summary>
		protected override void Initialize() {
			((IServiceContainer)this).AddService(typeof(PgSqlProviderObjectFactory), new ServiceCreatorCallback(this.CreateService), true);
			base.Initialize();
		}

		/// <summary>
		/// Any other service type yields null, so the requester gets no service.
		/// </summary>
		private object CreateService(IServiceContainer container, Type serviceType) {
			if (serviceType == typeof(PgSqlProviderObjectFactory))
				return new PgSqlProviderObjectFactory();
			return null;
		}

		protected override AddinHelperBase AddinHelper {
			get {
				// Created on first access and reused for the rest of this package's lifetime.
				if (_helper == null)
					_helper = new PgSqlAddinHelper();
				return _helper;
			}
		}

		protected override string ProviderName {
			get {
				return "Devart dotConnect for PostgreSQL";
			}
		}

		protected override string ProviderDetails {
			get {
				// The lines are joined with \r\n so each entry shows on its own line.
				return "Devart dotConnect for PostgreSQL\r\nCopyright 2002 - 2022 Devart. All rights reserved.\r\nWeb: www.vendor.example/dotconnect/postgresql\r\nSupport: support@vendor.example";
			}
		}

		protected override string ProviderID {
			get {
				return "8.0.0.0";
			}
		}

		protected override Guid GuidVsPackageCmdSet {
			get {
				return GuidList.GuidPgSqlCmdSet;
			}
		}

		protected override string ProductShortName {
			get {
				return "dotConnect for PostgreSQL";
			}
		}

		/// <summary>
		/// Derived from the same "8.0.0" string that ProviderID returns, cut to two components.
		/// </summary>
		protected override string ShortVersion {
			get {
				return Devart.Common.Utils.TruncateVersion("8.0.0", 2);
			}
		}

		/// <summary>
		/// This edition name is what the about and registration screens report.
		/// </summary>
		protected override string EditionName {
			get {
				return "Trial";
			}
		}
	}
}
