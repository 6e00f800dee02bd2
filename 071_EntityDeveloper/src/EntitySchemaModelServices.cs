/*
 * Adapts the base schema model services to entity models by supplying an EntitySchemaModelWalker
 * and an EntitySchemaModelOidProvider bound to the given context model.
 */
using Devart.ObjectModel;

namespace EntityDeveloper
{
    using EntityDeveloper.EntityFramework;

    internal class EntitySchemaModelServices : SchemaModelServices
	{
		public EntitySchemaModelServices(ContextModel contextModel) : base(contextModel) {}

		public override IWalker CreateWalker()
		{
			return new EntitySchemaModelWalker();
		}

		protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
		{
			return new EntitySchemaModelOidProvider(contextModel);
		}
	}
}
