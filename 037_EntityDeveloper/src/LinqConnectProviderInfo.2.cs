/*
 * Returns fixed provider identity values: a constant GUID, a display name and an invariant name.
 */
using System;
namespace EntityDeveloper
{
	internal class LinqConnectProviderInfo : ProviderInfo
	{
		public override Guid GetProviderId()
		{
			return new Guid("0FD3F353-FB27-43f7-8419-CAF078672973");
		}

		public override string GetProviderName()
		{
			return "LinqConnect";
		}

		public override string GetInvariantName()
		{
			return "LCProviderID";
		}

		/// <summary>
		/// Private, so no outside code can create instances; the static constructor below makes
		/// one.
		/// </summary>
		private LinqConnectProviderInfo()
		{
		}

		static LinqConnectProviderInfo()
		{
			cp = new LinqConnectProviderInfo();
		}
	}
}
