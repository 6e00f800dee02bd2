/*
 * Describes the MsLinq provider to LicenseBase through fixed values: a provider GUID, a display
 * name and a registry value name.
 */
using System;
using System.Management;
using EntityDeveloper.Common;


namespace EntityDeveloper
{
	internal class MsLinqProvider : LicenseBase
	{
		/// <summary>
		/// The private constructor means instances can only be created inside the class, as the
		/// static constructor does.
		/// </summary>
		private MsLinqProvider() { }

        static MsLinqProvider()
        {
            cf = new MsLinqProvider();
        }

        public override Guid ProviderId
        {
            get { return new Guid("763F1BD0-306D-47fc-8310-1BD6FB6FEF41"); }
        }
        public override string DisplayName
        {
            get { return "MsLinq"; }
        }

        public override string GetRegistryValueName
        {
            get { return "SQLProviderID"; }
        }
    }
}
