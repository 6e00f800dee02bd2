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
  }
}
