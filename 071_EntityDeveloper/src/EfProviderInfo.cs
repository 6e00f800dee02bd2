/*
 * Exposes one shared instance that supplies fixed provider identity values: a GUID, a prefix and a
 * key name.
 */
namespace EntityDeveloper
{
    internal class EfProviderInfo : ProviderInfoBase
    {
        internal static readonly EfProviderInfo Instance = new EfProviderInfo();

        private EfProviderInfo()
        {
        }

        /// <summary>
        /// Each read parses the string into a new, equal Guid.
        /// </summary>
        public override System.Guid ProviderGuid => new System.Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
        public override string ProviderPrefix => "EF";
        public override string ProviderKeyName => "DOTProviderID";
    }
}
