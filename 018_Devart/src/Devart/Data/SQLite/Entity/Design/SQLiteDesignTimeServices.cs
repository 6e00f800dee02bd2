/*
 * Registers the SQLite provider's design-time services as singletons in the EF Core service
 * collection: type mapping, provider code generation, database model reading, logging definitions,
 * annotation code generation and entity options.
 */
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace Devart.Data.SQLite.Entity.Design
{
  public class SQLiteDesignTimeServices : IDesignTimeServices
  {
    public SQLiteDesignTimeServices()
    {
    }

    public void ConfigureDesignTimeServices(IServiceCollection serviceCollection)
    {
      serviceCollection.AddSingleton<IRelationalTypeMappingSource, SQLiteProviderManifest>();
      serviceCollection.AddSingleton<IScaffoldingProviderCodeGenerator, SQLiteScaffoldingModelFactory>();
      serviceCollection.AddSingleton<IDatabaseModelFactory, SQLiteDatabaseModelFactory>();
      serviceCollection.AddSingleton<Microsoft.EntityFrameworkCore.Diagnostics.LoggingDefinitions, SQLiteLoggingDefinitions>();
      serviceCollection.AddSingleton<Microsoft.EntityFrameworkCore.Design.IAnnotationCodeGenerator, AnnotationCodeGenerator>();
      serviceCollection.AddSingleton<IEntityOptions, SQLiteDesignTimeOptions>();
      // The factory builds its own SQLiteDesignTimeOptions, so ISingletonOptions and
      // IEntityOptions resolve to two different instances.
      serviceCollection.AddSingleton<Microsoft.EntityFrameworkCore.Infrastructure.ISingletonOptions, IEntityOptions>(p => new SQLiteDesignTimeOptions());
    }
  }
}
