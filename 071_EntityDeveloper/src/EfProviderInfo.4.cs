/*
 * Supplies fixed provider identity values (id, name and key) through one shared instance, which
 * the static constructor creates and assigns to Instance.
 */
using System;

namespace EntityDeveloper
{
    internal class EfProviderInfo : EntityFrameworkProvider
    {
        /// <summary>
        /// Private, so no code outside this class can create another instance.
        /// </summary>
        private EfProviderInfo()
        {
        }

        public override Guid ProviderId
        {
            get
            {
                return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
            }
        }

        public override string ProviderName
        {
            get
            {
                return "EF";
            }
        }

        public override string ProviderKey
        {
            get
            {
                return "DOTProviderID";
            }
        }

        /// <summary>
        /// Runs once, on first use of this class, to assign Instance.
        /// </summary>
        static EfProviderInfo()
        {
            Instance = new EfProviderInfo();
        }
    }
}
