/*
 * Describes one fixed provider as a single shared instance, created once by the static
 * constructor, with constant identity values.
 */
using System;

namespace EntityDeveloper
{
    internal class DataAccessProvider : ProviderBase
    {
        static DataAccessProvider()
        {
            Instance = new DataAccessProvider();
        }

        /// <summary>
        /// Private, so only the static constructor creates instances.
        /// </summary>
        private DataAccessProvider()
        {
        }

        public override Guid ProviderGuid
        {
            get
            {
                // Each call parses a new Guid with the same value.
                return new Guid("0D57F262-3493-4EB2-8454-8F6F74FBB93F");
            }
        }

        public override string DisplayName 
        {
            get
            {
                return "DataAccess";
            }
        }

        public override string InvariantName
        {
            get
            {
                return "DAProviderID";
            }
        }
    }
}
