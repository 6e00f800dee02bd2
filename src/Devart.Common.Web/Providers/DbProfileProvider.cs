using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Web.Profile;

namespace Devart.Common.Web.Providers
{
    // Profiles in aspnet_profile: the property names with the start and length of each serialized value
    // ("name:S|B:start:length:"), the string values in one text and the binary ones in one blob.
    public abstract class DbProfileProvider : ProfileProvider
    {
        private readonly string defaultName;
        private readonly string defaultDescription;
        private readonly DbProviderFactory factory;
        private string connectionString;
        private string applicationName;
        private DbAccess db;

        /// <summary>
        /// The name and description are used when the configuration supplies none.
        /// </summary>
        protected DbProfileProvider(string name, string description, DbProviderFactory factory)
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

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (string.IsNullOrEmpty(name))
                name = defaultName;
            // The existing key is removed before Add, because NameValueCollection.Add appends to a
            // key that is already present instead of replacing it.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", defaultDescription);
            }
            base.Initialize(name, config);
            applicationName = CommonHelper.GetAndRemoveApplicationName(config);
            connectionString = CommonHelper.GetAndRemoveConnectionString(config);
            // The description is removed again after base.Initialize has read it, so
            // CheckUnrecognizedAttributes does not see it.
            config.Remove("description");
            CommonHelper.CheckUnrecognizedAttributes(config);
            // ReadField and ApplyParameterInfo are virtual so a derived provider can adjust how
            // values are read and how parameters are typed.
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

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                // ProviderSpecific is resolved before any value is read: primitives and strings
                // use String, and everything else uses Xml. The change is written back onto the
                // SettingsProperty itself.
                if (property.SerializeAs == SettingsSerializeAs.ProviderSpecific)
                    property.SerializeAs = property.PropertyType.IsPrimitive || property.PropertyType == typeof(string) ? SettingsSerializeAs.String : SettingsSerializeAs.Xml;
                values.Add(new SettingsPropertyValue(property));
            }
            string userName = (string)context["UserName"];
            // An empty user name, an unknown user, or a user without a profile row gets the
            // default values.
            if (string.IsNullOrEmpty(userName))
                return values;
            Guid userId = Users().GetUserId(userName);
            if (userId == Guid.Empty)
                return values;
            var rows = db.Rows("SELECT propertynames, propertyvaluesstring, propertyvaluesbinary FROM aspnet_profile WHERE userid = :userid",
                new[] { DbType.String, DbType.String, DbType.Binary }, "userid", DbType.Guid, userId);
            if (rows.Count == 0)
                return values;
            // With the layout "A:S:0:3:B:B:0:4:", Split gives 9 parts including a trailing empty
            // one. The loop reads groups at 0 and 4 and stops at 8 because 11 is not below 9. A
            // property name containing ':' would shift every later field.
            string[] names = ((string)rows[0][0]).Split(':');
            string text = (string)rows[0][1];
            byte[] binary = (byte[])rows[0][2];
            for (int i = 0; i + 3 < names.Length; i += 4)
            {
                // Stored names that are no longer in the collection are skipped.
                SettingsPropertyValue value = values[names[i]];
                if (value == null)
                    continue;
                int start = int.Parse(names[i + 2]);
                int length = int.Parse(names[i + 3]);
                // A length of -1 marks a null value, as written by SetPropertyValues.
                if (length == -1)
                    value.PropertyValue = null;
                else if (names[i + 1] == "S")
                    value.SerializedValue = text.Substring(start, length);
                else
                {
                    var bytes = new byte[length];
                    Buffer.BlockCopy(binary, start, bytes, 0, length);
                    value.SerializedValue = bytes;
                }
                // IsDirty false keeps an unchanged value from counting as modified. Deserialized
                // false makes PropertyValue be rebuilt from SerializedValue.
                value.IsDirty = false;
                value.Deserialized = false;
            }
            // Activity is updated only when a profile row was found.
            Users().UpdateLastActivityDate(userId, DateTime.Now);
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string userName = (string)context["UserName"];
            // A context without IsAuthenticated is treated as authenticated.
            bool isAuthenticated = context["IsAuthenticated"] == null || (bool)context["IsAuthenticated"];
            if (string.IsNullOrEmpty(userName) || collection.Count == 0)
                return;
            var names = new StringBuilder();
            var text = new StringBuilder();
            var binary = new MemoryStream();
            bool any = false;
            foreach (SettingsPropertyValue value in collection)
            {
                // An anonymous user saves only properties whose AllowAnonymous attribute is true.
                // A missing attribute counts as false.
                if (!isAuthenticated && !(bool)(value.Property.Attributes["AllowAnonymous"] ?? false))
                    continue;
                // Values that were never changed and still hold their default are not written.
                if (!value.IsDirty && value.UsingDefaultValue)
                    continue;
                any = true;
                object serialized = value.SerializedValue;
                if (serialized == null)
                    names.Append(value.Name).Append(":S:0:-1:");
                else if (serialized is string)
                {
                    // Offsets are taken before appending. Saving "ab" as P and then "cde" as Q
                    // gives "P:S:0:2:Q:S:2:3:" and the text "abcde".
                    names.Append(value.Name).Append(":S:").Append(text.Length).Append(':').Append(((string)serialized).Length).Append(':');
                    text.Append((string)serialized);
                }
                else
                {
                    var bytes = (byte[])serialized;
                    names.Append(value.Name).Append(":B:").Append(binary.Length).Append(':').Append(bytes.Length).Append(':');
                    binary.Write(bytes, 0, bytes.Length);
                }
            }
            // With nothing to write, the stored row is left as it is.
            if (!any)
                return;
            Guid userId = Users().GetOrCreateUserId(userName, !isAuthenticated);
            DateTime now = DateTime.Now;
            // The row is replaced whole. Properties skipped above are not carried over from the
            // previous row.
            db.Execute("DELETE FROM aspnet_profile WHERE userid = :userid", "userid", DbType.Guid, userId);
            db.Execute("INSERT INTO aspnet_profile (userid, propertynames, propertyvaluesstring, propertyvaluesbinary, lastupdateddate) VALUES (:userid, :propertynames, :propertyvaluesstring, :propertyvaluesbinary, :lastupdateddate)",
                "userid", DbType.Guid, userId, "propertynames", DbType.String, names.ToString(), "propertyvaluesstring", DbType.String, text.ToString(),
                "propertyvaluesbinary", DbType.Binary, binary.ToArray(), "lastupdateddate", DbType.DateTime, now);
            Users().UpdateLastActivityDate(userId, now);
        }

        /// <summary>
        /// Anonymous and Authenticated share one clause. Find binds :isanonymous to true or false,
        /// and All adds no clause.
        /// </summary>
        private string Condition(ProfileAuthenticationOption option)
        {
            switch (option)
            {
                case ProfileAuthenticationOption.Anonymous:
                    return " AND u.isanonymous = :isanonymous";
                case ProfileAuthenticationOption.Authenticated:
                    return " AND u.isanonymous = :isanonymous";
            }
            return "";
        }

        // The profiles of the application matching the option, the user name pattern and the inactivity date.
        private ProfileInfoCollection Find(ProfileAuthenticationOption option, string usernameToMatch, DateTime? inactiveSince, int pageIndex, int pageSize, out int totalRecords)
        {
            var parameters = new List<object> { "applicationname", DbType.String, applicationName };
            // The inner join lists only users that have a profile row.
            string sql = "SELECT u.username, u.isanonymous, u.lastactivitydate, p.lastupdateddate, p.propertynames FROM aspnet_users u, aspnet_profile p WHERE p.userid = u.userid AND u.applicationname = :applicationname" + Condition(option);
            if (option != ProfileAuthenticationOption.All)
                parameters.AddRange(new object[] { "isanonymous", DbType.Boolean, option == ProfileAuthenticationOption.Anonymous });
            if (usernameToMatch != null)
            {
                sql += " AND LOWER(u.username) LIKE :username";
                parameters.AddRange(new object[] { "username", DbType.String, usernameToMatch.ToLowerInvariant() });
            }
            if (inactiveSince != null)
            {
                sql += " AND u.lastactivitydate <= :inactivesince";
                parameters.AddRange(new object[] { "inactivesince", DbType.DateTime, inactiveSince.Value });
            }
            // Parameters are passed as consecutive name, type and value triples, in the order the
            // clauses were added.
            var rows = db.Rows(sql + " ORDER BY u.username", new[] { DbType.String, DbType.Boolean, DbType.DateTime, DbType.DateTime, DbType.String }, parameters.ToArray());
            totalRecords = rows.Count;
            var profiles = new ProfileInfoCollection();
            // Paging happens in memory over all matching rows. The size reported is the length of
            // the propertynames text.
            for (int i = pageIndex * pageSize; i < rows.Count && i < (pageIndex + 1) * pageSize; i++)
                profiles.Add(new ProfileInfo((string)rows[i][0], (bool)rows[i][1], (DateTime)rows[i][2], (DateTime)rows[i][3], ((string)rows[i][4]).Length));
            return profiles;
        }

        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find(authenticationOption, null, null, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find(authenticationOption, null, userInactiveSinceDate, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find(authenticationOption, usernameToMatch, null, pageIndex, pageSize, out totalRecords);
        }

        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find(authenticationOption, usernameToMatch, userInactiveSinceDate, pageIndex, pageSize, out totalRecords);
        }

        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            int total;
            // pageSize 0 builds no ProfileInfo and only fills the count.
            Find(authenticationOption, null, userInactiveSinceDate, 0, 0, out total);
            return total;
        }

        public override int DeleteProfiles(string[] usernames)
        {
            int deleted = 0;
            DbUsersProvider users = Users();
            foreach (string userName in usernames)
            {
                // Unknown names are skipped. The result counts deleted profile rows, not names.
                Guid userId = users.GetUserId(userName);
                if (userId != Guid.Empty)
                    deleted += db.Execute("DELETE FROM aspnet_profile WHERE userid = :userid", "userid", DbType.Guid, userId);
            }
            return deleted;
        }

        public override int DeleteProfiles(ProfileInfoCollection profiles)
        {
            var names = new List<string>();
            foreach (ProfileInfo profile in profiles)
                names.Add(profile.UserName);
            return DeleteProfiles(names.ToArray());
        }

        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate)
        {
            int total;
            // pageIndex 0 with int.MaxValue covers every row, since (0 + 1) * int.MaxValue does
            // not overflow. The profiles are then deleted by user name.
            return DeleteProfiles(Find(authenticationOption, null, userInactiveSinceDate, 0, int.MaxValue, out total));
        }
    }
}
