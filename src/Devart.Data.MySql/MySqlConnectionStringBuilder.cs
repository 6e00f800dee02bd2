using System;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Common;

namespace Devart.Data.MySql
{
    public enum MySqlProtocol
    {
        Tcp,
        Ssl,
        Ssh,
        Http
    }

    // The options of a MySQL connection string; each keyword is kept under its canonical name, synonyms
    // (Server, Uid, Pwd, ...) map to it.
    public class MySqlConnectionStringBuilder : ConnectionStringBuilderBase
    {
        /// <summary>
        /// Case-insensitive map from every accepted keyword to its canonical name. Values are
        /// stored only under canonical names.
        /// </summary>
        private static readonly Dictionary<string, string> keywords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static MySqlConnectionStringBuilder()
        {
            foreach (string name in new[] { "Host", "Port", "User Id", "Password", "Database", "Connection Timeout", "Default Command Timeout",
                "Pooling", "Min Pool Size", "Max Pool Size", "Connection Lifetime", "Character Set", "Unicode", "Protocol", "Persist Security Info",
                "SSL CA Cert", "SSL Cert", "SSL Key", "SSL Cipher List", "SSH Host", "SSH Port", "SSH User", "SSH Password", "SSH Private Key",
                "SSH Passphrase", "SSH Authentication Type", "Proxy Host", "Proxy Port", "Proxy User", "Proxy Password" })
                keywords[name] = name;
            // "server=h;UID=u" is stored as Host=h and User Id=u.
            keywords["Server"] = keywords["Data Source"] = "Host";
            keywords["Uid"] = keywords["User"] = keywords["UserId"] = keywords["User Name"] = "User Id";
            keywords["Pwd"] = "Password";
            keywords["Initial Catalog"] = "Database";
            keywords["Charset"] = "Character Set";
        }

        public MySqlConnectionStringBuilder()
        {
        }

        public MySqlConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// A keyword outside the map throws ArgumentException.
        /// </summary>
        private static string Keyword(string keyword)
        {
            string name;
            if (!keywords.TryGetValue(keyword, out name))
                throw new ArgumentException(MessageResources.GetString("KeywordNotSupported", keyword));
            return name;
        }

        public override object this[string keyword]
        {
            get { return base[Keyword(keyword)]; }
            set
            {
                // Assigning null removes the key.
                if (value == null)
                    Remove(keyword);
                else
                    base[Keyword(keyword)] = value;
            }
        }

        public override bool ContainsKey(string keyword)
        {
            // ContainsKey and Remove answer false for an unknown keyword instead of throwing as
            // the indexer does.
            return keywords.ContainsKey(keyword) && base.ContainsKey(keywords[keyword]);
        }

        public override bool Remove(string keyword)
        {
            return keywords.ContainsKey(keyword) && base.Remove(keywords[keyword]);
        }

        [Category("Source")]
        public string Host { get { return GetString("Host", ""); } set { this["Host"] = value; } }
        /// <summary>
        /// The getters return their default when the key is absent, so a connection string with no
        /// port uses 3306.
        /// </summary>
        [Category("Source")]
        public int Port { get { return GetInt("Port", 3306); } set { this["Port"] = value; } }
        [Category("Security")]
        public string UserId { get { return GetString("User Id", ""); } set { this["User Id"] = value; } }
        [Category("Security")]
        public string Password { get { return GetString("Password", ""); } set { this["Password"] = value; } }
        [Category("Security")]
        public bool PersistSecurityInfo { get { return GetBool("Persist Security Info", false); } set { this["Persist Security Info"] = value; } }
        [Category("Source")]
        public string Database { get { return GetString("Database", ""); } set { this["Database"] = value; } }
        [Category("Initialization")]
        public int ConnectionTimeout { get { return GetInt("Connection Timeout", 15); } set { this["Connection Timeout"] = value; } }
        [Category("Initialization")]
        public int DefaultCommandTimeout { get { return GetInt("Default Command Timeout", 0); } set { this["Default Command Timeout"] = value; } }
        [Category("Pooling")]
        public bool Pooling { get { return GetBool("Pooling", true); } set { this["Pooling"] = value; } }
        [Category("Pooling")]
        public int MinPoolSize { get { return GetInt("Min Pool Size", 0); } set { this["Min Pool Size"] = value; } }
        [Category("Pooling")]
        public int MaxPoolSize { get { return GetInt("Max Pool Size", 100); } set { this["Max Pool Size"] = value; } }
        [Category("Pooling")]
        public int ConnectionLifetime { get { return GetInt("Connection Lifetime", 0); } set { this["Connection Lifetime"] = value; } }
        [Category("Initialization")]
        public string Charset { get { return GetString("Character Set", ""); } set { this["Character Set"] = value; } }
        [Category("Initialization")]
        public bool Unicode { get { return GetBool("Unicode", false); } set { this["Unicode"] = value; } }

        [Category("Source")]
        public MySqlProtocol Protocol
        {
            // Read case-insensitively. An invalid stored value throws here on read, not when it is
            // set.
            get { return (MySqlProtocol)Enum.Parse(typeof(MySqlProtocol), GetString("Protocol", "Tcp"), true); }
            set { this["Protocol"] = value.ToString(); }
        }

        [Category("SSL Options")]
        public string SslCACert { get { return GetString("SSL CA Cert", ""); } set { this["SSL CA Cert"] = value; } }
        [Category("SSL Options")]
        public string SslCert { get { return GetString("SSL Cert", ""); } set { this["SSL Cert"] = value; } }
        [Category("SSL Options")]
        public string SslKey { get { return GetString("SSL Key", ""); } set { this["SSL Key"] = value; } }
        [Category("SSL Options")]
        public string SslCipherList { get { return GetString("SSL Cipher List", ""); } set { this["SSL Cipher List"] = value; } }
        [Category("SSH Options")]
        public string SshHost { get { return GetString("SSH Host", ""); } set { this["SSH Host"] = value; } }
        [Category("SSH Options")]
        public int SshPort { get { return GetInt("SSH Port", 22); } set { this["SSH Port"] = value; } }
        [Category("SSH Options")]
        public string SshUser { get { return GetString("SSH User", ""); } set { this["SSH User"] = value; } }
        [Category("SSH Options")]
        public string SshPassword { get { return GetString("SSH Password", ""); } set { this["SSH Password"] = value; } }
        [Category("SSH Options")]
        public string SshPrivateKey { get { return GetString("SSH Private Key", ""); } set { this["SSH Private Key"] = value; } }
        [Category("SSH Options")]
        public string SshPassphrase { get { return GetString("SSH Passphrase", ""); } set { this["SSH Passphrase"] = value; } }

        [Category("SSH Options")]
        public SshAuthenticationType SshAuthenticationType
        {
            // Spaces are removed before parsing, so a value written with spaces matches the member
            // name spelled without them.
            get { return (SshAuthenticationType)Enum.Parse(typeof(SshAuthenticationType), GetString("SSH Authentication Type", "Password").Replace(" ", ""), true); }
            set { this["SSH Authentication Type"] = value.ToString(); }
        }

        [Category("Proxy Options")]
        public string ProxyHost { get { return GetString("Proxy Host", ""); } set { this["Proxy Host"] = value; } }
        [Category("Proxy Options")]
        public int ProxyPort { get { return GetInt("Proxy Port", 3128); } set { this["Proxy Port"] = value; } }
        [Category("Proxy Options")]
        public string ProxyUser { get { return GetString("Proxy User", ""); } set { this["Proxy User"] = value; } }
        [Category("Proxy Options")]
        public string ProxyPassword { get { return GetString("Proxy Password", ""); } set { this["Proxy Password"] = value; } }
    }
}
