/*
 * Gives one provider its fixed identity values (a GUID, a short name and an identifier string) and
 * builds a single shared instance.
 */
using System;

namespace EntityDeveloper {
	internal partial class EntityFrameworkProviderInfo : ProviderInfoBase {
		private EntityFrameworkProviderInfo() {}

		public override Guid ProviderGuid {
			get {
				return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
			}
		}

		public override string ProviderShortName {
			get {
				return "EF";
			}
		}

		public override string ProviderIdentifier {
			get {
				return "DOTProviderID";
			}
		}

		/// <summary>
		/// Runs once, before the class is first used, so Instance is set before any caller reads
		/// it.
		/// </summary>
		static EntityFrameworkProviderInfo() {
			Instance = new EntityFrameworkProviderInfo();
		}
	}
}
