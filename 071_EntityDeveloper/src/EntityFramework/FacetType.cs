/*
 * Facet kinds that can be set on a property's data type.
 */
namespace EntityDeveloper.EntityFramework
{
  public enum FacetType
  {
		Scale,
		Unicode,
		MaxLength,
		FixedLength,
		Precision
  }
}
