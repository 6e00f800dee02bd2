/*
 * Gives the base OID provider the full, namespace-qualified names (from Type.ToString) of the EF
 * Core class, property, relation, association, inheritance, complex type and enum type classes, so
 * that each kind of schema element is named by its EF-specific type.
 */
namespace EntityDeveloper.EntityFrameworkCore {
  internal class EntitySchemaModelOidProvider : SchemaModelOIDProvider {
    public EntitySchemaModelOidProvider(ContextModel contextModel)
      : base(contextModel) {
    }

    protected override string GetPropertyTypeName() {
      return typeof(EntityProperty).ToString();
    }

    protected override string GetInheritanceTypeName() {
      return typeof(EntityInheritance).ToString();
    }

    protected override string GetComplexTypeTypeName() {
      return typeof(EntityComplexType).ToString();
    }

    protected override string GetEnumTypeTypeName() {
      return typeof(EntityEnumType).ToString();
    }

    protected override string GetAssociationTypeName() {
      return typeof(EntityAssociation).ToString();
    }

    protected override string GetClassTypeName() {
      return typeof(EntityClass).ToString();
    }

    protected override string GetRelationTypeName() {
      return typeof(EntityRelationProperty).ToString();
    }
  }
}
