/*
 * Binds the CodeFirstOptions element of the configuration file to
 * MySqlEntityProviderConfig.Instance.CodeFirstOptions. The constructor copies the current runtime
 * value into the element, so an attribute absent from the file keeps that value. After the
 * framework has read the file, PostDeserialize copies the element's value back to the runtime
 * object.
 */
using System.Configuration;
using Devart.Common.Entity;
using System.ComponentModel;

namespace Devart.Data.MySql.Entity.Configuration
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class MySqlEntityProviderCodeFirstConfigurationSection : EntityProviderCodeFirstConfigurationSection
  {
    public MySqlEntityProviderCodeFirstConfigurationSection()
    {
      Transfer(MySqlEntityProviderConfig.Instance.CodeFirstOptions, this);
    }

    protected override void PostDeserialize()
    {
      // Base processing runs before TruncateLongDefaultNames is copied back to the runtime
      // settings.
      base.PostDeserialize();
      Donate(this, MySqlEntityProviderConfig.Instance.CodeFirstOptions);
    }

    private static void Donate(MySqlEntityProviderCodeFirstConfigurationSection donor, MySqlEntityProviderCodeFirstConfig patient)
    {
      patient.TruncateLongDefaultNames = donor.TruncateLongDefaultNames;
    }

    private static void Transfer(MySqlEntityProviderCodeFirstConfig donor, MySqlEntityProviderCodeFirstConfigurationSection patient)
    {
      patient.TruncateLongDefaultNames = donor.TruncateLongDefaultNames;
    }
    
    #region TruncateLongDefaultNames

    [ConfigurationProperty("TruncateLongDefaultNames")]
    public bool TruncateLongDefaultNames
    {
      get { return (bool)this["TruncateLongDefaultNames"]; }
      set { this["TruncateLongDefaultNames"] = value; }
    }

    #endregion

  }
}
