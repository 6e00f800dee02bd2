/*
 * Uses EF Core's value generator cache unchanged, registered for SQLite with its standard
 * dependencies.
 */
namespace Devart.Data.SQLite.Entity
{
  using Microsoft.EntityFrameworkCore.ValueGeneration;

  internal class SQLiteValueGeneratorCache : ValueGeneratorCache
  {
    public SQLiteValueGeneratorCache(ValueGeneratorCacheDependencies dependencies)
        : base(dependencies)
    {
    }
  }
}
