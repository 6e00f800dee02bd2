/*
 * Adapts the generic profile provider to MySQL. It passes the MySQL provider factory to the base,
 * hands out MySQL users providers, and converts values that cross the driver: GUIDs are stored as
 * VARCHAR text and booleans as TINYINT 1 or 0.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlProfileProvider : DbProfileProvider
  {
    public MySqlProfileProvider()
      : base("MySqlProfileProvider", "dotConnect for MySQL profile provider", MySqlProviderFactory.Instance)
    {
     }

    public override DbUsersProvider GetUsersProvider()
    {
      return new MySqlUsersProvider(this, MySqlProviderFactory.Instance, this.ApplicationName);
    }

    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      switch (dbType)
      {
        case DbType.Guid:
          // Expects the GUID as a string, such as the 36-character hyphenated form that
          // ApplyParameterInfo writes. NULL gives null here, and new Guid then throws.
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
      // Runs after the type is set. A Boolean or Guid parameter with a null value throws on its
      // cast.
      switch (dbType)
      {
        case DbType.Boolean:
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
