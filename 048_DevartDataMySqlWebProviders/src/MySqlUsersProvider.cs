/*
 * Implements the MySQL side of the users provider that the membership, profile, role and
 * personalization providers create. It reads GUID columns from their string form and writes GUIDs
 * as VARCHAR text and booleans as TINYINT 1 or 0.
 */
using System;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlUsersProvider : DbUsersProvider
  {
    /// <summary>
    /// owner, provider and applicationName go straight to the base. Callers here pass themselves,
    /// MySqlProviderFactory.Instance and their own ApplicationName.
    /// </summary>
    public MySqlUsersProvider(ProviderBase owner, DbProviderFactory provider, string applicationName)
      : base(owner, provider, applicationName)
    {
    }

    protected override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      switch (dbType)
      {
        case DbType.Guid:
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
          // Example: true is stored as 1 and false as 0, matching the TINYINT type set above.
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
