/*
 * Adapts the generic schema-model services to a context model by supplying a schema-element walker
 * and an identity provider built over that model.
 */
using Devart.Common;
using Devart.ObjectModel;
using Devart.Common.SchemaModeling;
using EntityDeveloper.Common;
using EntityDeveloper.Common.SchemaModeling;
using EntityDeveloper.Common.Entity;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class ContextModelServices : SchemaModelServices
	{

		public ContextModelServices(ContextModel contextModel) : base(contextModel)
		{
		}

		public override IWalker CreateWalker()
		{
			// Each call returns a new walker, so separate traversals share no walker state.
			return new SchemaElementWalker();
		}

		protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
		{
			return new EntityTypeNameProvider(contextModel);
		}
	}
}
