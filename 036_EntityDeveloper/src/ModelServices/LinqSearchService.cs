/*
 * Provides model search by creating a LinqSearchTargetProvider over the service's inherited Model.
 */
using EntityDeveloper.NetShell;

namespace EntityDeveloper.ModelServices
{
	class LinqSearchService : ModelService, ISearchService
	{
		#region ISearchService Members

		public SearchTargetProvider CreateSearchProvider()
		{
			return new LinqSearchTargetProvider(Model);
		}

		#endregion
	}
}
