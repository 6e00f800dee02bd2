/*
 * Describes one provider through fixed identifier and name values, and creates its single instance
 * once in the static constructor.
 */
using System;

namespace EntityDeveloper
{
	internal class EfProviderInfo : a3
	{
		/// <summary>
		/// Private, so the object made by the static constructor is the only instance.
		/// </summary>
		private EfProviderInfo()
		{
		}

		public override System.Guid ProviderId
		{
			get
			{
				return new System.Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
			}
		}

		public override string ShortName
		{
			get
			{
				return "EF";
			}
		}

		public override string ProviderInvariantName
		{
			get
			{
				return "DOTProviderID";
			}
		}

		static EfProviderInfo()
		{
			tk = new EfProviderInfo();
		}
	}
}
