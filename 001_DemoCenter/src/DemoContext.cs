/*
 * Holds the Salesforce connection state for the application. ApplyConnectionString builds a
 * connection string from separate fields, opens a SalesforceConnection and derives an entity-model
 * connection string from it, while GetConnectionStringValues splits the stored string back into
 * those fields. LoadState and SaveState persist only the connection string, encrypted for the
 * current Windows user, in an XML file under the roaming application data folder. LoadState
 * restores the string without opening anything, so GetConnection, GetEntities and the cache
 * methods need a prior successful ApplyConnectionString.
 */
namespace DemoCenter
{
    using System;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.IO;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using Devart.Data;
    using Devart.Data.Salesforce;
    using Entity;

    public sealed class DemoContext
    {
        /// <summary>
        /// Provider connection string last applied or loaded from settings; it is null or empty
        /// until one of those sets it.
        /// </summary>
        private string connStr;
        /// <summary>
        /// Entity connection string wrapping connStr; it is set only by ApplyConnectionString, so
        /// GetEntities before that passes null.
        /// </summary>
        private string model1ConnStr;
        /// <summary>
        /// Open connection owned by this instance; a replaced connection is closed by
        /// ApplyConnectionString.
        /// </summary>
        private SalesforceConnection connection;
        /// <summary>
        /// Cached result of the edition probe; null means not yet probed.
        /// </summary>
        private bool? isProfessional;

        public DemoContext()
        {
            // Runs on every construction, but it changes the process-wide ServicePointManager
            // setting, not per-instance state.
            EnableTls11And12();
        }

        public bool IsProfessionalEdition()
        {
            if (!this.isProfessional.HasValue)
            {
                // Set to false before probing, so a thrown exception leaves false cached and the
                // probe is not retried.
                this.isProfessional = false;

                try
                {
                    IServiceProvider providerFactory = SalesforceProviderFactory.Instance;
                    if (providerFactory != null)
                    {
                        object dbProviderServices = providerFactory.GetService(typeof(DbProviderServices));
		                // The result is true only when the provider factory supplies a
		                // DbProviderServices service.
		                isProfessional = dbProviderServices != null;
                    }
                }
                catch (Exception)
                {
                }
            }

            return this.isProfessional.Value;
        }

        public void ApplyConnectionString(string serverUrl, string user, string password, string securityToken, string proxyAddress)
        {
            var cs = new SalesforceConnectionStringBuilder();
            cs.Host = serverUrl;
            cs.UserId = user;
            cs.Password = password;
            cs.SecurityToken = securityToken;
            if (!string.IsNullOrEmpty(proxyAddress))
            {
                var uri = new Uri(proxyAddress);
                cs.ProxyHost = Uri.UnescapeDataString(uri.Host);
                cs.ProxyPort = uri.Port;
                var userName = uri.UserInfo;
                var i = userName.IndexOf(':');
                // A colon at position 0 is not treated as a separator, so the whole user info
                // string becomes the user.
                if (i > 0)
                {
                    cs.ProxyUser = Uri.UnescapeDataString(userName.Substring(0, i));
                    cs.ProxyPassword = Uri.UnescapeDataString(userName.Substring(i + 1));
                }
                else
                {
                    cs.ProxyUser = Uri.UnescapeDataString(userName);
                }
            }

            // Reapplying the same settings, compared case-insensitively, keeps the existing open
            // connection instead of reconnecting.
            if (this.connection != null && string.Equals(this.connStr, cs.ConnectionString, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            this.connStr = cs.ConnectionString;
            var conn = new SalesforceConnection(this.connStr);
            // The new connection is opened before the old one is closed, so the connection field
            // is replaced only after Open succeeds.
            conn.Open();
            if (this.connection != null)
            {
                this.connection.Close();
            }

            this.connection = conn;
            
            // Points the entity model at its csdl, ssdl and msl resources and embeds the provider
            // string in quotes for GetEntities.
            this.model1ConnStr = string.Format("metadata=res://*/DemoCenter.Entity.Model1.Model1.csdl|res://*/DemoCenter.Entity.Model1.Model1.ssdl|res://*/DemoCenter.Entity.Model1.Model1.msl;provider=Devart.Data.Salesforce;provider connection string=\"{0}\"", connStr);
        }

        public void GetConnectionStringValues(out string serverUrl, out string user, out string password, out string securityToken, out string proxyAddress)
        {
            if (!string.IsNullOrEmpty(this.connStr))
            {
                try
                {
                    var cs = new SalesforceConnectionStringBuilder(this.connStr);
                    serverUrl = cs.Host;
                    user = cs.UserId;
                    password = cs.Password;
                    securityToken = cs.SecurityToken;
                    if (!string.IsNullOrEmpty(cs.ProxyHost) && !string.IsNullOrEmpty(cs.ProxyUser))
                    {
                        if (string.IsNullOrEmpty(cs.ProxyPassword))
                        {
                            proxyAddress = string.Format("http://{0}@{1}:{2}", Uri.EscapeDataString(cs.ProxyUser), Uri.EscapeDataString(cs.ProxyHost), cs.ProxyPort);
                        }
                        else
                        {
                            proxyAddress = string.Format(
                                "http://{0}:{1}@{2}:{3}",
                                Uri.EscapeDataString(cs.ProxyUser),
                                Uri.EscapeDataString(cs.ProxyPassword),
                                Uri.EscapeDataString(cs.ProxyHost),
                                cs.ProxyPort);
                        }
                    }
                    else
                    {
                        proxyAddress = null;
                    }
                    // Returning here skips the defaults below; a stored string the builder rejects
                    // falls through to them instead.
                    return;
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }

            // Defaults used when nothing is stored or the stored string cannot be parsed; the out
            // parameters must be assigned on every path.
            serverUrl = "login.salesforce.com";
            user = password = securityToken = proxyAddress = null;
        }

        public SalesforceConnection GetConnection()
        {
            return this.connection;
        }
        
        public SfEntities GetEntities()
        {
            var entities = new SfEntities(this.model1ConnStr);
            // Lazy loading is turned off, so callers must load related data explicitly.
            entities.ContextOptions.LazyLoadingEnabled = false;
            return entities;
        }

        public void LoadState()
        {
            var settingsFilePath = this.GetSettingsFilePath();
            if (File.Exists(settingsFilePath))
            {
                try
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.Load(settingsFilePath);
                    // Only a document with a single top-level node is read, so one that also holds
                    // a declaration or comment is ignored.
                    if (xmlDoc.ChildNodes.Count == 1)
                    {
                        var settingsElement = (XmlElement)xmlDoc.ChildNodes[0];
                        for (int i = 0; i < settingsElement.ChildNodes.Count; i++)
                        {
                            // A non-element child makes this cast throw, which the catch below
                            // absorbs, leaving connStr as it was before that element.
                            var elem = (XmlElement)settingsElement.ChildNodes[i];
                            if (elem.Name == "ConnectionString" && !string.IsNullOrEmpty(elem.InnerText))
                            {
                                // A value that cannot be decrypted for the current user sets
                                // connStr to null, so GetConnectionStringValues then returns
                                // defaults.
                                this.connStr = this.DecryptString(elem.InnerText);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public void SaveState()
        {
            var settingsFilePath = this.GetSettingsFilePath();
            var directoryPath = Path.GetDirectoryName(settingsFilePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var xmlDoc = new XmlDocument();
            var settingsElement = xmlDoc.CreateElement("Settings");
            xmlDoc.AppendChild(settingsElement);

            var connectionStringElement = xmlDoc.CreateElement("ConnectionString");
            settingsElement.AppendChild(connectionStringElement);

            // An empty or missing connection string is saved as an empty element, which LoadState
            // skips.
            if (!string.IsNullOrEmpty(this.connStr))
            {
                connectionStringElement.InnerText = this.EncryptString(this.connStr);
            }

            xmlDoc.Save(settingsFilePath);
        }

        public void CreateOrEnableCache(string tableName)
        {
            // Requires an open connection from ApplyConnectionString; otherwise this dereferences
            // null.
            var cache = this.connection.Cache;
            if (!cache.Exists(tableName))
            {
                // An existing cache entry is re-enabled rather than recreated.
                cache.Create(tableName, 0, RefreshIntervalUnit.Hours, false);
            }
            else
            {
                cache.Enable(tableName);
            }
        }

        public void DisableCacheIfExist(string tableName)
        {
            var cache = this.connection.Cache;
            // Disables only; a missing cache entry is not an error and nothing is created.
            if (cache.Exists(tableName))
            {
                cache.Disable(tableName);
            }
        }

        private string GetSettingsFilePath()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = Path.Combine(path, @"Devart\Salesforce\DemoCenter\Settings.xml");
            return path;
        }

        private string EncryptString(string connStr)
        {
            try
            {
                var buffer = Encoding.UTF8.GetBytes(connStr);
                // Windows data protection scoped to the current user, so only the same user
                // account can decrypt the saved value.
                buffer = ProtectedData.Protect(buffer, null, DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(buffer);
            }
            catch (Exception ex)
            {
                // These listed failures return null instead of throwing; any other exception is
                // rethrown unchanged.
                if (ex is ArgumentException || ex is CryptographicException || ex is NotSupportedException || ex is OutOfMemoryException || ex is DecoderFallbackException || ex is FormatException)
                {
                    return null;
                }

                throw;
            }
        }

        private string DecryptString(string connStr)
        {
            try
            {
                var buffer = Convert.FromBase64String(connStr);
                buffer = ProtectedData.Unprotect(buffer, null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(buffer);
            }
            catch (Exception ex)
            {
                // Same filter as EncryptString: bad Base64 or data protected for another user
                // yields null.
                if (ex is ArgumentException || ex is CryptographicException || ex is NotSupportedException || ex is OutOfMemoryException || ex is DecoderFallbackException || ex is FormatException)
                {
                    return null;
                }

                throw;
            }
        }

        private void EnableTls11And12()
        {
            try
            {
                var protocol = ServicePointManager.SecurityProtocol;
                // Only these three exact settings are upgraded; any other combination, including
                // one already holding a newer protocol, is left alone.
                if (protocol == (SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls)
                    || protocol == SecurityProtocolType.Tls || protocol == SecurityProtocolType.Ssl3)
                {
                    // The new value starts from Tls alone, dropping Ssl3.
                    var newProtocol = SecurityProtocolType.Tls;
                    var enumType = typeof(SecurityProtocolType);
                    var enumValues = enumType.GetEnumValues();
                    foreach (var enumValue in enumValues)
                    {
                        // Tls11 is added only when some enum member has the integer value 768, and
                        // Tls12 only when one has 3072.
                        var val = (int)enumValue;
                        if (val == 768)
                        {
                            newProtocol |= SecurityProtocolType.Tls11;
                        }
                        else if (val == 3072)
                        {
                            newProtocol |= SecurityProtocolType.Tls12;
                        }
                    }

                    // Applies to all later connections in the process, not just this instance's.
                    ServicePointManager.SecurityProtocol = newProtocol;
                }
            }
            catch
            {
            }
        }
    }
}
