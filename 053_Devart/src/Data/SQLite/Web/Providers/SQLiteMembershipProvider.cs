using System.Configuration.Provider;
using System.Data;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// This provider manages storage of membership information for an ASP.NET web application or site in a SQLite database.
  ///</summary>
  public class SQLiteMembershipProvider : DbMembershipProvider
  {
    ///<summary>
    /// Constructs an instance of the SQLiteMembershiptProvider class.
    ///</summary>
    public SQLiteMembershipProvider()
      : base("SQLiteMembershipProvider", "dotConnect for SQLite membership provider",SQLiteProviderFactory.Instance)
    {
    }

    ///<summary>
    /// Returns an instance of the SQLiteUsersProvider.
    ///</summary>
    public override DbUsersProvider GetUsersProvider()
    {
      return new SQLiteUsersProvider(this,SQLiteProviderFactory.Instance, ApplicationName);
    }


    ///<remarks/>
    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      // Guid columns are read with GetGuid; other values come back as raw values.
      switch (dbType)
      {
        case DbType.Guid:
          return reader.GetGuid(i);

        default:
          return reader.GetValue(i);
      }
    }
  }
}
