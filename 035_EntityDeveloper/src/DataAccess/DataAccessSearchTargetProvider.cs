/*
 * Adds no behaviour of its own and passes the context model straight to the base provider.
 */
namespace EntityDeveloper.DataAccess {
  using EntityDeveloper.NetShell;

  class DataAccessSearchTargetProvider : SearchTargetProvider {
    public DataAccessSearchTargetProvider(ContextModel contextModel)
        : base(contextModel) {
    }
  }
}
