/*
 * Supplies a provider descriptor's fixed identity: a GUID, a name and a key string, each returned
 * unchanged on every call.
 */
using System;
using System.Runtime.CompilerServices;

namespace EntityDeveloper
{
	internal class EfCoreProviderInfo : ProviderDescriptor
	{
		/// <summary>
		/// Private, so only the static constructor below creates an instance.
		/// </summary>
		private EfCoreProviderInfo()
		{
		}

		[SpecialName]
		public override Guid ProviderId()
		{
			return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
		}

		[SpecialName]
		public override string ProviderName()
		{
			return "EFCore";
		}

		[SpecialName]
		public override string ProviderIdKey()
		{
			return "EFCoreProviderID";
		}

		static EfCoreProviderInfo()
		{
			EfCoreProviderInfo.lg = new EfCoreProviderInfo();
		}
	}
}
