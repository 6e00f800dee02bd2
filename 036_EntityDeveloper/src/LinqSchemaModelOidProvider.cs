/*
 * Supplies a base OID provider with the namespace-qualified type names of the LINQ model element
 * classes, one override per element kind. The base class decides how these names are used.
 */
namespace EntityDeveloper
{
  public class LinqSchemaModelOidProvider : SchemaModelOIDProvider
	{
    public LinqSchemaModelOidProvider(ContextModel contextModel)
      : base(contextModel)
		{
		}

    protected override string GetPropertyTypeName()
    {
      // Type.ToString() returns the full name including the namespace, so the result ends in
      // "Linq.LinqProperty" rather than the bare class name.
      return typeof(Linq.LinqProperty).ToString();
    }

    protected override string GetInheritanceTypeName()
    {
      return typeof(Linq.LinqInheritance).ToString();
    }

    protected override string GetAssociationTypeName()
    {
      return typeof(Linq.LinqAssociation).ToString();
    }

    protected override string GetClassTypeName()
    {
      return typeof(Linq.LinqClass).ToString();
    }

    protected override string GetEnumTypeTypeName()
    {
      return typeof(Linq.LinqEnumType).ToString();
    }

    protected override string GetRelationTypeName()
    {
      // The relation kind maps to a property class, LinqRelationProperty, and not to the
      // association class returned above.
      return typeof(Linq.LinqRelationProperty).ToString();
    }
	}
}
