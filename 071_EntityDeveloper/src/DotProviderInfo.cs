/*
 * Supplies fixed provider values (a constant GUID, prefix and ID key name) and creates one
 * instance in its static constructor.
 */
using System;

namespace EntityDeveloper
{
	internal class DotProviderInfo : ProviderDescriptor
	{
		public override Guid ProviderGuid
		{
			get
			{
				return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
			}
		}

		public override string ProviderPrefix
		{
			get
			{
				return "EF";
			}
		}

		public override string ProviderIdKey
		{
			get
			{
				return "DOTProviderID";
			}
		}

		/// <summary>
		/// Private, so the static constructor alone creates instances.
		/// </summary>
		private DotProviderInfo()
		{
		}

		static DotProviderInfo()
		{
			DotProviderInfo.tj = new DotProviderInfo();
		}
	}
}
