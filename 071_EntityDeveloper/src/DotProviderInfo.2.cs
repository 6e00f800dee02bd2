/*
 * Describes one provider with fixed identity values, exposed through a single shared instance.
 */
namespace EntityDeveloper {
	#region OrmConfig

	internal class DotProviderInfo : ProviderInfoBase {

		// Singleton

		private DotProviderInfo() { }

		/// <summary>
		/// The private constructor leaves this the only place an instance is created.
		/// </summary>
		static DotProviderInfo() { Instance = new DotProviderInfo(); }

		public override System.Guid ProviderId { get { return new System.Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C"); } }
		public override string      Prefix { get { return "EF"; } }
		public override string      ProviderName { get { return "DOTProviderID"; } }
	}

	#endregion OrmConfig
}
