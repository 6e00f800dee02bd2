/*
 * Turns a connection string into Sugar-specific settings on top of the common REST options. A
 * static table maps each accepted alias, such as "host", "uid" or "pwd", to one canonical key. The
 * constructor reads values by those canonical keys, with defaults of an empty string or false. The
 * copy constructor and Clone copy all seven fields, and Equals and GetHashCode combine those
 * fields with the base options; ToString(true) removes the password keywords unless persist
 * security info is on.
 */
namespace Devart.Data.Sugar
{
    using System.Collections;
    using Devart.Common;
    using Devart.Connectivity;

    internal sealed class SugarConnectionOptions : RestConnectionOptions
    {
        /// <summary>
        /// Shared by all instances and filled once by the static constructor; it is passed to the
        /// base constructor along with each connection string.
        /// </summary>
        private static readonly Hashtable keywords = Utils.CreateHashtable(true);

        private string server;

        private string userId;

        private string password;

        private string platform;

        private bool ignoreCertificateUntrusted;

        private bool ignoreCertificateNameMismatch;

        private bool useEmailRelationship;


        static SugarConnectionOptions()
        {
            // The common keywords go in first. Hashtable.Add throws on a duplicate key, so a Sugar
            // alias that collides with a common keyword would make type initialization fail.
            RestConnectionOptions.AddCommonKeywords(keywords);
            keywords.Add("server", "server");
            keywords.Add("host", "server");
            keywords.Add("user id", "user id");
            keywords.Add("userid", "user id");
            keywords.Add("user", "user id");
            keywords.Add("uid", "user id");
            keywords.Add("password", "password");
            keywords.Add("pwd", "password");
            keywords.Add("platform", "platform");
            // The camel-case form and the spaced form of each certificate option map to the same
            // canonical key.
            keywords.Add("ignoreCertificateUntrusted", "ignore certificate untrusted");
            keywords.Add("ignore certificate untrusted", "ignore certificate untrusted");
            keywords.Add("ignoreCertificateNameMismatch", "ignore certificate name mismatch");
            keywords.Add("ignore certificate name mismatch", "ignore certificate name mismatch");
            keywords.Add("useemailrelationship", "use email relationship");
            keywords.Add("use email relationship", "use email relationship");
        }

        public SugarConnectionOptions(string connectionString)
            : base(connectionString, keywords)
        {
            // The server value is passed through UrlUtils.GetBaseUrl with "rest/v10" before it is
            // stored; SugarConnection2.GetBaseUrl then appends "rest/v10" to the result.
            this.server = UrlUtils.GetBaseUrl(this.ConvertValueToString("server", ""), "rest/v10");
            // Missing string keys become "", so these fields are not null when read from a
            // connection string.
            this.userId = this.ConvertValueToString("user id", "");
            this.password = this.ConvertValueToString("password", "");
            this.platform = this.ConvertValueToString("platform", "");
            // Missing boolean keys default to false.
            this.ignoreCertificateUntrusted = this.ConvertValueToBoolean("ignore certificate untrusted", false);
            this.ignoreCertificateNameMismatch = this.ConvertValueToBoolean("ignore certificate name mismatch", false);
            this.useEmailRelationship = this.ConvertValueToBoolean("use email relationship", false);
        }

        public SugarConnectionOptions(SugarConnectionOptions options)
            : base(options)
        {
            // Copies the parsed fields directly instead of reading the connection string again.
            this.server = options.server;
            this.userId = options.userId;
            this.password = options.password;
            this.platform = options.platform;
            this.ignoreCertificateUntrusted = options.ignoreCertificateUntrusted;
            this.ignoreCertificateNameMismatch = options.ignoreCertificateNameMismatch;
            this.useEmailRelationship = options.useEmailRelationship;
        }

        public override object Clone()
        {
            return new SugarConnectionOptions(this);
        }

        public string GetServerAddress()
        {
            return this.server;
        }

        public string GetUserId()
        {
            return this.userId;
        }

        public string GetPassword()
        {
            return this.password;
        }

        public string GetPlatform()
        {
            return this.platform;
        }

        public bool GetIgnoreCertificateUntrusted()
        {
            return this.ignoreCertificateUntrusted;
        }

        public bool GetIgnoreCertificateNameMismatch()
        {
            return this.ignoreCertificateNameMismatch;
        }

        public bool GetUseEmailRelationship()
        {
            return this.useEmailRelationship;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SugarConnectionOptions;
            if (other == null)
                return false;
            // Both objects must be SugarConnectionOptions, the base options must be equal, and all
            // seven fields must match. String fields use ordinal ==, so "User" and "user" differ.
            return base.OptionsEqual(obj)
                && this.server == other.server
                && this.userId == other.userId
                && this.password == other.password
                && this.platform == other.platform
                && this.useEmailRelationship == other.useEmailRelationship
                && this.ignoreCertificateUntrusted == other.ignoreCertificateUntrusted
                && this.ignoreCertificateNameMismatch == other.ignoreCertificateNameMismatch;
        }

        public override string ToString(bool hidePassword)
        {
            // Passwords are hidden only when asked and persist security info is off. The work is
            // done on a copy, so this instance keeps its keywords, and both the proxy password and
            // "Password" are removed.
            if (hidePassword && !base.GetPersistSecurityInfo())
            {
                var copy = new SugarConnectionOptions(this);
                copy.RemoveKeyword(ProxyOptions.ProxyPasswordKeyword);
                return copy.RemoveKeyword("Password");
            }
            return base.ToString();
        }

        public override int GetHashCode()
        {
            // The field hashes are combined with bitwise OR, so options that are equal under
            // Equals also produce equal hashes.
            return base.GetOptionsHashCode()
                | this.server.GetHashCode()
                | this.userId.GetHashCode()
                | this.password.GetHashCode()
                | this.platform.GetHashCode()
                | this.useEmailRelationship.GetHashCode()
                | this.ignoreCertificateUntrusted.GetHashCode()
                | this.ignoreCertificateNameMismatch.GetHashCode();
        }
    }
}
