using System.Configuration.Provider;
using System.Data;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// Manages storage of role information for an ASP.NET web site in a SQLite database.
  ///</summary>
  public class SQLiteRoleProvider : DbRoleProvider
  {
    ///<summary>
    /// Constructs an instance of the <b>SQLiteRoleProvider</b>.
    ///</summary>
    public SQLiteRoleProvider()
      : base("SQLiteRoleProvider", "dotConnect for SQLite Role provider",SQLiteProviderFactory.Instance)
    {
    }

    ///<summary>
    /// Returns an instance of the SQLiteUserProvider class
    /// that describes capabilities hep by SQLiteRoleProvider.
    ///</summary>
    public override DbUsersProvider GetUsersProvider()
    {
      // Returns a new users provider on each call, scoped to this provider's ApplicationName.
      return new SQLiteUsersProvider(this, SQLiteProviderFactory.Instance, ApplicationName);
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
