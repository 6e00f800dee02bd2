/*
 * Provides a single document factory that always returns the data-access model descriptor,
 * whatever path it gets. The private constructor makes Instance the only object, and the Guid
 * gives it a fixed COM identity.
 */
using System;
using System.Runtime.InteropServices;

namespace EntityDeveloper.NetShell
{
	[Guid("80EB61CD-BC39-414D-97EF-58DF14853B5E")]
	internal class DataAccessDocumentFactory : EdDocumentFactory
	{
		private DataAccessDocumentFactory()
		{
		}

		protected override ModelDescriptor GetModelDescriptor(string fullPath)
		{
			return EdConfiguration.GetDataAccessDescriptor();
		}

		public static readonly EdDocumentFactory Instance = new DataAccessDocumentFactory();
	}
}
