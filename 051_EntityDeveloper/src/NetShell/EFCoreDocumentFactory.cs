/*
 * Provides a single document factory that always returns the EF Core model descriptor, whatever
 * path it gets. The private constructor makes Instance the only object, and the Guid gives it a
 * fixed identity.
 */
using System;
using System.Runtime.InteropServices;

namespace EntityDeveloper.NetShell
{
	[Guid("0FABD803-CA6C-416C-99EB-0ED4D0FC5DCA")]
	internal class EFCoreDocumentFactory : EdDocumentFactory
	{
		private EFCoreDocumentFactory()
		{
		}

		protected override ModelDescriptor GetModelDescriptor(string fullPath)
		{
			return EdConfiguration.GetEFCoreDescriptor();
		}

		public static readonly EdDocumentFactory Instance = new EFCoreDocumentFactory();
	}
}
