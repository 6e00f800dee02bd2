using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace EntityDeveloper
{
    internal class OrmUsageInfoHolder : OrmLicenseBase
    {
        /// <summary>
        /// The private constructor keeps this the single instance.
        /// </summary>
        public static readonly OrmUsageInfoHolder Instance = new OrmUsageInfoHolder();

        private OrmUsageInfoHolder()
        {
        }

        /// <summary>
        /// A new Guid is built on each call, but the value is always the same, so it can serve as a
        /// fixed identity for this ORM.
        /// </summary>
        public override Guid OrmId
        {
            get { return new Guid("{0D57F262-3493-4EB2-8454-8F6F74FBB93F}"); }
        }

        public override string OrmSuffix
        {
            get { return "DataAccess"; }
        }

        /// <summary>
        /// Gets the name of the ID Visual Studio property.
        /// </summary>
        /// <value>The name of the ID visual studio property.</value>
        public override string GetRegistryValueName()
        {
            return "DAProviderID";
        }
    }
}
