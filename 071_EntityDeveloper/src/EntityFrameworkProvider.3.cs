/*
 * Reports fixed provider identifiers through ProviderBase overrides; since the constructor is
 * private, only the static constructor creates an instance.
 */
namespace EntityDeveloper
{
	using System;

	internal class EntityFrameworkProvider : ProviderBase
	{
		public override Guid ProviderGuid()
		{
			return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
		}

		public override string ProviderShortName()
		{
			return "EF";
		}

		public override string ProviderInvariantName()
		{
			return "DOTProviderID";
		}

		private EntityFrameworkProvider()
		{
		}

		static EntityFrameworkProvider()
		{
			// Runs once, before the type is first used.
			EntityFrameworkProvider.th = new EntityFrameworkProvider();
		}
	}
}
