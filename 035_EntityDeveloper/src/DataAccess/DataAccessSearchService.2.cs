/*
 * Each CreateSearchProvider call builds a new data access search target provider over the
 * service's Model.
 */
namespace EntityDeveloper.DataAccess {
  using EntityDeveloper.ModelServices;
  using EntityDeveloper.NetShell;

  internal class DataAccessSearchService : ModelService, ISearchService {
    public SearchTargetProvider CreateSearchProvider() {
      return new DataAccessSearchTargetProvider(Model);
    }
  }
}
