/*
 * Describes the EFCore provider with a fixed GUID, display name and key, and the static
 * constructor stores one instance in Instance.
 */
using System;

namespace EntityDeveloper
{
	internal partial class EFCoreProviderInfo : ProviderInfo
	{
		private EFCoreProviderInfo() { }

		static EFCoreProviderInfo()
		{
			Instance = new EFCoreProviderInfo();
		}

		public override Guid ProviderGuid()
		{
			// Each call builds a new Guid from the same literal, so callers always get an equal
			// value.
			return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
		}
		public override string DisplayName()
		{
			return "EFCore";
		}
		public override string ProviderKey()
		{
			return "EFCoreProviderID";
		}
	}
}
