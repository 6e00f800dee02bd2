using System.Data.Common;

namespace EntityDeveloper.DbMetaData.Specific
{
  // The metadata reader of the BigQuery connector: the shared cloud reader as it is, kept as its
  // own type for the BigQuery factory.
  internal class BigQueryMetaDataProvider : CloudMetaDataProvider
  {
    public BigQueryMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
      : base(serverInfo, connection)
    {
    }
  }
}
