/*
 * Supplies fixed identity values for the EF Core provider, returning the same GUID, name and key
 * string on every call.
 */
using System;

namespace EntityDeveloper
{
    internal class EfCoreProviderInfo : ProviderInfo
    {
        /// <summary>
        /// Private, so only the static constructor creates an instance.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }
        public override Guid GetProviderId()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }
        public override string GetProviderName()
        {
            return "EFCore";
        }
        public override string GetProviderIdKey()
        {
            return "EFCoreProviderID";
        }
        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static EfCoreProviderInfo()
        {
            ld = new EfCoreProviderInfo();
        }
    }
}
