using System;
using Devart.Common.Entity;
using Devart.Data.Salesforce;
using Devart.Data.Salesforce.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// Salesforce-specific extension methods for <c>DBContextOptionsBuilder</c>.
    /// </summary>
    public static class SalesforceDbContextOptionsBuilderExtensions
    {
        /// <summary>
        /// Configures the context to connect to a Salesforce database.
        /// </summary>
        /// <param name="options">The builder being used to configure the context.</param>
        /// <param name="connectionString">The connection string of the database.</param>
        /// <param name="optionAction">An optional action to configure Salesforce-specific options for the context.</param>
        /// <returns>The options builder so that further configuration can be chained.</returns>
        public static SalesforceDbContextOptionsBuilder UseSalesforce(
            this DbContextOptionsBuilder options,
            string connectionString,
            Action<SalesforceDbContextOptionsBuilder> optionAction = null)
        {
            ArgumentGuard.ThrowIfNull(options, nameof(options));
            // A null connection string is not rejected here; only an empty one throws.
            ArgumentGuard.ThrowIfEmpty(connectionString, nameof(connectionString));

            // The existing extension is copied, not mutated, because EF option extensions are
            // treated as immutable; settings from earlier calls carry over.
            var extension = (SalesforceOptionsExtension)GetOrCreateExtension(options)
                .WithConnectionString(connectionString);
            var builder = WithExtension(options, extension);
            // The callback runs after the extension is registered, so its changes apply on top of
            // the connection string.
            optionAction?.Invoke(builder);
            return builder;
        }

        /// <summary>
        /// Configures the context to connect to the given Salesforce database connection.
        /// </summary>
        /// <param name="options">The builder being used to configure the context.</param>
        /// <param name="connection">An existing <see cref="SalesforceConnection" /> to be used to connect to the database. If the connection is
        ///     in the open state then EF will not open or close the connection. If the connection is in the closed
        ///     state then EF will open and close the connection as needed.
        /// </param>
        /// <param name="optionAction">An optional action to configure Salesforce-specific options for the context.</param>
        /// <returns>The options builder so that further configuration can be chained.</returns>
        public static SalesforceDbContextOptionsBuilder UseSalesforce(
            this DbContextOptionsBuilder options,
            System.Data.Common.DbConnection connection,
            Action<SalesforceDbContextOptionsBuilder> optionAction = null)
        {
            ArgumentGuard.ThrowIfNull(options, nameof(options));
            // Unlike the string overload, a null connection is rejected outright.
            ArgumentGuard.ThrowIfNull(connection, nameof(connection));

            // The user's connection is wrapped in an adapter; GetSalesforceConnection later
            // unwraps it through ISalesforceConnectionAdapter.
            var extension = (SalesforceOptionsExtension)GetOrCreateExtension(options)
                .WithConnection(GetOrCreateAdapter(connection));
            var builder = WithExtension(options, extension);
            optionAction?.Invoke(builder);
            return builder;
        }

        private static SalesforceOptionsExtension GetOrCreateExtension(DbContextOptionsBuilder optionsBuilder)
        {
            // Returns a copy when an extension already exists, so repeated UseSalesforce calls
            // keep earlier settings.
            var existing = optionsBuilder.Options.FindExtension<SalesforceOptionsExtension>();
            return existing != null
                ? new SalesforceOptionsExtension(existing)
                : new SalesforceOptionsExtension();
        }

        private static System.Data.Common.DbConnection GetOrCreateAdapter(System.Data.Common.DbConnection connection)
        {
            // Only SalesforceConnection instances are accepted, because the adapter and
            // GetSalesforceConnection cast the inner connection to that type.
            if (!(connection is SalesforceConnection))
                throw new InvalidOperationException("Unexpected connection type '" + connection.GetType().FullName + "'.");
            return new SalesforceConnectionAdapter(connection);
        }

        private static SalesforceDbContextOptionsBuilder WithExtension(
            DbContextOptionsBuilder optionsBuilder,
            SalesforceOptionsExtension modifiedExtension)
        {
            ((IDbContextOptionsBuilderInfrastructure)optionsBuilder).
                AddOrUpdateExtension(modifiedExtension);
            // A new builder wrapper is made on every call; it holds no state beyond the options
            // builder.
            return new SalesforceDbContextOptionsBuilder(optionsBuilder);
        }
    }
}
