/*
 * Describes the EFCore provider with a fixed GUID, name and id string.
 */
namespace EntityDeveloper
{
    using System;

    internal class EfCoreProviderInfo : ProviderInfoBase
    {
        /// <summary>
        /// Private, so only the static constructor below creates an instance.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }

        public override Guid GetProviderGuid()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        public override string GetName()
        {
            return "EFCore";
        }

        public override string GetProviderId()
        {
            return "EFCoreProviderID";
        }

        /// <summary>
        /// Runs once, before the type is first used, and assigns that single instance to li.
        /// </summary>
        static EfCoreProviderInfo()
        {
            li = new EfCoreProviderInfo();
        }
    }
}
