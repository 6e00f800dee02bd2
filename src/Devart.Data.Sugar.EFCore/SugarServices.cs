// Own code: Sugar's EF Core provider on the cloud base (056): UseSugar, its options extension and the services it
// registers (type mapping, update SQL, batches, migrations history, query SQL, the connection of 067).
using System;
using System.Collections.Generic;
using System.Data.Common;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.Sugar.Entity;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.EntityFrameworkCore
{
  public static class SugarDbContextOptionsExtensions
  {
    /// <summary>
    /// Sets the connection string on the Sugar extension and keeps any other settings the builder
    /// already has.
    /// </summary>
    public static DbContextOptionsBuilder UseSugar(this DbContextOptionsBuilder optionsBuilder, string connectionString)
    {
      // An extension already on the builder is reused, so earlier settings survive. The cast is
      // needed because With* returns the base type from the copy Clone makes.
      return Use(optionsBuilder, (SugarOptionsExtension)GetExtension(optionsBuilder).WithConnectionString(connectionString));
    }

    public static DbContextOptionsBuilder UseSugar(this DbContextOptionsBuilder optionsBuilder, DbConnection connection)
    {
      return Use(optionsBuilder, (SugarOptionsExtension)GetExtension(optionsBuilder).WithConnection(connection));
    }

    private static SugarOptionsExtension GetExtension(DbContextOptionsBuilder optionsBuilder)
    {
      return optionsBuilder.Options.FindExtension<SugarOptionsExtension>() ?? new SugarOptionsExtension();
    }

    private static DbContextOptionsBuilder Use(DbContextOptionsBuilder optionsBuilder, SugarOptionsExtension extension)
    {
      ((IDbContextOptionsBuilderInfrastructure)optionsBuilder).AddOrUpdateExtension(extension);
      return optionsBuilder;
    }
  }
}

namespace Devart.Data.Sugar.Entity
{
  public class SugarOptionsExtension : RelationalOptionsExtension
  {
    private DbContextOptionsExtensionInfo info;

    public SugarOptionsExtension()
    {
    }

    /// <summary>
    /// Used by Clone. The base copies the connection settings. Clone must return this type, or the
    /// casts in UseSugar fail.
    /// </summary>
    protected SugarOptionsExtension(SugarOptionsExtension copyFrom)
      : base(copyFrom)
    {
    }

    public override DbContextOptionsExtensionInfo Info
    {
      // Built on first use and then kept.
      get { return info ?? (info = new ExtensionInfo(this)); }
    }

    protected override RelationalOptionsExtension Clone()
    {
      return new SugarOptionsExtension(this);
    }

    public override void ApplyServices(IServiceCollection services)
    {
      // TryAdd registers a service only if none is registered yet. The provider services come
      // before TryAddCoreServices so that they win over its relational defaults.
      new EntityFrameworkRelationalServicesBuilder(services)
        .TryAdd<LoggingDefinitions, SugarLoggingDefinitions>()
        .TryAdd<IDatabaseProvider, DatabaseProvider<SugarOptionsExtension>>()
        .TryAdd<IRelationalTypeMappingSource, SugarTypeMapper>()
        .TryAdd<ISqlGenerationHelper, ProviderSqlGenerationHelper>()
        .TryAdd<IMigrationsAnnotationProvider, ProviderMigrationsAnnotations>()
        .TryAdd<IModelValidator, ProviderModelValidator>()
        .TryAdd<IProviderConventionSetBuilder, Devart.Common.Entity.ProviderConventionSetBuilder>()
        .TryAdd<IModelSource, ProviderModelSource>()
        .TryAdd<IValueGeneratorCache, ProviderValueGeneratorCache>()
        .TryAdd<IUpdateSqlGenerator, ProviderUpdateSqlGenerator>()
        .TryAdd<IModificationCommandBatchFactory, ProviderModificationBatchFactory>()
        .TryAdd<IRelationalConnection, SugarRelationalConnection>()
        .TryAdd<IMigrationsSqlGenerator, CloudMigrationSqlGenerator>()
        .TryAdd<IRelationalDatabaseCreator, ProviderDatabaseCreator>()
        .TryAdd<IHistoryRepository, SugarHistoryRepository>()
        .TryAdd<IQuerySqlGeneratorFactory, SugarQuerySqlGeneratorFactory>()
        .TryAddCoreServices();
    }

    private sealed class ExtensionInfo : RelationalExtensionInfo
    {
      public ExtensionInfo(IDbContextOptionsExtension extension)
        : base(extension)
      {
      }

      public override string LogFragment
      {
        // Text EF Core puts into its log line naming the provider in use.
        get { return "using Sugar "; }
      }

      public override void PopulateDebugInfo(IDictionary<string, string> debugInfo)
      {
        debugInfo["Sugar"] = "1";
      }
    }
  }

  internal class SugarTypeMapper : ProviderTypeMapper
  {
    public SugarTypeMapper(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies)
      : base(dependencies, relationalDependencies, "Sugar")
    {
    }
  }

  internal class SugarHistoryRepository : ProviderHistoryRepository
  {
    public SugarHistoryRepository(HistoryRepositoryDependencies dependencies)
      : base(dependencies)
    {
    }
  }

  // Queries as the service's filters take them: a string constant is written as a quoted literal (the cloud type
  // mappings write values bare, and the service compares columns with constants only).
  internal class SugarQuerySqlGenerator : QuerySqlGenerator
  {
    public SugarQuerySqlGenerator(QuerySqlGeneratorDependencies dependencies)
      : base(dependencies)
    {
    }

    /// <summary>
    /// "O'Brien" is written as 'O''Brien'. Non-string constants go through the base and the type
    /// mappings.
    /// </summary>
    protected override System.Linq.Expressions.Expression VisitSqlConstant(SqlConstantExpression sqlConstantExpression)
    {
      string text = sqlConstantExpression.Value as string;
      if (text == null)
        return base.VisitSqlConstant(sqlConstantExpression);
      Sql.Append("'" + text.Replace("'", "''") + "'");
      return sqlConstantExpression;
    }
  }

  internal class SugarQuerySqlGeneratorFactory : IQuerySqlGeneratorFactory
  {
    private readonly QuerySqlGeneratorDependencies dependencies;

    public SugarQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies)
    {
      this.dependencies = dependencies;
    }

    /// <summary>
    /// A new generator is made for each query, since a QuerySqlGenerator keeps the SQL it builds.
    /// </summary>
    public QuerySqlGenerator Create()
    {
      return new SugarQuerySqlGenerator(dependencies);
    }
  }

  internal class SugarLoggingDefinitions : RelationalLoggingDefinitions
  {
  }
}
