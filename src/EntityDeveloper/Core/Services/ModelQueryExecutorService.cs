namespace EntityDeveloper.ModelServices
{
  // Makes the query executors of one model.
  public abstract class ModelQueryExecutorService : ModelService
  {
    public abstract ModelQueryExecutor CreateExecutor();
  }
}
