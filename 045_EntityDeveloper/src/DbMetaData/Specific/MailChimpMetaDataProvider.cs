/*
 * Specialises CloudMetaDataProvider column loading. After the base builds a column, every table
 * except one named "Campaigns" has the column forced writable and non-computed.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EntityDeveloper.DbMetaData.Data;

namespace EntityDeveloper.DbMetaData.Specific
{
  internal class MailChimpMetaDataProvider : CloudMetaDataProvider
  {
    public MailChimpMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection)
      : base(serverInfo, connection)
    {}
    protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
    {
      DbColumn column = base.FillColumnInfo(reader, tables);
      // Null means the base found no table for the row, so there is nothing to adjust. The name
      // compare is exact and case-sensitive.
      if (column != null && column.Owner.Name != "Campaigns")
      {
        column.IsReadOnly = false;
        column.IsExpression = false;
      }
      return column;
    }
  }
}
