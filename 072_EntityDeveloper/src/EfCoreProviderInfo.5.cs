/*
 * Describes the EF Core provider by fixed identity values, and only the static constructor creates
 * an instance, since the constructor is private.
 */
using System;
namespace EntityDeveloper
{
	internal class EfCoreProviderInfo : ProviderInfoBase
	{
		private EfCoreProviderInfo()
		{
		}
		public override Guid ProviderGuid
		{
			get
			{
				// Each read parses the same constant, so every read gives an equal Guid.
				return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
			}
		}
		public override string ProviderName
		{
			get
			{
				return "EFCore";
			}
		}
		public override string ProviderKey
		{
			get
			{
				return "EFCoreProviderID";
			}
		}
		static EfCoreProviderInfo()
		{
			mc = new EfCoreProviderInfo();
		}
	}
}
