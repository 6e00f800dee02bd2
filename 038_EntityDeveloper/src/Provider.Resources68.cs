/*
 * Describes the NHibernate provider through fixed identity values: a GUID, a display name and a
 * lookup key, reachable through one shared instance.
 */
using System;

namespace EntityDeveloper
{
    internal class NHibernateProvider : ProviderDescriptor
    {
        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private NHibernateProvider()
        {
        }

        public override Guid ProviderId()
        {
            // Each call builds a new Guid from the same text, so results compare equal.
            return new Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE");
        }

        public override string ProviderName()
        {
            return "NHibernate";
        }

        public override string ProviderKey()
        {
            return "NHibProviderID";
        }

        public static readonly NHibernateProvider Instance = new NHibernateProvider();
    }
}
