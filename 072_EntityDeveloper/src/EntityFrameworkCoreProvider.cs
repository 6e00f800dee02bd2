/*
 * Supplies the fixed identity used by OrmLicenseBase for the EF Core provider: a GUID, the
 * "EFCore" suffix and a registry value name.
 */
using System;

namespace EntityDeveloper
{
    internal class EntityFrameworkCoreProvider : OrmLicenseBase
    {
        /// <summary>
        /// Private, so the static Instance is the only object of this class.
        /// </summary>
        private EntityFrameworkCoreProvider()
        {
        }

        public override Guid OrmId
        {
            get { return new Guid("4217975B-31C7-4809-8939-15912B544B7E"); }
        }

        public override string OrmSuffix
        {
            get { return "EFCore"; }
        }

        public override string GetRegistryValueName()
        {
            return "EFCoreProviderID";
        }

        public static readonly EntityFrameworkCoreProvider Instance = new EntityFrameworkCoreProvider();
    }
}
