using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using EntityDeveloper.Linq;

namespace EntityDeveloper
{
  // A LinqConnect inheritance; a TPT one pairs the base class's key properties with the join
  // columns of the derived class's table.
  [DataContract(IsReference = true)]
  public class LinqConnectInheritance : LinqInheritance
  {
    [DataMember]
    private readonly Devart.ObjectModel.ObservableCollection<InheritanceColumnMapping> tptColumnMappings = new Devart.ObjectModel.ObservableCollection<InheritanceColumnMapping>();

    public Collection<InheritanceColumnMapping> TPTColumnMappings
    {
      get { return tptColumnMappings; }
    }
  }
}
