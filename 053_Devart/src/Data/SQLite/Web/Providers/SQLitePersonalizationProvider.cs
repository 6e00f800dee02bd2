using System.Data.Common;
using System.Configuration.Provider;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// Provides a way to use the SQLite Personalization service with web sites based on the ASP.NET Web Pages framework.
  ///</summary>
  public class SQLitePersonalizationProvider : DbPersonalizationProvider
  {
    ///<remarks/>
    protected override DbConnection CreateConnection()
    {
      // Returns an unopened connection; the base class supplies the connection string.
      return new SQLiteConnection();
    }

    ///<remarks/>
    protected override void SetBlobType(DbParameter parameter)
    {
      ((SQLiteParameter)parameter).SQLiteType = SQLiteType.Blob;
    }

    ///<remarks/>
    public override DbUsersProvider CreateUsersProvider()
    {
      return new SQLiteUsersProvider(this, SQLiteProviderFactory.Instance, ApplicationName);
    }

  }
}
