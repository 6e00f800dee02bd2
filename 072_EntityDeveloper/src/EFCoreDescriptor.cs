/*
 * Describes a provider with a fixed GUID, display name and key; the static constructor creates the
 * only instance of it and assigns it to le.
 */
using System;

namespace EntityDeveloper
{
    internal class EFCoreDescriptor : ProviderDescriptor
    {
        /// <summary>
        /// Being private, this constructor can only be called from within the class, here by the
        /// static constructor.
        /// </summary>
        private EFCoreDescriptor()
        {
        }

        public override Guid ProviderId()
        {
            return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
        }

        public override string DisplayName()
        {
            return "EFCore";
        }

        public override string ProviderKey()
        {
            return "EFCoreProviderID";
        }
        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static EFCoreDescriptor()
        {
            le = new EFCoreDescriptor();
        }
    }
}
