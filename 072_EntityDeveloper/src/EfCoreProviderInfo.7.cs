/*
 * Supplies the EF Core provider's fixed identity values to the base class, and creates its one
 * shared instance when the class is first used.
 */
using System;

namespace EntityDeveloper
{
	internal class EfCoreProviderInfo : ProviderInfoBase
	{
		/// <summary>
		/// Private, so only the static constructor creates an instance.
		/// </summary>
		private EfCoreProviderInfo()
			: base()
		{
		}

		public override Guid ProviderId
		{
			get
			{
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

		#region Singleton

		static EfCoreProviderInfo()
		{
			// Runs once, before the class is first used.
			Instance = new EfCoreProviderInfo();
		}

		#endregion
	}
}
