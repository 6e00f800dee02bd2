/*
 * Describes a fixed provider through constant GUID, name and key overrides, exposing one instance
 * built when the type is first used.
 */
using System;

namespace EntityDeveloper
{
    internal class EfCoreProviderInfo : ProviderDescriptor
    {
        static EfCoreProviderInfo()
        {
            Instance = new EfCoreProviderInfo();
        }

        /// <summary>
        /// Private so the static constructor's instance stays the only one.
        /// </summary>
        private EfCoreProviderInfo() { }

        public override Guid ProviderGuid
        {
            get
            {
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

        public override string ProviderKey
        {
            get
            {
                return "EFCoreProviderID";
            }
        }
    }
}
