/*
 * Supplies search for the data access model; every CreateSearchProvider call returns a new target
 * provider built over the base service's Model.
 */
using EntityDeveloper.ModelServices;
using EntityDeveloper.Common;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.DataAccess
{
	internal class DataAccessSearchService : ModelService, ISearchService, IModelContainer
	{
		public DataAccessSearchService()
		{
		}

		public SearchTargetProvider CreateSearchProvider()
		{
			return new DataAccessSearchTargetProvider(base.Model);
		}
	}
}
