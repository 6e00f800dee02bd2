/*
 * Facade over ConfigAccessor.DdlConfig.ForeignKeyConfig: both properties read and write there, and
 * every construction sets IndexCreation to false in that config.
 */
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity.Configuration
{
  public class MySqlEntityProviderForeignKeyConfig : DbEntityProviderConfig
  {
    internal MySqlEntityProviderForeignKeyConfig()
    {
      this.IndexCreation = false;
    }

    public bool Enabled
    {
      get { return ConfigAccessor.DdlConfig.ForeignKeyConfig.Enabled; }
      set { ConfigAccessor.DdlConfig.ForeignKeyConfig.Enabled = value; }
    }

    public bool IndexCreation
    {
      get { return ConfigAccessor.DdlConfig.ForeignKeyConfig.IndexCreation; }
      set { ConfigAccessor.DdlConfig.ForeignKeyConfig.IndexCreation = value; }
    }
  }
}
