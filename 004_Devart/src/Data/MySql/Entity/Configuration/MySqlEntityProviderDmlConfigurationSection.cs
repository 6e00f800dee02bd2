/*
 * Binds the DmlOptions element to MySqlEntityProviderConfig.Instance.DmlOptions, using the same
 * exchange as the other MySQL sections. The constructor copies the runtime LastInsertGuidFunction
 * into the element, and PostDeserialize copies it back once the file is read, so an absent
 * attribute leaves the runtime value as it was. BatchUpdates is exposed as a nested element and is
 * not copied here.
 */
using System.Configuration;
using Devart.Common.Entity;
using System.ComponentModel;

namespace Devart.Data.MySql.Entity.Configuration
{ 
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderDmlConfigurationSection : EntityProviderDmlConfigurationSection
  {
    public MySqlEntityProviderDmlConfigurationSection()
    {
      Transfer(MySqlEntityProviderConfig.Instance.DmlOptions, this);
    }

    protected override void PostDeserialize()
    {
      // Base processing runs before LastInsertGuidFunction is handed back to the runtime DML
      // settings.
      base.PostDeserialize();
      Donate(this, MySqlEntityProviderConfig.Instance.DmlOptions);
    }

    private static void Donate(MySqlEntityProviderDmlConfigurationSection donor, MySqlEntityProviderDmlConfig patient)
    {
      patient.LastInsertGuidFunction = donor.LastInsertGuidFunction;
    }

    private static void Transfer(MySqlEntityProviderDmlConfig donor, MySqlEntityProviderDmlConfigurationSection patient)
    {
      patient.LastInsertGuidFunction = donor.LastInsertGuidFunction;
    }

    #region BatchUpdates

    [ConfigurationProperty("BatchUpdates")]
    public EntityProviderConcurentBatchUpdateConfigurationSection BatchUpdates
    {
      get { return (EntityProviderConcurentBatchUpdateConfigurationSection)this["BatchUpdates"]; }
      set { this["BatchUpdates"] = value; }
    }

    #endregion

    #region LastInsertGuidFunction

    [ConfigurationProperty("LastInsertGuidFunction")]
    public string LastInsertGuidFunction
    {
      get { return (string)this["LastInsertGuidFunction"]; }
      set { this["LastInsertGuidFunction"] = value; }
    }

    #endregion
  }
}
