/*
 * Exposes four workaround switches with no state of their own; every getter and setter forwards to
 * the static ConfigAccessor.WorkaroundConfig, so all instances share the values.
 */
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity.Configuration
{
  public class MySqlEntityProviderWorkaroundConfig
  {
    internal MySqlEntityProviderWorkaroundConfig()
    {
    }

    public bool IgnoreSchemaName
    {
      get { return ConfigAccessor.WorkaroundConfig.IgnoreSchemaName; }
      set { ConfigAccessor.WorkaroundConfig.IgnoreSchemaName = value; }
    }

    /// <summary>
    /// Backed by the IgnoreDboSchema setting, whose name differs from this property's name.
    /// </summary>
    public bool IgnoreDboSchemaName
    {
      get { return ConfigAccessor.WorkaroundConfig.IgnoreDboSchema; }
      set { ConfigAccessor.WorkaroundConfig.IgnoreDboSchema = value; }
    }

    public bool DisableQuoting
    {
      get { return ConfigAccessor.WorkaroundConfig.DisableQuoting; }
      set { ConfigAccessor.WorkaroundConfig.DisableQuoting = value; }
    }

    public bool UseInvariantProviderManifestToken
    {
      get { return ConfigAccessor.WorkaroundConfig.UseInvariantProviderManifestToken; }
      set { ConfigAccessor.WorkaroundConfig.UseInvariantProviderManifestToken = value; }
    }
  }
}
