/*
 * Supplies fixed provider data (a GUID, a name and an identifier string) through ProviderInfoBase
 * overrides, and builds one instance in the static constructor.
 */
using System;

namespace EntityDeveloper
{
    internal class EFCoreProviderInfo : ProviderInfoBase
    {
        /// <summary>
        /// Private, so outside code cannot create instances; the static constructor makes the one
        /// this class creates.
        /// </summary>
        private EFCoreProviderInfo() { }

        public override Guid ProviderId()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        public override string ProviderName()
        {
            return "EFCore";
        }

        public override string ProviderIdentifier()
        {
            return "EFCoreProviderID";
        }

        static EFCoreProviderInfo()
        {
            lg = new EFCoreProviderInfo();
        }
    }
}
