/*
 * Stores personalization data in MySQL. It gives the generic base new, unopened MySqlConnection
 * objects, sets BLOB as the type of the parameters the base passes to SetBlobType, and creates a
 * users provider tied to this ApplicationName.
 */
using System.Data.Common;
using Devart.Common.Web;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  /// <summary>
  /// Stores and retrieves personalization data from a MySQL data source.
  /// </summary>
  public class MySqlPersonalizationProvider : DbPersonalizationProvider
  {
    protected override DbConnection CreateConnection()
    {
      return new MySqlConnection();
    }

    protected override void SetBlobType(DbParameter parameter)
    {
      ((MySqlParameter)parameter).MySqlType = MySqlType.Blob;
    }

    public override DbUsersProvider CreateUsersProvider()
    {
      return new MySqlUsersProvider(this, MySqlProviderFactory.Instance, this.ApplicationName);
    }
  }
}
