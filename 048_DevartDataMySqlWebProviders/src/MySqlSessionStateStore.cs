/*
 * Adapts the generic session state store to MySQL. It supplies the MySQL provider factory and
 * adjusts parameters: booleans are sent as TINYINT 1 or 0, and Binary parameters are typed as
 * MySqlType.Text rather than Blob.
 */
using System;
using System.Data.Common;
using Devart.Common.Web.Providers;
using System.Configuration.Provider;
using System.Web;
using Devart.Common.Web;
using System.Data;
using System.Web.SessionState;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlSessionStateStore : DbSessionStateStore
  {
    public MySqlSessionStateStore()
      : base("MySqlSessionStateStore", "dotConnect for MySQL Session State Store provider", MySqlProviderFactory.Instance)
    {
    }

    protected override void ApplyParameterInfo(System.Data.Common.DbParameter parameter, DbType dbType, object value)
    {
      // Guid has no special case here, so it keeps DbType.Guid through the default branch.
      var mySqlParameter = (MySqlParameter)parameter;
      switch (dbType)
      {
        case DbType.Boolean:
          mySqlParameter.MySqlType = MySqlType.TinyInt;
          break;
        case DbType.Binary:
          mySqlParameter.MySqlType = MySqlType.Text;
          break;
        default:
          ((System.Data.Common.DbParameter)mySqlParameter).DbType = dbType;
          break;
      }

      switch (dbType)
      {
        case DbType.Boolean:
          // A null value for a Boolean parameter throws on this cast.
          mySqlParameter.Value = (bool)value ? 1 : 0;
          break;
        default:
          mySqlParameter.Value = value;
          break;
      }
    }
  }
}
