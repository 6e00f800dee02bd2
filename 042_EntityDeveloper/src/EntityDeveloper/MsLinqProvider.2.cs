/*
 * Defines a provider that reports a fixed GUID, invariant name and display name, and creates its
 * single instance when the type is first used.
 */
using System;
using System.Security.Permissions;

namespace EntityDeveloper
{
	internal class MsLinqProvider : LinqProviderBase
	{
		private MsLinqProvider()
			: base()
		{
		}

		#region Variable Component IDD
		/// <summary>
		/// Only this type can call the private constructor, so this is the one place an instance is
		/// created.
		/// </summary>
		static MsLinqProvider()
		{
			instance = new MsLinqProvider();
		}

		public override System.Guid GetProviderId()
		{
			return new System.Guid("763F1BD0-306D-47fc-8310-1BD6FB6FEF41"); //This Module Guid
		}
		#endregion

		#region Get Version

		public override String GetInvariantName()
		{
			return "SQLProviderID";
		}
		public override String GetProviderName()
		{
			return "MsLinq";
		}
		#endregion
	}
}
