/*
 * Supplies fixed identity values for the EF Core provider, with one instance built by the static
 * constructor.
 */
namespace EntityDeveloper
{
    using System;

    internal class EfCoreProviderInfo : ProviderInfoBase
    {
        static EfCoreProviderInfo()
        {
            EfCoreProviderInfo.ll = new EfCoreProviderInfo();
        }

        /// <summary>
        /// Private, so instances can be created only inside this class.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }

        public override Guid ProviderGuid()
        {
            Guid providerGuid;
            // Parsed on each call, and every result is equal.
            providerGuid = new Guid("4217975B-31C7-4809-8939-15912B544B7E");
            return providerGuid;
        }

        public override string InvariantName()
        {
            return "EFCoreProviderID";
        }

        public override string DisplayName()
        {
            return "EFCore";
        }

    }
}
