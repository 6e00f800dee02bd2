using System;

namespace EntityDeveloper
{
	class DotProviderInfo : ProviderInfoBase
	{
		/// <summary>
		/// Private so only the static constructor below can create the shared instance.
		/// </summary>
		private DotProviderInfo()
		{
		}

		public override Guid ProviderGuid()
		{
			return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
		}

		public override string ShortName()
		{
			return "EF";
		}

		public override string InvariantName()
		{
			return "DOTProviderID";
		}

		static DotProviderInfo()
		{
			Instance = new EntityDeveloper.DotProviderInfo();
		}
	}
}
