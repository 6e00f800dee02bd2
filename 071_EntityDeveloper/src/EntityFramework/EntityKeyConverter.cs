/*
 * Adds one condition to the base primary-key conversion: the property must belong to a Class that
 * has no base inheritance.
 */
namespace EntityDeveloper.EntityFramework
{
	using EntityDeveloper.TemplateEngine;

	class EntityKeyConverter : PrimaryKeyConverter
	{
		public EntityKeyConverter()
			: base()
		{
		}

		#region override methods
		protected override bool CanConvert(Property property)
		{
			return base.CanConvert(property) && property.ParentClass is Class && ((Class)property.ParentClass).BaseInheritance == null;
		}

		#endregion override methods
	}
}
