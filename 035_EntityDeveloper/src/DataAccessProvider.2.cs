/*
 * Describes a provider with a fixed GUID, display name and invariant name; the static constructor
 * creates its one instance.
 */
namespace EntityDeveloper
{
    using System;

    internal class DataAccessProvider : ProviderBase
    {
        static DataAccessProvider()
        {
            qh = new DataAccessProvider();
        }

        /// <summary>
        /// Private, so the static constructor is the only place an instance is made.
        /// </summary>
        private DataAccessProvider()
        {
        }

        public override Guid GetProviderGuid()
        {
            return new Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
        }

        public override string GetDisplayName()
        {
            return "DataAccess";
        }

        public override string GetInvariantName()
        {
            return "DAProviderID";
        }
    }
}
