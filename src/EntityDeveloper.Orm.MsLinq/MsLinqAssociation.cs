using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  // An association of a LINQ to SQL model: the LINQ association as it is.
  [DataContract(IsReference = true)]
  public class MsLinqAssociation : LinqAssociation
  {
  }
}
