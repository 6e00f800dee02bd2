using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Web.UI.WebControls.WebParts;

namespace Devart.Common.Web.Providers
{
    // Web Parts personalization: the shared blob of a page in aspnet_personalizationallusers, each user's own in
    // aspnet_personalizationperuser.
    public abstract class DbPersonalizationProvider : PersonalizationProvider
    {
        private string applicationName;
        private string connectionString;
        private DbAccess db;

        protected abstract DbConnection CreateConnection();

        protected abstract void SetBlobType(DbParameter parameter);

        public abstract DbUsersProvider CreateUsersProvider();

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = GetType().Name;
            base.Initialize(name, config);
            applicationName = CommonHelper.GetAndRemoveApplicationName(config);
            connectionString = CommonHelper.GetAndRemoveConnectionString(config);
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
            // Default handling runs first, then binary parameters get the derived class's blob
            // type on top of it.
            db = new DbAccess(CreateConnection, connectionString, (parameter, type, value) =>
            {
                DbAccess.DefaultApply(parameter, type, value);
                if (type == DbType.Binary)
                    SetBlobType(parameter);
            }, null);
            // Creating and opening a users provider here makes a failure to do so throw from
            // Initialize rather than from the first load or save. The instance itself is
            // discarded.
            Users();
        }

        /// <summary>
        /// Each call creates and opens a new users provider. A caller that needs several user
        /// operations keeps the returned instance.
        /// </summary>
        private DbUsersProvider Users()
        {
            DbUsersProvider users = CreateUsersProvider();
            users.Open(connectionString);
            return users;
        }

        public override string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        private byte[] LoadShared(string path)
        {
            var rows = db.Rows("SELECT pagesettings FROM aspnet_personalizationallusers WHERE applicationname = :applicationname AND path = :path", new[] { DbType.Binary },
                "applicationname", DbType.String, applicationName, "path", DbType.String, path);
            // No row gives null, so a page without shared state loads as a null blob.
            return rows.Count == 0 ? null : (byte[])rows[0][0];
        }

        private byte[] LoadUser(string path, Guid userId)
        {
            var rows = db.Rows("SELECT pagesettings FROM aspnet_personalizationperuser WHERE applicationname = :applicationname AND path = :path AND userid = :userid", new[] { DbType.Binary },
                "applicationname", DbType.String, applicationName, "path", DbType.String, path, "userid", DbType.Guid, userId);
            return rows.Count == 0 ? null : (byte[])rows[0][0];
        }

        protected override void LoadPersonalizationBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob)
        {
            // Shared state is always loaded. The user blob stays null for an empty user name or a
            // name that resolves to Guid.Empty.
            sharedDataBlob = LoadShared(path);
            userDataBlob = null;
            if (!string.IsNullOrEmpty(userName))
            {
                DbUsersProvider users = Users();
                Guid userId = users.GetUserId(userName);
                if (userId != Guid.Empty)
                {
                    userDataBlob = LoadUser(path, userId);
                    // Last activity is touched only for a known user, and only on load.
                    users.UpdateLastActivityDate(userId, DateTime.Now);
                }
            }
        }

        protected override void SavePersonalizationBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob)
        {
            // One timestamp serves the row and its lastupdateddate.
            DateTime now = DateTime.Now;
            // An empty user name selects the shared blob of the page.
            if (string.IsNullOrEmpty(userName))
            {
                // Saving is a delete followed by an insert, so one row per application and path
                // remains after a save.
                db.Execute("DELETE FROM aspnet_personalizationallusers WHERE applicationname = :applicationname AND path = :path", "applicationname", DbType.String, applicationName, "path", DbType.String, path);
                db.Execute("INSERT INTO aspnet_personalizationallusers (applicationname, path, pagesettings, lastupdateddate) VALUES (:applicationname, :path, :pagesettings, :lastupdateddate)",
                    "applicationname", DbType.String, applicationName, "path", DbType.String, path, "pagesettings", DbType.Binary, dataBlob, "lastupdateddate", DbType.DateTime, now);
                return;
            }
            // Saving uses GetOrCreateUserId, while loading and resetting use GetUserId.
            Guid userId = Users().GetOrCreateUserId(userName, false);
            db.Execute("DELETE FROM aspnet_personalizationperuser WHERE applicationname = :applicationname AND path = :path AND userid = :userid",
                "applicationname", DbType.String, applicationName, "path", DbType.String, path, "userid", DbType.Guid, userId);
            db.Execute("INSERT INTO aspnet_personalizationperuser (applicationname, path, userid, pagesettings, lastupdateddate) VALUES (:applicationname, :path, :userid, :pagesettings, :lastupdateddate)",
                "applicationname", DbType.String, applicationName, "path", DbType.String, path, "userid", DbType.Guid, userId, "pagesettings", DbType.Binary, dataBlob, "lastupdateddate", DbType.DateTime, now);
        }

        protected override void ResetPersonalizationBlob(WebPartManager webPartManager, string path, string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                db.Execute("DELETE FROM aspnet_personalizationallusers WHERE applicationname = :applicationname AND path = :path", "applicationname", DbType.String, applicationName, "path", DbType.String, path);
                return;
            }
            // For an unknown name GetUserId yields Guid.Empty, as the check in loading shows. The
            // delete still runs with that id.
            Guid userId = Users().GetUserId(userName);
            db.Execute("DELETE FROM aspnet_personalizationperuser WHERE applicationname = :applicationname AND path = :path AND userid = :userid",
                "applicationname", DbType.String, applicationName, "path", DbType.String, path, "userid", DbType.Guid, userId);
        }

        // The states of a scope: (path, user name or null, last updated, size), the query's path and user name as LIKE patterns.
        private List<object[]> States(PersonalizationScope scope, PersonalizationStateQuery query)
        {
            // A null query or null PathToMatch matches every path. A given pattern is passed as
            // is, so '%' and '_' in it act as wildcards.
            string pathPattern = query == null || query.PathToMatch == null ? "%" : query.PathToMatch;
            if (scope == PersonalizationScope.Shared)
                return db.Rows("SELECT path, NULL, lastupdateddate, pagesettings FROM aspnet_personalizationallusers WHERE applicationname = :applicationname AND path LIKE :path ORDER BY path",
                    new[] { DbType.String, DbType.String, DbType.DateTime, DbType.Binary }, "applicationname", DbType.String, applicationName, "path", DbType.String, pathPattern);
            // The pattern is lowercased and compared with LOWER(username), so user name matching
            // ignores case.
            string userPattern = query == null || query.UsernameToMatch == null ? "%" : query.UsernameToMatch.ToLowerInvariant();
            // The inner join lists only per-user rows whose userid exists in aspnet_users. This
            // query adds a fifth column, lastactivitydate, which the shared query lacks.
            return db.Rows("SELECT p.path, u.username, p.lastupdateddate, p.pagesettings, u.lastactivitydate FROM aspnet_personalizationperuser p, aspnet_users u WHERE u.userid = p.userid AND p.applicationname = :applicationname AND p.path LIKE :path AND LOWER(u.username) LIKE :username ORDER BY p.path, u.username",
                new[] { DbType.String, DbType.String, DbType.DateTime, DbType.Binary, DbType.DateTime }, "applicationname", DbType.String, applicationName, "path", DbType.String, pathPattern, "username", DbType.String, userPattern);
        }

        public override PersonalizationStateInfoCollection FindState(PersonalizationScope scope, PersonalizationStateQuery query, int pageIndex, int pageSize, out int totalRecords)
        {
            // All matching rows are read, and paging happens in memory. totalRecords is the full
            // count. For example, pageIndex 2 and pageSize 10 return rows 20 to 29, and pageSize 0
            // returns an empty page.
            List<object[]> rows = States(scope, query);
            totalRecords = rows.Count;
            var states = new PersonalizationStateInfoCollection();
            for (int i = pageIndex * pageSize; i < rows.Count && i < (pageIndex + 1) * pageSize; i++)
            {
                object[] row = rows[i];
                // A null blob is reported as size 0.
                int size = row[3] == null ? 0 : ((byte[])row[3]).Length;
                if (scope == PersonalizationScope.Shared)
                    states.Add(new SharedPersonalizationStateInfo((string)row[0], (DateTime)row[2], size, 0, 0));
                else
                    states.Add(new UserPersonalizationStateInfo((string)row[0], (DateTime)row[2], size, (string)row[1], row[4] == null ? DateTime.MinValue : (DateTime)row[4]));
            }
            return states;
        }

        public override int GetCountOfState(PersonalizationScope scope, PersonalizationStateQuery query)
        {
            return States(scope, query).Count;
        }

        public override int ResetState(PersonalizationScope scope, string[] paths, string[] usernames)
        {
            int count = 0;
            // A null paths array runs one pass with "%", which matches all paths. An empty array
            // deletes nothing and returns 0. Each entry is a LIKE pattern.
            foreach (string path in paths ?? new string[] { null })
            {
                if (scope == PersonalizationScope.Shared)
                    count += db.Execute("DELETE FROM aspnet_personalizationallusers WHERE applicationname = :applicationname AND path LIKE :path",
                        "applicationname", DbType.String, applicationName, "path", DbType.String, path ?? "%");
                else
                    foreach (string userName in usernames ?? new string[] { null })
                        count += db.Execute("DELETE FROM aspnet_personalizationperuser WHERE applicationname = :applicationname AND path LIKE :path AND userid IN (SELECT userid FROM aspnet_users WHERE LOWER(username) LIKE :username)",
                            "applicationname", DbType.String, applicationName, "path", DbType.String, path ?? "%", "username", DbType.String, userName == null ? "%" : userName.ToLowerInvariant());
            }
            return count;
        }

        public override int ResetUserState(string path, DateTime userInactiveSinceDate)
        {
            // A null path matches all paths. A user qualifies when lastactivitydate is at or
            // before the given date.
            return db.Execute("DELETE FROM aspnet_personalizationperuser WHERE applicationname = :applicationname AND path LIKE :path AND userid IN (SELECT userid FROM aspnet_users WHERE lastactivitydate <= :inactivesince)",
                "applicationname", DbType.String, applicationName, "path", DbType.String, path ?? "%", "inactivesince", DbType.DateTime, userInactiveSinceDate);
        }
    }
}
