/*
 * Registers a Visual Studio package that loads in the background whether or not a solution is
 * open, and supplies fixed product identity strings to its base class. Initialization runs the
 * base setup first and then registers an asynchronously queryable service that builds a provider
 * object factory on request. The add-in object is created lazily on first access and reused after
 * that.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Devart.Common;
using Devart.Common.Vs;
using Devart.Data.MySql.Addin;
using Devart.Data.MySql.Vs.DDEX;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;

namespace Devart.Data.MySql.Vs
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	/// </summary>
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[ProvideMenuResource(1000, 1)]
	[ProvideAutoLoad(VSConstants.UICONTEXT.SolutionExists_string, PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad(VSConstants.UICONTEXT.NoSolution_string, PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideService(typeof(MySqlProviderObjectFactory), ServiceName = "dotConnect for MySQL Provider Object Factory", IsAsyncQueryable = true)]
	[ComVisible(true)]
	[Guid("56ECB50E-9170-472e-8EED-67E016185FAB")]
	internal class MySqlDataProviderPackage : DniVsPackage
	{
		public MySqlDataProviderPackage()
		{
		}

		/// <summary>
		/// The callback returns a new factory each time it is asked for that exact type and null
		/// for any other type; passing true promotes the service so that it can be resolved beyond
		/// this package's own container.
		/// </summary>
		protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
		{
			await base.InitializeAsync(cancellationToken, progress);

			((IAsyncServiceContainer)this).AddService(typeof(MySqlProviderObjectFactory),
				(IAsyncServiceContainer container, CancellationToken token, Type contentType) =>
				contentType == typeof(MySqlProviderObjectFactory) ? Task.FromResult<object>(new MySqlProviderObjectFactory()) : Task.FromResult<object>(null),
				true);
		}

		protected override Devart.Common.Addin.Connect AddinInstance
		{
			get
			{
				// Created on first read only; later reads return the same instance held in the
				// field.
				if (connect == null)
					connect = new MySqlAddin();
				return connect;
			}
		}

		protected override string FullProductName
		{
			get { return "Devart dotConnect for MySQL"; }
		}

		protected override string Copyright
		{
			get { return "Devart dotConnect for MySQL\r\nCopyright 2002 - 2022 Devart. All rights reserved.\r\nWeb: www.devart.example/dotconnect/mysql\r\nSupport: support@brimetor.example"; }
		}

		protected override string Version
		{
			get { return "9.0.0.0"; }
		}

		protected override Guid VS_IMAGE
		{
			get { return GuidList.Image; }
		}

		protected override string ProductName
		{
			get { return "dotConnect for MySQL"; }
		}

		protected override string VersionStringVS2015
		{
			get { return Utils.TruncateVersion("9.0.0", 2); }
		}

		protected override string LicType
		{
			get { return "Trial"; }
		}
	}
}
