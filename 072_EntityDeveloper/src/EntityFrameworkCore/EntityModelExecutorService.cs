/*
 * Supplies query executors for EF Core models, creating a new EntityModelExecutor bound to the
 * service's current Model on each call.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
  public class EntityModelExecutorService : EntityDeveloper.ModelServices.ModelQueryExecutorService
  {
    public EntityModelExecutorService() : base() { }

    public override ModelQueryExecutor CreateExecutor()
    {
      return new EntityModelExecutor(Model);
    }
  }
}
