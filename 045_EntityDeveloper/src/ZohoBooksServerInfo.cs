
/*
 * Describes the ZohoBooks server type through the single shared Instance. Its options are read
 * from the shell's "ServersOptions" group under "ZohoBooksOptions", or are created fresh as
 * CloudServerOptions bound to this instance.
 */
namespace EntityDeveloper
{
  public class ZohoBooksServerInfo : CloudServerInfo
  {
    public static readonly ZohoBooksServerInfo Instance = new ZohoBooksServerInfo();

    public override ServerType ServerType
    {
      get
      {
        return ServerType.ZohoBooks;
      }
    }

    public override string Name
    {
      get
      {
        return "ZohoBooks";
      }
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return (ServerOptions)Devart.Shell.ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("ZohoBooksOptions");
    }

    public override ServerOptions CreateServerOptions()
    {
      return new CloudServerOptions(this);
    }
  }
}
