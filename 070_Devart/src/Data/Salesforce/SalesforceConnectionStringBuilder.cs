/*
 * Keeps Salesforce connection settings in typed fields and exposes them both as designer-friendly
 * properties and as keyword/value pairs. A static table maps each accepted spelling, including
 * aliases such as "Server" or "Uid", to a member of the private Keywords enum, and a parallel
 * array gives each member its canonical name. The string indexer resolves a keyword to that enum
 * member, converts the value and routes it through the matching property setter. GetAt reads a
 * value back by enum member and Reset restores one field's default. Remove, Clear, Keys, Values,
 * TryGetValue and ShouldSerialize all work through the same two tables, so a new setting needs an
 * enum member, a canonical name, alias entries and a case in the indexer, GetAt and Reset.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;

using Devart.Common;
using Devart.Common.Devart.Data.Salesforce344471;

namespace Devart.Data.Salesforce {
  /// <summary>
  /// The fields below hold the current values, while base.Remove, base.Clear and
  /// base.ShouldSerialize are always called with canonical names taken from validKeywords, never
  /// with the alias the caller used.
  /// </summary>
  internal class SalesforceConnectionStringBuilder : ConnectionStringBuilderBase {
    /// <summary>
    /// Shared by the constructor and by Reset, so a new builder and a reset DefaultRefreshInterval
    /// start from the same number.
    /// </summary>
    internal const int DefaultRefreshIntervalValue = 3600;

    /// <summary>
    /// Starts as UserNamePassword; ConvertToAuthenticationType also maps an empty string and "0" to
    /// this same value.
    /// </summary>
    private AuthenticationType authenticationType;
    /// <summary>
    /// This and the other string settings start as empty strings, both in the constructor and after
    /// Reset; the indexer never writes null into them, because a null value removes the keyword
    /// instead.
    /// </summary>
    private string host;
    private string userId;
    private string password;
    /// <summary>
    /// Backs the SecurityToken property and is reached by three spellings: "Security Token",
    /// "SecurityToken" and plain "Token".
    /// </summary>
    private string token;
    private string sessionId;
    private string organizationId;
    private string refreshToken;
    private string clientId;
    private string clientSecret;
    /// <summary>
    /// Defaults to false; in the designer this setting sits in the Security category next to the
    /// credentials.
    /// </summary>
    private bool persistSecurityInfo;
    /// <summary>
    /// Defaults to true, and Reset restores true as well, unlike most other flags here, which reset
    /// to false.
    /// </summary>
    private bool deferredLogin;
    private bool pooling;
    /// <summary>
    /// Pool bounds default to 0 and 100, both in the constructor and in Reset.
    /// </summary>
    private int minPoolSize;
    private int maxPoolSize;
    private int connectionLifetime;
    /// <summary>
    /// Both timeouts default to 60 in the constructor and in Reset.
    /// </summary>
    private int connectionTimeout;
    private int defaultCommandTimeout;
    /// <summary>
    /// Cache locations are compared in EquivalentTo with a case rule that follows the platform's
    /// file system.
    /// </summary>
    private string dataCache;
    private string metadataCache;
    private bool systemObjects;
    private bool refreshMetadata;
    private bool preserveNames;
    private bool utcDates;
    /// <summary>
    /// Backs an internal property, so it has no designer attributes but can still be set through
    /// the "Direct" keyword.
    /// </summary>
    private bool direct;
    private string sObjects;
    private bool includeDeleted;
    private bool upgradeCache;
    private bool cacheAll;
    /// <summary>
    /// Starts at DefaultRefreshIntervalValue, which is 3600.
    /// </summary>
    private int defaultRefreshInterval;
    /// <summary>
    /// Named readonlyMode because readonly is a C# keyword; it backs the Readonly property and the
    /// "Readonly" keyword.
    /// </summary>
    private bool readonlyMode;
    /// <summary>
    /// The proxy properties have no fields of their own and read and write this object's members
    /// directly. Port 3128 here matches the value Reset restores for Proxy Port.
    /// </summary>
    private ProxyOptions proxyOptions = new ProxyOptions(string.Empty, 3128, string.Empty, string.Empty);
    /// <summary>
    /// Holds the batch size and the header flags; the starting values come from the HeaderOptions
    /// constructor, while Reset sets BatchSize to 500 and each flag to false.
    /// </summary>
    private HeaderOptions headerOptions = new HeaderOptions();

    /// <summary>
    /// Canonical names indexed by (int)Keywords. It is also returned as Keys, so its order fixes
    /// the order of both Keys and Values.
    /// </summary>
    private static readonly string[] validKeywords;
    /// <summary>
    /// Maps every accepted spelling to its Keywords member; several spellings may point to one
    /// member, but each spelling appears only once.
    /// </summary>
    private static readonly Hashtable keywords;

    /// <summary>
    /// Member values serve as indexes into validKeywords. Clear, Values, GetAt and Reset cast the
    /// integers 0 to Length-1 back to members, so the members must keep the default consecutive
    /// numbering starting at zero.
    /// </summary>
    private enum Keywords {
      AuthenticationType,
      UserId,
      Password,
      Token,
      SessionId,
      OrganizationId,
      RefreshToken,
      ClientId,
      ClientSecret,
      PersistSecurityInfo,
      Host,
      DeferredLogin,
      Pooling,
      MinPoolSize,
      MaxPoolSize,
      ConnectionLifetime,
      ConnectionTimeout,
      DefaultCommandTimeout,
      DataCache,
      MetadataCache,
      SystemObjects,
      RefreshMetadata,
      PreserveNames,
      UtcDates,
      Direct,
      SObjects,
      IncludeDeleted,
      UpgradeCache,
      CacheAll,
      DefaultRefreshInterval,
      Readonly,
      ProxyHost,
      ProxyPort,
      ProxyUser,
      ProxyPassword,
      BatchSize,
      UpdateMru,
      TriggerAutoResponseEmail,
      TriggerOtherEmail,
      TriggerUserEmail,
      UseAssignmentRules,
      InitializationCommand,
      RunOnceCommand
    }

    /// <summary>
    /// Builds both lookup tables once per type, before first use. Every instance then shares them
    /// read-only.
    /// </summary>
    static SalesforceConnectionStringBuilder() {
      // Sized from the enum's member count so every member gets a slot; a member with no
      // assignment below would leave a null canonical name.
      string[] validKeywordsValue = new string[Enum.GetNames(typeof(Keywords)).Length];
      // Each assignment is indexed by its enum member, not by position, so the order of these
      // lines does not matter.
      validKeywordsValue[(int)Keywords.AuthenticationType] = "Authentication Type";
      validKeywordsValue[(int)Keywords.UserId] = "User Id";
      validKeywordsValue[(int)Keywords.Password] = "Password";
      // The canonical name for Token is "Security Token"; Keys and the base store use this
      // spelling even when a caller writes "Token".
      validKeywordsValue[(int)Keywords.Token] = "Security Token";
      validKeywordsValue[(int)Keywords.SessionId] = "Session Id";
      validKeywordsValue[(int)Keywords.OrganizationId] = "Organization Id";
      validKeywordsValue[(int)Keywords.RefreshToken] = "Refresh Token";
      validKeywordsValue[(int)Keywords.ClientId] = "Client Id";
      validKeywordsValue[(int)Keywords.ClientSecret] = "Client Secret";
      validKeywordsValue[(int)Keywords.PersistSecurityInfo] = "Persist Security Info";
      validKeywordsValue[(int)Keywords.Host] = "Host";
      validKeywordsValue[(int)Keywords.DeferredLogin] = "Deferred Login";
      validKeywordsValue[(int)Keywords.Pooling] = "Pooling";
      validKeywordsValue[(int)Keywords.MinPoolSize] = "Min Pool Size";
      validKeywordsValue[(int)Keywords.MaxPoolSize] = "Max Pool Size";
      validKeywordsValue[(int)Keywords.ConnectionLifetime] = "Connection Lifetime";
      validKeywordsValue[(int)Keywords.ConnectionTimeout] = "Connection Timeout";
      validKeywordsValue[(int)Keywords.DefaultCommandTimeout] = "Default Command Timeout";
      validKeywordsValue[(int)Keywords.DataCache] = "Data Cache";
      validKeywordsValue[(int)Keywords.MetadataCache] = "Metadata Cache";
      validKeywordsValue[(int)Keywords.SystemObjects] = "System Objects";
      validKeywordsValue[(int)Keywords.RefreshMetadata] = "Refresh Metadata";
      validKeywordsValue[(int)Keywords.PreserveNames] = "Preserve Names";
      validKeywordsValue[(int)Keywords.UtcDates] = "UTC Dates";
      validKeywordsValue[(int)Keywords.Direct] = "Direct";
      validKeywordsValue[(int)Keywords.SObjects] = "SObjects";
      validKeywordsValue[(int)Keywords.IncludeDeleted] = "Include Deleted";
      validKeywordsValue[(int)Keywords.UpgradeCache] = "Upgrade Cache";
      validKeywordsValue[(int)Keywords.CacheAll] = "Cache All";
      validKeywordsValue[(int)Keywords.DefaultRefreshInterval] = "Default Refresh Interval";
      validKeywordsValue[(int)Keywords.Readonly] = "Readonly";
      validKeywordsValue[(int)Keywords.ProxyHost] = "Proxy Host";
      validKeywordsValue[(int)Keywords.ProxyPort] = "Proxy Port";
      validKeywordsValue[(int)Keywords.ProxyUser] = "Proxy User";
      validKeywordsValue[(int)Keywords.ProxyPassword] = "Proxy Password";
      // The header keywords reuse constants from HeaderOptions, so their spelling is defined in a
      // single place.
      validKeywordsValue[(int)Keywords.BatchSize] = HeaderOptions.BatchSizeKeyword;
      validKeywordsValue[(int)Keywords.UpdateMru] = HeaderOptions.UpdateMruKeyword;
      validKeywordsValue[(int)Keywords.TriggerAutoResponseEmail] = HeaderOptions.TriggerAutoResponseEmailKeyword;
      validKeywordsValue[(int)Keywords.TriggerOtherEmail] = HeaderOptions.TriggerOtherEmailKeyword;
      validKeywordsValue[(int)Keywords.TriggerUserEmail] = HeaderOptions.TriggerUserEmailKeyword;
      validKeywordsValue[(int)Keywords.UseAssignmentRules] = HeaderOptions.UseAssignmentRulesKeyword;
      validKeywordsValue[(int)Keywords.InitializationCommand] = "Initialization Command";
      validKeywordsValue[(int)Keywords.RunOnceCommand] = "Run Once Command";
      validKeywords = validKeywordsValue;

      // Hashtable.Add throws on a duplicate key, so listing the same spelling twice makes type
      // initialization fail, and with it every use of this class.
      Hashtable hash = ConnectionStringHelper.CreateHashtable(true);
      // Most settings accept both a spaced and an unspaced form, for example "Authentication Type"
      // and "AuthenticationType".
      hash.Add((object)"AuthenticationType", Keywords.AuthenticationType);
      hash.Add((object)"Authentication Type", Keywords.AuthenticationType);
      // Four spellings reach Host: "Host", "Server", "Data Source" and "DataSource". Writing any
      // of them sets the same field.
      hash.Add((object)"Host", Keywords.Host);
      hash.Add((object)"Server", Keywords.Host);
      hash.Add((object)"Data Source", Keywords.Host);
      hash.Add((object)"DataSource", Keywords.Host);
      // "User Id", "UserId", "User" and "Uid" all resolve to UserId; "Password" and "Pwd" both
      // resolve to Password.
      hash.Add((object)"User Id", Keywords.UserId);
      hash.Add((object)"UserId", Keywords.UserId);
      hash.Add((object)"User", Keywords.UserId);
      hash.Add((object)"Uid", Keywords.UserId);
      hash.Add((object)"Password", Keywords.Password);
      hash.Add((object)"Pwd", Keywords.Password);
      hash.Add((object)"Security Token", Keywords.Token);
      hash.Add((object)"SecurityToken", Keywords.Token);
      hash.Add((object)"SessionId", Keywords.SessionId);
      hash.Add((object)"Session Id", Keywords.SessionId);
      hash.Add((object)"OrganizationId", Keywords.OrganizationId);
      hash.Add((object)"Organization Id", Keywords.OrganizationId);
      hash.Add((object)"RefreshToken", Keywords.RefreshToken);
      hash.Add((object)"Refresh Token", Keywords.RefreshToken);
      hash.Add((object)"ClientId", Keywords.ClientId);
      hash.Add((object)"Client Id", Keywords.ClientId);
      hash.Add((object)"ClientSecret", Keywords.ClientSecret);
      hash.Add((object)"Client Secret", Keywords.ClientSecret);
      // Plain "Token" is an extra alias for the security token, added after the session and client
      // keys.
      hash.Add((object)"Token", Keywords.Token);
      hash.Add((object)"Persist Security Info", Keywords.PersistSecurityInfo);
      hash.Add((object)"PersistSecurityInfo", Keywords.PersistSecurityInfo);
      hash.Add((object)"Deferred Login", Keywords.DeferredLogin);
      hash.Add((object)"DeferredLogin", Keywords.DeferredLogin);
      // Pooling, pool sizes and lifetime accept only their spaced spelling, while the connection
      // timeout also accepts "Connect Timeout".
      hash.Add((object)"Pooling", Keywords.Pooling);
      hash.Add((object)"Min Pool Size", Keywords.MinPoolSize);
      hash.Add((object)"Max Pool Size", Keywords.MaxPoolSize);
      hash.Add((object)"Connection Lifetime", Keywords.ConnectionLifetime);
      hash.Add((object)"Connection Timeout", Keywords.ConnectionTimeout);
      hash.Add((object)"Connect Timeout", Keywords.ConnectionTimeout);
      hash.Add((object)"Default Command Timeout", Keywords.DefaultCommandTimeout);
      hash.Add((object)"DefaultCommandTimeout", Keywords.DefaultCommandTimeout);
      hash.Add((object)"Data Cache", Keywords.DataCache);
      hash.Add((object)"DataCache", Keywords.DataCache);
      hash.Add((object)"Metadata Cache", Keywords.MetadataCache);
      hash.Add((object)"MetadataCache", Keywords.MetadataCache);
      hash.Add((object)"System Objects", Keywords.SystemObjects);
      hash.Add((object)"SystemObjects", Keywords.SystemObjects);
      hash.Add((object)"Refresh Metadata", Keywords.RefreshMetadata);
      hash.Add((object)"RefreshMetadata", Keywords.RefreshMetadata);
      hash.Add((object)"Preserve Names", Keywords.PreserveNames);
      hash.Add((object)"PreserveNames", Keywords.PreserveNames);
      hash.Add((object)"UTC Dates", Keywords.UtcDates);
      hash.Add((object)"UTCDates", Keywords.UtcDates);
      hash.Add((object)"Direct", Keywords.Direct);
      hash.Add((object)"SObjects", Keywords.SObjects);
      hash.Add((object)"Include Deleted", Keywords.IncludeDeleted);
      hash.Add((object)"IncludeDeleted", Keywords.IncludeDeleted);
      hash.Add((object)"Upgrade Cache", Keywords.UpgradeCache);
      hash.Add((object)"UpgradeCache", Keywords.UpgradeCache);
      hash.Add((object)"Cache All", Keywords.CacheAll);
      hash.Add((object)"CacheAll", Keywords.CacheAll);
      hash.Add((object)"DefaultRefreshInterval", Keywords.DefaultRefreshInterval);
      hash.Add((object)"Default Refresh Interval", Keywords.DefaultRefreshInterval);
      hash.Add((object)"Readonly", Keywords.Readonly);
      hash.Add((object)"Proxy Host", Keywords.ProxyHost);
      hash.Add((object)"Proxy Port", Keywords.ProxyPort);
      hash.Add((object)"Proxy User", Keywords.ProxyUser);
      hash.Add((object)"Proxy Password", Keywords.ProxyPassword);
      // Header keywords are registered under the HeaderOptions constants only, with no alternative
      // spellings.
      hash.Add((object)HeaderOptions.BatchSizeKeyword, Keywords.BatchSize);
      hash.Add((object)HeaderOptions.UpdateMruKeyword, Keywords.UpdateMru);
      hash.Add((object)HeaderOptions.TriggerAutoResponseEmailKeyword, Keywords.TriggerAutoResponseEmail);
      hash.Add((object)HeaderOptions.TriggerOtherEmailKeyword, Keywords.TriggerOtherEmail);
      hash.Add((object)HeaderOptions.TriggerUserEmailKeyword, Keywords.TriggerUserEmail);
      hash.Add((object)HeaderOptions.UseAssignmentRulesKeyword, Keywords.UseAssignmentRules);
      hash.Add((object)"Initialization Command", Keywords.InitializationCommand);
      hash.Add((object)"InitializationCommand", Keywords.InitializationCommand);
      hash.Add((object)"Run Once Command", Keywords.RunOnceCommand);
      hash.Add((object)"RunOnceCommand", Keywords.RunOnceCommand);
      keywords = hash;
    }


    /// <summary>
    /// Chains with null, which skips assigning ConnectionString and leaves every field at its
    /// default.
    /// </summary>
    public SalesforceConnectionStringBuilder()
      : this((string)null) {
    }

    /// <summary>
    /// Fills every field with its default, then applies the given string, if any, on top of those
    /// defaults.
    /// </summary>
    public SalesforceConnectionStringBuilder(string connectionString) {

      // Initialize with default values
      authenticationType = AuthenticationType.UserNamePassword;
      host = "";
      userId = "";
      password = "";
      token = "";
      sessionId = "";
      organizationId = "";
      refreshToken = "";
      clientId = "";
      clientSecret = "";
      persistSecurityInfo = false;
      deferredLogin = true;
      pooling = true;
      minPoolSize = 0;
      maxPoolSize = 100;
      connectionLifetime = 0;
      connectionTimeout = 60;
      defaultCommandTimeout = 60;
      dataCache = "";
      metadataCache = "";
      systemObjects = false;
      refreshMetadata = false;
      preserveNames = false;
      utcDates = false;
      direct = false;
      sObjects = "";
      includeDeleted = false;
      upgradeCache = true;
      cacheAll = false;
      readonlyMode = false;
      // Uses the shared constant so this default and the one in Reset stay equal.
      defaultRefreshInterval = DefaultRefreshIntervalValue;
      initializationCommand = "";

      // The defaults are assigned first so that the values stored by the ConnectionString
      // assignment replace them. A null or empty string skips the assignment entirely.
      if (connectionString != null && connectionString != "")
        ConnectionString = connectionString;
    }

    /// <summary>
    /// The designer offers a custom editor for this value. The keywords Host, Server, Data Source
    /// and DataSource all land here.
    /// </summary>
    [Editor("Devart.Data.Salesforce.Design.SalesforceDataSourceEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Source")]
    [Localized("SalesforceConnectionString_Host")]
    [DisplayName("Host")]
    [RefreshProperties(RefreshProperties.All)]
    public string Host {
      get { return host; }
      // Each setter in this class passes a name and the new value to CheckValue before storing, so
      // indexer writes and direct property writes take the same path.
      set { this.CheckValue("Host", value); host = value; }
    }

    /// <summary>
    /// Reached through "User Id", "UserId", "User" and "Uid". GetProperties rebuilds this
    /// property's descriptor as writable.
    /// </summary>
    [Localized("SalesforceConnectionString_User")]
    [DisplayName("User Id")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    public string UserId {
      get { return userId; }
      set { this.CheckValue("User Id", value); userId = value; }
    }

    /// <summary>
    /// PasswordPropertyText makes property grids mask the value. EquivalentTo compares it with
    /// exact string equality in its login-only check.
    /// </summary>
    [Localized("DbConnection_Password")]
    [DisplayName("Password")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string Password {
      get { return password; }
      set { this.CheckValue("Password", value); password = value; }
    }

    /// <summary>
    /// Stored and compared like any other setting; no code shown here reads it to hide credentials.
    /// </summary>
    [Localized("DbConnectionString_PersistSecurityInfo")]
    [DisplayName("Persist Security Info")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    public bool PersistSecurityInfo {
      get { return persistSecurityInfo; }
      set { this.CheckValue("Persist Security Info", value); persistSecurityInfo = value; }
    }

    /// <summary>
    /// The setter is split over several lines but follows the same check-then-store pattern as the
    /// others.
    /// </summary>
    [Localized("SalesforceLoader_DeferredLogin")]
    [DisplayName("Deferred Login")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    public bool DeferredLogin {
      get { return deferredLogin; }
      set {
        this.CheckValue("Deferred Login", value);
        deferredLogin = value;
      }
    }

    /// <summary>
    /// The designer lists this as Security Token, and it is masked in property grids; it backs the
    /// token field.
    /// </summary>
    [Localized("SalesforceConnectionString_SecurityToken")]
    [DisplayName("Security Token")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string SecurityToken {
      get { return token; }
      set { this.CheckValue("Security Token", value); token = value; }
    }

    /// <summary>
    /// Defaults to true, so pooling is on unless a connection string turns it off.
    /// </summary>
    [Localized("DbConnectionString_Pooling")]
    [DisplayName("Pooling")]
    [Category("Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Pooling {
      get { return pooling; }
      set { this.CheckValue("Pooling", value); pooling = value; }
    }

    /// <summary>
    /// Defaults to 0 and resets to 0; the setter stores any integer that CheckValue accepts.
    /// </summary>
    [Localized("DbConnectionString_MinPoolSize")]
    [DisplayName("Min Pool Size")]
    [Category("Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    public int MinPoolSize {
      get { return minPoolSize; }
      set { this.CheckValue("Min Pool Size", value); minPoolSize = value; }
    }

    /// <summary>
    /// Defaults to 100 and resets to 100.
    /// </summary>
    [Localized("DbConnectionString_MaxPoolSize")]
    [DisplayName("Max Pool Size")]
    [Category("Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxPoolSize {
      get { return maxPoolSize; }
      set { this.CheckValue("Max Pool Size", value); maxPoolSize = value; }
    }

    /// <summary>
    /// Defaults to 0 and resets to 0.
    /// </summary>
    [Localized("DbConnectionString_ConnectionLifetime")]
    [DisplayName("Connection Lifetime")]
    [Category("Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    public int ConnectionLifetime {
      get { return connectionLifetime; }
      set { this.CheckValue("Connection Lifetime", value); connectionLifetime = value; }
    }

    /// <summary>
    /// Reached through "Connection Timeout" and "Connect Timeout". Defaults to 60.
    /// </summary>
    [Localized("DbConnectionString_ConnectionTimeout")]
    [DisplayName("Connection Timeout")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    public int ConnectionTimeout {
      get { return connectionTimeout; }
      set { this.CheckValue("Connection Timeout", value); connectionTimeout = value; }
    }

    /// <summary>
    /// Accepts "Default Command Timeout" and "DefaultCommandTimeout"; defaults to 60.
    /// </summary>
    [Localized("SalesforceConnectionString_DefaultCommandTimeout")]
    [DisplayName("Default Command Timeout")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    public int DefaultCommandTimeout {
      get { return defaultCommandTimeout; }
      set { this.CheckValue("Default Command Timeout", value); defaultCommandTimeout = value; }
    }

    /// <summary>
    /// The designer offers a cache-location editor. In login-only equivalence this path is compared
    /// case-insensitively unless the platform reports a case-sensitive file system.
    /// </summary>
    [Localized("SalesforceConnectionString_DataCache")]
    [DisplayName("Data Cache")]
    [Category("Caching")]
    [Editor("Devart.Data.Salesforce.Design.SalesforceCacheLocationEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [RefreshProperties(RefreshProperties.All)]
    public string DataCache {
      get { return dataCache; }
      set { this.CheckValue("Data Cache", value); dataCache = value; }
    }

    /// <summary>
    /// Uses the same editor and the same file-system-dependent comparison as DataCache.
    /// </summary>
    [Localized("SalesforceConnectionString_MetadataCache")]
    [DisplayName("Metadata Cache")]
    [Category("Caching")]
    [Editor("Devart.Data.Salesforce.Design.SalesforceCacheLocationEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [RefreshProperties(RefreshProperties.All)]
    public string MetadataCache {
      get { return metadataCache; }
      set { this.CheckValue("Metadata Cache", value); metadataCache = value; }
    }

    /// <summary>
    /// One of the two flags that the login-only equivalence check also compares, along with
    /// CacheAll.
    /// </summary>
    [Localized("SalesforceConnectionString_SystemObjects")]
    [DisplayName("System Objects")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public bool SystemObjects {
      get { return systemObjects; }
      set { this.CheckValue("system objects", value); systemObjects = value; }
    }

    /// <summary>
    /// Defaults to false and resets to false.
    /// </summary>
    [Localized("SalesforceConnectionString_RefreshMetadata")]
    [DisplayName("Refresh Metadata")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public bool RefreshMetadata {
      get { return refreshMetadata; }
      set { this.CheckValue("refresh metadata", value); refreshMetadata = value; }
    }

    /// <summary>
    /// Defaults to false; accepts "Preserve Names" and "PreserveNames".
    /// </summary>
    [Localized("SalesforceConnectionString_PreserveNames")]
    [DisplayName("Preserve Names")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public bool PreserveNames {
      get { return preserveNames; }
      set { this.CheckValue("preserve names", value); preserveNames = value; }
    }

    /// <summary>
    /// Accepts "UTC Dates" and "UTCDates"; defaults to false.
    /// </summary>
    [Localized("SalesforceConnectionString_UtcDates")]
    [DisplayName("UTC Dates")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UtcDates {
      get { return utcDates; }
      set { this.CheckValue("utc dates", value); utcDates = value; }
    }

    /// <summary>
    /// Internal, so TypeDescriptor's public property list skips it and it never reaches the
    /// designer, yet the "Direct" keyword still reads and writes it.
    /// </summary>
    internal bool Direct {
      get { return direct; }
      set { this.CheckValue("direct", value); direct = value; }
    }

    /// <summary>
    /// Accepts only the spelling "SObjects"; defaults to an empty string.
    /// </summary>
    [Localized("SalesforceConnectionString_SObjects")]
    [DisplayName("SObjects")]
    [Category("Behavior")]
    public string SObjects {
      get { return sObjects; }
      set { this.CheckValue("sobjects", value); sObjects = value; }
    }

    /// <summary>
    /// Accepts "Include Deleted" and "IncludeDeleted"; defaults to false.
    /// </summary>
    [Localized("SalesforceConnectionString_IncludeDeleted")]
    [DisplayName("Include Deleted")]
    [Category("Behavior")]
    [RefreshProperties(RefreshProperties.All)]
    public bool IncludeDeleted {
      get { return includeDeleted; }
      set { this.CheckValue("Include Deleted", value); includeDeleted = value; }
    }

    /// <summary>
    /// Exposed as Readonly while backed by readonlyMode; defaults to false.
    /// </summary>
    [Localized("SalesforceConnectionString_Readonly")]
    [DisplayName("Readonly")]
    [Category("Behavior")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Readonly {
      get { return readonlyMode; }
      set { this.CheckValue("Readonly", value); readonlyMode = value; }
    }

    /// <summary>
    /// The property is named Authentication, but its keywords are "Authentication Type" and
    /// "AuthenticationType". The indexer converts strings through ConvertToAuthenticationType
    /// before setting it.
    /// </summary>
    [Localized("SalesforceConnectionString_AuthenticationType")]
    [DisplayName("Authentication Type")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    public AuthenticationType Authentication {
      get { return authenticationType; }
      // The enum is cast to int before the check, so CheckValue receives the numeric value, for
      // example 2 for SessionId.
      set { this.CheckValue("Authentication Type", (int)value); authenticationType = value; }
    }

    /// <summary>
    /// Masked in property grids and compared exactly in the login-only equivalence check.
    /// </summary>
    [Category("Security")]
    [DisplayName("Session Id")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string SessionId {
      get { return sessionId; }
      set { this.CheckValue("Session Id", value); sessionId = value; }
    }

    /// <summary>
    /// Masked like SessionId and compared exactly in the login-only equivalence check.
    /// </summary>
    [Category("Security")]
    [DisplayName("Organization Id")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string OrganizationId {
      get { return organizationId; }
      set { this.CheckValue("Organization Id", value); organizationId = value; }
    }

    /// <summary>
    /// Masked, and reached through "Refresh Token" and "RefreshToken".
    /// </summary>
    [Category("Security")]
    [Localized("SalesforceConnectionString_RefreshToken")]
    [DisplayName("Refresh Token")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string RefreshToken {
      get { return refreshToken; }
      set { this.CheckValue("Refresh Token", value); refreshToken = value; }
    }

    /// <summary>
    /// Not masked, unlike ClientSecret below; both are compared exactly in the login-only
    /// equivalence check.
    /// </summary>
    [Localized("SalesforceConnectionString_ClientId")]
    [DisplayName("Client Id")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    public string ClientId {
      get { return clientId; }
      set { this.CheckValue("Client Id", value); clientId = value; }
    }

    [Localized("SalesforceConnectionString_ClientSecret")]
    [DisplayName("Client Secret")]
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string ClientSecret {
      get { return clientSecret; }
      set { this.CheckValue("Client Secret", value); clientSecret = value; }
    }

    /// <summary>
    /// Defaults to true, and Reset restores true as well.
    /// </summary>
    [Localized("SalesforceConnectionString_UpgradeCache")]
    [DisplayName("Upgrade Cache")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UpgradeCache {
      get { return upgradeCache; }
      set { this.CheckValue("upgrade cache", value); upgradeCache = value; }
    }

    /// <summary>
    /// Part of the login-only equivalence check; defaults to false.
    /// </summary>
    [Localized("SalesforceConnectionString_CacheAll")]
    [DisplayName("Cache All")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public bool CacheAll {
      get { return cacheAll; }
      set { this.CheckValue("cache all", value); cacheAll = value; }
    }

    /// <summary>
    /// Starts at DefaultRefreshIntervalValue (3600), and Reset restores that value.
    /// </summary>
    [Localized("SalesforceConnectionString_DefaultRefreshInterval")]
    [DisplayName("Default Refresh Interval")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    public int DefaultRefreshInterval {
      get { return defaultRefreshInterval; }
      set { this.CheckValue("default refresh interval", value); defaultRefreshInterval = value; }
    }

    /// <summary>
    /// Writes through to proxyOptions; removing the keyword sets the host back to an empty string.
    /// </summary>
    [Localized("ProxyOptions_Host")]
    [DisplayName("Proxy Host")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyHost {
      get { return proxyOptions.Host; }
      set { this.CheckValue("Proxy Host", value); proxyOptions.Host = value; }
    }

    /// <summary>
    /// Writes through to proxyOptions; Reset restores 3128.
    /// </summary>
    [Localized("ProxyOptions_Port")]
    [DisplayName("Proxy Port")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    public int ProxyPort {
      get { return proxyOptions.Port; }
      set { this.CheckValue("Proxy Port", value); proxyOptions.Port = value; }
    }

    /// <summary>
    /// Writes through to proxyOptions; Reset restores an empty string.
    /// </summary>
    [Localized("ProxyOptions_User")]
    [DisplayName("Proxy User")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyUser {
      get { return proxyOptions.User; }
      set { this.CheckValue("Proxy User", value); proxyOptions.User = value; }
    }

    /// <summary>
    /// Writes through to proxyOptions; Reset restores an empty string.
    /// </summary>
    [Localized("ProxyOptions_Password")]
    [DisplayName("Proxy Password")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyPassword {
      get { return proxyOptions.Password; }
      set { this.CheckValue("Proxy Password", value); proxyOptions.Password = value; }
    }

    /// <summary>
    /// Checked under the HeaderOptions keyword constant rather than the display name "Batch Size".
    /// Reset restores 500.
    /// </summary>
    [Localized("HeaderOptions_BatchSize")]
    [DisplayName("Batch Size")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public int BatchSize {
      get { return headerOptions.BatchSize; }
      set { this.CheckValue(HeaderOptions.BatchSizeKeyword, value); headerOptions.BatchSize = value; }
    }

    /// <summary>
    /// Header flags are read and written on headerOptions, and Reset sets each of them to false.
    /// </summary>
    [Localized("HeaderOptions_UpdateMru")]
    [DisplayName("Update MRU")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UpdateMru {
      get { return headerOptions.UpdateMru; }
      set { this.CheckValue(HeaderOptions.UpdateMruKeyword, value); headerOptions.UpdateMru = value; }
    }

    [Localized("HeaderOptions_TriggerAutoResponseEmail")]
    [DisplayName("Trigger AutoResponse Email")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public bool TriggerAutoResponseEmail {
      get { return headerOptions.TriggerAutoResponseEmail; }
      set { this.CheckValue(HeaderOptions.TriggerAutoResponseEmailKeyword, value); headerOptions.TriggerAutoResponseEmail = value; }
    }

    [Localized("HeaderOptions_TriggerOtherEmail")]
    [DisplayName("Trigger Other Email")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public bool TriggerOtherEmail {
      get { return headerOptions.TriggerOtherEmail; }
      set { this.CheckValue(HeaderOptions.TriggerOtherEmailKeyword, value); headerOptions.TriggerOtherEmail = value; }
    }

    [Localized("HeaderOptions_TriggerUserEmail")]
    [DisplayName("Trigger User Email")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public bool TriggerUserEmail {
      get { return headerOptions.TriggerUserEmail; }
      set { this.CheckValue(HeaderOptions.TriggerUserEmailKeyword, value); headerOptions.TriggerUserEmail = value; }
    }

    [Localized("HeaderOptions_UseAssignmentRules")]
    [DisplayName("Use Assignment Rules")]
    [Category("Header Options")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseAssignmentRules {
      get { return headerOptions.UseAssignmentRules; }
      set { this.CheckValue(HeaderOptions.UseAssignmentRulesKeyword, value); headerOptions.UseAssignmentRules = value; }
    }

    /// <summary>
    /// Both accessors resolve the keyword through GetIndex, so any alias works. A null keyword
    /// fails in CheckNotNull, and an unknown one throws NotSupportedException.
    /// </summary>
    public override object this[string keyword] {
      get { return GetAt(GetIndex(keyword)); }
      set {
        // A null value counts as removal, so the field returns to its default instead of storing
        // null.
        if (value != null) {
          // The keyword is resolved before the value is converted. For example, this["Connect
          // Timeout"] = "30" resolves to ConnectionTimeout, is converted with ConvertToInt32 and
          // stored through the ConnectionTimeout setter.
          switch ((Keywords)GetIndex(keyword)) {
            // Authentication values go through ConvertToAuthenticationType, which accepts the enum
            // itself, its name in any case, or "0", "1" or "2".
            case Keywords.AuthenticationType:
              Authentication = ConvertToAuthenticationType(value);
              break;
            case Keywords.Host:
              Host = ValueConverter.ConvertToString(value); break;
            case Keywords.UserId:
              UserId = ValueConverter.ConvertToString(value); break;
            case Keywords.Password:
              Password = ValueConverter.ConvertToString(value); break;
            case Keywords.Token:
              SecurityToken = ValueConverter.ConvertToString(value); break;
            case Keywords.SessionId:
              SessionId = ValueConverter.ConvertToString(value); break;
            case Keywords.OrganizationId:
              OrganizationId = ValueConverter.ConvertToString(value); break;
            case Keywords.RefreshToken:
              RefreshToken = ValueConverter.ConvertToString(value); break;
            case Keywords.ClientId:
              ClientId = ValueConverter.ConvertToString(value); break;
            case Keywords.ClientSecret:
              ClientSecret = ValueConverter.ConvertToString(value); break;
            case Keywords.PersistSecurityInfo:
              PersistSecurityInfo = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.DeferredLogin:
              DeferredLogin = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.Pooling:
              Pooling = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.MinPoolSize:
              MinPoolSize = ValueConverter.ConvertToInt32(value); break;
            case Keywords.MaxPoolSize:
              MaxPoolSize = ValueConverter.ConvertToInt32(value); break;
            case Keywords.ConnectionLifetime:
              ConnectionLifetime = ValueConverter.ConvertToInt32(value); break;
            case Keywords.ConnectionTimeout:
              ConnectionTimeout = ValueConverter.ConvertToInt32(value); break;
            case Keywords.DefaultCommandTimeout:
              DefaultCommandTimeout = ValueConverter.ConvertToInt32(value); break;
            case Keywords.DataCache:
              DataCache = ValueConverter.ConvertToString(value); break;
            case Keywords.MetadataCache:
              MetadataCache = ValueConverter.ConvertToString(value); break;
            case Keywords.SystemObjects:
              SystemObjects = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.RefreshMetadata:
              RefreshMetadata = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.PreserveNames:
              PreserveNames = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.UtcDates:
              UtcDates = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.Direct:
              Direct = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.SObjects:
              SObjects = ValueConverter.ConvertToString(value); break;
            case Keywords.IncludeDeleted:
              IncludeDeleted = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.Readonly:
              Readonly = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.UpgradeCache:
              UpgradeCache = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.CacheAll:
              CacheAll = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.DefaultRefreshInterval:
              DefaultRefreshInterval = ValueConverter.ConvertToInt32(value); break;
            case Keywords.ProxyHost:
              ProxyHost = ValueConverter.ConvertToString(value); break;
            case Keywords.ProxyPort:
              ProxyPort = ValueConverter.ConvertToInt32(value); break;
            case Keywords.ProxyUser:
              ProxyUser = ValueConverter.ConvertToString(value); break;
            case Keywords.ProxyPassword:
              ProxyPassword = ValueConverter.ConvertToString(value); break;
            case Keywords.BatchSize:
              BatchSize = ValueConverter.ConvertToInt32(value); break;
            case Keywords.UpdateMru:
              UpdateMru = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.TriggerAutoResponseEmail:
              TriggerAutoResponseEmail = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.TriggerOtherEmail:
              TriggerOtherEmail = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.TriggerUserEmail:
              TriggerUserEmail = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.UseAssignmentRules:
              UseAssignmentRules = ValueConverter.ConvertToBoolean(value); break;
            case Keywords.InitializationCommand:
              InitializationCommand = ValueConverter.ConvertToString(value); break;
            case Keywords.RunOnceCommand:
              RunOnceCommand = ValueConverter.ConvertToString(value); break;
            // Reached only by an enum member that has no case above, since every current member is
            // listed; a new member without a case here makes writes to it throw.
            default:
              throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", keyword));
          }
        } else {
          // Remove resets the field, so writing null is the same as removing the keyword.
          Remove(keyword);
        }
      }
    }

    /// <summary>
    /// The key set is fixed by the Keywords enum, so keys can be neither added nor removed from the
    /// collection itself.
    /// </summary>
    [Browsable(false)]
    public override bool IsFixedSize {
      get { return true; }
    }

    /// <summary>
    /// Returns only canonical names, one per enum member, never the aliases.
    /// </summary>
    public override ICollection Keys {
      get { return validKeywords; }
    }

    /// <summary>
    /// Builds a fresh array in enum order by calling GetAt for each index, so Values[i] is the
    /// current value of the setting named by Keys[i], default or not.
    /// </summary>
    public override ICollection Values {
      get {
        object[] values = new object[validKeywords.Length];
        for (int i = 0; i < validKeywords.Length; ++i)
          values[i] = GetAt((Keywords)i);
        return values;
      }
    }

    /// <summary>
    /// Clears the base store first, then resets every field to its default by walking all enum
    /// indexes.
    /// </summary>
    public override void Clear() {
      base.Clear();
      for (int i = 0; i < validKeywords.Length; ++i)
        Reset((Keywords)i);
    }

    /// <summary>
    /// Checks only whether the spelling is known, so it returns true for any alias even when that
    /// setting was never assigned.
    /// </summary>
    public override bool ContainsKey(string keyword) {
      ConnectionStringHelper.CheckNotNull(keyword, "keyword");
      return keywords.ContainsKey(keyword);
    }

    /// <summary>
    /// Returns false at once when the other builder is not a SalesforceConnectionStringBuilder.
    /// </summary>
    public override bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool loginOnly) {
      SalesforceConnectionStringBuilder other = connectionStringBuilder as SalesforceConnectionStringBuilder;
      if (other == null)
        return false;

      // The login-only check compares credentials, host, auth type and cache settings. Password
      // uses exact equality; UserId and Host pass true as the flag the cache paths use for
      // case-insensitive file systems. Tokens, ids and secrets pass false. Pooling, timeouts and
      // header options take no part.
      if(loginOnly)
      return this.Password == other.Password &&
             this.Authentication == other.Authentication &&
             ConnectionStringHelper.EqualsWithNulls(this.UserId, other.UserId, true) &&
             ConnectionStringHelper.EqualsWithNulls(this.Host, other.Host, true) && 
             ConnectionStringHelper.EqualsWithNulls(this.SecurityToken, other.SecurityToken, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.SessionId, other.SessionId, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.OrganizationId, other.OrganizationId, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.RefreshToken, other.RefreshToken, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.ClientId, other.ClientId, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.ClientSecret, other.ClientSecret, false) &&
             ConnectionStringHelper.EqualsWithNulls(this.DataCache, other.DataCache, !PlatformHelper.IsCaseSensitiveFileSystem()) &&
             ConnectionStringHelper.EqualsWithNulls(this.MetadataCache, other.MetadataCache, !PlatformHelper.IsCaseSensitiveFileSystem()) &&
             this.SystemObjects == other.SystemObjects &&
             this.CacheAll == other.CacheAll;

      // Without loginOnly, the decision is left entirely to the base comparison.
      return base.EquivalentTo(connectionStringBuilder);
    }

    /// <summary>
    /// Unlike the indexer, an unknown keyword returns false here instead of throwing, while a null
    /// keyword still fails in CheckNotNull.
    /// </summary>
    public override bool Remove(string keyword) {
      ConnectionStringHelper.CheckNotNull(keyword, "keyword");

      object index;
      if (ConnectionStringHelper.TryGetValue(keywords, keyword, out index)) {
        // The base store is addressed by canonical name, so removing "Pwd" removes the "Password"
        // entry; the field is then reset to its default.
        base.Remove(validKeywords[(int)index]);
        Reset((Keywords)index);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Translates an alias to its canonical name before asking the base; an unknown keyword gives
    /// false.
    /// </summary>
    public override bool ShouldSerialize(string keyword) {
      ConnectionStringHelper.CheckNotNull(keyword, "keyword");

      object index;
      if (ConnectionStringHelper.TryGetValue(keywords, keyword, out index))
        return base.ShouldSerialize(validKeywords[(int)index]);
      return false;
    }

    /// <summary>
    /// On success the value is the field's current value, which may be its default if the keyword
    /// was never set. An unknown keyword gives false and a null value.
    /// </summary>
    public override bool TryGetValue(string keyword, out object value) {
      object index;
      if (ConnectionStringHelper.TryGetValue(keywords, keyword, out index)) {
        value = GetAt((Keywords)index);
        return true;
      } else {
        value = null;
        return false;
      }
    }

    /// <summary>
    /// Replaces the descriptors for only three display names before the base adds its own. Every
    /// other property is skipped by continue.
    /// </summary>
    protected override void GetProperties(Hashtable propertyDescriptors) {
      bool integratedSecurity;
      bool isReadOnly;
      string displayName;

      // Find all the properties
      foreach (PropertyDescriptor descr in TypeDescriptor.GetProperties(this, true)) {
        integratedSecurity = false;
        isReadOnly = false;

        displayName = descr.DisplayName;

        // An "Integrated Security" property keeps its read-only state and is marked as integrated
        // security on the new descriptor.
        if ("Integrated Security" == displayName) {
          integratedSecurity = true;
          isReadOnly = descr.IsReadOnly;
        } else if ("Password" == displayName || "User Id" == displayName) {
          isReadOnly = false;
        } else
          continue;

        // The original attributes are copied over, so display name, category and masking carry
        // over to the new descriptor.
        Attribute[] attributes = GetAttributeArrayFromCollection(descr.Attributes);

        PropertyDescriptorEx descriptor = new PropertyDescriptorEx(descr.Name,
                                                                        descr.ComponentType, descr.PropertyType, isReadOnly, attributes);
        descriptor.IntegratedSecurity = integratedSecurity;

        // Keyed by display name, so an entry already present under that name is overwritten.
        propertyDescriptors[displayName] = descriptor;
      }

      // The base runs after these entries are already in the table.
      base.GetProperties(propertyDescriptors);
    }

    /// <summary>
    /// Copies the collection into a new array sized to its count, because the descriptor
    /// constructor takes an array.
    /// </summary>
    private Attribute[] GetAttributeArrayFromCollection(AttributeCollection collection) {
      Attribute[] attributes = new Attribute[collection.Count];
      collection.CopyTo(attributes, 0);
      return attributes;
    }

    /// <summary>
    /// Shared by the indexer. It throws for null through CheckNotNull and throws
    /// NotSupportedException for spellings missing from the table.
    /// </summary>
    private Keywords GetIndex(string keyword) {
      ConnectionStringHelper.CheckNotNull(keyword, "keyword");
      object index;
      if (ConnectionStringHelper.TryGetValue(keywords, keyword, out index))
        return (Keywords)index;
      else
        throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", keyword));
    }

    /// <summary>
    /// Reads every value through its public or internal property, so the proxy and header settings
    /// come from their option objects. The cases are not in enum order, but every member is listed.
    /// </summary>
    private object GetAt(Keywords index) {
      switch (index) {
        case Keywords.AuthenticationType:
          return Authentication;
        case Keywords.Host:
          return Host;
        case Keywords.UserId:
          return UserId;
        case Keywords.Password:
          return Password;
        case Keywords.Token:
          return SecurityToken;
        case Keywords.SessionId:
          return SessionId;
        case Keywords.RefreshToken:
          return RefreshToken;
        case Keywords.ClientId:
          return ClientId;
        case Keywords.ClientSecret:
          return ClientSecret;
        case Keywords.OrganizationId:
          return OrganizationId;
        case Keywords.PersistSecurityInfo:
          return PersistSecurityInfo;
        case Keywords.DeferredLogin:
          return DeferredLogin;
        case Keywords.Pooling:
          return Pooling;
        case Keywords.MinPoolSize:
          return MinPoolSize;
        case Keywords.MaxPoolSize:
          return MaxPoolSize;
        case Keywords.ConnectionLifetime:
          return ConnectionLifetime;
        case Keywords.ConnectionTimeout:
          return ConnectionTimeout;
        case Keywords.DefaultCommandTimeout:
          return DefaultCommandTimeout;
        case Keywords.DataCache:
          return DataCache;
        case Keywords.MetadataCache:
          return MetadataCache;
        case Keywords.SystemObjects:
          return SystemObjects;
        case Keywords.RefreshMetadata:
          return RefreshMetadata;
        case Keywords.PreserveNames:
          return PreserveNames;
        case Keywords.UtcDates:
          return UtcDates;
        case Keywords.Direct:
          return Direct;
        case Keywords.SObjects:
          return SObjects;
        case Keywords.IncludeDeleted:
          return IncludeDeleted;
        case Keywords.Readonly:
          return Readonly;
        case Keywords.UpgradeCache:
          return UpgradeCache;
        case Keywords.CacheAll:
          return CacheAll;
        case Keywords.DefaultRefreshInterval:
          return DefaultRefreshInterval;
        case Keywords.ProxyHost:
          return ProxyHost;
        case Keywords.ProxyPort:
          return ProxyPort;
        case Keywords.ProxyUser:
          return ProxyUser;
        case Keywords.ProxyPassword:
          return ProxyPassword;
        case Keywords.BatchSize:
          return BatchSize;
        case Keywords.UpdateMru:
          return UpdateMru;
        case Keywords.TriggerAutoResponseEmail:
          return TriggerAutoResponseEmail;
        case Keywords.TriggerOtherEmail:
          return TriggerOtherEmail;
        case Keywords.TriggerUserEmail:
          return TriggerUserEmail;
        case Keywords.UseAssignmentRules:
          return UseAssignmentRules;
        case Keywords.InitializationCommand:
          return InitializationCommand;
        case Keywords.RunOnceCommand:
          return RunOnceCommand;
        default:
          // Reached only by a member with no case above; the message uses the canonical name
          // looked up by the member's index.
          throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", validKeywords[(int)index]));
      }
    }

    /// <summary>
    /// Restores one setting's default. For the fields the constructor sets, the values here are the
    /// same, so Remove and Clear leave those fields as a new builder would.
    /// </summary>
    private void Reset(Keywords index) {
      switch (index) {
        case Keywords.AuthenticationType:
          authenticationType = AuthenticationType.UserNamePassword;
          break;
        case Keywords.Host:
          host = "";
          break;
        case Keywords.UserId:
          userId = "";
          break;
        case Keywords.Password:
          password = "";
          break;
        case Keywords.Token:
          token = "";
          break;
        case Keywords.SessionId:
          sessionId = "";
          break;
        case Keywords.OrganizationId:
          organizationId = "";
          break;
        case Keywords.RefreshToken:
          refreshToken = "";
          break;
        case Keywords.ClientId:
          clientId = "";
          break;
        case Keywords.ClientSecret:
          clientSecret = "";
          break;
        case Keywords.PersistSecurityInfo:
          persistSecurityInfo = false;
          break;
        case Keywords.DeferredLogin:
          deferredLogin = true;
          break;
        case Keywords.Pooling:
          pooling = true;
          break;
        case Keywords.MinPoolSize:
          minPoolSize = 0;
          break;
        case Keywords.MaxPoolSize:
          maxPoolSize = 100;
          break;
        case Keywords.ConnectionLifetime:
          connectionLifetime = 0;
          break;
        case Keywords.ConnectionTimeout:
          connectionTimeout = 60;
          break;
        case Keywords.DefaultCommandTimeout:
          defaultCommandTimeout = 60;
          break;
        case Keywords.DataCache:
          dataCache = "";
          break;
        case Keywords.MetadataCache:
          metadataCache = "";
          break;
        // Cases here are not in enum order; SystemObjects appears further down, after Readonly.
        case Keywords.RefreshMetadata:
          refreshMetadata = false;
          break;
        case Keywords.PreserveNames:
          preserveNames = false;
          break;
        case Keywords.UtcDates:
          utcDates = false;
          break;
        case Keywords.Direct:
          direct = false;
          break;
        case Keywords.SObjects:
          sObjects = "";
          break;
        case Keywords.IncludeDeleted:
          includeDeleted = false;
          break;
        case Keywords.Readonly:
          readonlyMode = false;
          break;
        case Keywords.SystemObjects:
          systemObjects = false;
          break;
        case Keywords.UpgradeCache:
          upgradeCache = true;
          break;
        case Keywords.CacheAll:
          cacheAll = false;
          break;
        case Keywords.DefaultRefreshInterval:
          defaultRefreshInterval = DefaultRefreshIntervalValue;
          break;
        // Proxy defaults are written into the shared proxyOptions object, and the port goes back
        // to 3128.
        case Keywords.ProxyHost:
          proxyOptions.Host = "";
          break;
        case Keywords.ProxyPort:
          proxyOptions.Port = 3128;
          break;
        case Keywords.ProxyUser:
          proxyOptions.User = "";
          break;
        case Keywords.ProxyPassword:
          proxyOptions.Password = "";
          break;
        case Keywords.BatchSize:
          // BatchSize resets to 500 and every header flag to false, directly on headerOptions.
          headerOptions.BatchSize = 500;
          break;
        case Keywords.UpdateMru:
          headerOptions.UpdateMru = false;
          break;
        case Keywords.TriggerAutoResponseEmail:
          headerOptions.TriggerAutoResponseEmail = false;
          break;
        case Keywords.TriggerOtherEmail:
          headerOptions.TriggerOtherEmail = false;
          break;
        case Keywords.TriggerUserEmail:
          headerOptions.TriggerUserEmail = false;
          break;
        case Keywords.UseAssignmentRules:
          headerOptions.UseAssignmentRules = false;
          break;
        case Keywords.InitializationCommand:
          initializationCommand = "";
          break;
        case Keywords.RunOnceCommand:
          runOnceCommand = "";
          break;
        default:
          throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", validKeywords[(int)index]));
      }
    }


    /// <summary>
    /// Produces names that ConvertToAuthenticationType reads back: "SessionId" is lowercased to
    /// "sessionid" and maps again to SessionId. Any value outside the three listed members throws
    /// ArgumentException.
    /// </summary>
    internal static string AuthenticationTypeToString(AuthenticationType value) {
      switch (value) {
        case AuthenticationType.UserNamePassword:
          return "UserNamePassword";
        case AuthenticationType.AccessRefreshToken:
          return "AccessRefreshToken";
        case AuthenticationType.SessionId:
          return "SessionId";
        default:
          throw new ArgumentException("Invalid authentication type.");
      }
    }

    /// <summary>
    /// An AuthenticationType value is returned as is. Anything else is turned into a string and
    /// matched by name or by digit.
    /// </summary>
    internal static AuthenticationType ConvertToAuthenticationType(object value) {
      if (value is AuthenticationType)
        return (AuthenticationType)value;
      // Lowercasing with the invariant culture makes "AccessRefreshToken", "ACCESSREFRESHTOKEN"
      // and "accessrefreshtoken" all match the same case, whatever the current culture.
      string strValue = ValueConverter.ConvertToString(value).ToLowerInvariant();
      switch (strValue) {
        case "usernamepassword":
        case "0":
        // An empty string picks the default UserNamePassword, so a keyword written with no value
        // still yields a valid type.
        case "":
          return AuthenticationType.UserNamePassword;
        case "accessrefreshtoken":
        case "1":
          return AuthenticationType.AccessRefreshToken;
        case "sessionid":
        case "2":
          return AuthenticationType.SessionId;
        default:
          // Any other text, including "3" or a mistyped name, throws ArgumentException, so the
          // indexer stores nothing in that case.
          throw new ArgumentException("Invalid authentication type.");
      }
    }
  }
}
