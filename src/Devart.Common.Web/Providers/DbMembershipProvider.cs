using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;

namespace Devart.Common.Web.Providers
{
    // Membership kept in aspnet_membership beside the shared aspnet_users table, through an ADO.NET provider.
    public abstract class DbMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// UserTypes gives one DbType per UserColumns entry, in the same order. ToUser reads rows
        /// by these positions.
        /// </summary>
        private const string UserColumns = "u.userid, u.username, m.email, m.passwordquestion, m.comment, m.isapproved, m.islockedout, m.creationdate, m.lastlogindate, u.lastactivitydate, m.lastpasswordchangeddate, m.lastlockoutdate";
        private static readonly DbType[] UserTypes = { DbType.Guid, DbType.String, DbType.String, DbType.String, DbType.String, DbType.Boolean, DbType.Boolean, DbType.DateTime, DbType.DateTime, DbType.DateTime, DbType.DateTime, DbType.DateTime };

        private readonly string defaultName;
        private readonly string defaultDescription;
        private readonly DbProviderFactory factory;
        private string connectionString;
        private string applicationName;
        private bool enablePasswordRetrieval;
        private bool enablePasswordReset;
        private bool requiresQuestionAndAnswer;
        private bool requiresUniqueEmail;
        private int maxInvalidPasswordAttempts;
        private int passwordAttemptWindow;
        private int minRequiredPasswordLength;
        private int minRequiredNonAlphanumericCharacters;
        private string passwordStrengthRegularExpression;
        private MembershipPasswordFormat passwordFormat;
        private DbAccess db;

        protected DbMembershipProvider(string name, string description, DbProviderFactory factory)
        {
            defaultName = name;
            defaultDescription = description;
            this.factory = factory;
        }

        public abstract DbUsersProvider GetUsersProvider();

        /// <summary>
        /// Override for readers that need a type-specific read. The default returns the raw value.
        /// </summary>
        protected virtual object ReadField(IDataReader reader, int i, DbType dbType)
        {
            return reader.GetValue(i);
        }

        protected virtual void ApplyParameterInfo(DbParameter parameter, DbType dbType, object value)
        {
            DbAccess.DefaultApply(parameter, dbType, value);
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
            // Defaults are: retrieval off, reset on, 5 failed attempts within 10 minutes, length
            // 7, one non-alphanumeric character, and the Hashed format.
            enablePasswordRetrieval = CommonHelper.GetAndRemoveBool(config, "enablePasswordRetrieval", false);
            enablePasswordReset = CommonHelper.GetAndRemoveBool(config, "enablePasswordReset", true);
            requiresQuestionAndAnswer = CommonHelper.GetAndRemoveBool(config, "requiresQuestionAndAnswer", false);
            requiresUniqueEmail = CommonHelper.GetAndRemoveBool(config, "requiresUniqueEmail", false);
            maxInvalidPasswordAttempts = CommonHelper.GetAndRemoveInt(config, "maxInvalidPasswordAttempts", 5);
            passwordAttemptWindow = CommonHelper.GetAndRemoveInt(config, "passwordAttemptWindow", 10);
            minRequiredPasswordLength = CommonHelper.GetAndRemoveInt(config, "minRequiredPasswordLength", 7);
            minRequiredNonAlphanumericCharacters = CommonHelper.GetAndRemoveInt(config, "minRequiredNonalphanumericCharacters", 1);
            passwordStrengthRegularExpression = CommonHelper.GetAndRemove(config, "passwordStrengthRegularExpression", "");
            // Parsed ignoring case, so "hashed" works. An unknown name makes Enum.Parse throw.
            passwordFormat = (MembershipPasswordFormat)Enum.Parse(typeof(MembershipPasswordFormat), CommonHelper.GetAndRemove(config, "passwordFormat", "Hashed"), true);
            // A hash cannot be turned back into the password, so this combination is refused at
            // startup.
            if (passwordFormat == MembershipPasswordFormat.Hashed && enablePasswordRetrieval)
                throw new ProviderException("Configured settings are invalid: Hashed passwords cannot be retrieved. Either set the password format to different type, or set supportsPasswordRetrieval to false.");
            connectionString = CommonHelper.GetAndRemoveConnectionString(config);
            // Removed after base.Initialize has used it, so the check sees only unknown
            // attributes.
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
            db = new DbAccess(factory.CreateConnection, connectionString, ApplyParameterInfo, ReadField);
            // Runs the users provider's Open during Initialize. The instance is not kept.
            Users();
        }

        /// <summary>
        /// Each call gets a provider and opens it. Nothing is cached here.
        /// </summary>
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

        public override bool EnablePasswordRetrieval { get { return enablePasswordRetrieval; } }
        public override bool EnablePasswordReset { get { return enablePasswordReset; } }
        public override bool RequiresQuestionAndAnswer { get { return requiresQuestionAndAnswer; } }
        public override bool RequiresUniqueEmail { get { return requiresUniqueEmail; } }
        public override int MaxInvalidPasswordAttempts { get { return maxInvalidPasswordAttempts; } }
        public override int PasswordAttemptWindow { get { return passwordAttemptWindow; } }
        public override MembershipPasswordFormat PasswordFormat { get { return passwordFormat; } }
        public override int MinRequiredPasswordLength { get { return minRequiredPasswordLength; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return minRequiredNonAlphanumericCharacters; } }
        public override string PasswordStrengthRegularExpression { get { return passwordStrengthRegularExpression; } }

        #region Passwords

        /// <summary>
        /// format comes from the stored row when checking, so rows written under an earlier
        /// passwordFormat still verify. A null input, such as a missing answer, stays null.
        /// </summary>
        private string Encode(string password, int format, string salt)
        {
            if (password == null)
                return null;
            switch ((MembershipPasswordFormat)format)
            {
                case MembershipPasswordFormat.Clear:
                    return password;
                case MembershipPasswordFormat.Hashed:
                    // SHA-256 runs over the salt bytes followed by the UTF-16 password bytes. A
                    // 16-byte salt plus "abc" (6 bytes) hashes 22 bytes into 32 bytes, which
                    // become 44 Base64 characters. salt must be valid Base64.
                    using (var sha = SHA256.Create())
                    {
                        byte[] saltBytes = Convert.FromBase64String(salt);
                        byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
                        var all = new byte[saltBytes.Length + passwordBytes.Length];
                        Buffer.BlockCopy(saltBytes, 0, all, 0, saltBytes.Length);
                        Buffer.BlockCopy(passwordBytes, 0, all, saltBytes.Length, passwordBytes.Length);
                        return Convert.ToBase64String(sha.ComputeHash(all));
                    }
                default:
                    // Every format other than Clear and Hashed goes through the base class's
                    // EncryptPassword.
                    return Convert.ToBase64String(EncryptPassword(Encoding.Unicode.GetBytes(password)));
            }
        }

        /// <summary>
        /// Hashed rows cannot be decoded and throw instead.
        /// </summary>
        private string Decode(string password, int format)
        {
            switch ((MembershipPasswordFormat)format)
            {
                case MembershipPasswordFormat.Clear:
                    return password;
                case MembershipPasswordFormat.Hashed:
                    throw new ProviderException("Cannot unencode a hashed password.");
                default:
                    return Encoding.Unicode.GetString(DecryptPassword(Convert.FromBase64String(password)));
            }
        }

        private static string NewSalt()
        {
            // 16 random bytes give a 24-character Base64 salt.
            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            return Convert.ToBase64String(salt);
        }

        /// <summary>
        /// A password must pass three checks in order: length, count of characters that are neither
        /// letters nor digits, and the regex if one is set. With the defaults, "abcdef1!" passes: 8
        /// characters, one symbol.
        /// </summary>
        private bool IsValidPassword(string password)
        {
            if (password.Length < minRequiredPasswordLength)
                return false;
            int nonAlphanumeric = 0;
            foreach (char c in password)
                if (!char.IsLetterOrDigit(c))
                    nonAlphanumeric++;
            if (nonAlphanumeric < minRequiredNonAlphanumericCharacters)
                return false;
            return passwordStrengthRegularExpression.Length == 0 || Regex.IsMatch(password, passwordStrengthRegularExpression);
        }

        // The stored password of a user: userid, password, format, salt, answer, isapproved, islockedout.
        private object[] GetPasswordRow(string username)
        {
            // The column order here fixes the indexes used by CheckPassword, CheckAnswer and the
            // callers. The match ignores case and is limited to applicationName.
            var rows = db.Rows("SELECT u.userid, m.password, m.passwordformat, m.passwordsalt, m.passwordanswer, m.isapproved, m.islockedout FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND LOWER(u.username) = :username AND u.applicationname = :applicationname",
                new[] { DbType.Guid, DbType.String, DbType.Int32, DbType.String, DbType.String, DbType.Boolean, DbType.Boolean },
                "username", DbType.String, username.ToLowerInvariant(), "applicationname", DbType.String, applicationName);
            // null means this user has no membership row in this application.
            return rows.Count == 0 ? null : rows[0];
        }

        // A failed password (or answer) counts towards the lock: maxInvalidPasswordAttempts failures within
        // passwordAttemptWindow minutes lock the user out.
        private void UpdateFailureCount(Guid userId, bool answer)
        {
            string count = answer ? "failedpasswordanswerattemptcount" : "failedpasswordattemptcount";
            string start = answer ? "failedpasswordanswerattemptwindowstart" : "failedpasswordattemptwindowstart";
            // Assumes the user has a membership row. rows[0] is read unchecked.
            var rows = db.Rows("SELECT " + count + ", " + start + " FROM aspnet_membership WHERE userid = :userid", new[] { DbType.Int32, DbType.DateTime }, "userid", DbType.Guid, userId);
            // A null count is taken as no failures, and a null start as an already-expired window.
            int failures = rows[0][0] == null ? 0 : (int)rows[0][0];
            DateTime windowStart = rows[0][1] == null ? DateTime.MinValue : (DateTime)rows[0][1];
            DateTime now = DateTime.Now;
            // With the defaults, the first failure stores count 1 and starts the window. Failures
            // inside 10 minutes raise it to 2, 3 and 4. The next one (4 + 1 >= 5) sets the lockout
            // instead. A failure after the window restarts at 1.
            if (failures == 0 || now > windowStart.AddMinutes(passwordAttemptWindow))
                db.Execute("UPDATE aspnet_membership SET " + count + " = :count, " + start + " = :windowstart WHERE userid = :userid",
                    "count", DbType.Int32, 1, "windowstart", DbType.DateTime, now, "userid", DbType.Guid, userId);
            else if (failures + 1 >= maxInvalidPasswordAttempts)
                db.Execute("UPDATE aspnet_membership SET islockedout = :islockedout, lastlockoutdate = :lastlockoutdate WHERE userid = :userid",
                    "islockedout", DbType.Boolean, true, "lastlockoutdate", DbType.DateTime, now, "userid", DbType.Guid, userId);
            else
                db.Execute("UPDATE aspnet_membership SET " + count + " = :count WHERE userid = :userid",
                    "count", DbType.Int32, failures + 1, "userid", DbType.Guid, userId);
        }

        private bool CheckPassword(object[] row, string password)
        {
            // The row's own format and salt are used, so the stored and encoded forms are
            // comparable. A null row is false.
            return row != null && Encode(password, (int)row[2], (string)row[3]) == (string)row[1];
        }

        private bool CheckAnswer(object[] row, string answer)
        {
            // The answer is stored with the same format and salt as the password, so it is checked
            // the same way.
            return row != null && Encode(answer, (int)row[2], (string)row[3]) == (string)row[4];
        }

        #endregion

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            // The event handlers and the configured rules both run before anything is written.
            var args = new ValidatePasswordEventArgs(username, password, true);
            OnValidatingPassword(args);
            if (args.Cancel || !IsValidPassword(password))
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }
            if (requiresUniqueEmail && !string.IsNullOrEmpty(GetUserNameByEmail(email)))
            {
                status = MembershipCreateStatus.DuplicateEmail;
                return null;
            }
            if (providerUserKey != null && !(providerUserKey is Guid))
            {
                status = MembershipCreateStatus.InvalidProviderUserKey;
                return null;
            }
            DbUsersProvider users = Users();
            Guid userId = users.GetUserId(username);
            // A name already in aspnet_users but with no membership row here reuses that user id.
            // Only the membership row is added.
            if (userId != Guid.Empty && GetPasswordRow(username) != null)
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }
            if (userId == Guid.Empty)
            {
                // A key collision matters only when a new aspnet_users row is about to be made.
                if (providerUserKey != null && users.GetUserName((Guid)providerUserKey) != null)
                {
                    status = MembershipCreateStatus.DuplicateProviderUserKey;
                    return null;
                }
                userId = users.CreateUser(providerUserKey == null ? Guid.NewGuid() : (Guid)providerUserKey, username, false, DateTime.Now);
            }
            // One salt serves both the password and the answer.
            string salt = NewSalt();
            DateTime now = DateTime.Now;
            // Failure counts start at zero, so the first failure opens a fresh window. The lockout
            // and window dates start at a fixed placeholder.
            db.Execute("INSERT INTO aspnet_membership (userid, applicationname, email, comment, password, passwordformat, passwordsalt, passwordquestion, passwordanswer, isapproved, islockedout, creationdate, lastlogindate, lastpasswordchangeddate, lastlockoutdate, failedpasswordattemptcount, failedpasswordattemptwindowstart, failedpasswordanswerattemptcount, failedpasswordanswerattemptwindowstart) " +
                "VALUES (:userid, :applicationname, :email, :comment, :password, :passwordformat, :passwordsalt, :passwordquestion, :passwordanswer, :isapproved, :islockedout, :creationdate, :lastlogindate, :lastpasswordchangeddate, :lastlockoutdate, :failedcount, :failedstart, :failedanswercount, :failedanswerstart)",
                "userid", DbType.Guid, userId, "applicationname", DbType.String, applicationName, "email", DbType.String, email, "comment", DbType.String, "",
                "password", DbType.String, Encode(password, (int)passwordFormat, salt), "passwordformat", DbType.Int32, (int)passwordFormat, "passwordsalt", DbType.String, salt,
                "passwordquestion", DbType.String, passwordQuestion, "passwordanswer", DbType.String, Encode(passwordAnswer, (int)passwordFormat, salt),
                "isapproved", DbType.Boolean, isApproved, "islockedout", DbType.Boolean, false, "creationdate", DbType.DateTime, now, "lastlogindate", DbType.DateTime, now,
                "lastpasswordchangeddate", DbType.DateTime, now, "lastlockoutdate", DbType.DateTime, new DateTime(1754, 1, 1),
                "failedcount", DbType.Int32, 0, "failedstart", DbType.DateTime, new DateTime(1754, 1, 1), "failedanswercount", DbType.Int32, 0, "failedanswerstart", DbType.DateTime, new DateTime(1754, 1, 1));
            status = MembershipCreateStatus.Success;
            // The returned user is read back from the database.
            return GetUser(username, false);
        }

        public override bool ValidateUser(string username, string password)
        {
            object[] row = GetPasswordRow(username);
            // A locked-out user fails without the password being checked or counted.
            if (row == null || (bool)row[6])
                return false;
            if (!CheckPassword(row, password))
            {
                UpdateFailureCount((Guid)row[0], false);
                return false;
            }
            // Approval is tested only after a correct password. An unapproved user's right
            // password is therefore not counted as a failure.
            if (!(bool)row[5])
                return false;
            DateTime now = DateTime.Now;
            // Only the password failure count is reset. The answer count is left as it is.
            db.Execute("UPDATE aspnet_membership SET lastlogindate = :lastlogindate, failedpasswordattemptcount = :count WHERE userid = :userid",
                "lastlogindate", DbType.DateTime, now, "count", DbType.Int32, 0, "userid", DbType.Guid, row[0]);
            Users().UpdateLastActivityDate((Guid)row[0], now);
            return true;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            // The old password goes through ValidateUser: a wrong one counts as a failure, and a
            // right one updates the login date.
            if (!ValidateUser(username, oldPassword))
                return false;
            var args = new ValidatePasswordEventArgs(username, newPassword, false);
            OnValidatingPassword(args);
            if (args.Cancel)
                throw args.FailureInformation ?? new MembershipPasswordException("Change password canceled due to new password validation failure.");
            if (!IsValidPassword(newPassword))
                throw new ArgumentException("The new password does not meet the password requirements.", "newPassword");
            SetPassword((Guid)GetPasswordRow(username)[0], newPassword);
            return true;
        }

        private void SetPassword(Guid userId, string password)
        {
            // Each change gets a new salt, and the row takes the current passwordFormat.
            string salt = NewSalt();
            db.Execute("UPDATE aspnet_membership SET password = :password, passwordformat = :passwordformat, passwordsalt = :passwordsalt, lastpasswordchangeddate = :lastpasswordchangeddate WHERE userid = :userid",
                "password", DbType.String, Encode(password, (int)passwordFormat, salt), "passwordformat", DbType.Int32, (int)passwordFormat, "passwordsalt", DbType.String, salt,
                "lastpasswordchangeddate", DbType.DateTime, DateTime.Now, "userid", DbType.Guid, userId);
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            if (!ValidateUser(username, password))
                return false;
            object[] row = GetPasswordRow(username);
            // The answer is encoded with the row's existing format and salt, so CheckAnswer can
            // still compare it.
            db.Execute("UPDATE aspnet_membership SET passwordquestion = :passwordquestion, passwordanswer = :passwordanswer WHERE userid = :userid",
                "passwordquestion", DbType.String, newPasswordQuestion, "passwordanswer", DbType.String, Encode(newPasswordAnswer, (int)row[2], (string)row[3]), "userid", DbType.Guid, row[0]);
            return true;
        }

        public override string GetPassword(string username, string answer)
        {
            if (!enablePasswordRetrieval)
                throw new ProviderException("Password Retrieval Not Enabled.");
            object[] row = GetPasswordRow(username);
            if (row == null)
                throw new MembershipPasswordException("The supplied user name is not found.");
            if ((bool)row[6])
                throw new MembershipPasswordException("The supplied user is locked out.");
            // The answer is checked, and failures counted, only when the provider requires
            // question and answer.
            if (requiresQuestionAndAnswer && !CheckAnswer(row, answer))
            {
                UpdateFailureCount((Guid)row[0], true);
                throw new MembershipPasswordException("Incorrect password answer.");
            }
            // Decoded with the row's stored format. Hashed rows throw here.
            return Decode((string)row[1], (int)row[2]);
        }

        public override string ResetPassword(string username, string answer)
        {
            if (!enablePasswordReset)
                throw new NotSupportedException("Password reset is not enabled.");
            object[] row = GetPasswordRow(username);
            if (row == null)
                throw new ProviderException("The supplied user name is not found.");
            if ((bool)row[6])
                throw new MembershipPasswordException("The supplied user is locked out.");
            if (requiresQuestionAndAnswer && !CheckAnswer(row, answer))
            {
                UpdateFailureCount((Guid)row[0], true);
                throw new MembershipPasswordException("Incorrect password answer.");
            }
            // The length is at least 14. A minimum of 7 gives 14, and a minimum of 20 gives 20.
            string password = Membership.GeneratePassword(Math.Max(minRequiredPasswordLength, 14), minRequiredNonAlphanumericCharacters);
            SetPassword((Guid)row[0], password);
            return password;
        }

        public override bool UnlockUser(string userName)
        {
            object[] row = GetPasswordRow(userName);
            if (row == null)
                return false;
            // Both failure counts are cleared, and lastlockoutdate records the unlock time.
            db.Execute("UPDATE aspnet_membership SET islockedout = :islockedout, failedpasswordattemptcount = :count, failedpasswordanswerattemptcount = :answercount, lastlockoutdate = :lastlockoutdate WHERE userid = :userid",
                "islockedout", DbType.Boolean, false, "count", DbType.Int32, 0, "answercount", DbType.Int32, 0, "lastlockoutdate", DbType.DateTime, DateTime.Now, "userid", DbType.Guid, row[0]);
            return true;
        }

        public override void UpdateUser(MembershipUser user)
        {
            // Only email, comment and approval are written. ProviderUserKey must be a Guid.
            db.Execute("UPDATE aspnet_membership SET email = :email, comment = :comment, isapproved = :isapproved WHERE userid = :userid",
                "email", DbType.String, user.Email, "comment", DbType.String, user.Comment, "isapproved", DbType.Boolean, user.IsApproved, "userid", DbType.Guid, (Guid)user.ProviderUserKey);
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            DbUsersProvider users = Users();
            Guid userId = users.GetUserId(username);
            if (userId == Guid.Empty)
                return false;
            // The membership row is always deleted. The result reflects only this delete.
            int deleted = db.Execute("DELETE FROM aspnet_membership WHERE userid = :userid", "userid", DbType.Guid, userId);
            if (deleteAllRelatedData)
            {
                db.Execute("DELETE FROM aspnet_usersinroles WHERE userid = :userid", "userid", DbType.Guid, userId);
                db.Execute("DELETE FROM aspnet_profile WHERE userid = :userid", "userid", DbType.Guid, userId);
                users.DeleteUser(userId);
            }
            return deleted > 0;
        }

        private MembershipUser ToUser(object[] row)
        {
            return new MembershipUser(Name, (string)row[1], row[0], (string)row[2], (string)row[3], (string)row[4], (bool)row[5], (bool)row[6],
                (DateTime)row[7], (DateTime)row[8], (DateTime)row[9], (DateTime)row[10], (DateTime)row[11]);
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            var rows = db.Rows("SELECT " + UserColumns + " FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND LOWER(u.username) = :username AND u.applicationname = :applicationname",
                UserTypes, "username", DbType.String, username.ToLowerInvariant(), "applicationname", DbType.String, applicationName);
            if (rows.Count == 0)
                return null;
            // An online lookup also refreshes last activity, which GetNumberOfUsersOnline counts.
            if (userIsOnline)
                Users().UpdateLastActivityDate((Guid)rows[0][0], DateTime.Now);
            return ToUser(rows[0]);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // A key that is not a Guid throws InvalidCastException. The lookup is not limited to
            // applicationName.
            var rows = db.Rows("SELECT " + UserColumns + " FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND u.userid = :userid",
                UserTypes, "userid", DbType.Guid, (Guid)providerUserKey);
            if (rows.Count == 0)
                return null;
            if (userIsOnline)
                Users().UpdateLastActivityDate((Guid)rows[0][0], DateTime.Now);
            return ToUser(rows[0]);
        }

        public override string GetUserNameByEmail(string email)
        {
            // A null email is searched as an empty string.
            var rows = db.Rows("SELECT u.username FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND LOWER(m.email) = :email AND u.applicationname = :applicationname",
                new[] { DbType.String }, "email", DbType.String, (email ?? "").ToLowerInvariant(), "applicationname", DbType.String, applicationName);
            return rows.Count == 0 ? null : (string)rows[0][0];
        }

        private MembershipUserCollection FindUsers(string condition, object[] parameters, int pageIndex, int pageSize, out int totalRecords)
        {
            // Parameters are name, type, value triples. The application filter is appended after
            // the caller's own.
            var all = new List<object>(parameters) { "applicationname", DbType.String, applicationName };
            string from = " FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND u.applicationname = :applicationname" + condition;
            totalRecords = db.Count("SELECT COUNT(*)" + from, all.ToArray());
            var users = new MembershipUserCollection();
            // All matches are fetched and the page is cut in memory. pageIndex 2 with pageSize 10
            // keeps rows 20 to 29.
            var rows = db.Rows("SELECT " + UserColumns + from + " ORDER BY u.username", UserTypes, all.ToArray());
            for (int i = pageIndex * pageSize; i < rows.Count && i < (pageIndex + 1) * pageSize; i++)
                users.Add(ToUser(rows[i]));
            return users;
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            return FindUsers("", new object[0], pageIndex, pageSize, out totalRecords);
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            // Lower-cased to match LOWER(u.username). LIKE wildcards in the pattern keep their
            // meaning.
            return FindUsers(" AND LOWER(u.username) LIKE :pattern", new object[] { "pattern", DbType.String, usernameToMatch.ToLowerInvariant() }, pageIndex, pageSize, out totalRecords);
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return FindUsers(" AND LOWER(m.email) LIKE :pattern", new object[] { "pattern", DbType.String, emailToMatch.ToLowerInvariant() }, pageIndex, pageSize, out totalRecords);
        }

        public override int GetNumberOfUsersOnline()
        {
            // Counts users active within the last Membership.UserIsOnlineTimeWindow minutes.
            return db.Count("SELECT COUNT(*) FROM aspnet_users u, aspnet_membership m WHERE m.userid = u.userid AND u.applicationname = :applicationname AND u.lastactivitydate > :since",
                "applicationname", DbType.String, applicationName, "since", DbType.DateTime, DateTime.Now.AddMinutes(-Membership.UserIsOnlineTimeWindow));
        }
    }
}
