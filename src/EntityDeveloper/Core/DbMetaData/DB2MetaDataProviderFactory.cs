using System;
using System.Data.Common;
using System.Reflection;

namespace EntityDeveloper.DbMetaData.Specific
{
  // Picks the DB2 reader by the server's platform, which the DB2 connection reports in its
  // ServerType property ("DB2" on z/OS, "AS" on iSeries, "DB2/..." on Linux, Unix and Windows).
  public class DB2MetaDataProviderFactory : IMetaDataProviderFactory
  {
    public MetaDataProvider Create(Version version, DbConnection connection, DbConnectionStringBuilder connectionStringBuilder)
    {
      PropertyInfo property = connection == null ? null : connection.GetType().GetProperty("ServerType", BindingFlags.Public | BindingFlags.Instance);
      string serverType = property == null ? null : property.GetValue(connection, null) as string;
      switch (DB2ServerInfo.GetDB2ServerType(serverType))
      {
        case DB2ServerType.zOS:
          return new DB2zOSMetaDataProvider(DB2ServerInfo.Instance, connection, version);
        case DB2ServerType.iSeries:
          return new DB2iSeriesMetaDataProvider(DB2ServerInfo.Instance, connection, version);
        default:
          return new DB2LUWMetaDataProvider(DB2ServerInfo.Instance, connection, version);
      }
    }
  }
}
