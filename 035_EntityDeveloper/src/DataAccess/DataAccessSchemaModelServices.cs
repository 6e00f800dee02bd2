/*
 * Plugs the data-access element types into the shared schema-model services. The services object
 * creates a DataAccessSchemaModelWalker and a DataAccessSchemaModelOidProvider for the context
 * model. The provider answers each type-name query with the full name of the matching data-access
 * class.
 */
using Devart.ObjectModel;

namespace EntityDeveloper.DataAccess
{
	internal class DataAccessSchemaModelServices : SchemaModelServices
	{
		public DataAccessSchemaModelServices(ContextModel contextModel) : base(contextModel)
		{
		}

		public override IWalker CreateWalker()
		{
			return new DataAccessSchemaModelWalker();
		}

		protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
		{
			return new DataAccessSchemaModelOidProvider(contextModel);
		}
	}

	internal class DataAccessSchemaModelOidProvider : SchemaModelOIDProvider
	{
		public DataAccessSchemaModelOidProvider(ContextModel contextModel) : base(contextModel)
		{
		}

		/// <summary>
		/// Type.ToString gives the namespace-qualified name, here
		/// EntityDeveloper.DataAccess.DataAccessProperty; the other overrides follow the same
		/// pattern.
		/// </summary>
		protected override string GetPropertyTypeName()
		{
			return typeof(DataAccessProperty).ToString();
		}

		protected override string GetInheritanceTypeName()
		{
			return typeof(DataAccessInheritance).ToString();
		}

		protected override string GetComplexTypeTypeName()
		{
			return typeof(DataAccessComplexType).ToString();
		}

		protected override string GetEnumTypeTypeName()
		{
			return typeof(DataAccessEnumType).ToString();
		}

		protected override string GetAssociationTypeName()
		{
			return typeof(DataAccessAssociation).ToString();
		}

		protected override string GetClassTypeName()
		{
			return typeof(DataAccessClass).ToString();
		}

		protected override string GetRelationTypeName()
		{
      return typeof(DataAccessRelationProperty).ToString();
    }
  }
}
