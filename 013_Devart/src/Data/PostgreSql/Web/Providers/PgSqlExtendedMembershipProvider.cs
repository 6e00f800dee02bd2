using Devart.Common.Web.Providers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Configuration.Provider;
using System.Security.Cryptography;
using System.Web.Hosting;
using System.Web.Management;
#if NET_4_0
using System.Web.Configuration;
#endif
using System.Web.Security;

namespace Devart.Data.PostgreSql.Web.Providers
{
  public class PgSqlExtendedMembershipProvider : DbExtendedMembershipProvider
  {
    private DbDatabaseManager _manager;

    public PgSqlExtendedMembershipProvider()
      : this(null)
    {
    }

    public PgSqlExtendedMembershipProvider(MembershipProvider previousProvider)
      : base("PostgreSqlExtendedMembershipProvider", "dotConnect for PostgreSql extended membership provider", previousProvider)
    {
    }

    protected override DbDatabaseManager CreateDatabaseManager()
    {
      return new PgSqlDatabaseManager(connectionString);
    }

    protected override DbType GetColumnType(Type type)
    {
      return DbType.Object;
    }

    protected override string UserTableSql
    {
      get
      {
        return string.Format(@"CREATE TABLE {0} ({1} SERIAL, {2} VARCHAR(240) NOT NULL UNIQUE, PRIMARY KEY ({1}) );",
          UserTableName, UserIdColumn, UserNameColumn);
      }
    }

    protected override string MembershipTableSql
    {
      get
      {
        return @"CREATE TABLE webpages_Membership
(
  ConfirmationToken VARCHAR(128) NULL,
  CreateDate TIMESTAMP NULL,
  LastPasswordFailureDate TIMESTAMP NULL,
  Password VARCHAR(128) NOT NULL,
  PasswordChangedDate TIMESTAMP NULL,
  PswdFailuresSinceLastSuccess INTEGER NOT NULL,
  PasswordSalt VARCHAR(128) NULL,
  PasswordVerificationToken VARCHAR(128) NULL,
  PswdVerificationTokenExpDate TIMESTAMP NULL,
  UserId INTEGER NOT NULL,
  IsConfirmed BOOLEAN NOT NULL,
  PRIMARY KEY (UserId)
);";
      }
    }

    protected override string OAuthMembershipTableSql
    {
      get
      {
        return @"CREATE TABLE webpages_OAuthMembership
(
  Provider VARCHAR(30) NOT NULL,
  ProviderUserId VARCHAR(100) NOT NULL,
  UserId INTEGER NOT NULL,
  PRIMARY KEY (Provider,ProviderUserId)
);";
      }
    }

    protected override string QuoteIfNeed(string name)
    {
      return PgSqlUtils.QuoteIfNeed(name);
    }

    protected override string UnQuoteName(string name)
    {
      return PgSqlUtils.UnQuoteName(name);
    }

    protected override List<string> GetTableColumns(DbDatabaseManager manager, string tableName)
    {
      var res = new List<string>();
      var columns = manager.GetColumns(tableName);
      for (int index = 0; index < columns.Rows.Count; index++)
      {
        DataRow columnInfo = columns.Rows[index];
        res.Add(columnInfo[ColumnName] as string);
      }
      return res;
    }
  }
}
