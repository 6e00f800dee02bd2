/*
 * Root configuration section for the MySQL entity provider. Its six properties expose nested
 * elements for SQL formatting, queries, DML, Code First, workarounds and database scripts, each
 * kept in the ConfigurationElement property bag under the same name it has in the file. This class
 * adds no copying of its own. The MySQL-specific child elements move their values to and from
 * MySqlEntityProviderConfig.Instance in their own constructors and PostDeserialize overrides. The
 * private constructor stops other classes from creating it with new.
 */
using System.Configuration;
using System.Data.Common;
using Devart.Common.Entity;
using System.ComponentModel;
using Devart.Common;

namespace Devart.Data.MySql.Entity.Configuration
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderConfigurationSection : EntityProviderConfigurationSection
  {
    private MySqlEntityProviderConfigurationSection()  {}

    #region SqlFormatting

    [ConfigurationProperty("SqlFormatting")]
    public EntityProviderSqlFormattingConfigurationSection SqlFormatting
    {
      get { return (EntityProviderSqlFormattingConfigurationSection)this["SqlFormatting"]; }
      set { this["SqlFormatting"] = value; }
    }

    #endregion

    #region QueryOptions

    /// <summary>
    /// The getter casts the stored element to the MySQL subclass, whose constructor and
    /// PostDeserialize keep MySqlEntityProviderConfig.Instance.QueryOptions in step with the file.
    /// </summary>
    [ConfigurationProperty("QueryOptions")]
    public MySqlEntityProviderQueryConfigurationSection QueryOptions
    {
      get { return (MySqlEntityProviderQueryConfigurationSection)this["QueryOptions"]; }
      set { this["QueryOptions"] = value; }
    }

    #endregion

    #region DmlOptions

    [ConfigurationProperty("DmlOptions")]
    public MySqlEntityProviderDmlConfigurationSection DmlOptions
    {
      get { return (MySqlEntityProviderDmlConfigurationSection)this["DmlOptions"]; }
      set { this["DmlOptions"] = value; }
    }

    #endregion

    #region CodeFirstOptions

    [ConfigurationProperty("CodeFirstOptions")]
    public MySqlEntityProviderCodeFirstConfigurationSection CodeFirstOptions
    {
      get { return (MySqlEntityProviderCodeFirstConfigurationSection)this["CodeFirstOptions"]; }
      set { this["CodeFirstOptions"] = value; }
    }

    #endregion

    #region Workarounds

    [ConfigurationProperty("Workarounds")]
    public EntityProviderWorkaroundConfigurationSection Workarounds
    {
      get { return (EntityProviderWorkaroundConfigurationSection)this["Workarounds"]; }
      set { this["Workarounds"] = value; }
    }

    #endregion

    #region DatabaseScript

    [ConfigurationProperty("DatabaseScript")]
    public MySqlEntityProviderDatabaseScriptConfigurationSection DatabaseScript
    {
      get { return (MySqlEntityProviderDatabaseScriptConfigurationSection)this["DatabaseScript"]; }
      set { this["DatabaseScript"] = value; }
    }

    #endregion

  }
}
