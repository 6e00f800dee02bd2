using System.Data.Common;
using Devart.Common.Web;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  /// <summary>
  /// A SiteMap provider designed for loading sitemap data from a MySQL datasource.
  /// </summary>
  public class MySqlSiteMapProvider : DbSiteMapProvider
  {
    #region Protected Methods

    /// <summary>
    /// Creates a new <see cref="MySqlConnection"/> without opening it.
    /// </summary>
    /// <returns>A new <see cref="MySqlConnection"/> object.</returns>
    protected override DbConnection CreateConnection()
    {
      return new MySqlConnection();
    }

    #endregion

  }
}
