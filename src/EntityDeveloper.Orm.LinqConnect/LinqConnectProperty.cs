using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  // A property of a LinqConnect class (the base join property of a TPT column mapping is one).
  [DataContract(IsReference = true)]
  public class LinqConnectProperty : LinqProperty
  {
  }
}
