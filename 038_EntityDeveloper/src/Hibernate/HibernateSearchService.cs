/*
 * Supplies the model's search provider by wrapping this service's Model in a provider that adds
 * nothing to the base shell SearchTargetProvider.
 */
using EntityDeveloper.ModelServices;

namespace EntityDeveloper.Hibernate
{
  internal class HibernateSearchService : ModelService, ISearchService
  {
    public NetShell.SearchTargetProvider CreateSearchProvider()
    {
      return new HibernateSearchTargetProvider(Model);
    }
  }

  internal class HibernateSearchTargetProvider : NetShell.SearchTargetProvider
  {
    public HibernateSearchTargetProvider(ContextModel contextModel)
      : base(contextModel)
    {

    }
  }
}
