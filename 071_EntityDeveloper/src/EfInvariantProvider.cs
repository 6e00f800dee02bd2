/*
 * Supplies a fixed provider identity, one GUID and two name strings, through a single privately
 * constructed instance.
 */
using System;

namespace EntityDeveloper
{
	internal class EfInvariantProvider : ProviderInfoBase
	{
		static EfInvariantProvider(){}

		private EfInvariantProvider(){}

		private static EfInvariantProvider Instance = new EfInvariantProvider();

		public override Guid ProviderGuid
		{
			get
			{
				// Each read parses this constant string again, so callers always get an equal
				// Guid.
				return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
			}
		}

		public override string InvariantName
		{
			get
			{
				return "EF";
			}
		}

		public override string ProviderName
		{
			get
			{
				return "DOTProviderID";
			}
		}
	}
}
