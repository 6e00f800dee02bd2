using System;
using Devart.Common.Entity;
using Devart.Data.Salesforce;
using Devart.Data.Salesforce.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// Salesforce-specific extension methods for <see cref="DatabaseFacade"/> related to relational databases.
    /// </summary>
    public static class SalesforceRelationalDatabaseFacadeExtensions
    {
        /// <summary>
        /// Gets raw <see cref="SalesforceConnection"/>.
        /// The same instance will be returned for all calls to this method for the same context instance.
        /// </summary>
        /// <param name="databaseFacade"></param>
        public static SalesforceConnection GetSalesforceConnection(
            this DatabaseFacade databaseFacade)
            => ((ISalesforceConnectionAdapter)databaseFacade.GetDbConnection()).Connection;

        /// <summary>
        /// Indicates whether the provider for this database is Salesforce.
        /// </summary>
        /// <returns>
        /// True if the provider for this database is Salesforce.
        /// </returns>
        public static bool IsSalesforce(this DatabaseFacade databaseFacade)
            => string.Equals(databaseFacade.ProviderName,
                             "Devart.Data.Salesforce.Entity.EFCore",
                             StringComparison.Ordinal);
    }
}
