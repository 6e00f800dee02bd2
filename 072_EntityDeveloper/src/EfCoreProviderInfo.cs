/*
 * Describes one data provider by a fixed identifier, name and lookup key, and creates a single
 * instance once when the type is first used.
 */
using System;

namespace EntityDeveloper
{
    internal class EfCoreProviderInfo : ProviderBase
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override Guid ProviderId()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string ProviderName()
        {
            return "EFCore";
        }

        /// <summary>
        /// Private, so instances come only from the static constructor below.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override string ProviderKey()
        {
            return "EFCoreProviderID";
        }

        static EfCoreProviderInfo()
        {
            // A static constructor runs once, before the type's first use.
            mb = new EfCoreProviderInfo();
        }
    }
}
