/*
 * Registers the Salesforce Entity Framework Core provider services into a service collection. One
 * fluent chain maps each framework service to a Salesforce or shared implementation, then
 * TryAddCoreServices fills every service still missing with the framework defaults. Because each
 * TryAdd registers only when no registration exists yet, services added to the collection
 * beforehand take precedence over these.
 */
using Devart.Common;
using Devart.Common.Entity;
using JetBrains.Annotations;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.Extensions.DependencyInjection;
using System;
using Devart.Common.Entity.Migrations;

#nullable disable

namespace Devart.Data.Salesforce.Entity
{
  internal static class SalesforceServiceCollectionExtensions
  {
    [JetBrains.Annotations.NotNull]
    public static IServiceCollection AddSalesforce(
      [JetBrains.Annotations.NotNull] this IServiceCollection services)
    {
      // A null collection throws before anything is registered. In the chain below,
      // ISingletonOptions is resolved from IRelationalOptionsProvider, which is added as
      // SalesforceSingletonOptions, so the options are initialised and read through one object.
      ArgumentGuard.ThrowIfNull(services, nameof (services));
      ((EntityFrameworkServicesBuilder) new EntityFrameworkRelationalServicesBuilder(services)).TryAdd<LoggingDefinitions, SalesforceLoggingDefinitions>().TryAdd<IMemberTranslatorProvider, SalesforceMemberTranslatorProvider>().TryAdd<IMethodCallTranslatorProvider, SalesforceMethodCallTranslatorProvider>().TryAdd<IProviderConventionSetBuilder, SalesforceConventionSetBuilder>().TryAdd<IRelationalTypeMappingSource, SalesforceTypeMappingSource>().TryAdd<IDatabaseProvider, DatabaseProvider<SalesforceOptionsExtension>>().TryAdd<IValueGeneratorSelector, SalesforceValueGeneratorSelector>().TryAdd<IValueGeneratorCache, SalesforceValueGeneratorCache>().TryAdd<ISqlGenerationHelper, SalesforceSqlGenerationHelper>().TryAdd<IModelSource, SalesforceModelSource>().TryAdd<IMigrationsAnnotationProvider, SalesforceMigrationsAnnotationProvider>().TryAdd<IModelValidator, SalesforceModelValidator>().TryAdd<IUpdateSqlGenerator, SalesforceUpdateSqlGenerator>().TryAdd<IModificationCommandBatchFactory, SalesforceModificationCommandBatchFactory>().TryAdd<IRelationalConnection, EntityRelationalConnection>().TryAdd<IMigrationsSqlGenerator, CloudMigrationSqlGenerator>().TryAdd<IRelationalDatabaseCreator, SalesforceDatabaseCreator>().TryAdd<IHistoryRepository, SalesforceHistoryRepository>().TryAdd<IQuerySqlGeneratorFactory, SalesforceQuerySqlGeneratorFactory>().TryAdd<ISingletonOptions, IRelationalOptionsProvider>((Func<IServiceProvider, IRelationalOptionsProvider>) (p => p.GetService<IRelationalOptionsProvider>())).TryAddProviderSpecificServices((Action<ServiceCollectionMap>) (map => map.TryAddSingleton<IRelationalOptionsProvider, SalesforceSingletonOptions>())).TryAddCoreServices();
      // Returns the same collection so calls can be chained.
      return services;
    }
  }
}
