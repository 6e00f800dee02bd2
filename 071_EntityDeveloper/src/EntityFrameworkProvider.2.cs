/*
 * Gives this provider its fixed identity values (GUID, invariant name "EF", provider key) and
 * creates one instance, which the static constructor stores in instance.
 */
using System;

namespace EntityDeveloper
{
	internal partial class EntityFrameworkProvider : DataProviderBase
	{
		private EntityFrameworkProvider()
		{
		}

		public override Guid ProviderGuid
		{
			get
			{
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

		public override string ProviderKey
		{
			get
			{
				return "DOTProviderID";
			}
		}

		/// <summary>
		/// Runs once, before the class is first used, so instance is already set when code in this
		/// class reads it.
		/// </summary>
		static EntityFrameworkProvider()
		{
			instance = new EntityFrameworkProvider();
		}
	}
}
