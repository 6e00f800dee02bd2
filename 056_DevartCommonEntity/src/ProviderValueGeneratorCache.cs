/*
 * Value generator cache that keeps EF Core's default caching and only forwards its dependencies to
 * ValueGeneratorCache.
 */
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class ProviderValueGeneratorCache : ValueGeneratorCache
  {
    public ProviderValueGeneratorCache(ValueGeneratorCacheDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}
