/*
 * Passes the model to the base search target provider and adds nothing else.
 */
namespace EntityDeveloper.NetShell
{
  internal class LinqSearchTargetProvider : SearchTargetProvider
  {
    public LinqSearchTargetProvider(EntityDeveloper.ContextModel model)
      : base(model)
    {
    }
  }
}
