/*
 * Validator for EF Core model objects whose Finish step does nothing.
 */
#region Using Directives


#endregion

using Devart.Common;

namespace EntityDeveloper.EntityFrameworkCore
{
  internal class EntityValidator : Validator
  {
    public EntityValidator(IValidable owner)
      : base(owner)
    {
    }

    public override void Finish()
    {
    }
  }
}
