/*
 * Stores, for one end of an association, the list of join-table column names that pairs index by
 * index with the end's properties; the list is serialized as a data member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace EntityDeveloper.Linq
{
  [DataContract(IsReference = true)]
  public class LinqConnectRelationProperty : LinqRelationProperty
  {
    [DataMember]
    private List<string> linkColumns;

    public LinqConnectRelationProperty(LinqConnectAssociation association)
      : base(association)
    {
      // Starts empty rather than null, so callers can read Count right away.
      linkColumns = new List<string>();
    }

    [Browsable(false)]
    public List<string> LinkColumns
    {
      get { return linkColumns; }
      set
      {
        // The changing and changed notifications bracket the assignment, so listeners see the old
        // and then the new list.
        SendPropertyChanging("LinkColumns");
        linkColumns = value;
        SendPropertyChanged("LinkColumns");
      }
    }
  }
}
