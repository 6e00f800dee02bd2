using System.Configuration.Provider;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// This provider stores an ASP.NET web application's or site's session state information in a SQLite database.
  ///</summary>
  public class SQLiteSessionStateStore : DbSessionStateStore
  {
    /// <summary>
    /// Constructs an instance of the <see cref="SQLiteSessionStateStore" /> class.
    /// </summary>
    public SQLiteSessionStateStore()
      : base("SQLiteSessionStateStore", "dotConnect for SQLite Session State Store provider", SQLiteProviderFactory.Instance)
    {
    }

  }
}
