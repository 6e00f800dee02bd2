using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Web.Security;

namespace Devart.Common.Web.Providers
{
    // Web Pages roles: webpages_Roles and webpages_UsersInRoles over the site's own user table.
    public abstract class DbExtendedRoleProvider : RoleProvider
    {
        /// <summary>
        /// name and description are the fallbacks Initialize uses when the configuration supplies
        /// none.
        /// </summary>
        private readonly string defaultName;
        private readonly string defaultDescription;
        private readonly DbExtendedRoleProvider previousProvider;
        protected string connectionString;
        private DbDatabaseManager manager;

        protected DbExtendedRoleProvider(string name, string description, DbExtendedRoleProvider previousProvider)
        {
            defaultName = name;
            defaultDescription = description;
            this.previousProvider = previousProvider;
        }

        protected abstract DbDatabaseManager CreateDatabaseManager();
        protected abstract string RoleTableSql { get; }
        protected abstract string UsersInRoleTableSql { get; }

        public string UserTableName { get; internal set; }
        public string UserIdColumn { get; internal set; }
        public string UserNameColumn { get; internal set; }
        internal bool InitializeCalled { get; set; }
        internal bool Initialized { get; set; }

        public string ConnectionString
        {
            get { return connectionString; }
            internal set
            {
                connectionString = CommonHelper.ResolveConnectionString(value);
                // Dropping the cached manager makes the next Db access build one for the new
                // connection string.
                manager = null;
            }
        }

        private DbAccess Db
        {
            get
            {
                // Either flag lets the call through. With neither set, every role operation fails
                // here before any SQL runs.
                if (!Initialized && !InitializeCalled)
                    throw new InvalidOperationException("You must call the \"WebSecurity.InitializeDatabaseConnection\" method before you call any other method of the \"WebSecurity\" class.");
                // The manager is created on first use and reused until ConnectionString is set
                // again.
                return (manager ?? (manager = CreateDatabaseManager())).Db;
            }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = defaultName;
            // An empty or missing description is replaced, so base.Initialize always gets one.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", defaultDescription);
            }
            base.Initialize(name, config);
            ApplicationName = CommonHelper.GetAndRemoveApplicationName(config);
            // Removed after base.Initialize has read it, so only unknown attributes are left for
            // the check.
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
        }

        // Creates the role tables that are missing (the user table is there already: the membership made it).
        internal void CreateDefaultSchema()
        {
            // This always builds a fresh manager and replaces any cached one.
            manager = CreateDatabaseManager();
            if (!manager.CheckTableExist("webpages_Roles"))
                manager.Db.Execute(RoleTableSql);
            if (!manager.CheckTableExist("webpages_UsersInRoles"))
                manager.Db.Execute(UsersInRoleTableSql);
        }

        public override string ApplicationName { get; set; }

        private int GetRoleId(string roleName)
        {
            var rows = Db.Rows("SELECT RoleId FROM webpages_Roles WHERE RoleName = :rolename", new[] { DbType.Int32 }, "rolename", DbType.String, roleName);
            // -1 stands for "no such role", and callers test for it.
            return rows.Count == 0 ? -1 : (int)rows[0][0];
        }

        private int GetUserId(string userName)
        {
            // Both sides are lower-cased, so user lookup ignores case. -1 means no such user.
            var rows = Db.Rows("SELECT " + UserIdColumn + " FROM " + UserTableName + " WHERE LOWER(" + UserNameColumn + ") = :username",
                new[] { DbType.Int32 }, "username", DbType.String, userName.ToLowerInvariant());
            return rows.Count == 0 ? -1 : (int)rows[0][0];
        }

        private string[] Names(string sql, params object[] parameters)
        {
            var names = new List<string>();
            foreach (object[] row in Db.Rows(sql, new[] { DbType.String }, parameters))
                names.Add((string)row[0]);
            return names.ToArray();
        }

        public override void CreateRole(string roleName)
        {
            if (RoleExists(roleName))
                throw new ProviderException("Role \"" + roleName + "\" already exists.");
            Db.Execute("INSERT INTO webpages_Roles (RoleName) VALUES (:rolename)", "rolename", DbType.String, roleName);
        }

        public override bool RoleExists(string roleName)
        {
            return GetRoleId(roleName) != -1;
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            int roleId = GetRoleId(roleName);
            if (roleId == -1)
                return false;
            // Checked only on request; otherwise the role's memberships are deleted along with it.
            if (throwOnPopulatedRole && GetUsersInRole(roleName).Length > 0)
                throw new ProviderException("The role \"" + roleName + "\" cannot be deleted because there are still users in the role.");
            // Memberships go first so no webpages_UsersInRoles row keeps a RoleId whose role is
            // gone.
            Db.Execute("DELETE FROM webpages_UsersInRoles WHERE RoleId = :roleid", "roleid", DbType.Int32, roleId);
            // True only when exactly one role row was removed.
            return Db.Execute("DELETE FROM webpages_Roles WHERE RoleId = :roleid", "roleid", DbType.Int32, roleId) == 1;
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            // Pairs are inserted one by one, so an exception part-way leaves the pairs already
            // added in place.
            foreach (string roleName in roleNames)
            {
                int roleId = GetRoleId(roleName);
                if (roleId == -1)
                    throw new ProviderException("No role with name \"" + roleName + "\" was found.");
                foreach (string username in usernames)
                {
                    int userId = GetUserId(username);
                    if (userId == -1)
                        throw new ProviderException("No user with name \"" + username + "\" was found.");
                    if (IsUserInRole(username, roleName))
                        throw new ProviderException("User \"" + username + "\" is already in role \"" + roleName + "\".");
                    Db.Execute("INSERT INTO webpages_UsersInRoles (UserId, RoleId) VALUES (:userid, :roleid)", "userid", DbType.Int32, userId, "roleid", DbType.Int32, roleId);
                }
            }
        }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            // Unknown names are passed as id -1 and raise no error.
            foreach (string roleName in roleNames)
                foreach (string username in usernames)
                    Db.Execute("DELETE FROM webpages_UsersInRoles WHERE RoleId = :roleid AND UserId = :userid", "roleid", DbType.Int32, GetRoleId(roleName), "userid", DbType.Int32, GetUserId(username));
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            // Unknown names are passed as -1 and give false instead of an exception.
            return Db.Count("SELECT COUNT(*) FROM webpages_UsersInRoles WHERE RoleId = :roleid AND UserId = :userid", "roleid", DbType.Int32, GetRoleId(roleName), "userid", DbType.Int32, GetUserId(username)) > 0;
        }

        public override string[] GetRolesForUser(string username)
        {
            return Names("SELECT r.RoleName FROM webpages_UsersInRoles ur, webpages_Roles r WHERE r.RoleId = ur.RoleId AND ur.UserId = :userid ORDER BY r.RoleName", "userid", DbType.Int32, GetUserId(username));
        }

        public override string[] GetUsersInRole(string roleName)
        {
            // "%" matches every name, so this is FindUsersInRole with no filter.
            return FindUsersInRole(roleName, "%");
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            // The pattern is lower-cased like the stored names, so matching ignores case. LIKE
            // wildcards in it keep their meaning.
            return Names("SELECT u." + UserNameColumn + " FROM webpages_UsersInRoles ur, " + UserTableName + " u WHERE u." + UserIdColumn + " = ur.UserId AND ur.RoleId = :roleid AND LOWER(u." + UserNameColumn + ") LIKE :username ORDER BY u." + UserNameColumn,
                "roleid", DbType.Int32, GetRoleId(roleName), "username", DbType.String, usernameToMatch.ToLowerInvariant());
        }

        public override string[] GetAllRoles()
        {
            return Names("SELECT RoleName FROM webpages_Roles ORDER BY RoleName");
        }
    }
}
