/*
 * Returns fixed identifiers for an EF Core provider (a GUID, a name and a key), with an instance
 * built once by the static constructor and stored in ld.
 */
using System;
namespace EntityDeveloper
{
    internal partial class EFCoreProvider : ProviderInfo
    {
        static EFCoreProvider()
        {
            ld = new EFCoreProvider();
        }

        /// <summary>
        /// Private, so only code inside this class, such as the static constructor, can create an
        /// instance.
        /// </summary>
        private EFCoreProvider()
        {
        }

        public override Guid ProviderGuid()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        public override string ProviderName()
        {
            return "EFCore";
        }

        public override string ProviderKey()
        {
            return "EFCoreProviderID";
        }
    }
}
