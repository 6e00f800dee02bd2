using System.Data.Common;

namespace EntityDeveloper.DbMetaData.Specific
{
  // The metadata reader of the Zoho Books and Zoho Desk connectors: the shared cloud reader as it
  // is, kept as its own type so the two factories name one reader for these services.
  internal class ZohoMetaDataProvider : CloudMetaDataProvider
  {
    public ZohoMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
      : base(serverInfo, connection)
    {
    }
  }
}
