/*
 * Registers the SQLite database model factory, scaffolding model factory and annotation provider
 * as singletons for design-time tooling, returning the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Data.SQLite.Entity.Design
{
  public class SQLiteDesignTimeServices
  {
    public IServiceCollection ConfigureDesignTimeServices(IServiceCollection serviceCollection)
    {
      return serviceCollection.AddSingleton<IDatabaseModelFactory, SQLiteDatabaseModelFactory>()
                              .AddSingleton<IScaffoldingModelFactory, SQLiteScaffoldingModelFactory>()
                              .AddSingleton<IRelationalAnnotationProvider, SQLiteAnnotationProvider>();
    }
  }
}
