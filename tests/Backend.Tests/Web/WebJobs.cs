using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using Xunit;

namespace Backend.Tests.Web
{
    // The jobs of the web providers as a host runs them, the same for each database.
    internal static class WebJobs
    {
        public static NameValueCollection Config(string connectionString, params string[] more)
        {
            // applicationName "/shop" is the name the site map rows are filtered by.
            var config = new NameValueCollection { { "connectionString", connectionString }, { "applicationName", "/shop" } };
            // Extra settings come in key/value pairs. A trailing key without a value is dropped.
            for (int i = 0; i + 1 < more.Length; i += 2)
                config.Add(more[i], more[i + 1]);
            return config;
        }

        // Create, validate, find, change password, lock (two failures), unlock and delete a user.
        public static void Membership(MembershipProvider provider, string connectionString)
        {
            // Two wrong passwords lock the user. No non-alphanumeric characters are required, so
            // "secret1" is accepted. E-mails must be unique.
            provider.Initialize(null, Config(connectionString, "maxInvalidPasswordAttempts", "2", "minRequiredNonalphanumericCharacters", "0", "requiresUniqueEmail", "true"));
            MembershipCreateStatus status;
            MembershipUser user = provider.CreateUser("Alice", "secret1", "alice@example.org", null, null, true, null, out status);
            Assert.Equal(MembershipCreateStatus.Success, status);
            Assert.Equal("Alice", user.UserName);
            // User names compare case-insensitively, so "alice" clashes with "Alice".
            provider.CreateUser("alice", "secret9", "other@example.org", null, null, true, null, out status);
            Assert.Equal(MembershipCreateStatus.DuplicateUserName, status);
            // E-mails compare case-insensitively too.
            provider.CreateUser("bob", "secret9", "ALICE@example.org", null, null, true, null, out status);
            Assert.Equal(MembershipCreateStatus.DuplicateEmail, status);

            Assert.True(provider.ValidateUser("alice", "secret1"));
            Assert.False(provider.ValidateUser("alice", "secret2"));
            // The stored name keeps the case it was created with.
            Assert.Equal("Alice", provider.GetUserNameByEmail("Alice@Example.org"));
            Assert.Equal(user.ProviderUserKey, provider.GetUser(user.ProviderUserKey, false).ProviderUserKey);
            int total;
            // "ali%" is a LIKE pattern, and it matches the single user.
            Assert.Single(provider.FindUsersByName("ali%", 0, 10, out total));
            Assert.True(provider.ChangePassword("alice", "secret1", "secret2"));
            Assert.True(provider.ValidateUser("alice", "secret2"));

            // Two consecutive wrong passwords reach maxInvalidPasswordAttempts of 2.
            Assert.False(provider.ValidateUser("alice", "wrong"));
            Assert.False(provider.ValidateUser("alice", "wrong"));
            Assert.True(provider.GetUser("alice", false).IsLockedOut);
            // A locked-out user is refused even with the right password.
            Assert.False(provider.ValidateUser("alice", "secret2"));
            Assert.True(provider.UnlockUser("alice"));
            Assert.True(provider.ValidateUser("alice", "secret2"));

            // With true, the user's related data is deleted with it.
            Assert.True(provider.DeleteUser("alice", true));
            Assert.Null(provider.GetUser("alice", false));
            Assert.False(provider.ValidateUser("alice", "secret2"));
        }

        public static void Roles(RoleProvider roles, MembershipProvider membership, string connectionString)
        {
            membership.Initialize(null, Config(connectionString, "minRequiredNonalphanumericCharacters", "0"));
            roles.Initialize(null, Config(connectionString));
            MembershipCreateStatus status;
            membership.CreateUser("carol", "secret1", "carol@example.org", null, null, true, null, out status);
            roles.CreateRole("Admins");
            roles.CreateRole("Clerks");
            Assert.True(roles.RoleExists("admins"));
            // "dave" has no membership user. The role provider stores him in the role anyway.
            roles.AddUsersToRoles(new[] { "carol", "dave" }, new[] { "Admins" });
            roles.AddUsersToRoles(new[] { "Carol" }, new[] { "Clerks" });
            Assert.True(roles.IsUserInRole("CAROL", "admins"));
            // Role and user names come back in the case they were created with, in this order.
            Assert.Equal(new[] { "Admins", "Clerks" }, roles.GetRolesForUser("carol"));
            Assert.Equal(new[] { "carol", "dave" }, roles.GetUsersInRole("Admins"));

            roles.RemoveUsersFromRoles(new[] { "Carol" }, new[] { "ADMINS" });
            Assert.False(roles.IsUserInRole("carol", "Admins"));
            // "dave" is still in Admins, so a delete that must refuse populated roles throws.
            Assert.Throws<System.Configuration.Provider.ProviderException>(() => roles.DeleteRole("Admins", true));
            // With throwOnPopulatedRole false, the role is deleted together with its memberships,
            // which leaves dave with no roles.
            Assert.True(roles.DeleteRole("Admins", false));
            Assert.Equal(new[] { "Clerks" }, roles.GetAllRoles());
            Assert.Empty(roles.GetRolesForUser("dave"));
        }

        // A profile written and read back for a user, string and binary (serialized) properties.
        public static void Profile(ProfileProvider provider, string connectionString)
        {
            provider.Initialize(null, Config(connectionString));
            var properties = new SettingsPropertyCollection();
            // City defaults to "" and is stored as a string. Visits is an int[] stored in binary
            // serialized form.
            properties.Add(new SettingsProperty("City", typeof(string), null, false, "", SettingsSerializeAs.String, new SettingsAttributeDictionary(), false, false));
            properties.Add(new SettingsProperty("Visits", typeof(int[]), null, false, null, SettingsSerializeAs.Binary, new SettingsAttributeDictionary(), false, false));
            var context = new SettingsContext { { "UserName", "erin" }, { "IsAuthenticated", true } };
            // A first read gives the value collection for a profile not yet saved.
            SettingsPropertyValueCollection values = provider.GetPropertyValues(context, properties);
            values["City"].PropertyValue = "Oslo";
            values["Visits"].PropertyValue = new[] { 3, 5 };
            provider.SetPropertyValues(context, values);

            values = provider.GetPropertyValues(context, properties);
            Assert.Equal("Oslo", values["City"].PropertyValue);
            Assert.Equal(new[] { 3, 5 }, values["Visits"].PropertyValue);
            int total;
            Assert.Equal("erin", ((ProfileInfo)Assert.Single(provider.GetAllProfiles(ProfileAuthenticationOption.Authenticated, 0, 10, out total))).UserName);
            // DeleteProfiles returns the number of profiles deleted.
            Assert.Equal(1, provider.DeleteProfiles(new[] { "erin" }));
        }

        // A session created, locked, written and read back.
        public static void Session(SessionStateStoreProviderBase store, string connectionString)
        {
            store.Initialize(null, Config(connectionString));
            string id = Guid.NewGuid().ToString("N");
            // 20 is the timeout in minutes.
            store.CreateUninitializedItem(null, id, 20);
            bool locked;
            TimeSpan lockAge;
            object lockId;
            SessionStateActions actions;
            SessionStateStoreData data = store.GetItemExclusive(null, id, out locked, out lockAge, out lockId, out actions);
            // A session made by CreateUninitializedItem reports InitializeItem on its first
            // exclusive read.
            Assert.Equal(SessionStateActions.InitializeItem, actions);
            // While the first lock is held, a second exclusive read gets null and locked=true.
            Assert.Null(store.GetItemExclusive(null, id, out locked, out lockAge, out lockId, out actions));
            Assert.True(locked);
            data.Items["cart"] = "3 apples";
            store.SetAndReleaseItemExclusive(null, id, data, lockId, false);

            data = store.GetItem(null, id, out locked, out lockAge, out lockId, out actions);
            // SetAndReleaseItemExclusive released the lock, so a plain read finds the session
            // unlocked.
            Assert.False(locked);
            Assert.Equal("3 apples", data.Items["cart"]);
            store.RemoveItem(null, id, lockId, data);
            Assert.Null(store.GetItem(null, id, out locked, out lockAge, out lockId, out actions));
        }
    
        // A site map of three rows (one of another application) read as a tree, in a request as the host runs it.
        public static void SiteMap(SiteMapProvider provider, string connectionString, Action<string> execute)
        {
            // The rows go in before Initialize. Row 3 belongs to '/other' and must not appear in
            // the tree.
            execute("INSERT INTO aspnet_sitemap (id, applicationname, title, url, parent) VALUES (1, '/shop', 'Home', '~/Default.aspx', NULL)");
            execute("INSERT INTO aspnet_sitemap (id, applicationname, title, url, roles, parent) VALUES (2, '/shop', 'Orders', '~/Orders.aspx', 'Clerks,Admins', 1)");
            execute("INSERT INTO aspnet_sitemap (id, applicationname, title, url, parent) VALUES (3, '/other', 'Elsewhere', '~/Else.aspx', NULL)");
            provider.Initialize("map", Config(connectionString));
            // The provider reads the current request. HttpContext.Current is cleared in finally so
            // no later test sees this one.
            HttpContext.Current = new HttpContext(new HttpRequest("Default.aspx", "http://localhost/shop/Default.aspx", ""), new HttpResponse(System.IO.TextWriter.Null));
            try
            {
                SiteMapNode root = provider.RootNode;
                Assert.Equal("Home", root.Title);
                SiteMapNode orders = (SiteMapNode)Assert.Single(root.ChildNodes);
                Assert.Equal("Orders", orders.Title);
                // The roles column is split on commas in stored order.
                Assert.Equal(new[] { "Clerks", "Admins" }, orders.Roles.Cast<string>());
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    
        // Web Pages membership and roles joined to the database as WebSecurity.InitializeDatabaseConnection joins the
        // configured providers (a site's user table, made beforehand with an extra Email column), then accounts,
        // confirmation, a failed password, password reset and roles.
        public static string Extended(Devart.Common.Web.Providers.DbExtendedMembershipProvider membership, Devart.Common.Web.Providers.DbExtendedRoleProvider roles, string connectionString)
        {
            // No connection string is configured here; WebSecurity supplies it below.
            membership.Initialize(null, new NameValueCollection());
            roles.Initialize(null, new NameValueCollection());
            // The final true lets the provider create its tables next to SiteUsers.
            Devart.Common.Web.WebSecurity.InitializeMembershipProvider(connectionString, membership, "SiteUsers", "Id", "Name", true);
            Devart.Common.Web.WebSecurity.InitializeRoleProvider(connectionString, roles, "SiteUsers", "Id", "Name", true);
            // A refused sign-up leaves no user row.
            Assert.Throws<MembershipCreateUserException>(() => membership.CreateUserAndAccount("", "", false, null));
            Assert.Equal(-1, membership.GetUserId(""));
            // With confirmation required, a token comes back. The "EMAIL" key fills the table's
            // Email column.
            string token = membership.CreateUserAndAccount("Ann", "pass-1", true, new System.Collections.Generic.Dictionary<string, object> { { "EMAIL", "ann@example.org" } });
            // An unconfirmed account fails validation even with the right password.
            bool unconfirmed = membership.ValidateUser("ann", "pass-1");
            bool confirmed = membership.ConfirmAccount(token) && membership.ValidateUser("ann", "pass-1");
            bool wrong = membership.ValidateUser("ann", "pass-2");
            // Only the one wrong password counts, because it came after the last success.
            int failures = membership.GetPasswordFailuresSinceLastSuccess("ann");
            // 10 is the token's lifetime in minutes.
            bool reset = membership.ResetPasswordWithToken(membership.GeneratePasswordResetToken("ann", 10), "pass-2") && membership.ValidateUser("ann", "pass-2");
            roles.CreateRole("Editors");
            roles.AddUsersToRoles(new[] { "ann" }, new[] { "Editors" });
            // Role checks use "ANN" to show that user names match case-insensitively.
            return string.Format("unconfirmed={0} confirmed={1} wrong={2} failures={3} reset={4} editor={5} roles={6}",
                unconfirmed, confirmed, wrong, failures, reset, roles.IsUserInRole("ANN", "Editors"), string.Join(",", roles.GetRolesForUser("ann")));
        }
    }
}
