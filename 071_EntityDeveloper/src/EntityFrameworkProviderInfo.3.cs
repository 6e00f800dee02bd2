/*
 * Supplies fixed identity values for one provider and creates its single instance once, when the
 * type is first used.
 */
using System;
using System.Data.Common;
using EntityDeveloper.Common;

namespace EntityDeveloper {
	internal class EntityFrameworkProviderInfo : ProviderInfoBase {

		#region ProviderID Member

		public override Guid ProviderId {
			get { return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C"); }
		}

		public override string ShortName {
			get { return "EF"; }
		}


		public override string ProviderKey {
			get { return "DOTProviderID"; }
		}

		#endregion
		/// <summary>
		/// Stores the only instance in the inherited field ti; the private constructor keeps other
		/// code from making more.
		/// </summary>
		static EntityFrameworkProviderInfo() {
			ti = new EntityFrameworkProviderInfo();
		}
		private EntityFrameworkProviderInfo() {
		}
	}
}
