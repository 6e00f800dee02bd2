/*
 * Specializes the base schema model services by supplying a data-access walker and an OID provider
 * bound to the given context model.
 */
using Devart.ObjectModel;

namespace EntityDeveloper.DataAccess
{
    internal class EntityModelServices : SchemaModelServices
    {
        public EntityModelServices(ContextModel model) : base(model) { }

        public override IWalker CreateWalker() {
            return new DataAccessSchemaModelWalker();
        }

        /// <summary>
        /// The provider receives the context model passed in here.
        /// </summary>
        protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel) {
            return new DataAccessOidProvider(contextModel);
        }
    }
}
