using System;
using System.Data;
using System.Configuration.Provider;
using System.Security.Principal;
using System.Web.Security;
using System.Web.Configuration;
using System.Security.Cryptography;

using Devart.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// The SQLiteExtendedMembershipProvider type provides a way to use the dotConnect for SQLite membership service with applications based on the ASP.NET Web Pages framework.
  ///</summary>
  public class SQLiteExtendedMembershipProvider : DbExtendedMembershipProvider
  {
    private DbDatabaseManager db;

    /// <remarks/>
    public SQLiteExtendedMembershipProvider()
      : this(null)
    {
    }

    ///<summary>
    /// Constructs an instance of the <see cref="SQLiteExtendedMembershipProvider"/> class.
    ///</summary>
    ///<param name="previousProvider">
    /// An object of type <see cref="MembershipProvider"/> which was used before CREATE_DEV
    /// extended membership provider. If this parameter is not <b>null</b> then CREATE_DEV extended
    /// membership provider uses previous provider when checking the password validity.
    ///</param>
    public SQLiteExtendedMembershipProvider(MembershipProvider previousProvider)
      : base("SQLiteExtendedMembershipProvider", "dotConnect for SQLite extended membership provider", previousProvider)
    { }

    ///<remarks/>
    protected override DbDatabaseManager CreateDatabaseManager()
    {
      return new SQLiteDatabaseManager(connectionString);
    }

    ///<remarks/>
    protected override DbType GetColumnType(Type type)
    {
      // Every CLR type maps to DbType.Object, which leaves the conversion to SQLite.
      return DbType.Object;
    }

    ///<summary>
    /// SQL script for creation users table.
    ///</summary>
    protected override string UserTableSql
    {
      get
      {
        // Table and column names come from the values set by WebSecurity and are inserted directly
        // into the SQL text. AUTOINCREMENT on the id column keeps SQLite from reusing deleted ids.
        return string.Format(
          @"CREATE TABLE {0} ({1} INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, {2} VARCHAR(240) NOT NULL UNIQUE );",
          UserTableName, UserIdColumn, UserNameColumn);
      }
    }

    ///<summary>
    /// SQL script for creation memebership table.
    ///</summary>
    protected override string MembershipTableSql
    {
      get
      {
        // UserId is the primary key, so each user has at most one membership row.
        return
          @"CREATE TABLE webpages_Membership
(
  ConfirmationToken VARCHAR(128) NULL,
  CreateDate DATETIME NULL,
  LastPasswordFailureDate DATETIME NULL,
  Password VARCHAR(128) NOT NULL,
  PasswordChangedDate DATETIME NULL,
  PswdFailuresSinceLastSuccess INTEGER NOT NULL,
  PasswordSalt VARCHAR(128) NULL,
  PasswordVerificationToken VARCHAR(128) NULL,
  PswdVerificationTokenExpDate DATETIME NULL,
  UserId INTEGER NOT NULL,
  IsConfirmed BOOL NOT NULL,
  PRIMARY KEY (UserId)
);";
      }
    }

    ///<summary>
    /// SQL Script for web security tables.
    ///</summary>
    protected override string OAuthMembershipTableSql
    {
      get
      {
        // The composite key allows one row per external provider and its user id.
        return
          @"CREATE TABLE webpages_OAuthMembership
(
  Provider VARCHAR(30) NOT NULL,
  ProviderUserId VARCHAR(100) NOT NULL,
  UserId INTEGER NOT NULL,
  PRIMARY KEY (Provider,ProviderUserId)
);";
      }
    }
  }
}
