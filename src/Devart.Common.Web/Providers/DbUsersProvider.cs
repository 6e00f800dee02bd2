using System;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;

namespace Devart.Common.Web.Providers
{
    // The users table (aspnet_users) that the membership, role, profile and personalization providers share: one row
    // per user name and application, anonymous users (of profiles) included.
    public class DbUsersProvider
    {
        private readonly ProviderBase owner;
        private readonly DbProviderFactory factory;
        private readonly string applicationName;
        private DbAccess db;

        public DbUsersProvider(ProviderBase owner, DbProviderFactory provider, string applicationName)
        {
            this.owner = owner;
            this.factory = provider;
            this.applicationName = applicationName;
        }

        /// <summary>
        /// Hook for derived providers to convert a column value. Open hands it to DbAccess, so
        /// every row read goes through it. The base returns the value as the reader gives it.
        /// </summary>
        protected virtual object ReadField(IDataReader reader, int i, DbType dbType)
        {
            return reader.GetValue(i);
        }

        /// <summary>
        /// Hook for provider-specific parameter setup. Open hands it to DbAccess, and
        /// CreateParameter calls it too, so both paths set parameters the same way.
        /// </summary>
        protected virtual void ApplyParameterInfo(DbParameter parameter, DbType dbType, object value)
        {
            DbAccess.DefaultApply(parameter, dbType, value);
        }

        protected virtual bool TableExists(string tableName, DbConnection conn)
        {
            return DbAccess.TableExists(tableName, conn);
        }

        protected IDbCommand CreateCommand(string sql, DbConnection conn)
        {
            DbCommand command = conn.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        protected DbParameter CreateParameter(string name, DbType dbType, object value)
        {
            DbParameter parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            ApplyParameterInfo(parameter, dbType, value);
            return parameter;
        }

        // Binds the provider to its database and creates the provider tables there when they are missing.
        internal void Open(string connectionString)
        {
            // Until Open runs, db is null and every query method below throws
            // NullReferenceException.
            db = new DbAccess(factory.CreateConnection, connectionString, ApplyParameterInfo, ReadField);
            db.EnsureSchema(owner.GetType().Assembly, "aspnet_users", TableExists);
        }

        internal DbAccess Db
        {
            get { return db; }
        }

        internal string ApplicationName
        {
            get { return applicationName; }
        }

        public Guid GetUserId(string userName)
        {
            // Names match without regard to case: the column is lowered in SQL and the argument
            // with the invariant culture, so "Bob" and "bob" are one user of this application. A
            // null userName throws here.
            var rows = db.Rows("SELECT userid FROM aspnet_users WHERE LOWER(username) = :username AND applicationname = :applicationname",
                new[] { DbType.Guid }, "username", DbType.String, userName.ToLowerInvariant(), "applicationname", DbType.String, applicationName);
            // Guid.Empty stands for "no such user"; GetOrCreateUserId tests for it.
            return rows.Count == 0 ? Guid.Empty : (Guid)rows[0][0];
        }

        public string GetUserName(Guid userId)
        {
            // Looks up by id alone, with no application filter. Returns null when no row matches.
            var rows = db.Rows("SELECT username FROM aspnet_users WHERE userid = :userid", new[] { DbType.String }, "userid", DbType.Guid, userId);
            return rows.Count == 0 ? null : (string)rows[0][0];
        }

        public Guid CreateUser(Guid userId, string userName, bool isAnonymous, DateTime lastActivityDate)
        {
            // The name is stored as given, not lowered; lookups lower it on both sides.
            db.Execute("INSERT INTO aspnet_users (userid, applicationname, username, isanonymous, lastactivitydate) VALUES (:userid, :applicationname, :username, :isanonymous, :lastactivitydate)",
                "userid", DbType.Guid, userId, "applicationname", DbType.String, applicationName, "username", DbType.String, userName,
                "isanonymous", DbType.Boolean, isAnonymous, "lastactivitydate", DbType.DateTime, lastActivityDate);
            return userId;
        }

        // The id of a user; a user unknown yet is added when create is set (anonymous as given).
        public Guid GetOrCreateUserId(string userName, bool isAnonymous)
        {
            Guid id = GetUserId(userName);
            if (id == Guid.Empty)
                id = CreateUser(Guid.NewGuid(), userName, isAnonymous, DateTime.UtcNow);
            return id;
        }

        public void UpdateLastActivityDate(Guid userId, DateTime date)
        {
            db.Execute("UPDATE aspnet_users SET lastactivitydate = :lastactivitydate WHERE userid = :userid",
                "lastactivitydate", DbType.DateTime, date, "userid", DbType.Guid, userId);
        }

        public void DeleteUser(Guid userId)
        {
            db.Execute("DELETE FROM aspnet_users WHERE userid = :userid", "userid", DbType.Guid, userId);
        }
    }
}
