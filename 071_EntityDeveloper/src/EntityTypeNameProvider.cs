/*
 * Supplies the full type names (namespace included, as Type.ToString gives them) of the Entity
 * Framework model element classes to the SchemaModelOIDProvider base. The base provider then works
 * with EntityProperty, EntityClass and the other element types shown here instead of generic ones.
 */
namespace EntityDeveloper {
	using EntityDeveloper.EntityFramework;
	using EntityDeveloper.Validation;

	internal class EntityTypeNameProvider : SchemaModelOIDProvider
	{
		public EntityTypeNameProvider(ContextModel model)
			: base(model)
		{
		}

		protected override string GetPropertyTypeName()
		{
			return typeof(EntityProperty).ToString();
		}

		protected override string GetInheritanceTypeName()
		{
			return typeof(EntityInheritance).ToString();
		}
		protected override string GetComplexTypeTypeName()
		{
			return typeof(EntityComplexType).ToString();
		}
		protected override string GetEnumTypeTypeName()
		{
			return typeof(EntityEnumType).ToString();
		}

		protected override string GetAssociationTypeName()
		{
			return typeof(EntityAssociation).ToString();
		}
		protected override string GetClassTypeName()
		{
			return typeof(EntityClass).ToString();
		}
		protected override string GetRelationTypeName()
		{
			return typeof(EntityRelationProperty).ToString();
		}
	}
}
