/*
 * Registers the SQLite provider's services for Entity Framework Core. Provider types for
 * conventions, query translation, type mapping, value generation, SQL and DML generation,
 * migrations, the connection and database creation are added first, and the core services last.
 * Every registration goes through TryAdd, which skips a service already registered, so a service
 * added before AddSQLite runs takes precedence over the one listed here.
 */
namespace Devart.Data.SQLite.Entity
{
  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Microsoft.EntityFrameworkCore.Storage;
  using Microsoft.Extensions.DependencyInjection;

  internal static class SQLiteServiceCollectionExtensions
  {
    public static IServiceCollection AddSQLite(this IServiceCollection serviceCollection)
    {
      Devart.Common.Entity.Check.NotNull(serviceCollection, "serviceCollection");

      // The builder knows the lifetime EF Core defines for each service interface, so each TryAdd
      // registers with that lifetime.
      var builder = new EntityFrameworkRelationalServicesBuilder(serviceCollection);
      // The relational and core registrations follow in the same way. Core services come last
      // because they are also added with TryAdd, which lets the SQLite types registered before
      // them win. ISingletonOptions is resolved through a factory returning the IEntityOptions
      // service, which is registered as the SQLiteOptions singleton, so both interfaces share one
      // object.
      builder
        .TryAdd<Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure.IProviderConventionSetBuilder, SQLiteConventionSetBuilder>()
        .TryAdd<Microsoft.EntityFrameworkCore.Query.IMemberTranslatorProvider, Devart.Common.Entity.EntityCompositeMemberTranslator>()
        .TryAdd<Microsoft.EntityFrameworkCore.Query.IMethodCallTranslatorProvider, Devart.Common.Entity.EntityCompositeMethodCallTranslator>()
        .TryAdd<Microsoft.EntityFrameworkCore.Query.ISqlExpressionFactory, Devart.Common.Entity.EntitySelectExpressionFactory>();

      // relational
      builder
        .TryAdd<IRelationalTypeMappingSource, SQLiteProviderManifest>()
        .TryAdd<IDatabaseProvider, DatabaseProvider<SQLiteOptionsExtension>>()
        .TryAdd<Microsoft.EntityFrameworkCore.ValueGeneration.IValueGeneratorSelector, Devart.Common.Entity.EntityValueGeneratorSelector>()
        .TryAdd<Microsoft.EntityFrameworkCore.ValueGeneration.IValueGeneratorCache, SQLiteValueGeneratorCache>()
        .TryAdd<ISqlGenerationHelper, SQLiteEntitySqlGeneratorHelper>()
        .TryAdd<Microsoft.EntityFrameworkCore.Infrastructure.IModelSource, SQLiteModelSource>()
        .TryAdd<Microsoft.EntityFrameworkCore.Migrations.IMigrationsAnnotationProvider, Microsoft.EntityFrameworkCore.Migrations.SQLiteMigrationsAnnotationProvider>()
        .TryAdd<Microsoft.EntityFrameworkCore.Infrastructure.IModelValidator, SQLiteModelValidator>()
        .TryAdd<Microsoft.EntityFrameworkCore.Update.IUpdateSqlGenerator, SQLiteEntityDmlGenerator>()
        .TryAdd<Microsoft.EntityFrameworkCore.Update.IModificationCommandBatchFactory, SQLiteModificationCommandBatchFactory>()
        .TryAdd<IRelationalConnection, SQLiteRelationalConnection>()
        .TryAdd<Microsoft.EntityFrameworkCore.Migrations.IMigrationsSqlGenerator, Devart.Data.SQLite.Entity.Migrations.SQLiteEntityMigrationSqlGenerator>()
        .TryAdd<IRelationalDatabaseCreator, SQLiteEntityScriptGenerator>()
        .TryAdd<Microsoft.EntityFrameworkCore.Migrations.IHistoryRepository, SQLiteHistoryRepository>()
        .TryAdd<Microsoft.EntityFrameworkCore.Query.IQuerySqlGeneratorFactory, SQLiteEntitySqlGeneratorFactory>()
        .TryAdd<Microsoft.EntityFrameworkCore.Infrastructure.ISingletonOptions, Devart.Common.Entity.IEntityOptions>(p => p.GetService<Devart.Common.Entity.IEntityOptions>())
        .TryAddProviderSpecificServices(map => map.TryAddSingleton<Devart.Common.Entity.IEntityOptions, SQLiteOptions>());

      // core
      builder.TryAddCoreServices();

      // Returns the same collection so calls can be chained.
      return serviceCollection;
    }
  }
}
