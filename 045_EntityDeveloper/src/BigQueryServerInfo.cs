/*
 * Describes the BigQuery server as a kind of cloud server and supplies a factory that builds its
 * metadata provider. The shared Instance is the object handed to every BigQueryMetaDataProvider
 * the factory creates. Server options come from the shell's ServersOptions group, or are built
 * fresh as CloudServerOptions tied to this info.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using EntityDeveloper.NetShell;
using Devart.Common;
using EntityDeveloper.DbMetaData.Specific;
using EntityDeveloper.DbMetaData;

using Devart.Shell;

namespace EntityDeveloper
{
  public class BigQueryServerInfo : CloudServerInfo
  {
    public override string Name
    {
      get { return "BigQuery"; }
    }

    public override ServerType ServerType
    {
      get { return EntityDeveloper.ServerType.BigQuery; }
    }

    public override ServerOptions GetNetShellServerOptions()
    {
      // A missing value casts to null, and a stored value of another type makes the cast throw.
      return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("BigQueryOptions");
    }

    public override ServerOptions CreateServerOptions()
    {
      return new CloudServerOptions(this);
    }

    public static readonly BigQueryServerInfo Instance = new BigQueryServerInfo();
  }
}

namespace EntityDeveloper.DbMetaData.Specific
{
  public class BigQueryMetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
    {
      // Version and the connection string builder are ignored here; only the connection is passed
      // on.
      return new BigQueryMetaDataProvider(BigQueryServerInfo.Instance, connection);
    }
  }
}
