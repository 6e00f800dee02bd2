/*
 * Describes the EF Core provider through one shared instance that reports a fixed identifier, key
 * and name.
 */
namespace EntityDeveloper
{
    using System;

    internal class EfCoreProviderInfo : ProviderInfo
    {
        /// <summary>
        /// Runs once before the type is first used, storing the only instance in Instance.
        /// </summary>
        static EfCoreProviderInfo()
        {
            Instance = new EfCoreProviderInfo();
        }

        /// <summary>
        /// Private, so no other class can create further instances.
        /// </summary>
        private EfCoreProviderInfo()
        {
        }

        public override Guid ProviderId
        {
            get
            {
                // A new Guid is parsed on every read, but it always holds the same value, so value
                // comparisons stay stable.
                return new Guid("4217975B-31C7-4809-8939-15912B544B7E");
            }
        }

        public override string ProviderIdKey
        {
            get
            {
                return "EFCoreProviderID";
            }
        }

        public override string ProviderName
        {
            get
            {
                return "EFCore";
            }
        }
    }
}
