/*
 * Adapts the database-neutral extended membership base to MySQL. It supplies a MySQL database
 * manager built from the base's connection string, the CREATE TABLE statements for the user,
 * membership and OAuth tables, and the column type the base should use for a CLR type. Column
 * types are resolved in two steps: GetMySqlType maps a CLR Type to a MySqlType, and GetDbType maps
 * that to a DbType. All three tables are created with the InnoDB engine.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web.Security;
using System.Configuration.Provider;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlExtendedMembershipProvider : DbExtendedMembershipProvider
  {
    /// <summary>
    /// previousProvider is handed to the base unchanged; the parameterless constructor passes null.
    /// </summary>
    public MySqlExtendedMembershipProvider(MembershipProvider previousProvider)
      : base("MySqlExtendedMembershipProvider", "dotConnect for MySQL extended membership provider", previousProvider)
    {
    }

    public MySqlExtendedMembershipProvider()
      : this(null)
    {
    }

    protected override DbDatabaseManager CreateDatabaseManager()
    {
      // A new manager is built on each call from the connectionString field held by the base.
      return new MySqlDatabaseManager(connectionString);
    }

    /// <summary>
    /// Example: typeof(bool) gives MySqlType.Bit and then DbType.Int64, typeof(int) gives Int and
    /// then Int32, and typeof(object) falls through to VarChar and then AnsiString.
    /// </summary>
    protected override DbType GetColumnType(Type type)
    {
      MySqlType st = GetMySqlType(type);
      return GetDbType(st);
    }

    #region DDL

    protected override string UserTableSql
    {
      get
      {
        // Names come from the configured UserTableName, UserIdColumn and UserNameColumn. {1} is
        // used twice, as the auto-increment column and in PRIMARY KEY. User names are unique and
        // at most 254 characters.
        return string.Format(
          @"CREATE TABLE {0} ({1} INTEGER AUTO_INCREMENT NOT NULL, {2} VARCHAR(254) NOT NULL UNIQUE, PRIMARY KEY ({1})) ENGINE = INNODB;",
          UserTableName, UserIdColumn, UserNameColumn);
      }
    }

    protected override string MembershipTableSql
    {
      get
      {
        // Table and column names are fixed here, and UserId is the primary key, so there is at
        // most one membership row per user.
        return
          "CREATE TABLE webpages_Membership\r\n" +
          "(\r\n" +
          "  ConfirmationToken VARCHAR(128) NULL,\r\n" +
          "  CreateDate DATETIME NULL,\r\n" +
          "  LastPasswordFailureDate DATETIME NULL,\r\n" +
          "  Password VARCHAR(128) NOT NULL,\r\n" +
          "  PasswordChangedDate DATETIME NULL,\r\n" +
          "  PswdFailuresSinceLastSuccess INTEGER NOT NULL,\r\n" +
          "  PasswordSalt VARCHAR(128) NULL,\r\n" +
          "  PasswordVerificationToken VARCHAR(128) NULL,\r\n" +
          "  PswdVerificationTokenExpDate DATETIME NULL,\r\n" +
          "  UserId INTEGER NOT NULL,\r\n" +
          "  IsConfirmed BOOL NOT NULL,\r\n" +
          "  PRIMARY KEY (UserId)\r\n" +
          ") ENGINE = INNODB;";
      }
    }

    protected override string OAuthMembershipTableSql
    {
      get
      {
        // The composite primary key allows each provider and provider user id pair only once,
        // while one UserId may appear in several rows.
        return
          "CREATE TABLE webpages_OAuthMembership\r\n" +
          "(\r\n" +
          "  Provider VARCHAR(30) NOT NULL,\r\n" +
          "  ProviderUserId VARCHAR(100) NOT NULL,\r\n" +
          "  UserId INTEGER NOT NULL,\r\n" +
          "  PRIMARY KEY (Provider,ProviderUserId)\r\n" +
          ") ENGINE = INNODB;";
      }
    }
    #endregion

    #region TypeConversion

    private DbType GetDbType(MySqlType mySqlType)
    {
      // Every MySqlType that GetMySqlType can return has a case here, so the NotSupportedException
      // is reached only when this method is called with some other value.
      switch (mySqlType)
      {
        case MySqlType.VarChar: { return DbType.AnsiString; }
        case MySqlType.Char: { return DbType.AnsiStringFixedLength; }
        case MySqlType.Binary:
        case MySqlType.VarBinary: { return DbType.Binary; }
        case MySqlType.Int: { return DbType.Int32; }
        case MySqlType.TinyInt: { return DbType.Int16; }
        case MySqlType.SmallInt: { return DbType.Int16; }
        case MySqlType.BigInt:
        case MySqlType.Bit: { return DbType.Int64; }
        case MySqlType.Float: { return DbType.Single; }
        case MySqlType.Double: { return DbType.Double; }
        case MySqlType.Decimal: { return DbType.Decimal; }
        case MySqlType.Date: { return DbType.Date; }
        case MySqlType.Time: { return DbType.Time; }
        case MySqlType.Year: { return DbType.Int16; }
        case MySqlType.DateTime: { return DbType.DateTime; }
        case MySqlType.TimeStamp: { return DbType.DateTime; }
        case MySqlType.Text: { return DbType.String; }
        case MySqlType.Blob: { return DbType.Binary; }
        case MySqlType.Guid: { return DbType.Guid; }
        case MySqlType.Geometry: { return DbType.Binary; }
        default: throw new NotSupportedException(string.Format(@"MySqlType {0} is not supported.", mySqlType));
      }
    }

    private MySqlType GetMySqlType(Type type)
    {
      // Type.GetTypeCode returns TypeCode.Empty for a null type, so null maps to VarChar just as a
      // string does.
      TypeCode typeCode = Type.GetTypeCode(type);
      switch (typeCode)
      {
        case TypeCode.Empty:
        case TypeCode.DBNull:
        case TypeCode.String:
          return MySqlType.VarChar;

        case TypeCode.Boolean:
          return MySqlType.Bit;

        case TypeCode.Char:
          return MySqlType.Char;

        case TypeCode.SByte:
          return MySqlType.TinyInt;

        // Unsigned and small types move up to a larger signed type: Byte goes to SmallInt, UInt16
        // to Int, UInt32 to BigInt and UInt64 to Decimal.
        case TypeCode.Byte:
        case TypeCode.Int16:
          return MySqlType.SmallInt;

        case TypeCode.UInt16:
        case TypeCode.Int32:
          return MySqlType.Int;

        case TypeCode.UInt32:
        case TypeCode.Int64:
          return MySqlType.BigInt;

        case TypeCode.Single:
          return MySqlType.Float;
        case TypeCode.Double:
          return MySqlType.Double;
        case TypeCode.DateTime:
          return MySqlType.DateTime;

        case TypeCode.UInt64:
        case TypeCode.Decimal:
          return MySqlType.Decimal;

        // TypeCode.Object types are matched by exact type equality. A type that is not listed ends
        // as VarChar instead of throwing.
        default:
          if (type == typeof(MySqlText))
            return MySqlType.VarChar;
          if (type == typeof(MySqlBinaryString))
            return MySqlType.VarBinary;
          if (type == typeof(MySqlBlob))
            return MySqlType.Blob;
          if (type == typeof(TimeSpan))
            return MySqlType.Time;
          if (type == typeof(byte[]))
            return MySqlType.Blob;
          if (type == typeof(Guid) || type == typeof(MySqlGuid))
            return MySqlType.Guid;

          return MySqlType.VarChar;
      }
    }
    #endregion

  }
}
