/*
 * A data-contract serializable pair links a join property of the base class to a column name of
 * the derived class in a Table Per Type mapping. Both setters raise change notifications around
 * the assignment, and only when the value actually changes.
 */
using System.Runtime.Serialization;

using EntityDeveloper.Linq;

namespace EntityDeveloper
{
  [DataContract]
  public class InheritanceColumnMapping : NotifiedPropertyObjectBase
  {
    #region Fields

    [DataMember]
    private LinqConnectProperty baseJoinProperty;
    [DataMember]
    private string thisJoinColumn;

    #endregion

    #region Ctor

    /// <summary>
    /// The default mapping has a null property and an empty column name.
    /// </summary>
    public InheritanceColumnMapping() : this(null, string.Empty)
    {
		}

    public InheritanceColumnMapping(LinqConnectProperty baseJoinProperty, string thisJoinColumn)
    {
      this.baseJoinProperty = baseJoinProperty;
      this.thisJoinColumn = thisJoinColumn;
    }

    #endregion

    #region Props

    public LinqConnectProperty BaseJoinProperty
    {
      get { return this.baseJoinProperty; }
      set
      {
        // Compares by reference, so an equal but different property object still counts as a
        // change; the column name below is compared by string value.
        if(!ReferenceEquals(this.baseJoinProperty, value))
        {
          SendPropertyChanging("BaseJoinProperty"); 
          this.baseJoinProperty = value;
          SendPropertyChanged("BaseJoinProperty");
        }
      }
    }

    public string ThisJoinColumn
    {
      get { return this.thisJoinColumn; }
      set
      {
        if(this.thisJoinColumn != value)
        {
          SendPropertyChanging("ThisJoinColumn"); 
          this.thisJoinColumn = value;
          SendPropertyChanged("ThisJoinColumn");
        }
      }
    }

    #endregion
  }
}
