/*
 * Supplies a fixed GUID, invariant name and ID key for the provider, and creates its one instance
 * when the type is first used.
 */
using System;

namespace EntityDeveloper
{
    internal class EntityFrameworkProvider : ProviderServicesBase
    {
        static EntityFrameworkProvider()
        {
            tl = new EntityFrameworkProvider();
        }

        /// <summary>
        /// Private, so the instance the static constructor stores in tl is the only one.
        /// </summary>
        private EntityFrameworkProvider()
        {
        }

        public override Guid ProviderGuid()
        {
            return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
        }

        public override string InvariantName()
        {
            return "EF";
        }

        public override string ProviderIdKey()
        {
            return "DOTProviderID";
        }
    }
}
