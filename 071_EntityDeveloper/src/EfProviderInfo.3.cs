/*
 * Describes the Entity Framework provider as one instance, built by the static constructor, with a
 * fixed GUID, prefix and key name.
 */
using System;

namespace EntityDeveloper
{
	internal class EfProviderInfo : ProviderInfoBase
	{
		/// <summary>
		/// Initializes singleton instance
		/// </summary>
		static EfProviderInfo()
		{
			ti = new EfProviderInfo();
		}

		/// <summary>
		/// Creates 'Entity Framework' provider
		/// </summary>
		private EfProviderInfo()
		{
		}

		public override Guid ProviderId
		{
			// Parses the same constant on every read, so each call returns an equal Guid.
			get
			{
				// {D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C}
				return Guid.Parse("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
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
	}
}
