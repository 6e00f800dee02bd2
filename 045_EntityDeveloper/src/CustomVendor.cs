/*
 * Adapts a Vendor to one of a fixed set of server kinds, chosen by the ServerType given at
 * construction. That server type drives most overrides: which metadata provider factory is
 * created, which connection control is shown, how the database name is read from the connection
 * string and whether stored routines are executed. A few members key off the provider invariant
 * name instead, for parameter renaming and initial-schema rules. Lookups that can fail (database
 * name, PostgreSQL version, manifest token) catch every exception and fall back to a default
 * value.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;
using System.Data.Objects.DataClasses;
using System.Data.Objects;

namespace EntityDeveloper {
    public class CustomVendor : Vendor {

        /// <summary>
        /// Set once in the constructor; every server-type switch below reads it.
        /// </summary>
        private ServerType serverType;
        /// <summary>
        /// Lazily filled cache behind MetaDataProviderFactory; it stays null for server types the
        /// switch does not list.
        /// </summary>
        private IMetaDataProviderFactory metaDataProviderFactory;

        public CustomVendor(string invariantName, ServerType serverType, string connectionString)
            : base(invariantName, connectionString) {

            this.serverType = serverType;
        }

        public override ServerType ServerType {
            get {
                return serverType; 
            }
        }

        /// <summary>
        /// Returns the database name from the connection string. For Firebird the stored path is
        /// reduced to its bare file name, so a Database value of C:\data\emp.fdb yields emp, and
        /// Initial Catalog is tried when Database is absent. Other types return the Database value
        /// as is. A present key holding null yields null, while a missing key, a null builder or
        /// any exception (such as a non-string value failing the cast) yields an empty string.
        /// </summary>
        public override string GetConnectionStringDatabase()
        {            
            try
            {
                if (this.ServerType == ServerType.Firebird)
                {
                    if (connectionStringBuilder != null && connectionStringBuilder.ContainsKey("Database"))
                    {
                        return 
                            connectionStringBuilder["Database"] != null ? 
                                Path.GetFileNameWithoutExtension((string)connectionStringBuilder["Database"]) : null;
                    }
                    if (connectionStringBuilder != null && connectionStringBuilder.ContainsKey("Initial Catalog"))
                    {
                        return
                            connectionStringBuilder["Initial Catalog"] != null ?
                                Path.GetFileNameWithoutExtension((string)connectionStringBuilder["Initial Catalog"]) : null;
                    }
                }
                // Firebird also reaches this check when neither key is present; it then finds
                // nothing and falls through to the empty string.
                if (connectionStringBuilder != null && connectionStringBuilder.ContainsKey("Database"))
                {
                    return
                        connectionStringBuilder["Database"] != null ?
                            (string)connectionStringBuilder["Database"] : null;
                }
            }
            catch
            {}

            return ""; 
        }
        
        /// <summary>
        /// Creates the factory on first access and reuses it afterwards. For a server type with no
        /// case the result is null, and the switch runs again on the next access.
        /// </summary>
        protected override IMetaDataProviderFactory MetaDataProviderFactory {
            get {
                if (metaDataProviderFactory == null) {
                    switch (serverType){
                        case ServerType.Oracle:
                            metaDataProviderFactory = new OracleMetaDataProviderFactory();
                            break;
                        case ServerType.PostgreSQL:
                            metaDataProviderFactory = new PgSqlMetaDataProviderFactory();
                            break;
                        case ServerType.MySQL:
                            metaDataProviderFactory = new MySqlMetaDataProviderFactory();
                            break;
                        case ServerType.SQLite:
                            metaDataProviderFactory = new SQLiteMetaDataProviderFactory();
                            break;
                        case ServerType.SQLServer:
                            metaDataProviderFactory = new SqlServerMetaDataProviderFactory();
                            break;
                        case ServerType.SQLServerCE:
                            metaDataProviderFactory = new SqlServerCeMetaDataProviderFactory();
                            break;
                        case ServerType.Salesforce:
                            metaDataProviderFactory = new SalesforceMetaDataProviderFactory();
                            break;
                        case ServerType.Firebird:
                            metaDataProviderFactory = new FirebirdMetaDataProviderFactory();
                            break;
                        case ServerType.DB2:
                            metaDataProviderFactory = new DB2MetaDataProviderFactory();
                            break;                        
                    }                    
                }
                return metaDataProviderFactory;
            }
        }

        /// <summary>
        /// Builds a new connection control on every call, passing this vendor to it; a server type
        /// with no case throws ArgumentException.
        /// </summary>
        public override UserControl GetConnectionFrame(){
            switch (serverType) {
                case ServerType.Oracle:
                    return new OracleConnectionUIControl(this);
                case ServerType.PostgreSQL:
                    return new PgSqlConnectionUIControl(this);
                case ServerType.MySQL:
                    return new MySqlConnectionUIControl(this);
                case ServerType.SQLite:
                    return new SQLiteConnectionUIControl(this);
                case ServerType.SQLServer:
                    return new SqlConnectionUIControl(this);
                case ServerType.SQLServerCE:
                    return new SqlCeConnectionUIControl(this);
                case ServerType.Salesforce:
                    return new SalesforceConnectionUIControl(this);
                case ServerType.Firebird:
                    return new FirebirdConnectionUIControl(this);
                case ServerType.DB2:
                    return new DB2ConnectionUIControl(this);
            }
            
            throw new ArgumentException();
        }
           
        /// <summary>
        /// Only PostgreSQL reads the version itself: it runs SELECT version() on the current
        /// connection, normalizes the text with ServerInfo.NormalizeServerVersion, parses it into a
        /// Version and caches it. Any failure (no usable connection, a null scalar, unparsable
        /// text) leaves the value null, so the query is tried again on the next read. Other types
        /// defer to the base.
        /// </summary>
        public override Version ServerVersion {
            get {
                if (serverType == ServerType.PostgreSQL) {
                    if (serverVersion == null) {
                        try {
                            DbCommand cmd = connection.CreateCommand();
                            cmd.CommandText = "SELECT version()";
                            string ver = ServerInfo.NormalizeServerVersion(cmd.ExecuteScalar().ToString());                             
                            serverVersion = new Version(ver);
                        }
                        catch{
                            serverVersion = null;
                        }
                    }
                    return serverVersion;
                }

                return base.ServerVersion;
            }   
        }       

        /// <summary>
        /// Firebird executes a routine only when it is a DbFunction, DB2 never does, and every
        /// other type uses the base rule.
        /// </summary>
        protected override bool NeedExecuteProcedure(DbProcedureBase procedure) {
            if (this.ServerType == ServerType.Firebird) {
                return (procedure as DbFunction) != null; 
            } else
                if (this.ServerType == ServerType.DB2){
                    return false;
            } else {
                return base.NeedExecuteProcedure(procedure);
            }
        }
        
        public override string LinqConnectClassName {
            get {
                return "";
            }
        }

        public override string LinqConnectClassAssembly {
            get {
                return "";
            }
        }
        
        /// <summary>
        /// Asks the provider's own DbProviderServices for the token. The vendor registered under
        /// the same invariant name is looked up, its ProviderFactory is queried as an
        /// IServiceProvider, and the services compute the token from this vendor's Connection. When
        /// the invariant name or connection string is empty, the factory offers no such service, or
        /// any step throws, defaultProviderManifestToken is returned.
        /// </summary>
        public override string GetProviderManifestToken(Version efVersion) {
            if (!string.IsNullOrEmpty(InvariantName) && !string.IsNullOrEmpty(connection.ConnectionString)) {
                // ask the provider services for the manifest token
                try {
                    Vendor vendor = ProvidersManager.GetVendor(InvariantName, "");
                    IServiceProvider prov = vendor.ProviderFactory as IServiceProvider;
                    if (prov != null) {
                        DbProviderServices providerServices = prov.GetService(typeof(DbProviderServices)) as DbProviderServices;
                        if (providerServices != null)
                            return providerServices.GetProviderManifestToken(this.Connection);
                    }
                }
                catch {}
            }
            return defaultProviderManifestToken;
        }
        
        protected override void PreProcessProcedureCommand(System.Data.Common.DbCommand command) {
            
            if (InvariantName == "MySql.Data.MySqlClient") {
                foreach (DbParameter param in command.Parameters) {
                    param.ParameterName = param.ParameterName.Replace("@@", "@");
                }
            }
        }

        /// <summary>
        /// SQL Server always reports an empty initial schema. For the two DB2 invariant names the
        /// schema counts as empty when the Current Schema entry is null or an empty string.
        /// Otherwise, and for all other types, the base decides.
        /// </summary>
        public override bool IsEmptyInitialSchema {
            get {
                if (serverType == ServerType.SQLServer)
                    return true;

                if (InvariantName == "IBM.Data.DB2" || InvariantName == "Devart.Data.DB2") {
                    if (connectionStringBuilder["Current Schema"] == null || ((string)connectionStringBuilder["Current Schema"]) == "")
                        return true;
                }
                
                return base.IsEmptyInitialSchema;
            }
        }
        
        /// <summary>
        /// Only the two DB2 invariant names are allowed an empty initial schema outright; all
        /// others defer to the base.
        /// </summary>
        public override bool IsInitialSchemaCanBeEmpty {
            get {
                if (InvariantName == "IBM.Data.DB2" || InvariantName == "Devart.Data.DB2") {
                    return true;
                }
                
                return base.IsInitialSchemaCanBeEmpty;
            }
        }
        
        /// <summary>
        /// Accepts any token, null or empty included, without inspecting it.
        /// </summary>
        public override bool IsValidProviderManifestToken(string providerManifestToken) { 
            return true;
        }
    }
}
