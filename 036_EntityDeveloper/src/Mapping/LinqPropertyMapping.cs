/*
 * Ties a LINQ property to its column mapping. CreateSource hands the base a new, empty
 * LinqMappingColumnObject as the property's source column.
 */
using System.Runtime.Serialization;

namespace EntityDeveloper.Mapping
{
  [DataContract]
  public class LinqPropertyMapping : PropertyMappingBase
  {
    #region Constructors
    public LinqPropertyMapping(EntityDeveloper.Linq.LinqProperty property)
      : base(property)
    {
    }
    #endregion

    #region Public overrides
    public override MappableDbColumn CreateSource()
    {
      return new LinqMappingColumnObject();
    }
    #endregion
  }
}
