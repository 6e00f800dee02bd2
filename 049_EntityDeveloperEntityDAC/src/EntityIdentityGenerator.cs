namespace EntityDeveloper.EntityDAC {

  /// <summary>
  /// Identity generator with no settings beyond the base type's.
  /// </summary>
  public class EntityIdentityGenerator : Devart.Data.Entity.Design.IdentityGenerator {

    #region Constructors

    public EntityIdentityGenerator() {
    }

    #endregion

  }

}
