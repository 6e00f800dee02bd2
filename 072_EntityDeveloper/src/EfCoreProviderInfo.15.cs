/*
 * Describes the EF Core provider through fixed overrides that return a constant GUID, a name and
 * an ID key string.
 */
using System;

namespace EntityDeveloper
{
    internal class EfCoreProviderInfo : ProviderInfo
    {
        /// <summary>
        /// Private, so only the static constructor below creates an instance.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }

        static EfCoreProviderInfo()
        {
            le = new EfCoreProviderInfo();
        }

        public override Guid ProviderId() => new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        public override string ProviderName() => "EFCore";
        public override string ProviderIdKey() => "EFCoreProviderID";
    }
}
