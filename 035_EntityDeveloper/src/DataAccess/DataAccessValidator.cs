/*
 * A validator for data-access owners whose Finish step does nothing.
 */
namespace EntityDeveloper.DataAccess
{
  internal class DataAccessValidator : Validator
  {
    public DataAccessValidator(IValidable owner)
      : base(owner)
    {
    }

    public override void Finish()
    {
    }
  }
}
