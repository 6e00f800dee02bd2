/*
 * Search service that builds a new search target provider over the current model each time one is
 * requested.
 */
using EntityDeveloper.ModelServices;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.EntityFrameworkCore {
  internal class EntitySearchService : ModelService, ISearchService, IModelContainer {

    public SearchTargetProvider CreateSearchProvider() {
      return new EntitySearchTargetProvider(Model);
    }
  }
}
