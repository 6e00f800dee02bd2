/*
 * Schema model services for EF Core whose factory methods return the EF-specific walker and OID
 * provider.
 */
using Devart.ObjectModel;

namespace EntityDeveloper.EntityFrameworkCore {
  using EntityDeveloper.NetShell;

  internal class EntitySchemaModelServices : SchemaModelServices
  {
    public EntitySchemaModelServices(ContextModel contextModel)
      : base(contextModel)
    {
    }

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
