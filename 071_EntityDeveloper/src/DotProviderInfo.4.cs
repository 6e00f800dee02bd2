/*
 * Supplies a fixed provider identity, made of a GUID, the invariant name "EF" and the key
 * "DOTProviderID", through one shared instance.
 */
namespace EntityDeveloper
{
    using System;

    internal class DotProviderInfo : ProviderInfoBase
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override Guid ProviderId() => 
            new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");

        [System.Runtime.CompilerServices.SpecialName]
        public override string InvariantName() => 
            "EF";

        [System.Runtime.CompilerServices.SpecialName]
        public override string ProviderKey() => 
            "DOTProviderID";

        /// <summary>
        /// Private, so the object the static constructor stores in Instance is the only one this
        /// class creates.
        /// </summary>
        private DotProviderInfo()
        {
        }

        static DotProviderInfo()
        {
            Instance = new DotProviderInfo();
        }
    }
}
