/*
 * Binds the generic membership provider to MySQL. It gives the base the MySQL provider factory and
 * a MySQL users provider, and converts values on reads and writes. GUIDs travel as strings and
 * booleans as TINYINT 1 or 0.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlMembershipProvider : DbMembershipProvider
  {
    public MySqlMembershipProvider()
      : base("MySqlMembershipProvider", "dotConnect for MySQL membership provider", MySqlProviderFactory.Instance)
    {
    }

    public override DbUsersProvider GetUsersProvider()
    {
      // Each call creates a new users provider that shares this provider's ApplicationName.
      return new MySqlUsersProvider(this, MySqlProviderFactory.Instance, ApplicationName);
    }

    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      switch (dbType)
      {
        case DbType.Guid:
          // A GUID column is read as text. A database NULL or a non-string value gives null, and
          // the Guid constructor then throws.
          var guidValue = reader.GetValue(i) as string;
          return new Guid(guidValue);
        default:
          return reader.GetValue(i);
      }
    }

    protected override void ApplyParameterInfo(System.Data.Common.DbParameter parameter, DbType dbType, object value)
    {
      var mySqlParameter = (MySqlParameter)parameter;
      switch (dbType)
      {
        case DbType.Boolean:
          mySqlParameter.MySqlType = MySqlType.TinyInt;
          break;
        case DbType.Binary:
          mySqlParameter.MySqlType = MySqlType.Blob;
          break;
        case DbType.Guid:
          mySqlParameter.MySqlType = MySqlType.VarChar;
          break;
        default:
          mySqlParameter.DbType = dbType;
          break;
      }

      switch (dbType)
      {
        case DbType.Boolean:
          // A null value for a Boolean or Guid parameter fails on its cast.
          mySqlParameter.Value = ((bool)value) ? 1 : 0;
          break;
        case DbType.Guid:
          mySqlParameter.Value = ((Guid)value).ToString();
          break;
        default:
          mySqlParameter.Value = value;
          break;
      }
    }
  }
}
