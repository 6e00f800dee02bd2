/*
 * Gives the shared schema model services the LINQ schema walker and the LINQ OID provider, which
 * the base builds for the given context model through these two overrides.
 */
namespace EntityDeveloper
{
    public class LinqSchemaModelServices: SchemaModelServices
    {
        public LinqSchemaModelServices(ContextModel contextModel)
            : base(contextModel)
        {
        }

        public override Devart.ObjectModel.IWalker CreateWalker()
        {
            return new LinqSchemaWalker();
        }

        protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel)
        {
            return new LinqSchemaModelOidProvider(contextModel);
        }

    }
}
