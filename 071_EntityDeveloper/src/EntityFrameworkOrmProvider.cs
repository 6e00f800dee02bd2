/*
 * Describes the Entity Framework ORM for the licensing base class through a registry value name, a
 * fixed Guid identifier and the suffix "EF", and exposes its only instance through Instance.
 */
namespace EntityDeveloper
{
    using System;

    internal class EntityFrameworkOrmProvider : OrmLicenseBase
    {
        public static readonly EntityFrameworkOrmProvider Instance = new EntityFrameworkOrmProvider();

        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private EntityFrameworkOrmProvider()
        {
        }

        public override string GetRegistryValueName()
        {
            return "DOTProviderID";
        }

        public override Guid OrmId
        {
            get
            {
                return new Guid("D1EDFB1D-5B43-4362-B19B-C35C4E4CDE5C");
            }
        }

        public override string OrmSuffix
        {
            get
            {
                return "EF";
            }
        }
    }
}
