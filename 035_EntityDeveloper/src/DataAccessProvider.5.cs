/*
 * A provider returning a fixed GUID, name and ID key; its single instance is created in the static
 * constructor.
 */
namespace EntityDeveloper {
	internal class DataAccessProvider : ProviderBase {
		/// <summary>
		/// Private, so outside code cannot create further instances.
		/// </summary>
		private DataAccessProvider() {
		}

		public override System.Guid ProviderGuid() {
			return new System.Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
		}

		public override string ProviderName() {
			return "DataAccess";
		}

		public override string ProviderIdKey() {
			return "DAProviderID";
		}

		static DataAccessProvider() {
			qi = new DataAccessProvider();
		}
	}
}
