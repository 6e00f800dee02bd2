/*
 * Implements the ADO.NET connection for Salesforce on top of a shared driver and a base connection
 * class. Settings are read from the parsed connection string options and written back through
 * ChangeOption, which rebuilds the whole connection string. Setters for credentials and proxy
 * settings close the connection first, and changing the host while open closes and reopens it.
 * Header and proxy options are built lazily as objects whose change events flow back into the
 * connection string. Helpers for metadata, picklists, changed ids and object lists need an open
 * connection and use the API of the inner connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Text;

using Devart.Common;
using Devart.Data;

namespace Devart.Data.Salesforce
{
    [LicenseProviderAttribute(typeof(CRLicenseProvider))]
    [Designer("Devart.Data.Salesforce.Design.SalesforceConnectionDesigner, Devart.Data.Salesforce.Design")]
    [DesignerSerializer("Devart.Data.Salesforce.Design.SalesforceConnectionSerializer, Devart.Data.Salesforce.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [ToolboxBitmap(typeof(SalesforceConnection), "Images.SalesforceConnection.bmp")]
    [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    [Description("SalesforceConnection_Description")]
    public partial class SalesforceConnection : DbConnectionBase, IDbConnection, ICloneable
    {
        internal const int DefaultTimeout = 60;

        /// <summary>
        /// Runs once before the type is first used, so startup initialization is done before any
        /// connection is built.
        /// </summary>
        static SalesforceConnection()
        {
            SalesforceStartup.EnsureInitialized();
        }
 
        //------------------------------------------------------------------------------

        public SalesforceConnection()
            : base(SalesforceDriver.SingletonInstance)
        {
            // At design time the license is checked when the component is created; at run time the
            // check happens in Open.
            if(LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                LicenseManager.IsValid(typeof(SalesforceConnection));
        }

        public SalesforceConnection(string connectionString)
            : this()
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Used by Clone. The header options, proxy options and cache fields are not copied, so the
        /// clone rebuilds them from its own settings on first access.
        /// </summary>
        internal SalesforceConnection(SalesforceConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Opening an already open connection does nothing. A license must be found, or a
        /// SalesforceException with code -1 is thrown before any connect attempt. The license is
        /// disposed once it has been checked.
        /// </summary>
        public override void Open()
        {
            if (State == ConnectionState.Open)
                return;

            License connectionLicense = CRLicenseProvider.SingletonInstance.GetLicense(LicenseManager.CurrentContext, typeof(SalesforceConnection), this, false);
            if(connectionLicense == null)
                throw new SalesforceException(string.Format(Errors.ReadFailed2, "dotConnect for Salesforce"), -1);
            // A CRLicense carrying a message fails the open, with that message as the exception
            // text.
            CRLicense licenseMessage = connectionLicense as CRLicense;
            if(licenseMessage != null && licenseMessage.Message != null)
                throw new SalesforceException(licenseMessage.Message, -1);
            if(connectionLicense != null)
            {
                connectionLicense.Dispose();
                connectionLicense = null;
            }

            // With LocalFailover on, a failed open is swallowed, so callers must check State
            // rather than rely on an exception.
            try
            {
                base.Open();
            }
            catch
            {
                if (!LocalFailover)
                    throw;
            }
        }

        public object Clone()
        {
            return new SalesforceConnection(this);
        }

        /// <summary>
        /// The command takes its timeout from the default command timeout in the parsed settings;
        /// without those settings it keeps its own default.
        /// </summary>
        public SalesforceCommand CreateCommand()
        {
            SalesforceCommand command = (SalesforceCommand) CreateDbCommand();
            ConnectionSettings options = ConnectionOptions as ConnectionSettings;
            if(options != null)
                command.CommandTimeout = options.DefaultCommandTimeout;
            return command;
        }

        public UserInfo GetUserInfo()
        {
            SalesforceInternalConnection connection = GetInnerConnection();
            return connection.GetApi().GetUserInfo();
        }
        
        /// <summary>
        /// Needs an open connection. Only enum fields are returned, and custom values are allowed
        /// for enum fields that are neither a picklist nor a multi-select picklist. The entry array
        /// is cloned, so callers that change it don't alter the array in the described metadata.
        /// </summary>
        public PicklistColumn[] GetPicklistColumns(string tableName)
        {
            BulkApi api = GetInnerConnection().GetApi();
            IObjectInfo objInfo = api.GetMetaData().DescribeTable(tableName);
            System.Collections.Generic.List<PicklistColumn> list = new System.Collections.Generic.List<PicklistColumn>();

            foreach(IFieldInfo field in objInfo.Fields)
            {
                if(field.IsEnum)
                {
                    list.Add(new PicklistColumn
                    {
                        Name = field.Name,
                        IsMultiPicklist = field.IsMultiPicklist,
                        AcceptCustomValues = (!field.IsPicklist && !field.IsMultiPicklist),
                        Values = (PicklistEntry[])field.PicklistEntries.Clone()
                    });
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Resolves the table name to its API name before querying, and discards the last date the
        /// API reports. GetDeletedIds works the same way.
        /// </summary>
        public string[] GetUpdatedIds(string tableName, DateTime startDate, DateTime endDate)
        {
            BulkApi api = GetInnerConnection().GetApi();
            string name = api.GetMetaData().DescribeTable(tableName).ApiName;
            DateTime lastDate;
            return api.GetUpdated(name, startDate, endDate, out lastDate);
        }

        public string[] GetDeletedIds(string tableName, DateTime startDate, DateTime endDate)
        {
            BulkApi api = GetInnerConnection().GetApi();
            string name = api.GetMetaData().DescribeTable(tableName).ApiName;
            DateTime lastDate;
            return api.GetDeleted(name, startDate, endDate, out lastDate);
        }
        
        /// <summary>
        /// Locks on the connection while reading the inner connection, and throws
        /// InvalidOperationException when the connection is not open.
        /// </summary>
        internal SalesforceInternalConnection GetInnerConnection()
        {
            lock(this)
            {
                SalesforceInternalConnection connection = InnerConnection as SalesforceInternalConnection;
                if(connection == null)
                    throw new InvalidOperationException(Errors.GetString("ConnMustOpen"));
                return connection;
            }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get
            {
               return SalesforceProviderFactory.Instance;
            }
        }

        /// <summary>
        /// Built on first access from a clone of the parsed header options, so edits go through the
        /// change handler instead of altering the parsed settings directly.
        /// </summary>
        private HeaderOptions headerOptions;
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Header Options")]
        [Description("SalesforceConnectionString_HeaderOptions")]
        public HeaderOptions HeaderOptions
        {
            get
            {
                if(this.headerOptions == null)
                {
                    ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                    if(options != null)
                        this.headerOptions = (HeaderOptions) options.HeaderOptions.Clone();
                    else
                        this.headerOptions = new HeaderOptions();
                    // Each change rewrites the connection string and, when the connection is open,
                    // is pushed to the inner connection.
                    this.headerOptions.PropertyChanged += headerOptions_PropertyChanged;
                }
                return this.headerOptions;
            }
        }

        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Devart.Data.Salesforce.Design.SalesforceConnectionStringEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Category("Data")]
        [Description("DbConnectionString_ConnectionString")]
        public override string ConnectionString
        {
            get
            {
                return base.ConnectionString;
            }
            set
            {
                base.ConnectionString = value;
                // Dropping the cached proxy options makes the next ProxyOptions read rebuild them
                // from the new string.
                this.proxyOptions = null;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Initialization")]
        [DefaultValue(ConnectionState.Closed)]
        [Editor("Devart.Common.Design.ConnectionStateEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Description("DbConnection_State")]
        public new ConnectionState State
        {
             get
             {
                 return base.State;
             }
             set
             {
                 ConnectionStateInternal = value;
             }
        }

        [Browsable(true)]
        [Category("Source")]
        [Description("DbConnectionString_ServerVersion")]
        public new string ServerVersion
        {
            get
            {
                return base.ServerVersion;
            }
        }

        [DefaultValue(15)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Initialization")]
        [Description("DbConnection_ConnectionTimeout")]
        public new int ConnectionTimeout
        {
            get
            {
                return base.ConnectionTimeout;
            }
            set
            {
                // Only an actual change rewrites the connection string.
                if(this.ConnectionTimeout != value)
                    ChangeOption("Connection Timeout", value);
            }
        }
        protected override int ConnectionTimeoutInternal
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                // Falls back to 15 seconds, matching the DefaultValue of ConnectionTimeout.
                if(options == null)
                    return 15;
                return options.ConnectTimeout;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [Category("Source")]
        [Editor("Devart.Data.Salesforce.Design.SalesforceDataSourceEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [DisplayName("Host")]
        [DefaultValue("")]
        [Description("SalesforceConnectionString_Host")]
        public string DataSource
        {
            get
            {
                return DataSourceInternal;
            }
            set
            {
                DataSourceInternal = value;
            }
        }

        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Security")]
        [Description("SalesforceConnectionString_User")]
        public string UserId
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                if(options == null)
                    return string.Empty;
                return options.UserId;
            }
            set
            {
                // The connection is closed before the change, so the new user takes effect only at
                // the next Open. Password, SecurityToken and SystemObjects follow the same
                // pattern.
                if(this.UserId != value)
                {
                    Close();
                    ChangeOption("User Id", value);
                }
            }
        }

        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Security")]
        [Description("DbConnection_Password")]
        public string Password
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                if(options == null)
                    return string.Empty;
                return options.Password;
            }
            set
            {
                if(this.Password != value)
                {
                    Close();
                    ChangeOption("Password", value);
                }
            }
        }

        [DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Security")]
        [Description("SalesforceConnectionString_SecurityToken")]
        public string SecurityToken
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                if(options == null)
                    return string.Empty;
                return options.SecurityToken;
            }
            set
            {
                if(this.SecurityToken != value)
                {
                    Close();
                    ChangeOption("Security Token", value);
                }
            }
        }

        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Caching")]
        [Description("SalesforceConnectionString_SystemObjects")]
        public bool SystemObjects
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                if(options == null)
                    return false;
                return options.SystemObjects;
            }
            set
            {
                if(this.SystemObjects != value)
                {
                    Close();
                    ChangeOption("System Objects", value);
                }
            }
        }

        private ProxyOptions proxyOptions;
        [Browsable( true )]
        [RefreshProperties( RefreshProperties.Repaint )]
        [Category( "Proxy Options")]
        [Description( "DbConnection_ProxyOptions" )]
        public ProxyOptions ProxyOptions
        {
            get
            {
                // Built from the four proxy settings in the parsed options, or from defaults when
                // there are none, and subscribed to its own change event.
                if(this.proxyOptions == null)
                {
                    ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                    if(options != null)
                        this.proxyOptions = new ProxyOptions(options.ProxyHost, options.ProxyPort, options.ProxyUser, options.ProxyPassword);
                    else
                        this.proxyOptions = new ProxyOptions();
                    this.proxyOptions.PropertyChanged += new ProxyOptionsPropertyChanged(proxyOptions_PropertyChanged);
                }
                return this.proxyOptions;
            }
            set
            {
                // The change handler moves from the old object to the new one before the four
                // proxy keys are rewritten.
                if(proxyOptions != value)
                {
                    if(proxyOptions != null)
                        proxyOptions.PropertyChanged -= new ProxyOptionsPropertyChanged(proxyOptions_PropertyChanged);
                    if(value != null)
                        value.PropertyChanged += new ProxyOptionsPropertyChanged(proxyOptions_PropertyChanged);
                    proxyOptions = value;
                    RefreshProxyOptions();
                }
            }
        }

        private SalesforceCache cache;
        [Browsable(false)]
        public SalesforceCache Cache
        {
            get
            {
                // Created once, with the API of the inner connection at first access, so it needs
                // an open connection; the cache keeps that API object from then on.
                if(cache == null)
                    cache = new SalesforceCache(GetInnerConnection().GetApi());
                return cache;
            }
        }

        public static void ClearAllPools()
        {
            ClearAllPools(false);
        }

        public static void ClearAllPools( bool forced )
        {
            SalesforceDriver.SingletonInstance.ClearAllPools(forced);
        }

        public static void ClearPool(SalesforceConnection connection)
        {
            SalesforceDriver.SingletonInstance.ClearPool(connection);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Detaches the header options handler, so the options object no longer calls back
                // into this connection.
                if(this.headerOptions != null)
                    this.headerOptions.PropertyChanged -= headerOptions_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        protected override string DataSourceInternal
        {
            get
            {
                ConnectionSettings options = ConnectionOptions as ConnectionSettings;
                if(options == null)
                    return string.Empty;
                return options.DataSource;
            }
            set
            {
                if(DataSource != value)
                {
                    // Changing the host while open closes, rewrites and reopens, so the connection
                    // stays open on the new host; when closed, only the string changes.
                    if(State == ConnectionState.Open)
                    {
                        Close();
                        ChangeOption( "Server", value );
                        Open();
                    }
                    else
                        ChangeOption( "Server", value );
                }
            }
        }

        private void RefreshProxyOptions()
        {
            // Writes all four proxy keys at once. A null options object writes an empty host, user
            // and password, and port 3128.
            Close();

            // Captured before the ChangeOption calls, because each one goes through the
            // ConnectionString setter, which clears proxyOptions; the captured object is put back
            // afterwards.
            ProxyOptions options = this.proxyOptions;
            ChangeOption("Proxy Host", options == null ? string.Empty : options.Host);
            ChangeOption("Proxy Port", options == null ? 3128 : options.Port);
            ChangeOption("Proxy User", options == null ? string.Empty : options.User);
            ChangeOption("Proxy Password", options == null ? string.Empty : options.Password);
            // Options that report nothing to serialize are dropped and unsubscribed, so the next
            // read rebuilds them from the connection string.
            if(options == null || options.ShouldSerialize())
                this.proxyOptions = options;
            else
            {
                this.proxyOptions = null;
                options.PropertyChanged -= new ProxyOptionsPropertyChanged(proxyOptions_PropertyChanged);
            }
        }

        private void proxyOptions_PropertyChanged(string propertyName, object propertyValue)
        {
            Close();

            ProxyOptions options = this.proxyOptions;
            // The property name is used directly as the connection string key.
            ChangeOption(propertyName, propertyValue);
            if(options == null || options.ShouldSerialize())
                this.proxyOptions = options;
            else
            {
                this.proxyOptions = null;
                options.PropertyChanged -= new ProxyOptionsPropertyChanged(proxyOptions_PropertyChanged);
            }
        }

        /// <summary>
        /// ResetProxyOptions and ShouldSerializeProxyOptions follow the component model naming
        /// pattern that designers find by reflection for the ProxyOptions property.
        /// </summary>
        private void ResetProxyOptions()
        {
            this.proxyOptions = null;
            RefreshProxyOptions();
        }

        private bool ShouldSerializeProxyOptions()
        {
            return proxyOptions != null && proxyOptions.ShouldSerialize();
        }

        /// <summary>
        /// Parses the current string, sets one key and writes the whole string back through the
        /// ConnectionString setter, so every call also clears the cached proxy options. For
        /// example, setting User Id changes only that key in the builder before the string is
        /// rebuilt.
        /// </summary>
        private void ChangeOption( string key, object val )
        {
            SalesforceConnectionStringBuilder builder = new SalesforceConnectionStringBuilder(ConnectionString);
            builder[key] = val;
            ConnectionString = builder.ConnectionString;
        }
        private void headerOptions_PropertyChanged(string key, object val)
        {
            ChangeOption(key, val);
            SalesforceInternalConnection connection = InnerConnection as SalesforceInternalConnection;
            // Only an open connection gets the new header options directly; otherwise only the
            // connection string changes.
            if(connection != null)
                connection.HeaderOptions = this.HeaderOptions;
        }

        /// <summary>
        /// The API must be a SalesforceConnection2, or the cast throws. An object is listed when it
        /// is custom, queryable or the cache is enabled, so a standard object that can't be queried
        /// appears only with the cache on.
        /// </summary>
        public string[] DescribeGlobal()
        {
            SalesforceConnection2 api = (SalesforceConnection2) GetInnerConnection().GetApi();
            Devart.Data.Internal.PartnerService.DescribeGlobalResult data = api.DescribeGlobal();
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            foreach (Devart.Data.Internal.PartnerService.DescribeGlobalSObjectResult o in data.sobjects)
            {
                if (!o.custom && !o.queryable && !api.IsCacheEnabled())
                    continue;
                list.Add(o.name);
            }
            return list.ToArray();
        }
    }
}
