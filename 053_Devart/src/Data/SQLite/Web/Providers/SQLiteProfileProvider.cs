using System.Configuration.Provider;
using System.Data;
using System.Web.Profile;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// Manages storage of profile information for an ASP.NET web site in a SQLite database.
  ///</summary>
  public class SQLiteProfileProvider : DbProfileProvider
  {
    ///<summary>
    /// Constructs an instance of the SQLiteProfileProvider class.
    ///</summary>
    public SQLiteProfileProvider()
      : base("SQLiteProfileProvider", "dotConnect for SQLite profile provider",SQLiteProviderFactory.Instance)
    {
    }

    ///<summary>
    /// Constructs an instance of the <see cref="DbUsersProvider"/> class.
    ///</summary>
    /// <returns>
    /// See the <b>Remarks</b> section of the <see cref="SQLiteUsersProvider"/> class page.
    /// </returns>
    public override DbUsersProvider GetUsersProvider()
    {
      // Returns a new users provider on each call, scoped to this provider's ApplicationName.
      return new SQLiteUsersProvider(this,SQLiteProviderFactory.Instance, ApplicationName);
    }


    ///<remarks/>
    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      switch (dbType)
      {
        // Guid columns are read with GetGuid; other values come back as raw values.
        case DbType.Guid:
          return reader.GetGuid(i);

        default:
          return reader.GetValue(i);
      }
    }
  }
}
