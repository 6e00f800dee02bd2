/*
 * Plugs LinqConnect-specific pieces into the schema model services: a walker that also visits TPT
 * column mappings, and an OID provider. The provider overrides each type-name method to return the
 * full name of the LinqConnect class for properties, complex types, relation properties,
 * associations and inheritances.
 */
using Devart.ObjectModel;

using EntityDeveloper.CodeGeneration.Linq;

namespace EntityDeveloper
{
	internal class LinqConnectModelServices : LinqSchemaModelServices
	{
		public LinqConnectModelServices(ContextModel contextModel)
			: base(contextModel)
		{
		}

		public override IWalker CreateWalker()
		{ return new InheritanceWalker(); }

		protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
		{ return new LinqConnectSchemaModelOidProvider(contextModel); }
	}

	public class LinqConnectSchemaModelOidProvider : LinqSchemaModelOidProvider
	{
		public LinqConnectSchemaModelOidProvider(ContextModel contextModel)
			: base(contextModel) { }

		/// <summary>
		/// Type.ToString gives the namespace-qualified name, for example
		/// EntityDeveloper.Linq.LinqConnectProperty.
		/// </summary>
		protected override string GetPropertyTypeName()
		{ return (typeof(EntityDeveloper.Linq.LinqConnectProperty).ToString()); }

		protected override string GetComplexTypeTypeName()
		{ return (typeof(EntityDeveloper.Linq.LinqComplexType).ToString()); }

		protected override string GetRelationTypeName()
		{ return (typeof(EntityDeveloper.Linq.LinqConnectRelationProperty).ToString()); }

		protected override string GetAssociationTypeName()
		{ return (typeof(EntityDeveloper.Linq.LinqConnectAssociation).ToString()); }

		protected override string GetInheritanceTypeName()
		{ return (typeof(LinqConnectInheritance).ToString()); }
	}
}
