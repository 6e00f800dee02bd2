namespace EntityDeveloper {

  /// <summary>
  /// Provides methods for getting access to the NHibernate plugin.
  /// </summary>
  internal class NHibernateOrmProvider : OrmLicenseBase {
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="NHibernateOrmProvider"/> class.
    /// </summary>
    private NHibernateOrmProvider() {
    }
    #endregion

    #region EntityDeveloper.OrmLicenseBase Implementation

    /// <summary>
    /// Плагин, с которым связан данный контейнер.
    /// </summary>
    public static readonly NHibernateOrmProvider Instance = new NHibernateOrmProvider();

    /// <summary>
    /// Gets the ORM plugin ID.
    /// </summary>
    /// <value>The ORM plugin ID.</value>
    public override System.Guid OrmId {
      // This fixed identifier identifies the plugin and must not change, or references stored
      // under it will no longer match.
      get { return new System.Guid("62DB751E-0554-4D5A-852B-CDB12EEE26CE"); }
    }

    /// <summary>
    /// Gets the ORM plugin suffix.
    /// </summary>
    /// <value>The ORM plugin suffix.</value>
    public override string OrmSuffix {
      // Text used as the plugin's name suffix.
      get { return "NHibernate"; }
    }

    /// <summary>
    /// Gets the provider index constant name.
    /// </summary>
    /// <value>The provider index constant name.</value>
    public override string GetRegistryValueName() {
      // Name of the provider index constant this plugin uses.
      return "NHibProviderID";
    }

    #endregion
  }
}
