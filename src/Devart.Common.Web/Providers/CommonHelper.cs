using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Web.Configuration;

namespace Devart.Common.Web.Providers
{
    // Configuration helpers shared by the web providers.
    public static class CommonHelper
    {
        // The connection string of a provider's config: connectionStringName names one of <connectionStrings>;
        // connectionString gives it literally. Both attributes are taken out of config.
        public static string GetAndRemoveConnectionString(NameValueCollection config)
        {
            string name = config["connectionStringName"];
            string literal = config["connectionString"];
            config.Remove("connectionStringName");
            config.Remove("connectionString");
            if (!string.IsNullOrEmpty(name))
                return ResolveConnectionString(name);
            if (string.IsNullOrEmpty(literal))
                throw new ProviderException("The attribute 'connectionStringName' is missing or empty.");
            return literal;
        }

        // A name of <connectionStrings> gives its connection string; anything else is taken as a connection string.
        public static string ResolveConnectionString(string nameOrConnectionString)
        {
            ConnectionStringSettings settings = WebConfigurationManager.ConnectionStrings[nameOrConnectionString];
            if (settings != null)
                return settings.ConnectionString;
            if (nameOrConnectionString.IndexOf('=') < 0)
                throw new ProviderException("The connection name '" + nameOrConnectionString + "' was not found in the applications configuration or the connection string is empty.");
            return nameOrConnectionString;
        }

        // What is left in config after a provider took its attributes is unknown to it.
        public static void CheckUnrecognizedAttributes(NameValueCollection config)
        {
            if (config.Count > 0)
            {
                string key = config.GetKey(0);
                if (!string.IsNullOrEmpty(key))
                    throw new ProviderException("Attribute not recognized '" + key + "'");
            }
        }

        public static string GetAndRemove(NameValueCollection config, string name, string defaultValue)
        {
            string value = config[name];
            config.Remove(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static bool GetAndRemoveBool(NameValueCollection config, string name, bool defaultValue)
        {
            return Convert.ToBoolean(GetAndRemove(config, name, defaultValue.ToString()));
        }

        public static int GetAndRemoveInt(NameValueCollection config, string name, int defaultValue)
        {
            return Convert.ToInt32(GetAndRemove(config, name, defaultValue.ToString()));
        }

        // The application name of a provider: the configured one, else the virtual path of the application.
        public static string GetAndRemoveApplicationName(NameValueCollection config)
        {
            string name = GetAndRemove(config, "applicationName", null);
            if (name != null)
                return name;
            string path = System.Web.Hosting.HostingEnvironment.ApplicationVirtualPath;
            return string.IsNullOrEmpty(path) ? "/" : path;
        }
    }
}
