using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Web.Security;
using WebMatrix.WebData;

namespace Devart.Common.Web.Providers
{
    // Web Pages membership: the site's own user table (named by WebSecurity.InitializeDatabaseConnection) with the
    // accounts in webpages_Membership and the external logins in webpages_OAuthMembership.
    public abstract class DbExtendedMembershipProvider : ExtendedMembershipProvider
    {
        /// <summary>
        /// The column of GetColumns that holds each column name.
        /// </summary>
        protected const string ColumnName = "COLUMN_NAME";
        private readonly string defaultName;
        private readonly string defaultDescription;
        /// <summary>
        /// Null when no provider was in use before; ValidateUser then falls back to nothing.
        /// </summary>
        private readonly MembershipProvider previousProvider;
        protected string connectionString;
        private DbDatabaseManager manager;

        protected DbExtendedMembershipProvider(string name, string description, MembershipProvider previousProvider)
        {
            defaultName = name;
            defaultDescription = description;
            this.previousProvider = previousProvider;
        }

        protected abstract DbDatabaseManager CreateDatabaseManager();
        protected abstract DbType GetColumnType(Type type);
        protected abstract string UserTableSql { get; }
        protected abstract string MembershipTableSql { get; }
        protected abstract string OAuthMembershipTableSql { get; }

        public string UserTableName { get; internal set; }
        public string UserIdColumn { get; internal set; }
        public string UserNameColumn { get; internal set; }
        internal bool InitializeCalled { get; set; }
        internal bool Initialized { get; set; }

        // A name of <connectionStrings> or a connection string.
        public string ConnectionString
        {
            get { return connectionString; }
            internal set
            {
                connectionString = CommonHelper.ResolveConnectionString(value);
                // Dropping the manager makes the next use create a new one after the change.
                manager = null;
            }
        }

        /// <summary>
        /// By default names go into the SQL unchanged.
        /// </summary>
        protected virtual string QuoteIfNeed(string name)
        {
            return name;
        }

        protected virtual string UnQuoteName(string name)
        {
            return name;
        }

        protected virtual List<string> GetTableColumns(DbDatabaseManager manager, string tableName)
        {
            var columns = new List<string>();
            foreach (DataRow row in manager.GetColumns(tableName).Rows)
                columns.Add((string)row[ColumnName]);
            return columns;
        }

        private DbDatabaseManager Manager
        {
            get
            {
                // Either flag lets calls through.
                if (!Initialized && !InitializeCalled)
                    throw new InvalidOperationException("You must call the \"WebSecurity.InitializeDatabaseConnection\" method before you call any other method of the \"WebSecurity\" class.");
                // Created lazily once; CreateDefaultSchema and EnsureSchema replace it.
                return manager ?? (manager = CreateDatabaseManager());
            }
        }

        private DbAccess Db
        {
            get { return Manager.Db; }
        }

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = defaultName;
            // base.Initialize reads the description, so a missing or empty one is given the
            // default first.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", defaultDescription);
            }
            base.Initialize(name, config);
            ApplicationName = CommonHelper.GetAndRemoveApplicationName(config);
            // The leftover keys go to CheckUnrecognizedAttributes, so every known key must be
            // removed before that call.
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
        }

        // Creates the user, membership and OAuth tables that are missing.
        internal void CreateDefaultSchema()
        {
            // Uses the manager field, not Manager, so it runs without the initialization check;
            // UserTableName must be set.
            manager = CreateDatabaseManager();
            // Each table is checked on its own; tables that already exist are left as they are.
            if (!manager.CheckTableExist(UserTableName))
                manager.Db.Execute(UserTableSql);
            if (!manager.CheckTableExist("webpages_Membership"))
                manager.Db.Execute(MembershipTableSql);
            if (!manager.CheckTableExist("webpages_OAuthMembership"))
                manager.Db.Execute(OAuthMembershipTableSql);
        }

        // The tables must be there already, the user table with its id and name columns.
        internal void EnsureSchema()
        {
            manager = CreateDatabaseManager();
            foreach (string table in new[] { UserTableName, "webpages_Membership", "webpages_OAuthMembership" })
                if (!manager.CheckTableExist(table))
                    throw new ProviderException("The table '" + table + "' was not found.");
            // Columns are matched case-insensitively after UnQuoteName.
            if (FindColumn(UserIdColumn) == null || FindColumn(UserNameColumn) == null)
                throw new ProviderException("The table '" + UserTableName + "' has no column '" + UserIdColumn + "' or '" + UserNameColumn + "'.");
        }

        // The user table's column of a name, as the database spells it.
        private string FindColumn(string name)
        {
            // Reads the field, so manager must already be set; callers reach it after GetUserId or
            // EnsureSchema has set it. The columns are queried anew on every call.
            foreach (string column in GetTableColumns(manager, UserTableName))
                if (string.Equals(UnQuoteName(column), UnQuoteName(name), StringComparison.OrdinalIgnoreCase))
                    return column;
            return null;
        }

        #region Accounts

        private static string NewToken()
        {
            // 16 random bytes give 24 base64 characters ending in "=="; with '+' and '/' swapped
            // for '-' and '_' and the padding cut, the token is 22 characters.
            var bytes = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }

        // PBKDF2 (1000 iterations) of the password with a new salt; both stored as base64.
        private static string HashPassword(string password, out string salt)
        {
            // A random 16-byte salt (24 base64 characters) and a 32-byte hash (44 characters);
            // VerifyPassword must use the same iteration count and length.
            using (var derive = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                salt = Convert.ToBase64String(derive.Salt);
                return Convert.ToBase64String(derive.GetBytes(32));
            }
        }

        private static bool VerifyPassword(string password, string hash, string salt)
        {
            // Changing the iteration count or length here makes every stored hash fail; the
            // comparison is ordinal string equality.
            using (var derive = new Rfc2898DeriveBytes(password, Convert.FromBase64String(salt), 1000))
                return Convert.ToBase64String(derive.GetBytes(32)) == hash;
        }

        public int GetUserId(string userName)
        {
            // The name is lowercased on both sides, so lookups ignore case; a null userName throws
            // NullReferenceException; with no match the id is -1, and with several the first row
            // wins.
            var rows = Db.Rows("SELECT " + UserIdColumn + " FROM " + UserTableName + " WHERE LOWER(" + UserNameColumn + ") = :username",
                new[] { DbType.Int32 }, "username", DbType.String, userName.ToLowerInvariant());
            return rows.Count == 0 ? -1 : (int)rows[0][0];
        }

        // The account of a user: password, salt, confirmed, failures; null without one.
        private object[] GetAccount(int userId)
        {
            // The column order fixes the indexes callers use: 0 Password, 1 PasswordSalt, 2
            // IsConfirmed, 3 failures, 4 CreateDate.
            var rows = Db.Rows("SELECT Password, PasswordSalt, IsConfirmed, PswdFailuresSinceLastSuccess, CreateDate FROM webpages_Membership WHERE UserId = :userid",
                new[] { DbType.String, DbType.String, DbType.Boolean, DbType.Int32, DbType.DateTime }, "userid", DbType.Int32, userId);
            return rows.Count == 0 ? null : rows[0];
        }

        public override string CreateUserAndAccount(string userName, string password, bool requireConfirmation, IDictionary<string, object> values)
        {
            // The password is checked before anything is written.
            if (string.IsNullOrEmpty(password))
                throw new MembershipCreateUserException(MembershipCreateStatus.InvalidPassword);
            if (GetUserId(userName) != -1)
                throw new MembershipCreateUserException(MembershipCreateStatus.DuplicateUserName);
            // The name column is always p0, and each extra value takes "p" plus the count of
            // columns so far, e.g. two values give p0, p1, p2.
            var columns = new List<string> { QuoteIfNeed(FindColumn(UserNameColumn) ?? UserNameColumn) };
            var marks = new List<string> { ":p0" };
            var parameters = new List<object> { "p0", DbType.String, userName };
            if (values != null)
                foreach (KeyValuePair<string, object> value in values)
                {
                    // Every key must be a column of the user table, matched case-insensitively, or
                    // ProviderException is thrown before the insert.
                    string column = FindColumn(value.Key);
                    if (column == null)
                        throw new ProviderException("The table '" + UserTableName + "' has no column '" + value.Key + "'.");
                    string mark = "p" + columns.Count;
                    columns.Add(QuoteIfNeed(column));
                    marks.Add(":" + mark);
                    // A null value is typed as string; otherwise GetColumnType gets its runtime
                    // type.
                    parameters.AddRange(new[] { mark, GetColumnType(value.Value == null ? typeof(string) : value.Value.GetType()), value.Value });
                }
            // The user row is written before the account and is not removed when CreateAccount
            // throws.
            Db.Execute("INSERT INTO " + UserTableName + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", marks) + ")", parameters.ToArray());
            return CreateAccount(userName, password, requireConfirmation);
        }

        public override string CreateAccount(string userName, string password, bool requireConfirmationToken)
        {
            if (string.IsNullOrEmpty(password))
                throw new MembershipCreateUserException(MembershipCreateStatus.InvalidPassword);
            int userId = GetUserId(userName);
            if (userId == -1)
                throw new MembershipCreateUserException(MembershipCreateStatus.InvalidUserName);
            if (GetAccount(userId) != null)
                throw new MembershipCreateUserException(MembershipCreateStatus.DuplicateUserName);
            string salt;
            string hash = HashPassword(password, out salt);
            // Without confirmation the account is confirmed at once and the returned token is
            // null.
            string token = requireConfirmationToken ? NewToken() : null;
            // Dates are stored in UTC, as are the expiry comparisons below.
            DateTime now = DateTime.UtcNow;
            Db.Execute("INSERT INTO webpages_Membership (UserId, CreateDate, ConfirmationToken, IsConfirmed, Password, PasswordSalt, PasswordChangedDate, PswdFailuresSinceLastSuccess) VALUES (:userid, :createdate, :token, :isconfirmed, :password, :salt, :changed, :failures)",
                "userid", DbType.Int32, userId, "createdate", DbType.DateTime, now, "token", DbType.String, token, "isconfirmed", DbType.Boolean, !requireConfirmationToken,
                "password", DbType.String, hash, "salt", DbType.String, salt, "changed", DbType.DateTime, now, "failures", DbType.Int32, 0);
            return token;
        }

        public override bool ConfirmAccount(string accountConfirmationToken)
        {
            // True only when exactly one row matched; a null token matches no row in SQL and gives
            // false.
            return Db.Execute("UPDATE webpages_Membership SET IsConfirmed = :isconfirmed WHERE ConfirmationToken = :token",
                "isconfirmed", DbType.Boolean, true, "token", DbType.String, accountConfirmationToken) == 1;
        }

        public override bool DeleteAccount(string userName)
        {
            int userId = GetUserId(userName);
            // Only the membership row goes; the user row and OAuth logins stay.
            return userId != -1 && Db.Execute("DELETE FROM webpages_Membership WHERE UserId = :userid", "userid", DbType.Int32, userId) > 0;
        }

        public override bool IsConfirmed(string userName)
        {
            int userId = GetUserId(userName);
            object[] account = userId == -1 ? null : GetAccount(userId);
            return account != null && (bool)account[2];
        }

        public override string GeneratePasswordResetToken(string userName, int tokenExpirationInMinutesFromNow)
        {
            // An unconfirmed account gets the same refusal as a missing one.
            if (!IsConfirmed(userName))
                throw new InvalidOperationException("No account exists for \"" + userName + "\".");
            string token = NewToken();
            // Overwrites any earlier token, so only the newest one works.
            Db.Execute("UPDATE webpages_Membership SET PasswordVerificationToken = :token, PswdVerificationTokenExpDate = :expires WHERE UserId = :userid",
                "token", DbType.String, token, "expires", DbType.DateTime, DateTime.UtcNow.AddMinutes(tokenExpirationInMinutesFromNow), "userid", DbType.Int32, GetUserId(userName));
            return token;
        }

        public override int GetUserIdFromPasswordResetToken(string token)
        {
            // The expiry date is not checked here, only in ResetPasswordWithToken.
            var rows = Db.Rows("SELECT UserId FROM webpages_Membership WHERE PasswordVerificationToken = :token", new[] { DbType.Int32 }, "token", DbType.String, token);
            return rows.Count == 0 ? -1 : (int)rows[0][0];
        }

        public override bool ResetPasswordWithToken(string token, string newPassword)
        {
            var rows = Db.Rows("SELECT UserId FROM webpages_Membership WHERE PasswordVerificationToken = :token AND PswdVerificationTokenExpDate > :now",
                new[] { DbType.Int32 }, "token", DbType.String, token, "now", DbType.DateTime, DateTime.UtcNow);
            if (rows.Count == 0)
                return false;
            SetPassword((int)rows[0][0], newPassword);
            // The token is cleared after the password is set, so it works only once.
            Db.Execute("UPDATE webpages_Membership SET PasswordVerificationToken = NULL, PswdVerificationTokenExpDate = NULL WHERE UserId = :userid", "userid", DbType.Int32, rows[0][0]);
            return true;
        }

        private void SetPassword(int userId, string password)
        {
            string salt;
            string hash = HashPassword(password, out salt);
            Db.Execute("UPDATE webpages_Membership SET Password = :password, PasswordSalt = :salt, PasswordChangedDate = :changed WHERE UserId = :userid",
                "password", DbType.String, hash, "salt", DbType.String, salt, "changed", DbType.DateTime, DateTime.UtcNow, "userid", DbType.Int32, userId);
        }

        public override int GetPasswordFailuresSinceLastSuccess(string userName)
        {
            int userId = GetUserId(userName);
            object[] account = userId == -1 ? null : GetAccount(userId);
            // -1 when there is no user or no account.
            return account == null ? -1 : (int)account[3];
        }

        public override DateTime GetCreateDate(string userName)
        {
            int userId = GetUserId(userName);
            object[] account = userId == -1 ? null : GetAccount(userId);
            // MinValue when there is no user or account, or CreateDate is NULL.
            return account == null || account[4] == null ? DateTime.MinValue : (DateTime)account[4];
        }

        public override void CreateOrUpdateOAuthAccount(string provider, string providerUserId, string userName)
        {
            int userId = GetUserId(userName);
            if (userId == -1)
                throw new MembershipCreateUserException(MembershipCreateStatus.InvalidUserName);
            // The provider and provider-user pair is the key; a login already tied to another user
            // is moved to this one.
            if (GetUserIdFromOAuth(provider, providerUserId) == -1)
                Db.Execute("INSERT INTO webpages_OAuthMembership (Provider, ProviderUserId, UserId) VALUES (:provider, :provideruserid, :userid)",
                    "provider", DbType.String, provider, "provideruserid", DbType.String, providerUserId, "userid", DbType.Int32, userId);
            else
                Db.Execute("UPDATE webpages_OAuthMembership SET UserId = :userid WHERE Provider = :provider AND ProviderUserId = :provideruserid",
                    "userid", DbType.Int32, userId, "provider", DbType.String, provider, "provideruserid", DbType.String, providerUserId);
        }

        public override int GetUserIdFromOAuth(string provider, string providerUserId)
        {
            var rows = Db.Rows("SELECT UserId FROM webpages_OAuthMembership WHERE Provider = :provider AND ProviderUserId = :provideruserid",
                new[] { DbType.Int32 }, "provider", DbType.String, provider, "provideruserid", DbType.String, providerUserId);
            return rows.Count == 0 ? -1 : (int)rows[0][0];
        }

        #endregion

        #region MembershipProvider

        // A user without an account here is checked by the provider used before, when there was one.
        public override bool ValidateUser(string username, string password)
        {
            int userId = GetUserId(username);
            object[] account = userId == -1 ? null : GetAccount(userId);
            // Only a user with no local account goes to the earlier provider; an unconfirmed local
            // account does not.
            if (account == null)
                return previousProvider != null && previousProvider.ValidateUser(username, password);
            // An unconfirmed account fails before the password check, so its failure count does
            // not grow.
            if (!(bool)account[2])
                return false;
            if (!VerifyPassword(password, (string)account[0], (string)account[1]))
            {
                // The count is the one just read plus one, e.g. 2 becomes 3.
                Db.Execute("UPDATE webpages_Membership SET PswdFailuresSinceLastSuccess = :failures, LastPasswordFailureDate = :failed WHERE UserId = :userid",
                    "failures", DbType.Int32, (int)account[3] + 1, "failed", DbType.DateTime, DateTime.UtcNow, "userid", DbType.Int32, userId);
                return false;
            }
            // The reset is written only when there were failures, so a normal login costs no
            // write.
            if ((int)account[3] > 0)
                Db.Execute("UPDATE webpages_Membership SET PswdFailuresSinceLastSuccess = :failures WHERE UserId = :userid", "failures", DbType.Int32, 0, "userid", DbType.Int32, userId);
            return true;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            if (!ValidateUser(username, oldPassword))
                return false;
            // A wrong old password also raises the failure count through ValidateUser.
            SetPassword(GetUserId(username), newPassword);
            return true;
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            int userId = GetUserId(username);
            if (userId == -1)
                return false;
            if (deleteAllRelatedData)
            {
                Db.Execute("DELETE FROM webpages_Membership WHERE UserId = :userid", "userid", DbType.Int32, userId);
                Db.Execute("DELETE FROM webpages_OAuthMembership WHERE UserId = :userid", "userid", DbType.Int32, userId);
            }
            // True only when the user row itself was deleted.
            return Db.Execute("DELETE FROM " + UserTableName + " WHERE " + UserIdColumn + " = :userid", "userid", DbType.Int32, userId) > 0;
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            int userId = GetUserId(username);
            if (userId == -1)
                return null;
            DateTime created = GetCreateDate(username);
            // No e-mail, question or comment; always approved and never locked out; dates other
            // than creation are MinValue, and userIsOnline is not used.
            return new MembershipUser(Name, username, userId, null, null, null, true, false, created, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // The key goes through Convert.ToInt32, so a numeric string works and null looks up id
            // 0.
            var rows = Db.Rows("SELECT " + UserNameColumn + " FROM " + UserTableName + " WHERE " + UserIdColumn + " = :userid", new[] { DbType.String }, "userid", DbType.Int32, Convert.ToInt32(providerUserKey));
            return rows.Count == 0 ? null : GetUser((string)rows[0][0], userIsOnline);
        }

        public override string ApplicationName { get; set; }
        public override bool EnablePasswordRetrieval { get { return false; } }
        /// <summary>
        /// Refers to the question-based ResetPassword, which throws here; the token reset is
        /// separate.
        /// </summary>
        public override bool EnablePasswordReset { get { return false; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return false; } }
        /// <summary>
        /// Failures are counted, but ValidateUser never refuses on the count.
        /// </summary>
        public override int MaxInvalidPasswordAttempts { get { return int.MaxValue; } }
        public override int PasswordAttemptWindow { get { return int.MaxValue; } }
        /// <summary>
        /// Matches HashPassword; passwords can never be read back.
        /// </summary>
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override int MinRequiredPasswordLength { get { return 0; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
        public override string PasswordStrengthRegularExpression { get { return ""; } }

        // The Web Pages membership keeps no e-mail, question or lock: these members have no store here.
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) { throw new NotSupportedException(); }
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }

        #endregion
    }
}
