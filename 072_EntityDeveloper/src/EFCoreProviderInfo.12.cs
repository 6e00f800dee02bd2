/*
 * Describes the EF Core provider to ProviderDescriptor through fixed values; the static
 * constructor stores an instance in lf, and the private constructor stops outside code from
 * creating others.
 */
using System;

namespace EntityDeveloper
{
    internal class EFCoreProviderInfo : ProviderDescriptor
    {
        static EFCoreProviderInfo()
        {
            lf = new EFCoreProviderInfo();
        }

        private EFCoreProviderInfo()
        {
        }

        public override Guid ProviderGuid
        {
            get
            {
                // Each get parses a new Guid from the same fixed text.
                return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
            }
        }

        public override string ProviderName
        {
            get
            {
                return "EFCore";
            }
        }

        public override string ProviderId
        {
            get
            {
                return "EFCoreProviderID";
            }
        }
    }
}
