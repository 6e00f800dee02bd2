/*
 * Supplies the schema model's domain services: the shared identifier provider and action service
 * instances, and a new walker for each CreateWalker call.
 */
using Devart.ObjectModel;

namespace EntityDeveloper {
    public class SchemaModelServices : Devart.ObjectModel.IDomainServices {
        #region IDomainServices Members

        public IOidProvider OidProvider {
            get { return SchemaModelOIDProvider.Instance; }
        }

        public IActionService ActionService {
            get { return SchemaModelActionService.Instance; }
        }

        public IWalker CreateWalker() {
            return new SchemaModelWalker();
        }

        #endregion
    }
}
