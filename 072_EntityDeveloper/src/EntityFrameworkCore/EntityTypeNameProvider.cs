/*
 * Supplies the base identifier provider with the full type names of the entity model's element
 * classes, through one override per element kind. Each override returns Type.ToString() of one
 * concrete class, which includes its namespace, so renaming or moving a class changes the string
 * returned.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
	internal class EntityTypeNameProvider : SchemaModelOIDProvider
	{
		public EntityTypeNameProvider(ContextModel module) : base(module)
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
