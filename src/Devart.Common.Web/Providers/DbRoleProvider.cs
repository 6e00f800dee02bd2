using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Web.Security;

namespace Devart.Common.Web.Providers
{
    // Roles kept in aspnet_roles and aspnet_usersinroles beside the shared aspnet_users table.
    public abstract class DbRoleProvider : RoleProvider
    {
        private readonly string defaultName;
        private readonly string defaultDescription;
        private readonly DbProviderFactory factory;
        private string connectionString;
        private string applicationName;
        private DbAccess db;

        // Set (config attribute lowerCase) when the database holds role, user and application names in lower case:
        // the statements then compare the stored names with the lowered arguments directly.
        protected bool lowerCase;

        protected DbRoleProvider(string name, string description, DbProviderFactory factory)
        {
            defaultName = name;
            defaultDescription = description;
            this.factory = factory;
        }

        public abstract DbUsersProvider GetUsersProvider();

        protected virtual object ReadField(IDataReader reader, int i, DbType dbType)
        {
            return reader.GetValue(i);
        }

        protected virtual void ApplyParameterInfo(DbParameter parameter, DbType dbType, object value)
        {
            DbAccess.DefaultApply(parameter, dbType, value);
        }

        // Removes the memberships of a role (:applicationname, :rolename, both lowered); the role row goes after.
        protected virtual string SqlDeleteRole
        {
            get
            {
                if (lowerCase)
                    return "DELETE FROM aspnet_usersinroles WHERE roleid IN (SELECT roleid FROM aspnet_roles WHERE applicationname = :applicationname AND rolename = :rolename)";
                return "DELETE FROM aspnet_usersinroles WHERE roleid IN (SELECT roleid FROM aspnet_roles WHERE LOWER(applicationname) = :applicationname AND LOWER(rolename) = :rolename)";
            }
        }

        // Removes one user from one role (:applicationname1 of the role, :applicationname2 of the user, :rolename, :username).
        protected virtual string SqlRemoveUsersFromRoles
        {
            get
            {
                if (lowerCase)
                    return "DELETE FROM aspnet_usersinroles WHERE roleid IN (SELECT roleid FROM aspnet_roles WHERE applicationname = :applicationname1 AND rolename = :rolename) AND userid IN (SELECT userid FROM aspnet_users WHERE applicationname = :applicationname2 AND username = :username)";
                return "DELETE FROM aspnet_usersinroles WHERE roleid IN (SELECT roleid FROM aspnet_roles WHERE LOWER(applicationname) = :applicationname1 AND LOWER(rolename) = :rolename) AND userid IN (SELECT userid FROM aspnet_users WHERE LOWER(applicationname) = :applicationname2 AND LOWER(username) = :username)";
            }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = defaultName;
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", defaultDescription);
            }
            base.Initialize(name, config);
            applicationName = CommonHelper.GetAndRemoveApplicationName(config);
            lowerCase = CommonHelper.GetAndRemoveBool(config, "lowerCase", false);
            connectionString = CommonHelper.GetAndRemoveConnectionString(config);
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
            db = new DbAccess(factory.CreateConnection, connectionString, ApplyParameterInfo, ReadField);
            Users();
        }

        private DbUsersProvider Users()
        {
            DbUsersProvider users = GetUsersProvider();
            users.Open(connectionString);
            return users;
        }

        public override string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        private Guid GetRoleId(string roleName)
        {
            var rows = db.Rows("SELECT roleid FROM aspnet_roles WHERE LOWER(rolename) = :rolename AND applicationname = :applicationname",
                new[] { DbType.Guid }, "rolename", DbType.String, roleName.ToLowerInvariant(), "applicationname", DbType.String, applicationName);
            return rows.Count == 0 ? Guid.Empty : (Guid)rows[0][0];
        }

        private string[] Names(string sql, params object[] parameters)
        {
            var names = new List<string>();
            foreach (object[] row in db.Rows(sql, new[] { DbType.String }, parameters))
                names.Add((string)row[0]);
            return names.ToArray();
        }

        public override void CreateRole(string roleName)
        {
            if (roleName.IndexOf(',') >= 0)
                throw new ArgumentException("Role names cannot contain commas.");
            if (RoleExists(roleName))
                throw new ProviderException("The role '" + roleName + "' already exists.");
            db.Execute("INSERT INTO aspnet_roles (roleid, applicationname, rolename) VALUES (:roleid, :applicationname, :rolename)",
                "roleid", DbType.Guid, Guid.NewGuid(), "applicationname", DbType.String, applicationName, "rolename", DbType.String, roleName);
        }

        public override bool RoleExists(string roleName)
        {
            return GetRoleId(roleName) != Guid.Empty;
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            if (!RoleExists(roleName))
                return false;
            if (throwOnPopulatedRole && GetUsersInRole(roleName).Length > 0)
                throw new ProviderException("Cannot delete a populated role.");
            db.Execute(SqlDeleteRole, "applicationname", DbType.String, applicationName.ToLowerInvariant(), "rolename", DbType.String, roleName.ToLowerInvariant());
            db.Execute("DELETE FROM aspnet_roles WHERE roleid = :roleid", "roleid", DbType.Guid, GetRoleId(roleName));
            return true;
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            DbUsersProvider users = Users();
            foreach (string roleName in roleNames)
            {
                Guid roleId = GetRoleId(roleName);
                if (roleId == Guid.Empty)
                    throw new ProviderException("The role '" + roleName + "' was not found.");
                foreach (string username in usernames)
                {
                    if (IsUserInRole(username, roleName))
                        throw new ProviderException("The user '" + username + "' is already in role '" + roleName + "'.");
                    db.Execute("INSERT INTO aspnet_usersinroles (userid, roleid) VALUES (:userid, :roleid)",
                        "userid", DbType.Guid, users.GetOrCreateUserId(username, false), "roleid", DbType.Guid, roleId);
                }
            }
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            foreach (string roleName in roleNames)
                foreach (string username in usernames)
                    db.Execute(SqlRemoveUsersFromRoles, "applicationname1", DbType.String, applicationName.ToLowerInvariant(), "applicationname2", DbType.String, applicationName.ToLowerInvariant(),
                        "rolename", DbType.String, roleName.ToLowerInvariant(), "username", DbType.String, username.ToLowerInvariant());
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            return db.Count("SELECT COUNT(*) FROM aspnet_usersinroles ur, aspnet_roles r, aspnet_users u WHERE r.roleid = ur.roleid AND u.userid = ur.userid AND r.applicationname = :applicationname AND u.applicationname = :applicationname AND LOWER(r.rolename) = :rolename AND LOWER(u.username) = :username",
                "applicationname", DbType.String, applicationName, "rolename", DbType.String, roleName.ToLowerInvariant(), "username", DbType.String, username.ToLowerInvariant()) > 0;
        }

        public override string[] GetRolesForUser(string username)
        {
            return Names("SELECT r.rolename FROM aspnet_usersinroles ur, aspnet_roles r, aspnet_users u WHERE r.roleid = ur.roleid AND u.userid = ur.userid AND r.applicationname = :applicationname AND u.applicationname = :applicationname AND LOWER(u.username) = :username ORDER BY r.rolename",
                "applicationname", DbType.String, applicationName, "username", DbType.String, username.ToLowerInvariant());
        }

        public override string[] GetUsersInRole(string roleName)
        {
            return FindUsersInRole(roleName, "%");
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            return Names("SELECT u.username FROM aspnet_usersinroles ur, aspnet_roles r, aspnet_users u WHERE r.roleid = ur.roleid AND u.userid = ur.userid AND r.applicationname = :applicationname AND u.applicationname = :applicationname AND LOWER(r.rolename) = :rolename AND LOWER(u.username) LIKE :username ORDER BY u.username",
                "applicationname", DbType.String, applicationName, "rolename", DbType.String, roleName.ToLowerInvariant(), "username", DbType.String, usernameToMatch.ToLowerInvariant());
        }

        public override string[] GetAllRoles()
        {
            return Names("SELECT rolename FROM aspnet_roles WHERE applicationname = :applicationname ORDER BY rolename", "applicationname", DbType.String, applicationName);
        }
    }
}
