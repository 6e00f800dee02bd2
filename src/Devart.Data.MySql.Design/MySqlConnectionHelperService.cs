using System;
using Devart.Common.Design;

namespace Devart.Data.MySql.Design
{
    // The design-time services of the MySQL provider.
    internal class MySqlConnectionHelperService : ConnectionHelperService
    {
        public MySqlConnectionHelperService(IServiceProvider serviceProvider, IIdeProject project)
            : base(serviceProvider, project)
        {
        }

        /// <summary>
        /// ProviderName and ProviderAssemblyName return the same string. If either name ever
        /// differs, change only the one affected.
        /// </summary>
        public override string ProviderName
        {
            get { return "Devart.Data.MySql"; }
        }

        public override string ProviderAssemblyName
        {
            get { return "Devart.Data.MySql"; }
        }
    }
}
