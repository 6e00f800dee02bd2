using System.Linq;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // A value type made of properties, stored inline in the classes that use it.
  [DataContract(IsReference = true)]
  public abstract class ComplexType : BaseClass
  {
    protected override System.Drawing.Color GetDefaultShapeColor()
    {
      return System.Drawing.Color.FromArgb(222, 240, 222);
    }

    // Whether some property of a class or complex type of the model has this type.
    public virtual bool IsUsed
    {
      get
      {
        return Model != null && Model.Classes.Cast<BaseClass>().Concat(Model.ComplexTypes)
          .Any(c => c.Properties.Any(p => p.Type == this));
      }
    }
  }
}
