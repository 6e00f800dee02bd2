/*
 * Reports NHibernate's fixed identity values (GUID, display name and invariant name) through the
 * ProviderMetadata overrides, creating one instance when the class is first used.
 */
using System;

namespace EntityDeveloper
{
    internal class NHibernateProvider : ProviderMetadata
    {
        static NHibernateProvider()
        {
            kc = new NHibernateProvider();
        }

        /// <summary>
        /// Private, so the static constructor's instance is the only one that can exist.
        /// </summary>
        private NHibernateProvider()
        {
        }

        public override Guid ProviderGuid
        {
            get
            {
                // Parsed again on every get, but always yields the same value.
                return new Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE");
            }
        }

        public override string ProviderName
        {
            get
            {
                return "NHibernate";
            }
        }

        public override string ProviderInvariantName
        {
            get
            {
                return "NHibProviderID";
            }
        }
    }
}
