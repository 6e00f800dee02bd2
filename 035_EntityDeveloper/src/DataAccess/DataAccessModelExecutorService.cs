/*
 * Supplies query execution for the data access model; every CreateExecutor call returns a new
 * executor bound to the inherited Model.
 */
using EntityDeveloper.ModelServices;
using EntityDeveloper.Common;

namespace EntityDeveloper.DataAccess
{
	public class DataAccessModelExecutorService : ModelQueryExecutorService
	{
		public DataAccessModelExecutorService()
			: base()
		{
		}

		public override ModelQueryExecutor CreateExecutor()
		{
			return new DataAccessModelExecutor(base.Model);
		}
	}
}
