using System.Data.Common;
using System.Data.SqlClient;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// This provider enables you to use SQLite to store and
  /// retrieve ASP.NET site map information. You can use this provider
  /// with the SiteMap series of controls and classes to support navigation around a
  /// complex ASP.NET website.
  ///</summary>
  public class SQLiteSiteMapProvider : DbSiteMapProvider
  {
    ///<remarks/>
    protected override DbConnection CreateConnection()
    {
      // Returns an unopened connection; the base class supplies the connection string.
      return new SQLiteConnection();
    }
  }
}
