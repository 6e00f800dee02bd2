/*
 * Builds a provider with a private constructor, whose static constructor creates one instance and
 * stores it in Instance; its overrides return a fixed GUID and fixed strings as identifiers.
 */
namespace EntityDeveloper {
    internal partial class EntityProvider : ProviderBase {
        private EntityProvider() {
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override System.Guid ProviderId() {
            return new System.Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override string Prefix() {
            return "EF";
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override string DOTProviderID() {
            return "DOTProviderID";
        }
        static EntityProvider() {
            // Runs once, before the first use of EntityProvider, and is the only shown caller of
            // the private constructor.
            Instance = new EntityProvider();
        }
    }
}
