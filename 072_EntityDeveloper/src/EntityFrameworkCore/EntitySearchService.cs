/*
 * Search service for EF Core models that returns a new EntitySearchTargetProvider over the
 * service's current Model each time one is requested.
 */
using EntityDeveloper.NetShell;

namespace EntityDeveloper.EntityFrameworkCore
{
  class EntitySearchService : EntityDeveloper.ModelServices.ModelService, EntityDeveloper.ModelServices.ISearchService, IModelContainer
  {
    public SearchTargetProvider CreateSearchProvider()
    {
      return new EntitySearchTargetProvider(Model);
    }
  }
}
