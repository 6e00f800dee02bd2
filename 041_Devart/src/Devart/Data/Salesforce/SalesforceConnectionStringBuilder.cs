using System;
using System.Collections;
using System.ComponentModel;

using Devart.Common;

namespace Devart.Data.Salesforce
{
	/// <summary>
	/// Provides a simple way to create and manage the contents of connection strings used by the SalesforceConnection class.
	/// </summary>
	/// <remarks>
	/// The SalesforceConnectionStringBuilder class can be used to create syntactically correct connection strings at run time. Connection strings consist of a set of key/value pairs. The format of the string must include a semi-colon between each key/value pair. A key may not contain a semi-colon.
	/// </remarks>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class SalesforceConnectionStringBuilder : ConnectionStringBuilderBase
	{
		#region Constants

		/// <summary>
		/// Each member's numeric value is also its slot in _validKeywords, and Values, Clear, GetAt
		/// and Reset cast indexes straight to this enum. Values must therefore stay dense from 0
		/// with no gaps, and the array size comes from the member count.
		/// </summary>
		private enum ConnectionKeyword : int
		{
			AuthenticationMethod = 0,
			UserId2 = 1,
			Password2 = 2,
			SecurityToken2 = 3,
			SessionId2 = 4,
			OrganizationId2 = 5,
			RefreshToken2 = 6,
			ClientId2 = 7,
			ClientSecret2 = 8,
			PersistSecurityInfo2 = 9,
			Host2 = 10,
			DeferredLogin2 = 11,
			Pooling2 = 12,
			MinPoolSize2 = 13,
			MaxPoolSize2 = 14,
			ConnectionLifetime2 = 15,
			ConnectionTimeout2 = 16,
			DefaultCommandTimeout2 = 17,
			DataCache2 = 18,
			MetadataCache2 = 19,
			SystemObjects2 = 20,
			RefreshMetadata2 = 21,
			PreserveNames2 = 22,
			UtcDates2 = 23,
			Direct2 = 24,
			SObjects2 = 25,
			IncludeDeleted2 = 26,
			UpgradeCache2 = 27,
			CacheAll2 = 28,
			DefaultRefreshInterval2 = 29,
			Readonly2 = 30,
			ProxyHost2 = 31,
			ProxyPort2 = 32,
			ProxyUser2 = 33,
			ProxyPassword2 = 34,

			#pragma warning disable
			BatchSize2 = 35,
			UpdateMru2 = 36,
			TriggerAutoResponseEmail2 = 37,
			TriggerOtherEmail2 = 38,
			TriggerUserEmail2 = 39,
			UseAssignmentRules2 = 40,
			#pragma warning restore

			InitializationCommand = 41,
			RunOnceCommand = 42
		}

		/// <summary>
		/// This is the refresh interval in seconds that Reset restores, 3600 seconds or one hour.
		/// </summary>
		internal const int DefaultRefreshIntervalSeconds = 3600;

		private static readonly string[] _validKeywords;
		private static readonly Hashtable _keywords;

		#endregion Constants

		#region Fields

		private AuthenticationType _authenticationType;
		private string _host;
		private string _userId;
		private string _password;
		private string _securityToken;
		private string _sessionId;
		private string _organizationId;
		private string _refreshToken;
		private string _clientId;
		private string _clientSecret;
		private bool _persistSecurityInfo;
		private bool _deferredLogin;
		private bool _pooling;
		private int _minPoolSize;
		private int _maxPoolSize;
		private int _connectionLifetime;
		private int _connectionTimeout;
		private int _defaultCommandTimeout;
		private string _dataCache;
		private string _metadataCache;
		private bool _systemObjects;
		private bool _refreshMetadata;
		private bool _preserveNames;
		private bool _utcDates;
		private bool _direct;
		private string _sobjects;
		private bool _includeDeleted;
		private bool _upgradeCache;
		private bool _cacheAll;
		private int _defaultRefreshInterval;
		private bool _readonly;

		/// <summary>
		/// Proxy values live in this object and not in fields of their own. The starting port 3128
		/// must match Reset.
		/// </summary>
		private Devart.Common.ProxyOptions ProxyOptions = new Devart.Common.ProxyOptions(string.Empty, 3128, string.Empty, string.Empty);
		/// <summary>
		/// Header values live in this object. Reset and Clear restore them one at a time.
		/// </summary>
		private HeaderOptions HeaderOptions = new HeaderOptions();

		#endregion Fields

		#region Static Constructor

		static SalesforceConnectionStringBuilder()
		{
			// The array is sized from the number of enum names, so every member needs a canonical
			// name assigned below. A member left without one leaves a null in Keys and makes the
			// error messages in GetAt and Reset show no keyword.
			string[] tmpValidKeywords = new string[Enum.GetNames(typeof(ConnectionKeyword)).Length];

			tmpValidKeywords[(int)ConnectionKeyword.AuthenticationMethod] = "Authentication Type";
			tmpValidKeywords[(int)ConnectionKeyword.UserId2] = "User Id";
			tmpValidKeywords[(int)ConnectionKeyword.Password2] = "Password";
			tmpValidKeywords[(int)ConnectionKeyword.SecurityToken2] = "Security Token";
			tmpValidKeywords[(int)ConnectionKeyword.SessionId2] = "Session Id";
			tmpValidKeywords[(int)ConnectionKeyword.OrganizationId2] = "Organization Id";
			tmpValidKeywords[(int)ConnectionKeyword.RefreshToken2] = "Refresh Token";
			tmpValidKeywords[(int)ConnectionKeyword.ClientId2] = "Client Id";
			tmpValidKeywords[(int)ConnectionKeyword.ClientSecret2] = "Client Secret";
			tmpValidKeywords[(int)ConnectionKeyword.PersistSecurityInfo2] = "Persist Security Info";
			tmpValidKeywords[(int)ConnectionKeyword.Host2] = "Host";
			tmpValidKeywords[(int)ConnectionKeyword.DeferredLogin2] = "Deferred Login";
			tmpValidKeywords[(int)ConnectionKeyword.Pooling2] = "Pooling";
			tmpValidKeywords[(int)ConnectionKeyword.MinPoolSize2] = "Min Pool Size";
			tmpValidKeywords[(int)ConnectionKeyword.MaxPoolSize2] = "Max Pool Size";
			tmpValidKeywords[(int)ConnectionKeyword.ConnectionLifetime2] = "Connection Lifetime";
			tmpValidKeywords[(int)ConnectionKeyword.ConnectionTimeout2] = "Connection Timeout";
			tmpValidKeywords[(int)ConnectionKeyword.DefaultCommandTimeout2] = "Default Command Timeout";
			tmpValidKeywords[(int)ConnectionKeyword.DataCache2] = "Data Cache";
			tmpValidKeywords[(int)ConnectionKeyword.MetadataCache2] = "Metadata Cache";
			tmpValidKeywords[(int)ConnectionKeyword.SystemObjects2] = "System Objects";
			tmpValidKeywords[(int)ConnectionKeyword.RefreshMetadata2] = "Refresh Metadata";
			tmpValidKeywords[(int)ConnectionKeyword.PreserveNames2] = "Preserve Names";
			tmpValidKeywords[(int)ConnectionKeyword.UtcDates2] = "UTC Dates";
			tmpValidKeywords[(int)ConnectionKeyword.Direct2] = "Direct";
			tmpValidKeywords[(int)ConnectionKeyword.SObjects2] = "SObjects";
			tmpValidKeywords[(int)ConnectionKeyword.IncludeDeleted2] = "Include Deleted";
			tmpValidKeywords[(int)ConnectionKeyword.UpgradeCache2] = "Upgrade Cache";
			tmpValidKeywords[(int)ConnectionKeyword.CacheAll2] = "Cache All";
			tmpValidKeywords[(int)ConnectionKeyword.DefaultRefreshInterval2] = "Default Refresh Interval";
			tmpValidKeywords[(int)ConnectionKeyword.Readonly2] = "Readonly";
			tmpValidKeywords[(int)ConnectionKeyword.ProxyHost2] = "Proxy Host";
			tmpValidKeywords[(int)ConnectionKeyword.ProxyPort2] = "Proxy Port";
			tmpValidKeywords[(int)ConnectionKeyword.ProxyUser2] = "Proxy User";
			tmpValidKeywords[(int)ConnectionKeyword.ProxyPassword2] = "Proxy Password";
			// Header option keywords take their names from HeaderOptions constants, so the same
			// text is used in this array, in the lookup table and in the setters.
			tmpValidKeywords[(int)ConnectionKeyword.BatchSize2] = Salesforce.HeaderOptions.BatchSizeKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.UpdateMru2] = Salesforce.HeaderOptions.UpdateMruKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.TriggerAutoResponseEmail2] = Salesforce.HeaderOptions.TriggerAutoResponseEmailKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.TriggerOtherEmail2] = Salesforce.HeaderOptions.TriggerOtherEmailKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.TriggerUserEmail2] = Salesforce.HeaderOptions.TriggerUserEmailKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.UseAssignmentRules2] = Salesforce.HeaderOptions.UseAssignmentRulesKeyword;
			tmpValidKeywords[(int)ConnectionKeyword.InitializationCommand] = "Initialization Command";
			tmpValidKeywords[(int)ConnectionKeyword.RunOnceCommand] = "Run Once Command";

			_validKeywords = tmpValidKeywords;

			// Several aliases point to one ConnectionKeyword here, for example "Server", "Data
			// Source" and "DataSource" all map to Host2. Hashtable.Add throws on a duplicate key,
			// so a new alias must not repeat a key that is already present.
			Hashtable hash = Devart.Common.Utils.CreateHashtable(true);

			hash.Add("AuthenticationType", ConnectionKeyword.AuthenticationMethod);
			hash.Add("Authentication Type", ConnectionKeyword.AuthenticationMethod);
			hash.Add("Host", ConnectionKeyword.Host2);
			hash.Add("Server", ConnectionKeyword.Host2);
			hash.Add("Data Source", ConnectionKeyword.Host2);
			hash.Add("DataSource", ConnectionKeyword.Host2);
			hash.Add("User Id", ConnectionKeyword.UserId2);
			hash.Add("UserId", ConnectionKeyword.UserId2);
			hash.Add("User", ConnectionKeyword.UserId2);
			hash.Add("Uid", ConnectionKeyword.UserId2);
			hash.Add("Password", ConnectionKeyword.Password2);
			hash.Add("Pwd", ConnectionKeyword.Password2);
			hash.Add("Security Token", ConnectionKeyword.SecurityToken2);
			hash.Add("SecurityToken", ConnectionKeyword.SecurityToken2);
			hash.Add("SessionId", ConnectionKeyword.SessionId2);
			hash.Add("Session Id", ConnectionKeyword.SessionId2);
			hash.Add("OrganizationId", ConnectionKeyword.OrganizationId2);
			hash.Add("Organization Id", ConnectionKeyword.OrganizationId2);
			hash.Add("RefreshToken", ConnectionKeyword.RefreshToken2);
			hash.Add("Refresh Token", ConnectionKeyword.RefreshToken2);
			hash.Add("ClientId", ConnectionKeyword.ClientId2);
			hash.Add("Client Id", ConnectionKeyword.ClientId2);
			hash.Add("ClientSecret", ConnectionKeyword.ClientSecret2);
			hash.Add("Client Secret", ConnectionKeyword.ClientSecret2);
			// "Token" is an extra alias for the security token and has no spaced form.
			hash.Add("Token", ConnectionKeyword.SecurityToken2);
			hash.Add("Persist Security Info", ConnectionKeyword.PersistSecurityInfo2);
			hash.Add("PersistSecurityInfo", ConnectionKeyword.PersistSecurityInfo2);
			hash.Add("Deferred Login", ConnectionKeyword.DeferredLogin2);
			hash.Add("DeferredLogin", ConnectionKeyword.DeferredLogin2);
			hash.Add("Pooling", ConnectionKeyword.Pooling2);
			hash.Add("Min Pool Size", ConnectionKeyword.MinPoolSize2);
			hash.Add("Max Pool Size", ConnectionKeyword.MaxPoolSize2);
			hash.Add("Connection Lifetime", ConnectionKeyword.ConnectionLifetime2);
			hash.Add("Connection Timeout", ConnectionKeyword.ConnectionTimeout2);
			hash.Add("Connect Timeout", ConnectionKeyword.ConnectionTimeout2);
			hash.Add("Default Command Timeout", ConnectionKeyword.DefaultCommandTimeout2);
			hash.Add("DefaultCommandTimeout", ConnectionKeyword.DefaultCommandTimeout2);
			hash.Add("Data Cache", ConnectionKeyword.DataCache2);
			hash.Add("DataCache", ConnectionKeyword.DataCache2);
			hash.Add("Metadata Cache", ConnectionKeyword.MetadataCache2);
			hash.Add("MetadataCache", ConnectionKeyword.MetadataCache2);
			hash.Add("System Objects", ConnectionKeyword.SystemObjects2);
			hash.Add("SystemObjects", ConnectionKeyword.SystemObjects2);
			hash.Add("Refresh Metadata", ConnectionKeyword.RefreshMetadata2);
			hash.Add("RefreshMetadata", ConnectionKeyword.RefreshMetadata2);
			hash.Add("Preserve Names", ConnectionKeyword.PreserveNames2);
			hash.Add("PreserveNames", ConnectionKeyword.PreserveNames2);
			hash.Add("UTC Dates", ConnectionKeyword.UtcDates2);
			hash.Add("UTCDates", ConnectionKeyword.UtcDates2);
			hash.Add("Direct", ConnectionKeyword.Direct2);
			hash.Add("SObjects", ConnectionKeyword.SObjects2);
			hash.Add("Include Deleted", ConnectionKeyword.IncludeDeleted2);
			hash.Add("IncludeDeleted", ConnectionKeyword.IncludeDeleted2);
			hash.Add("Upgrade Cache", ConnectionKeyword.UpgradeCache2);
			hash.Add("UpgradeCache", ConnectionKeyword.UpgradeCache2);
			hash.Add("Cache All", ConnectionKeyword.CacheAll2);
			hash.Add("CacheAll", ConnectionKeyword.CacheAll2);
			hash.Add("DefaultRefreshInterval", ConnectionKeyword.DefaultRefreshInterval2);
			hash.Add("Default Refresh Interval", ConnectionKeyword.DefaultRefreshInterval2);
			hash.Add("Readonly", ConnectionKeyword.Readonly2);
			hash.Add("Proxy Host", ConnectionKeyword.ProxyHost2);
			hash.Add("Proxy Port", ConnectionKeyword.ProxyPort2);
			hash.Add("Proxy User", ConnectionKeyword.ProxyUser2);
			hash.Add("Proxy Password", ConnectionKeyword.ProxyPassword2);
			// The same HeaderOptions constants as in the keyword array, so a renamed constant
			// changes both the canonical name and the accepted key.
			hash.Add(Salesforce.HeaderOptions.BatchSizeKeyword, ConnectionKeyword.BatchSize2);
			hash.Add(Salesforce.HeaderOptions.UpdateMruKeyword, ConnectionKeyword.UpdateMru2);
			hash.Add(Salesforce.HeaderOptions.TriggerAutoResponseEmailKeyword, ConnectionKeyword.TriggerAutoResponseEmail2);
			hash.Add(Salesforce.HeaderOptions.TriggerOtherEmailKeyword, ConnectionKeyword.TriggerOtherEmail2);
			hash.Add(Salesforce.HeaderOptions.TriggerUserEmailKeyword, ConnectionKeyword.TriggerUserEmail2);
			hash.Add(Salesforce.HeaderOptions.UseAssignmentRulesKeyword, ConnectionKeyword.UseAssignmentRules2);
			hash.Add("Initialization Command", ConnectionKeyword.InitializationCommand);
			hash.Add("InitializationCommand", ConnectionKeyword.InitializationCommand);
			hash.Add("Run Once Command", ConnectionKeyword.RunOnceCommand);
			hash.Add("RunOnceCommand", ConnectionKeyword.RunOnceCommand);

			_keywords = hash;
		}

		#endregion Static Constructor

		#region Properties

		#region Source

		/// <summary>
		/// Provides the host name of the Salesforce instance parameter of the connection string.
		/// </summary>
		[DisplayName("Host")]
		[Editor("Devart.Data.Salesforce.Design.SalesforceDataSourceEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[ResourceKey("SalesforceConnectionString_Host")]
		[Category("Source")]
		[RefreshProperties(RefreshProperties.All)]
		public string Host
		{
			get { return _host; }
			set
			{
				// The value is written to the string entry before the field, so if SetValue
				// throws, the field keeps its old value.
				SetValue("Host", value);
				_host = value;
			}
		}

		#endregion Source

		#region Security

		/// <summary>
		/// Allows you to specify Salesforce user ID.
		/// </summary>
		[DisplayName("User Id")]
		[ResourceKey("SalesforceConnectionString_User")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string UserId
		{
			get { return _userId; }
			set
			{
				SetValue("User Id", value);
				_userId = value;
			}
		}

		/// <summary>
		/// Allows you to specify the login password.
		/// </summary>
		[DisplayName("Password")]
		[PasswordPropertyText(true)]
		[ResourceKey("DbConnection_Password")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string Password
		{
			get { return _password; }
			set
			{
				SetValue("Password", value);
				_password = value;
			}
		}

		/// <summary>
		/// Provides the "Persist Security Info" parameter of the connection string that indicates whether or not to save password in the connection string.
		/// </summary>
		[DisplayName("Persist Security Info")]
		[ResourceKey("DbConnectionString_PersistSecurityInfo")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool PersistSecurityInfo
		{
			get { return _persistSecurityInfo; }
			set
			{
				SetValue("Persist Security Info", value);
				_persistSecurityInfo = value;
			}
		}

		/// <summary>
		/// Provides the "Deferred Login" parameter of the connection string that is used to indicate whether to defer the login to the Salesforce.com server till the moment it's first required.
		/// </summary>
		[DisplayName("Deferred Login")]
		[ResourceKey("SalesforceLoader_DeferredLogin")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool DeferredLogin
		{
			get { return _deferredLogin; }
			set
			{
				SetValue("Deferred Login", value);
				_deferredLogin = value;
			}
		}

		/// <summary>
		/// Allows you to specify the security token that is a password key for login to the Salesforce.com server.
		/// </summary>
		[DisplayName("Security Token")]
		[PasswordPropertyText(true)]
		[ResourceKey("SalesforceConnectionString_SecurityToken")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string SecurityToken
		{
			get { return _securityToken; }
			set
			{
				SetValue("Security Token", value);
				_securityToken = value;
			}
		}

		#endregion Security

		#region Pooling

		/// <summary>
		/// Provides the "Pooling" parameter of the connection string that shows whether to use connection pooling.
		/// </summary>
		[DisplayName("Pooling")]
		[ResourceKey("DbConnectionString_Pooling")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Pooling
		{
			get { return _pooling; }
			set
			{
				SetValue("Pooling", value);
				_pooling = value;
			}
		}

		/// <summary>
		/// Provides the "Min Pool Size" parameter of the connection string that shows the minimum connections in the pool.
		/// </summary>
		[DisplayName("Min Pool Size")]
		[ResourceKey("DbConnectionString_MinPoolSize")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MinPoolSize
		{
			get { return _minPoolSize; }
			set
			{
				SetValue("Min Pool Size", value);
				_minPoolSize = value;
			}
		}

		/// <summary>
		/// Provides the "Max Pool Size" parameter of the connection string that shows the maximum number of connections allowed in the pool.
		/// </summary>
		[DisplayName("Max Pool Size")]
		[ResourceKey("DbConnectionString_MaxPoolSize")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxPoolSize
		{
			get { return _maxPoolSize; }
			set
			{
				SetValue("Max Pool Size", value);
				_maxPoolSize = value;
			}
		}

		/// <summary>
		/// Provides the "Connection Lifetime" parameter of the connection string that shows how long to keep the connection.
		/// </summary>
		[DisplayName("Connection Lifetime")]
		[ResourceKey("DbConnectionString_ConnectionLifetime")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionLifetime
		{
			get { return _connectionLifetime; }
			set
			{
				SetValue("Connection Lifetime", value);
				_connectionLifetime = value;
			}
		}

		#endregion Pooling

		#region Initialization

		/// <summary>
		/// Provides the "Connection Timeout" parameter of the connection string that shows the number of seconds the provider waits before generating an error when attempting to initially connect.
		/// </summary>
		[DisplayName("Connection Timeout")]
		[ResourceKey("DbConnectionString_ConnectionTimeout")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionTimeout
		{
			get { return _connectionTimeout; }
			set
			{
				SetValue("Connection Timeout", value);
				_connectionTimeout = value;
			}
		}

		/// <summary>
		/// Allows you to set the waiting time (in seconds) before terminating the attempt to execute a command and generating an error.
		/// </summary>
		[DisplayName("Default Command Timeout")]
		[ResourceKey("SalesforceConnectionString_DefaultCommandTimeout")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int DefaultCommandTimeout
		{
			get { return _defaultCommandTimeout; }
			set
			{
				SetValue("Default Command Timeout", value);
				_defaultCommandTimeout = value;
			}
		}

		/// <summary>
		/// Displays the "Data Cache" parameter of the connection string that indicates where the SObjects data cache file is stored.
		/// </summary>
		[DisplayName("Data Cache")]
		[Editor("Devart.Data.Salesforce.Design.SalesforceCacheLocationEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[ResourceKey("SalesforceConnectionString_DataCache")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		public string DataCache
		{
			get { return _dataCache; }
			set
			{
				SetValue("Data Cache", value);
				_dataCache = value;
			}
		}

		/// <summary>
		/// Displays the "Metadata Cache" parameter of the connection string that indicates where the metadata cache file is stored.
		/// </summary>
		[DisplayName("Metadata Cache")]
		[Editor("Devart.Data.Salesforce.Design.SalesforceCacheLocationEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[ResourceKey("SalesforceConnectionString_MetadataCache")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		public string MetadataCache
		{
			get { return _metadataCache; }
			set
			{
				SetValue("Metadata Cache", value);
				_metadataCache = value;
			}
		}

		/// <summary>
		/// Provides the "System Objects" parameter of the connection string that indicates whether to add system tables to the metadata cache.
		/// </summary>
		[DisplayName("System Objects")]
		[ResourceKey("SalesforceConnectionString_SystemObjects")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SystemObjects
		{
			get { return _systemObjects; }
			set
			{
				// The keyword is passed in lower case, unlike most setters, and the canonical name
				// shown in Keys is "System Objects".
				SetValue("system objects", value);
				_systemObjects = value;
			}
		}

		/// <summary>
		/// Provides the "Refresh Metadata" parameter of the connection string that indicates whether to refresh metadata cache on startup.
		/// </summary>
		[DisplayName("Refresh Metadata")]
		[ResourceKey("SalesforceConnectionString_RefreshMetadata")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		public bool RefreshMetadata
		{
			get { return _refreshMetadata; }
			set
			{
				SetValue("refresh metadata", value);
				_refreshMetadata = value;
			}
		}

		/// <summary>
		/// Provides the "Preserve Names" parameter of the connection string that indicates whether to preserve custom entities names in metadata cache.
		/// </summary>
		[DisplayName("Preserve Names")]
		[ResourceKey("SalesforceConnectionString_PreserveNames")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		public bool PreserveNames
		{
			get { return _preserveNames; }
			set
			{
				SetValue("preserve names", value);
				_preserveNames = value;
			}
		}

		/// <summary>
		/// Provides the "UTC Dates" parameter of the connection string that indicates whether Datetime values must be in UTC format or converted to local time zone.
		/// </summary>
		[DisplayName("UTC Dates")]
		[ResourceKey("SalesforceConnectionString_UtcDates")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UtcDates
		{
			get { return _utcDates; }
			set
			{
				SetValue("utc dates", value);
				_utcDates = value;
			}
		}

		/// <summary>
		/// Display the "Direct" parameter of the connection string that indicates whether to use real time data fetch instead of data cache.
		/// </summary>
		internal bool Direct
		{
			get { return _direct; }
			set
			{
				SetValue("direct", value);
				_direct = value;
			}
		}

		#endregion Initialization

		#region Behavior

		/// <summary>
		/// Provides the "SObjects" parameter of the connection string that filters SObjects visible to ADO.NET.
		/// </summary>
		[DisplayName("SObjects")]
		[ResourceKey("SalesforceConnectionString_SObjects")]
		[Category("Behavior")]
		public string SObjects
		{
			get { return _sobjects; }
			set
			{
				SetValue("sobjects", value);
				_sobjects = value;
			}
		}

		/// <summary>
		/// Provides the "Include Deleted" parameter of the connection that instructs the driver to populate also deleted records.
		/// </summary>
		[DisplayName("Include Deleted")]
		[ResourceKey("SalesforceConnectionString_IncludeDeleted")]
		[Category("Behavior")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IncludeDeleted
		{
			get { return _includeDeleted; }
			set
			{
				SetValue("Include Deleted", value);
				_includeDeleted = value;
			}
		}

		/// <summary>
		/// Provides the "Readonly" parameter of the connection string that is used to instruct driver to operate in read-only mode.
		/// </summary>
		[DisplayName("Readonly")]
		[ResourceKey("SalesforceConnectionString_Readonly")]
		[Category("Behavior")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Readonly
		{
			get { return _readonly; }
			set
			{
				SetValue("Readonly", value);
				_readonly = value;
			}
		}

		#endregion Behavior

		/// <summary>
		/// Gets and sets the "Authentication Type" parameter of a connection string.
		/// </summary>
		[DisplayName("Authentication Type")]
		[ResourceKey("SalesforceConnectionString_AuthenticationType")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public AuthenticationType Authentication
		{
			get { return _authenticationType; }
			set
			{
				// The value is stored as its integer, so the text form reads for example
				// "Authentication Type=1". ParseAuthenticationType accepts that digit when the
				// string is read back.
				SetValue("Authentication Type", (int)value);
				_authenticationType = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Session Id" parameter of a connection string.
		/// </summary>
		[DisplayName("Session Id")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Security")]
		public string SessionId
		{
			get { return _sessionId; }
			set
			{
				SetValue("Session Id", value);
				_sessionId = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Organization Id" parameter of a connection string.
		/// </summary>
		[DisplayName("Organization Id")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Security")]
		public string OrganizationId
		{
			get { return _organizationId; }
			set
			{
				SetValue("Organization Id", value);
				_organizationId = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Refresh Token" parameter of a connection string.
		/// </summary>
		[DisplayName("Refresh Token")]
		[PasswordPropertyText(true)]
		[ResourceKey("SalesforceConnectionString_RefreshToken")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Security")]
		public string RefreshToken
		{
			get { return _refreshToken; }
			set
			{
				SetValue("Refresh Token", value);
				_refreshToken = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Client Id" parameter of a connection string.
		/// </summary>
		[DisplayName("Client Id")]
		[RefreshProperties(RefreshProperties.All)]
		[ResourceKey("SalesforceConnectionString_ClientId")]
		[Category("Security")]
		public string ClientId
		{
			get { return _clientId; }
			set
			{
				SetValue("Client Id", value);
				_clientId = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Client Secret" parameter of a connection string.
		/// </summary>
		[DisplayName("Client Secret")]
		[PasswordPropertyText(true)]
		[ResourceKey("SalesforceConnectionString_ClientSecret")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Security")]
		public string ClientSecret
		{
			get { return _clientSecret; }
			set
			{
				SetValue("Client Secret", value);
				_clientSecret = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Upgrade Cache" parameter of a connection string.
		/// </summary>
		[DisplayName("Upgrade Cache")]
		[ResourceKey("SalesforceConnectionString_UpgradeCache")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		public bool UpgradeCache
		{
			get { return _upgradeCache; }
			set
			{
				SetValue("upgrade cache", value);
				_upgradeCache = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Cache All" parameter of a connection string.
		/// </summary>
		[DisplayName("Cache All")]
		[ResourceKey("SalesforceConnectionString_CacheAll")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		public bool CacheAll
		{
			get { return _cacheAll; }
			set
			{
				SetValue("cache all", value);
				_cacheAll = value;
			}
		}

		/// <summary>
		/// Gets and sets the "Default Refresh Interval" parameter of a connection string.
		/// </summary>
		[DisplayName("Default Refresh Interval")]
		[ResourceKey("SalesforceConnectionString_DefaultRefreshInterval")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		public int DefaultRefreshInterval
		{
			get { return _defaultRefreshInterval; }
			set
			{
				SetValue("default refresh interval", value);
				_defaultRefreshInterval = value;
			}
		}

		#region ProxyOptions

		/// <summary>
		/// Hostname of proxy server to be used for connection with Salesforce server.
		/// </summary>
		[DisplayName("Proxy Host")]
		[ResourceKey("ProxyOptions_Host")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyHost
		{
			get { return ProxyOptions.Host; }
			set 
			{
				SetValue("Proxy Host", value);
				ProxyOptions.Host = value;
			}
		}

		/// <summary>
		/// Allows you to specify the port of the proxy server.
		/// </summary>
		[DisplayName("Proxy Port")]
		[ResourceKey("ProxyOptions_Port")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public int ProxyPort
		{
			get { return ProxyOptions.Port; }
			set
			{
				SetValue("Proxy Port", value);
				ProxyOptions.Port = value;
			}
		}

		/// <summary>
		/// Proxy server login User Name.
		/// </summary>
		[DisplayName("Proxy User")]
		[ResourceKey("ProxyOptions_User")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyUser
		{
			get { return ProxyOptions.User; }
			set
			{
				SetValue("Proxy User", value);
				ProxyOptions.User = value;
			}
		}
		
		/// <summary>
		/// Proxy server login User Password.
		/// </summary>
		[DisplayName("Proxy Password")]
		[ResourceKey("ProxyOptions_Password")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyPassword
		{
			get { return ProxyOptions.Password; }
			set
			{
				SetValue("Proxy Password", value);
				ProxyOptions.Password = value;
			}
		}
			#endregion ProxyOptions

		#region HeaderOptions

		/// <summary>
		/// Size of the Batch to be processed.
		/// </summary>
		[DisplayName("Batch Size")]
		[ResourceKey("HeaderOptions_BatchSize")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public int BatchSize
		{
			get { return HeaderOptions.BatchSize; }
			set
			{
				SetValue(Salesforce.HeaderOptions.BatchSizeKeyword, value);
				HeaderOptions.BatchSize = value;
			}
		}

		/// <summary>
		/// Header that specifies that a sObject record's MRU timestamp should be set as the current date and time of the create, update, or query operation.
		/// </summary>
		[DisplayName("Update MRU")]
		[ResourceKey("HeaderOptions_UpdateMru")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UpdateMru
		{
			get { return HeaderOptions.UpdateMru; }
			set
			{
				SetValue(Salesforce.HeaderOptions.UpdateMruKeyword, value);
				HeaderOptions.UpdateMru = value;
			}
		}

		/// <summary>
		/// Header that specifies that Salesforce should trigger an auto response email (e.g., vacation auto response or workflow email send action) for case and lead create or update calls.
		/// </summary>
		[DisplayName("Trigger AutoResponse Email")]
		[ResourceKey("HeaderOptions_TriggerAutoResponseEmail")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public bool TriggerAutoResponseEmail
		{
			get { return HeaderOptions.TriggerAutoResponseEmail; }
			set
			{
				SetValue(Salesforce.HeaderOptions.TriggerAutoResponseEmailKeyword, value);
				HeaderOptions.TriggerAutoResponseEmail = value;
			}
		}

		/// <summary>
		/// Header that specifies that emailHeader flags should allow for all email notifications except for the following actions: Case assignment rules, document, email, letters associated with a merge and Quote PDF generation.
		/// </summary>
		[DisplayName("Trigger Other Email")]
		[ResourceKey("HeaderOptions_TriggerOtherEmail")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public bool TriggerOtherEmail
		{
			get { return HeaderOptions.TriggerOtherEmail; }
			set
			{
				SetValue(Salesforce.HeaderOptions.TriggerOtherEmailKeyword, value);
				HeaderOptions.TriggerOtherEmail = value;
			}
		}

		/// <summary>
		/// Header that specifies that Salesforce should trigger email when creating, updating, or upserting a lead or case.
		/// </summary>
		[DisplayName("Trigger User Email")]
		[ResourceKey("HeaderOptions_TriggerUserEmail")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public bool TriggerUserEmail
		{
			get { return HeaderOptions.TriggerUserEmail; }
			set
			{
				SetValue(Salesforce.HeaderOptions.TriggerUserEmailKeyword, value);
				HeaderOptions.TriggerUserEmail = value;
			}
		}

		/// <summary>
		/// Header that specifies whether assignment rules should be run for a case or lead.
		/// </summary>
		[DisplayName("Use Assignment Rules")]
		[ResourceKey("HeaderOptions_UseAssignmentRules")]
		[Category("Header Options")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseAssignmentRules
		{
			get { return HeaderOptions.UseAssignmentRules; }
			set
			{
				SetValue(Salesforce.HeaderOptions.UseAssignmentRulesKeyword, value);
				HeaderOptions.UseAssignmentRules = value;
			}
		}
		#endregion HeaderOptions

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the SalesforceConnectionStringBuilder class.
		/// </summary>
		public SalesforceConnectionStringBuilder() : this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SalesforceConnectionStringBuilder class.
		/// </summary>
		/// <param name="connectionString">
		/// <para> The base for settings. </para>
		/// </param>
		public SalesforceConnectionStringBuilder(string connectionString)
		{
			// These defaults must match the values that Reset restores. Otherwise Clear or Remove
			// would leave a builder that differs from a freshly built one.
			_authenticationType = AuthenticationType.UserNamePassword;
			_host = "";
			_userId = "";
			_password = "";
			_securityToken = "";
			_sessionId = "";
			_organizationId = "";
			_refreshToken = "";
			_clientId = "";
			_clientSecret = "";
			_persistSecurityInfo = false;
			_deferredLogin = true;
			_pooling = true;
			_minPoolSize = 0;
			_maxPoolSize = 100;
			_connectionLifetime = 0;
			_connectionTimeout = 60;
			_defaultCommandTimeout = 60;
			_dataCache = "";
			_metadataCache = "";
			_systemObjects = false;
			_refreshMetadata = false;
			_preserveNames = false;
			_utcDates = false;
			_direct = false;
			_sobjects = "";
			_includeDeleted = false;
			_upgradeCache = true;
			_cacheAll = false;
			// This equals DefaultRefreshIntervalSeconds, the value that Reset uses for the same
			// keyword.
			_defaultRefreshInterval = 3600;
			_readonly = false;

			initializationCommandInternal = "";

			// Both null and "" skip parsing, so either one gives a builder holding only defaults.
			if (connectionString != null && connectionString != "")
				ConnectionString = connectionString;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Gets or sets the value associated with the specified key.
		/// </summary>
		public override object this[string keyword]
		{
			get
			{
				ConnectionKeyword index = GetIndex(keyword);
				return GetAt(index);
			}
			set
			{
				if (value == null)
				{
					this.Remove(keyword);
					return;
				}

				// A null value removes the keyword instead of storing it, so assigning null puts
				// the property back to its default rather than writing an empty entry.
				switch (GetIndex(keyword))
				{
					case ConnectionKeyword.AuthenticationMethod :
						// Authentication accepts an enum, its name or its digit. See
						// ParseAuthenticationType.
						this.Authentication = ParseAuthenticationType(value);
						break;
					case ConnectionKeyword.Host2 :
						this.Host = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.UserId2 :
						this.UserId = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.Password2:
						this.Password = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.SecurityToken2 :
						this.SecurityToken = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.SessionId2 :
						this.SessionId = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.OrganizationId2 :
						this.OrganizationId = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.RefreshToken2 :
						this.RefreshToken = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.ClientId2 :
						this.ClientId = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.ClientSecret2 :
						this.ClientSecret = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.PersistSecurityInfo2 :
						this.PersistSecurityInfo = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.DeferredLogin2 :
						this.DeferredLogin = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.Pooling2 :
						this.Pooling = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.MinPoolSize2 :
						this.MinPoolSize = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.MaxPoolSize2 :
						this.MaxPoolSize = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.ConnectionLifetime2 :
						this.ConnectionLifetime = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.ConnectionTimeout2 :
						this.ConnectionTimeout = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.DefaultCommandTimeout2 :
						this.DefaultCommandTimeout = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.DataCache2 :
						this.DataCache = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.MetadataCache2 :
						this.MetadataCache = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.SystemObjects2 :
						this.SystemObjects = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.RefreshMetadata2 :
						this.RefreshMetadata = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.PreserveNames2 :
						this.PreserveNames = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.UtcDates2 :
						this.UtcDates = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.Direct2 :
						this.Direct = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.SObjects2 :
						this.SObjects = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.IncludeDeleted2 :
						this.IncludeDeleted = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.Readonly2 :
						this.Readonly = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.UpgradeCache2 :
						this.UpgradeCache = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.CacheAll2 :
						this.CacheAll = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.DefaultRefreshInterval2 :
						this.DefaultRefreshInterval = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.ProxyHost2:
						this.ProxyHost = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.ProxyPort2:
						this.ProxyPort = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.ProxyUser2:
						this.ProxyUser = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.ProxyPassword2:
						this.ProxyPassword = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.BatchSize2:
						this.BatchSize = SalesforceConnectionStringBuilder.ConvertToInt32(value);
						break;
					case ConnectionKeyword.UpdateMru2:
						this.UpdateMru = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.TriggerAutoResponseEmail2:
						this.TriggerAutoResponseEmail = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.TriggerOtherEmail2:
						this.TriggerOtherEmail = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.TriggerUserEmail2:
						this.TriggerUserEmail = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.UseAssignmentRules2:
						this.UseAssignmentRules = SalesforceConnectionStringBuilder.ConvertToBoolean(value);
						break;
					case ConnectionKeyword.InitializationCommand :
						this.InitializationCommand = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					case ConnectionKeyword.RunOnceCommand :
						this.RunOnceCommand = SalesforceConnectionStringBuilder.ConvertToString(value);
						break;
					default :
						// Reached only for a member that has no case above.
						throw new NotSupportedException(string.Format(SalesforceResources.KeywordNotSupported, keyword));
				}
			}
		}

		#endregion Public Methods

		#region ConnectionStringBuilderBase

		/// <summary>
		/// Gets a value indicating whether the ConnectionStringBuilderBase has a fixed size.
		/// </summary>
		[Browsable(false)]
		public override bool IsFixedSize
		{
			// The keyword set is fixed by the enum. Setting an unknown keyword throws instead of
			// adding an entry.
			get { return true; }
		}

		/// <summary>
		/// Gets an ICollection that contains the keys in the SalesforceConnectionStringBuilder.
		/// </summary>
		public override ICollection Keys
		{
			// Only canonical names are returned, one for each enum member in index order, never
			// the aliases.
			get { return _validKeywords; }
		}

		/// <summary>
		/// Gets an ICollection that contains the values in the SalesforceConnectionStringBuilder.
		/// </summary>
		public override ICollection Values
		{
			get
			{
				// Values line up with Keys by index, so Values[i] is the current value for
				// Keys[i].
				object[] tmp = new object[_validKeywords.Length];
				for (int i = 0; i < tmp.Length; i++)
				{
					tmp[i] = GetAt((ConnectionKeyword)i);
				}

				return tmp;
			}
		}

		/// <summary>
		/// Clears the contents of the SalesforceConnectionStringBuilder.
		/// </summary>
		public override void Clear()
		{
			// The base entries are removed first, then each typed field goes back to its default,
			// so the properties and the stored string stay in step.
			base.Clear();
			// The loop runs over every enum index, so each member needs a case in Reset. A missing
			// case would make Clear throw NotSupportedException.
			for (int i = 0; i < _validKeywords.Length; i++)
			{
				Reset((ConnectionKeyword)i);
			}
		}

		/// <summary>
		/// Determines whether the SalesforceConnectionStringBuilder supports the specified key.
		/// </summary>
		public override bool ContainsKey(string keyword)
		{
			// Only reports whether the keyword, or one of its aliases, is recognized. It does not
			// say whether a value was set.
			Utils.CheckArgumentNull(keyword, "keyword");

			return _keywords.ContainsKey(keyword);
		}

		/// <summary>
		/// Compares the connection information in this SalesforceConnectionStringBuilder with the specified builder.
		/// </summary>
		public override bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool loginOnly)
		{
			SalesforceConnectionStringBuilder tmpBuilder = connectionStringBuilder as SalesforceConnectionStringBuilder;
			// A builder of any other type is never equivalent, even when its text is the same.
			if(tmpBuilder == null)
				return false;

			// With loginOnly, the result covers only sign-in and cache identity: credentials,
			// host, authentication type, both cache paths, SystemObjects and CacheAll. Pooling,
			// timeouts, proxy and header settings are ignored.
			if (loginOnly)
				return Password == tmpBuilder.Password &&
					Authentication == tmpBuilder.Authentication &&
					Utils.Compare(UserId, tmpBuilder.UserId, true) &&
					Utils.Compare(Host, tmpBuilder.Host, true) &&
					Utils.Compare(SecurityToken, tmpBuilder.SecurityToken, false) &&
					Utils.Compare(SessionId, tmpBuilder.SessionId, false) &&
					Utils.Compare(OrganizationId, tmpBuilder.OrganizationId, false) &&
					Utils.Compare(RefreshToken, tmpBuilder.RefreshToken, false) &&
					Utils.Compare(ClientId, tmpBuilder.ClientId, false) &&
					Utils.Compare(ClientSecret, tmpBuilder.ClientSecret, false) &&
					Utils.Compare(DataCache, tmpBuilder.DataCache, !PlatformHelper.IsUnixPlatform()) &&
					Utils.Compare(MetadataCache, tmpBuilder.MetadataCache, !PlatformHelper.IsUnixPlatform()) &&
					SystemObjects == tmpBuilder.SystemObjects &&
					CacheAll == tmpBuilder.CacheAll;

			// Without loginOnly, the comparison is left to the base class over the stored
			// keyword/value pairs.
			return base.EquivalentTo(connectionStringBuilder);
		}

		/// <summary>
		/// Removes the entry with the specified key from the SalesforceConnectionStringBuilder instance.
		/// </summary>
		public override bool Remove(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");
			
			object value;
			// The alias is turned into its canonical name before the base entry is removed, so
			// Remove("Pwd") drops the stored "Password" entry and then resets the password field
			// to "".
			if (Utils.TryGetValue(_keywords, keyword, out value))
			{
				// The base collection keeps entries under canonical names only, so removing under
				// the alias the caller passed would leave the entry behind.
				base.Remove(_validKeywords[(int)value]);
				// Reset puts the typed field back to its default, so the property getter agrees
				// with the base collection after the removal.
				Reset((ConnectionKeyword) value);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Indicates whether the specified key exists in this SalesforceConnectionStringBuilder instance.
		/// </summary>
		public override bool ShouldSerialize(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");
			object value;
			// The alias is mapped to its canonical name because the base collection stores entries
			// only under that name. A keyword that is not in the table returns false and does not
			// throw.
			if (Utils.TryGetValue(_keywords, keyword, out value))
				return base.ShouldSerialize(_validKeywords[(int)value]);

			return false;
		}

		/// <summary>
		/// Retrieves a value corresponding to the supplied key from this SalesforceConnectionStringBuilder.
		/// </summary>
		public override bool TryGetValue(string keyword, out object value)
		{
			object index;
			// Known keywords always succeed and report the current typed value, including defaults
			// that were never set, for example 60 for "Connect Timeout". Unknown keywords give
			// false and a null value.
			if (Utils.TryGetValue(_keywords, keyword, out index))
			{
				value = GetAt((ConnectionKeyword)index);
				return true;
			}

			value = null;
			return false;
		}

		#endregion ConnectionStringBuilderBase

		#region Protected Methods

		/// <summary>
		/// Fills the specified hashtable with descriptors of the properties of this object.
		/// </summary>
		protected override void GetProperties(Hashtable propertyDescriptors)
		{
			// For each descriptor whose display name is "Integrated Security", "Password" or "User
			// Id", a descriptor is built from a copy of its attributes and stored under the
			// display name. Only "Integrated Security" is marked browsable. Every other property
			// is skipped, and base.GetProperties runs afterwards.
			bool isbrowsable = false;
			bool isReadOnly = false;
			string displayName = null;
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this, true))
			{
				isbrowsable = false;
				isReadOnly = false;
				displayName = descriptor.DisplayName;
				// For "Integrated Security", the new descriptor keeps the read-only state of the
				// original. "Password" and "User Id" are forced to writable and not browsable.
				if ("Integrated Security" == displayName)
				{
					isbrowsable = true;
					isReadOnly = descriptor.IsReadOnly;
				}
				else
				{
					// Display names other than these three are left for the base class to handle.
					if ("Password" != displayName && "User Id" != displayName)
					{
						continue;
					}
					isReadOnly = false;
				}
				// The attributes are copied into a new array so that the replacement descriptor
				// does not share the original collection.
				Attribute[] attributes = CopyToAttributeArray(descriptor.Attributes);
				ConnectionStringPropertyDescriptor descriptor2 = new ConnectionStringPropertyDescriptor(descriptor.Name, descriptor.ComponentType, descriptor.PropertyType, isReadOnly, attributes);
				descriptor2.SetIsBrowsable(isbrowsable);
				propertyDescriptors[displayName] = descriptor2;
			}

			// This runs after the loop, so any descriptors the base adds under the same display
			// names replace the ones set above.
			base.GetProperties(propertyDescriptors);
		}

		#endregion Protected Methods

		#region Private Methods

		private Attribute[] CopyToAttributeArray(AttributeCollection collection)
		{
			Attribute[] array = new Attribute[collection.Count];
			collection.CopyTo(array, 0);
			return array;
		}

		/// <summary>
		/// Turns a keyword or alias into its enum member. It throws NotSupportedException for a
		/// name that is not in the table.
		/// </summary>
		private ConnectionKeyword GetIndex(string keyword)
		{
			Utils.CheckArgumentNull(keyword, "keyword");

			object value;

			if (Utils.TryGetValue(_keywords, keyword, out value))
				return (ConnectionKeyword) value;

			throw new NotSupportedException(string.Format(SalesforceResources.KeywordNotSupported, keyword));
		}

		/// <summary>
		/// Returns the typed property value for each member, so Authentication comes back as an
		/// AuthenticationType, not as the integer stored in the string.
		/// </summary>
		private object GetAt(ConnectionKeyword index)
		{
			switch (index)
			{
				case ConnectionKeyword.AuthenticationMethod :
					return Authentication;
				case ConnectionKeyword.Host2 :
					return Host;
				case ConnectionKeyword.UserId2 :
					return UserId;
				case ConnectionKeyword.Password2:
					return Password;
				case ConnectionKeyword.SecurityToken2 :
					return SecurityToken;
				case ConnectionKeyword.SessionId2 :
					return SessionId;
				case ConnectionKeyword.OrganizationId2 :
					return OrganizationId;
				case ConnectionKeyword.RefreshToken2 :
					return RefreshToken;
				case ConnectionKeyword.ClientId2 :
					return ClientId;
				case ConnectionKeyword.ClientSecret2 :
					return ClientSecret;
				case ConnectionKeyword.PersistSecurityInfo2 :
					return PersistSecurityInfo;
				case ConnectionKeyword.DeferredLogin2 :
					return DeferredLogin;
				case ConnectionKeyword.Pooling2 :
					return Pooling;
				case ConnectionKeyword.MinPoolSize2 :
					return MinPoolSize;
				case ConnectionKeyword.MaxPoolSize2 :
					return MaxPoolSize;
				case ConnectionKeyword.ConnectionLifetime2 :
					return ConnectionLifetime;
				case ConnectionKeyword.ConnectionTimeout2 :
					return ConnectionTimeout;
				case ConnectionKeyword.DefaultCommandTimeout2 :
					return DefaultCommandTimeout;
				case ConnectionKeyword.DataCache2 :
					return DataCache;
				case ConnectionKeyword.MetadataCache2 :
					return MetadataCache;
				case ConnectionKeyword.SystemObjects2 :
					return SystemObjects;
				case ConnectionKeyword.RefreshMetadata2 :
					return RefreshMetadata;
				case ConnectionKeyword.PreserveNames2 :
					return PreserveNames;
				case ConnectionKeyword.UtcDates2 :
					return UtcDates;
				case ConnectionKeyword.Direct2 :
					return Direct;
				case ConnectionKeyword.SObjects2 :
					return SObjects;
				case ConnectionKeyword.IncludeDeleted2 :
					return IncludeDeleted;
				case ConnectionKeyword.Readonly2 :
					return Readonly;
				case ConnectionKeyword.UpgradeCache2:
					return UpgradeCache;
				case ConnectionKeyword.CacheAll2:
					return CacheAll;
				case ConnectionKeyword.DefaultRefreshInterval2:
					return DefaultRefreshInterval;
				case ConnectionKeyword.ProxyHost2:
					return ProxyHost;
				case ConnectionKeyword.ProxyPort2:
					return ProxyPort;
				case ConnectionKeyword.ProxyUser2:
					return ProxyUser;
				case ConnectionKeyword.ProxyPassword2:
					return ProxyPassword;
				case ConnectionKeyword.BatchSize2:
					return BatchSize;
				case ConnectionKeyword.UpdateMru2:
					return UpdateMru;
				case ConnectionKeyword.TriggerAutoResponseEmail2:
					return TriggerAutoResponseEmail;
				case ConnectionKeyword.TriggerOtherEmail2:
					return TriggerOtherEmail;
				case ConnectionKeyword.TriggerUserEmail2:
					return TriggerUserEmail;
				case ConnectionKeyword.UseAssignmentRules2:
					return UseAssignmentRules;
				case ConnectionKeyword.InitializationCommand:
					return InitializationCommand;
				case ConnectionKeyword.RunOnceCommand :
					return RunOnceCommand;
				default :
					// Reached only for a member that has no case above. The message names the
					// canonical keyword.
					throw new NotSupportedException(string.Format(SalesforceResources.KeywordNotSupported, _validKeywords[(int)index]));
			}
		}

		/// <summary>
		/// Restores a single field to the default given in the constructor. Proxy and header
		/// settings are reset inside their option objects.
		/// </summary>
		private void Reset(ConnectionKeyword index)
		{
			switch (index)
			{
				case ConnectionKeyword.AuthenticationMethod :
					_authenticationType = AuthenticationType.UserNamePassword;
					break;
				case ConnectionKeyword.Host2 :
					_host = "";
					break;
				case ConnectionKeyword.UserId2 :
					_userId = "";
					break;
				case ConnectionKeyword.Password2:
					_password = "";
					break;
				case ConnectionKeyword.SecurityToken2 :
					_securityToken = "";
					break;
				case ConnectionKeyword.SessionId2 :
					_sessionId = "";
					break;
				case ConnectionKeyword.OrganizationId2 :
					_organizationId = "";
					break;
				case ConnectionKeyword.RefreshToken2 :
					_refreshToken = "";
					break;
				case ConnectionKeyword.ClientId2 :
					_clientId = "";
					break;
				case ConnectionKeyword.ClientSecret2 :
					_clientSecret = "";
					break;
				case ConnectionKeyword.PersistSecurityInfo2 :
					_persistSecurityInfo = false;
					break;
				case ConnectionKeyword.DeferredLogin2 :
					_deferredLogin = true;
					break;
				case ConnectionKeyword.Pooling2 :
					_pooling = true;
					break;
				case ConnectionKeyword.MinPoolSize2 :
					_minPoolSize = 0;
					break;
				case ConnectionKeyword.MaxPoolSize2 :
					_maxPoolSize = 100;
					break;
				case ConnectionKeyword.ConnectionLifetime2 :
					_connectionLifetime = 0;
					break;
				case ConnectionKeyword.ConnectionTimeout2 :
					_connectionTimeout = 60;
					break;
				case ConnectionKeyword.DefaultCommandTimeout2 :
					_defaultCommandTimeout = 60;
					break;
				case ConnectionKeyword.DataCache2 :
					_dataCache = "";
					break;
				case ConnectionKeyword.MetadataCache2 :
					_metadataCache = "";
					break;
				case ConnectionKeyword.RefreshMetadata2 :
					_refreshMetadata = false;
					break;
				case ConnectionKeyword.PreserveNames2 :
					_preserveNames = false;
					break;
				case ConnectionKeyword.UtcDates2 :
					_utcDates = false;
					break;
				case ConnectionKeyword.Direct2 :
					_direct = false;
					break;
				case ConnectionKeyword.SObjects2 :
					_sobjects = "";
					break;
				case ConnectionKeyword.IncludeDeleted2 :
					_includeDeleted = false;
					break;
				case ConnectionKeyword.Readonly2 :
					_readonly = false;
					break;
				case ConnectionKeyword.SystemObjects2 :
					_systemObjects = false;
					break;
				case ConnectionKeyword.UpgradeCache2 :
					_upgradeCache = true;
					break;
				case ConnectionKeyword.CacheAll2 :
					_cacheAll = false;
					break;
				case ConnectionKeyword.DefaultRefreshInterval2:
					// This uses the shared constant, which is 3600 seconds, and matches the
					// constructor.
					_defaultRefreshInterval = DefaultRefreshIntervalSeconds;
					break;
				case ConnectionKeyword.ProxyHost2:
					ProxyOptions.Host = "";
					break;
				case ConnectionKeyword.ProxyPort2:
					// 3128 matches the port given when ProxyOptions is created.
					ProxyOptions.Port = 3128;
					break;
				case ConnectionKeyword.ProxyUser2:
					ProxyOptions.User = "";
					break;
				case ConnectionKeyword.ProxyPassword2:
					ProxyOptions.Password = "";
					break;
				case ConnectionKeyword.BatchSize2:
					// This is the batch size restored by Reset and Clear.
					HeaderOptions.BatchSize = 500;
					break;
				case ConnectionKeyword.UpdateMru2:
					HeaderOptions.UpdateMru = false;
					break;
				case ConnectionKeyword.TriggerAutoResponseEmail2:
					HeaderOptions.TriggerAutoResponseEmail = false;
					break;
				case ConnectionKeyword.TriggerOtherEmail2:
					HeaderOptions.TriggerOtherEmail = false;
					break;
				case ConnectionKeyword.TriggerUserEmail2:
					HeaderOptions.TriggerUserEmail = false;
					break;
				case ConnectionKeyword.UseAssignmentRules2:
					HeaderOptions.UseAssignmentRules = false;
					break;

				case ConnectionKeyword.InitializationCommand:
					initializationCommandInternal = "";
					break;
				case ConnectionKeyword.RunOnceCommand:
					runOnceCommandInternal = "";
					break;
				default :
					// Reached only for a member that has no case above, and Clear would stop at
					// this member.
					throw new NotSupportedException(string.Format(SalesforceResources.KeywordNotSupported, _validKeywords[(int)index]));
			}
		}

		#endregion Private Methods

		#region Static Methods

		/// <summary>
		/// Gives the enum member name for the three supported types and throws ArgumentException
		/// for any other value.
		/// </summary>
		internal static string AuthenticationTypeToString(AuthenticationType value)
		{
			switch (value)
			{
				case AuthenticationType.UserNamePassword:
					return "UserNamePassword";
				case AuthenticationType.AccessRefreshToken:
					return "AccessRefreshToken";
				case AuthenticationType.SessionId:
					return "SessionId";
			}
			// Reached only for a numeric value cast to AuthenticationType that names no member.
			throw new ArgumentException("Invalid authentication type.");
		}

		/// <summary>
		/// Accepts an enum value as is. Otherwise the value is turned into a string and matched
		/// without regard to case against a name or digit: "" or "0" gives UserNamePassword, "1" or
		/// "AccessRefreshToken" gives AccessRefreshToken, and "2" gives SessionId. Anything else
		/// throws ArgumentException.
		/// </summary>
		internal static AuthenticationType ParseAuthenticationType(object value)
		{
			if (value is AuthenticationType)
				return (AuthenticationType)value;

			// Lower-casing with the invariant culture makes the match independent of case and of
			// the current culture.
			string tmp = ConvertToString(value).ToLowerInvariant();
			switch (tmp)
			{
				case "":
				case "0":
				case "usernamepassword":
					return AuthenticationType.UserNamePassword;
				case "1":
				case "accessrefreshtoken":
					return AuthenticationType.AccessRefreshToken;
				case "2":
				case "sessionid":
					return AuthenticationType.SessionId;
			}
			// For example "3" or "oauth" ends here.
			throw new ArgumentException("Invalid authentication type.");
		}
		#endregion Static Methods
	}
}
