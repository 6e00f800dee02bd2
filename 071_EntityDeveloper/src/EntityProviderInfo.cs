/*
 * Supplies one shared provider object whose overrides return a fixed identifier, invariant name
 * and key name.
 */
using System;

namespace EntityDeveloper
{
    internal class EntityProviderInfo : DbProviderServices
    {
        /// <summary>
        /// Private, so the static Instance field is the only object of this class.
        /// </summary>
        private EntityProviderInfo()
        {
        }

        public override Guid ProviderId
        {
            get
            {
                return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
            }
        }

        public override string InvariantName
        {
            get
            {
                return "EF";
            }
        }

        public override string ProviderKeyName
        {
            get
            {
                return "DOTProviderID";
            }
        }

        /// <summary>
        /// Declared with new, so this hides an inherited Instance member only when accessed through
        /// this class's type.
        /// </summary>
        public new static readonly EntityProviderInfo Instance = new EntityProviderInfo();
    }
}
