using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // The database server (and its version) that model-first DDL is generated for.
  [DataContract(IsReference = true)]
  public class TargetServerInfo : NotifiedPropertyObjectBase
  {
    private ServerInfoBase targetServer;
    [DataMember] private string targetVersion = string.Empty;

    public ServerInfoBase TargetServer
    {
      get { return targetServer; }
      set
      {
        if (targetServer != value)
        {
          SendPropertyChanging("TargetServer");
          targetServer = value;
          SendPropertyChanged("TargetServer");
        }
      }
    }

    // The data type generator of the target server at the target version; none without a server.
    public IBaseDataTypeGenerator DataTypeGenerator
    {
      get { return targetServer != null ? targetServer.CreateDataTypeGenerator(targetServer.GetVersion(TargetVersion)) : null; }
    }

    public string TargetVersion
    {
      get { return targetVersion ?? string.Empty; }
      set
      {
        if (targetVersion != value)
        {
          SendPropertyChanging("TargetVersion");
          targetVersion = value;
          SendPropertyChanged("TargetVersion");
        }
      }
    }
  }
}
