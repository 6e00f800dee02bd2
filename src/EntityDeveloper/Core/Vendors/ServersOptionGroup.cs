using Devart.Shell.Utils;

namespace EntityDeveloper
{
  // The "ServersOptions" option group: each server's type mapping options, which the server infos
  // read through GetServerOptions.
  public class ServersOptionGroup : SimpleOptionGroup
  {
    public ServersOptionGroup()
    {
      AddOption(Options.EntityDeveloperOptions.SQLiteOptions, new SQLiteServerOptions());
    }
  }
}
