
/*
 * Describes the ZohoDesk server type as one shared Instance. GetNetShellServerOptions fetches the
 * "ZohoDeskOptions" value from the shell's "ServersOptions" group, and CreateServerOptions makes
 * new CloudServerOptions tied to this instance.
 */
namespace EntityDeveloper
{
  public class ZohoDeskServerInfo : CloudServerInfo
  {
    public static readonly ZohoDeskServerInfo Instance = new ZohoDeskServerInfo();

    public override ServerType ServerType
    {
      get
      {
        return ServerType.ZohoDesk;
      }
    }

    public override string Name
    {
      get
      {
        return "ZohoDesk";
      }
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      return (ServerOptions)Devart.Shell.ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("ZohoDeskOptions");
    }

    public override ServerOptions CreateServerOptions()
    {
      return new CloudServerOptions(this);
    }
  }
}
