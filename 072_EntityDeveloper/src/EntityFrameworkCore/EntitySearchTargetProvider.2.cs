/*
 * EF Core search target provider that adds nothing and just passes the context model to the base.
 */
using EntityDeveloper.ModelServices;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.EntityFrameworkCore {
  internal class EntitySearchTargetProvider : SearchTargetProvider {
    public EntitySearchTargetProvider(ContextModel contextModel)
      : base(contextModel) {
    }
  }
}
