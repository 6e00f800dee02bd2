/*
 * Public facade over three Code First naming switches held in ConfigAccessor.CodeFirstConfig. The
 * class stores nothing itself, so a value set here is the value every other reader of that config
 * sees. TruncateLongDefaultNames can also be loaded from the application configuration file
 * through MySqlEntityProviderCodeFirstConfigurationSection, which writes it back through this
 * class.
 */
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity.Configuration
{
  public class MySqlEntityProviderCodeFirstConfig : DbEntityProviderConfig
  {
    internal MySqlEntityProviderCodeFirstConfig()
    {
    }

    #region RemoveSchemaFromDefaultConstraintName

    public bool RemoveSchemaFromDefaultConstraintName
    {
      get { return ConfigAccessor.CodeFirstConfig.RemoveSchemaFromDefaultConstraintName; }
      set { ConfigAccessor.CodeFirstConfig.RemoveSchemaFromDefaultConstraintName = value; }
    }

    #endregion

    #region AddTableNameInDefaultIndexName

    public bool AddTableNameInDefaultIndexName
    {
      get { return ConfigAccessor.CodeFirstConfig.AddTableNameInDefaultIndexName; }
      set { ConfigAccessor.CodeFirstConfig.AddTableNameInDefaultIndexName = value; }
    }

    #endregion

    #region TruncateLongDefaultNames

    public bool TruncateLongDefaultNames
    {
      get { return ConfigAccessor.CodeFirstConfig.TruncateLongDefaultNames; }
      set { ConfigAccessor.CodeFirstConfig.TruncateLongDefaultNames = value; }
    }

    #endregion
  }
}
