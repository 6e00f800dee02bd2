using System;
using System.Data;
using System.Configuration.Provider;
using System.Data.Common;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// This provider is similar to the Devart.Data.SQLite.Web.Providers.SQLiteMembershipProvider but has no exposed methods.
  /// It is used by SQLiteMembershipProvider and SQLiteProfileProvider to access SQLite database.
  ///</summary>
  public class SQLiteUsersProvider : DbUsersProvider
  {
    ///<summary>
    /// Constructs an instance of the Devart.Data.SQLite.Web.Providers.SQLiteUserProvider class.
    ///</summary>
    ///<param name="owner">
    /// A System.Configuration.Provider.ProviderBase instance that owns the current SQLiteUserProvider instance.
    ///</param>
    ///<param name="provider">
    /// A DbProviderFactory object.
    ///</param>
    ///<param name="applicationName">
    /// A string, it must be null or Empty in order to give an application name for storing and returning users' profiles.
    ///</param>
    public SQLiteUsersProvider(ProviderBase owner, DbProviderFactory provider, string applicationName)
      : base(owner, provider, applicationName)
    {
    }


    ///<remarks/>
    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      // Only Guid gets a typed read; every other type is returned as the reader gives it.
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
