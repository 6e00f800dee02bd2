/*
 * Fits the generic role provider to MySQL. It supplies the MySQL provider factory and users
 * provider, converts booleans and GUIDs for the driver, and overrides two DELETE statements. Each
 * statement has two forms chosen by the base's lowerCase flag: one compares columns directly and
 * one compares LOWER() of them.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlRoleProvider : DbRoleProvider
  {
    public MySqlRoleProvider()
      : base("MySqlRoleProvider", "dotConnect for MySQL Role provider", MySqlProviderFactory.Instance)
    {
    }

    public override DbUsersProvider GetUsersProvider()
    {
      return new MySqlUsersProvider(this, MySqlProviderFactory.Instance, this.ApplicationName);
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

      // Unlike MySqlUsersProvider, a null value returns here with the type already set and Value
      // left as it was, so null never reaches the bool or Guid casts.
      if (value == null)
        return;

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

    protected override string SqlDeleteRole
    {
      get
      {
        // Removes only the aspnet_usersinroles rows of the named role. It uses MySQL's multi-table
        // DELETE form, which deletes from the alias ur alone, so the aspnet_roles row stays.
        if (this.lowerCase)
        {
          return "DELETE ur FROM aspnet_usersinroles ur, aspnet_roles r WHERE r.roleid = ur.roleid AND r.applicationname = :applicationname AND rolename = :rolename";
        }
        return "DELETE ur FROM aspnet_usersinroles ur, aspnet_roles r WHERE r.roleid = ur.roleid AND LOWER(r.applicationname) = :applicationname AND LOWER(rolename) = :rolename";
      }
    }

    protected override string SqlRemoveUsersFromRoles
    {
      get
      {
        // Deletes a link only when both the role and the user match. :applicationname1 filters the
        // roles table and :applicationname2 the users table, so both must be bound.
        if (this.lowerCase)
        {
          return "DELETE ur FROM aspnet_usersinroles ur, aspnet_roles r, aspnet_users u WHERE r.roleid = ur.roleid AND u.userid = ur.userid AND r.applicationname = :applicationname1 AND u.applicationname = :applicationname2 AND r.rolename = :rolename AND u.username = :username";
        }
        return "DELETE ur FROM aspnet_usersinroles ur, aspnet_roles r, aspnet_users u WHERE r.roleid = ur.roleid AND u.userid = ur.userid AND LOWER(r.applicationname) = :applicationname1 AND LOWER(u.applicationname) = :applicationname2 AND LOWER(r.rolename) = :rolename AND LOWER(u.username) = :username";
      }
    }
  }
}
