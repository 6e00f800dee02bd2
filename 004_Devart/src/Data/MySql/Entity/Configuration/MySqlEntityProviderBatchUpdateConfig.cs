/*
 * Exposes four batch-update settings through a public object that keeps no fields of its own. Each
 * getter and setter goes straight to the static ConfigAccessor.DmlConfig.BatchUpdateConfig, so all
 * instances read and write the same shared values. The internal constructor keeps creation inside
 * this assembly.
 */
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity.Configuration
{
  public class MySqlEntityProviderBatchUpdateConfig
  {
    internal MySqlEntityProviderBatchUpdateConfig()
    {
    }

    public bool Enabled
    {
      get { return ConfigAccessor.DmlConfig.BatchUpdateConfig.Enabled; }
      set { ConfigAccessor.DmlConfig.BatchUpdateConfig.Enabled = value; }
    }

    public int BatchSize
    {
      get { return ConfigAccessor.DmlConfig.BatchUpdateConfig.BatchSize; }
      set { ConfigAccessor.DmlConfig.BatchUpdateConfig.BatchSize = value; }
    }

    public bool AsynchronousBatch
    {
      get { return ConfigAccessor.DmlConfig.BatchUpdateConfig.AsynchronousBatch; }
      set { ConfigAccessor.DmlConfig.BatchUpdateConfig.AsynchronousBatch = value; }
    }

    public bool ConcurrencyCheck
    {
      get { return ConfigAccessor.DmlConfig.BatchUpdateConfig.ConcurrencyCheck; }
      set { ConfigAccessor.DmlConfig.BatchUpdateConfig.ConcurrencyCheck = value; }
    }
  }
}
