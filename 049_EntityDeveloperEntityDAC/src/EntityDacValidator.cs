#if !LINQCONNECT
using EntityDeveloper.EntityModel.CSharp;
#else
using EntityDeveloper.Orm.LinqConnect;
#endif

namespace EntityDeveloper.EntityDAC
{
  class EntityDacValidator : Validator
  {
    public EntityDacValidator(IValidable owner)
        : base(owner)
    {
    }

    public override void Finish()
    {
    }
  }
}
