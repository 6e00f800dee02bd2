/*
 * Names the database table or view used for LINQ to SQL mapping through a single serialized Source
 * string. The setter raises changing and changed notifications only on a real change, and the
 * parameterless constructor starts Source as an empty string.
 */
using System.Runtime.Serialization;

namespace EntityDeveloper.Mapping
{
  /// <summary>
  /// Represents database table or view for generating linq to sql mapping.
  /// </summary>
  [DataContract]
  public class LinqMappingTableObject : NotifiedPropertyObjectBase, IDbTable
  {
        #region Ctor

        public LinqMappingTableObject()
          : this(string.Empty)
        {
        }

        public LinqMappingTableObject(string source)
        {
            this.source = source;
        }

        #endregion

    #region Fields
    [DataMember]
    private string source;
    #endregion

    public string Source
    {
      get { return source; }
      set
      {
        if (source != value)
        {
          SendPropertyChanging("Source");
          source = value;
          SendPropertyChanged("Source");
        }
      }
    }
  }

}
