/*
 * Creates query executors for the LinqConnect context model; CreateExecutor fails when Model is
 * another model type.
 */
using EntityDeveloper.Linq;

namespace EntityDeveloper.ModelServices
{
  internal class LinqModelQueryExecutorService : ModelQueryExecutorService
  {
    public LinqModelQueryExecutorService()
    {
    }

    public override ModelQueryExecutor CreateExecutor()
    {
      return new LinqConnectQueryExecutor((LinqConnectContextModel)Model);
    }
  }
}
