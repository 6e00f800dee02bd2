using System.ComponentModel;
using System.Runtime.Serialization;

namespace EntityDeveloper.Linq
{
  // A LinqConnect association: its ends carry the link-table columns of a many-to-many
  // association, which is mapped to JoinTable.
  [DataContract(IsReference = true)]
  public class LinqConnectAssociation : LinqAssociation
  {
    [DataMember]
    private string joinTable = string.Empty;

    public LinqConnectAssociation()
    {
      // The Parent and Child casts rely on both ends being LinqConnectRelationProperty, which this
      // constructor sets.
      parent = new LinqConnectRelationProperty(this);
      child = new LinqConnectRelationProperty(this);
    }

    public new LinqConnectRelationProperty Parent
    {
      get { return (LinqConnectRelationProperty)parent; }
    }

    public new LinqConnectRelationProperty Child
    {
      get { return (LinqConnectRelationProperty)child; }
    }

    [Browsable(false)]
    public string JoinTable
    {
      get { return joinTable; }
      set
      {
        // Setting the same value raises no change notifications.
        if (joinTable != value)
        {
          SendPropertyChanging("JoinTable");
          joinTable = value;
          SendPropertyChanged("JoinTable");
        }
      }
    }
  }
}
