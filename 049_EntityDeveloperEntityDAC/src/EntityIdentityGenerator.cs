/*
 * Entity-specific identity generator that adds nothing to its base.
 */
namespace EntityDeveloper.EntityDAC {

  public class EntityIdentityGenerator : EntityDeveloper.IdentityGenerator {

    #region Constructors

    public EntityIdentityGenerator() {
    }

    #endregion

  }

}
