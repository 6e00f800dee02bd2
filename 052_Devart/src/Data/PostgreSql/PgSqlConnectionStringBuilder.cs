/*
 * Holds the settings of a PostgreSQL connection string as typed fields and keeps them in step with
 * the keyword store of ConnectionStringBuilderBase. Any keyword text, including aliases in any
 * letter case, is looked up in the keywords table to get a Keywords value. That value indexes
 * validKeywords for the canonical name and selects the branch in GetAt, Reset and the indexer
 * setter. Each public property setter hands its canonical name and value to WriteKeyword before
 * storing its field, and Reset restores the defaults the constructor assigns. The nested converter
 * lets designer serialization rebuild a builder from its ConnectionString.
 */
using Devart.Common;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Devart.Data.PostgreSql
{
  /// <summary>
  /// The key set is fixed: the 54 canonical names in validKeywords, one per Keywords member and in
  /// the same order. Typed state lives in the private fields below, and the proxy settings live in
  /// proxyOptions. The base class holds the keyword/value pairs that make up the connection string,
  /// and each property setter feeds it through WriteKeyword. Many aliases are accepted on input,
  /// but every lookup is normalised to a Keywords value first, so aliases never reach the base
  /// store.
  /// </summary>
  public class PgSqlConnectionStringBuilder : ConnectionStringBuilderBase
  {
    /// <summary>
    /// Passes a null string to the main constructor, so only the defaults are applied and no
    /// connection string is parsed.
    /// </summary>
    public PgSqlConnectionStringBuilder() : this(default(string))
    {

    }

    /// <summary>
    /// Assigns every default field by field, then applies the connection string if one is given.
    /// The proxy defaults (empty host, port 3128, empty user and password) come from the
    /// proxyOptions field initializer, which C# runs before this body.
    /// </summary>
    public PgSqlConnectionStringBuilder(string connectionString)
    {
      // Keep these defaults in step with Reset, because Clear and Remove go through Reset to
      // return a keyword to its initial state. For example, a new builder and one cleared with
      // Clear should both report Port 5432, SSH Port 22 and Max Pool Size 100.
      this.pooling = true;
      this.minPoolSize = 0;
      this.maxPoolSize = 100;
      this.connectionLifetime = 0;
      this.userId = "";
      this.password = "";
      this.host = "";
      this.database = "";
      this.port = 5432;
      this.connectionTimeout = 15;
      this.defaultCommandTimeout = 30;
      this.charset = "";
      this.unicode = false;
      this.protocol = ProtocolVersion.Undefined;
      this.schema = string.Empty;
      this.persistSecurityInfo = false;
      this.integratedSecurity = false;
      this.sshHost = "";
      this.sshPort = 22;
      this.sshUser = "";
      this.sshPassword = "";
      this.sshCipherList = "";
      this.sshPrivateKey = "";
      this.sshPassphrase = "";
      this.sshAuthenticationType = SshAuthenticationType.Password;
      this.sshHostKey = "";
      this.sshStrictHostKeyChecking = false;
      this.sslMode = SslMode.Disable;
      this.sslCipherList = "";
      this.sslCACert = "";
      this.sslCert = "";
      this.sslKey = "";
      this.sslTlsProtocol = "";
      this.sslOld = false;
      this.keepConnected = 0;
      this.enlist = true;
      this.transactionScopeLocal = false;
      this.allowDateTimeOffset = false;
      this.keepAlive = 0;
      this.unpreparedExecute = false;
      this.ignoreUnnamedParameters = false;
      this.applicationName = "";
      this.defaultFetchAll = true;
      this.validateConnection = false;
      this.initializationCommand = "";
      this.transactionErrorBehavior = TransactionErrorBehavior.None;
      this.targetSession = TargetSession.SuppressLoadBalancing;
      this.joinStatementNotices = true;
      this.forceIPv4 = false;
            // Null and "" are both skipped, so the builder keeps its defaults. A non-empty string
            // is applied after the defaults through the inherited ConnectionString property.
            if (connectionString != null && connectionString != "")
      {
        this.ConnectionString = connectionString;
      }
    }

    /// <summary>
    /// Clears the base state first, then walks i from 0 to validKeywords.Length - 1 (0 to 53) and
    /// casts each i to Keywords. This works only while the enum and validKeywords have the same
    /// count and order. An enum member added without its name in validKeywords would never be reset
    /// here.
    /// </summary>
    public override void Clear()
    {
      base.Clear();
      for (int i = 0; i < PgSqlConnectionStringBuilder.validKeywords.Length; i++)
      {
        this.Reset((PgSqlConnectionStringBuilder.Keywords)i);
      }
    }

    /// <summary>
    /// Gives callers inside the assembly access to the inherited ResetPropertyDescriptors. The
    /// cached descriptors can then be rebuilt through GetProperties the next time they are needed.
    /// </summary>
    internal void ClearPropertyDescriptors()
    {
      this.ResetPropertyDescriptors();
    }

    /// <summary>
    /// Reports whether the keyword is recognised, not whether it has been set. The lookup goes
    /// through the alias table, which ignores case, so "uid", "SERVER" and "Initial Schema" all
    /// return true even though only canonical names appear in Keys. A null keyword is rejected
    /// before the lookup.
    /// </summary>
    public override bool ContainsKey(string keyword)
    {
      CommonUtils.CheckArgumentNotNull(keyword, "keyword");
      return PgSqlConnectionStringBuilder.keywords.ContainsKey(keyword);
    }

    /// <summary>
    /// Compares two builders either on the login settings alone or through the base comparison. The
    /// argument must not be null, because GetType is called on it directly.
    /// </summary>
    public override bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool loginOnly)
    {
      // An exact type test, not an is-check, so an instance of a class derived from this one is
      // never equivalent and the method returns false before any field is read.
      if (connectionStringBuilder.GetType() != typeof(PgSqlConnectionStringBuilder))
      {
        return false;
      }
      PgSqlConnectionStringBuilder pgSqlConnectionStringBuilder = (PgSqlConnectionStringBuilder)connectionStringBuilder;
      bool result;
      // In login-only mode, five values decide the result: Password, UserId, Host, Port and
      // Database. Password uses string ==, which is ordinal and case-sensitive. UserId, Host and
      // Database go through CommonUtils.StringEquals with true as the third argument, and Port is
      // an integer compare. SSH, SSL, pooling and every other setting are ignored here.
      if (loginOnly)
      {
        result = (this.Password == pgSqlConnectionStringBuilder.Password && CommonUtils.StringEquals(this.UserId, pgSqlConnectionStringBuilder.UserId, true) && CommonUtils.StringEquals(this.Host, pgSqlConnectionStringBuilder.Host, true) && this.Port == pgSqlConnectionStringBuilder.Port && CommonUtils.StringEquals(this.Database, pgSqlConnectionStringBuilder.Database, true));
      }
      else
      {
        // When more than the login settings matter, the single-argument base EquivalentTo decides.
        result = base.EquivalentTo(connectionStringBuilder);
      }
      return result;
    }

    /// <summary>
    /// Returns the current typed value for a keyword, with value types boxed. An unset keyword
    /// yields its default, so a fresh builder returns 5432 for Keywords.Port. Some branches read
    /// the field directly and others the property, but every getter shown simply returns the same
    /// field or proxyOptions value. The result is the same either way.
    /// </summary>
    private object GetAt(PgSqlConnectionStringBuilder.Keywords index)
    {
      switch (index)
      {
        case PgSqlConnectionStringBuilder.Keywords.UserId:
          return this.UserId;
        case PgSqlConnectionStringBuilder.Keywords.Password:
          return this.Password;
        case PgSqlConnectionStringBuilder.Keywords.Host:
          return this.Host;
        case PgSqlConnectionStringBuilder.Keywords.Database:
          return this.Database;
        case PgSqlConnectionStringBuilder.Keywords.Port:
          return this.Port;
        case PgSqlConnectionStringBuilder.Keywords.ConnectionTimeout:
          return this.ConnectionTimeout;
        case PgSqlConnectionStringBuilder.Keywords.DefaultCommandTimeout:
          return this.DefaultCommandTimeout;
        case PgSqlConnectionStringBuilder.Keywords.Charset:
          return this.Charset;
        case PgSqlConnectionStringBuilder.Keywords.Unicode:
          return this.Unicode;
        case PgSqlConnectionStringBuilder.Keywords.Protocol:
          return this.Protocol;
        case PgSqlConnectionStringBuilder.Keywords.Pooling:
          return this.Pooling;
        case PgSqlConnectionStringBuilder.Keywords.MinPoolSize:
          return this.MinPoolSize;
        case PgSqlConnectionStringBuilder.Keywords.MaxPoolSize:
          return this.MaxPoolSize;
        case PgSqlConnectionStringBuilder.Keywords.ConnectionLifetime:
          return this.ConnectionLifetime;
        case PgSqlConnectionStringBuilder.Keywords.Schema:
          return this.schema;
        case PgSqlConnectionStringBuilder.Keywords.PersistSecurityInfo:
          return this.PersistSecurityInfo;
        case PgSqlConnectionStringBuilder.Keywords.IntegratedSecurity:
          return this.IntegratedSecurity;
        case PgSqlConnectionStringBuilder.Keywords.SshHost:
          return this.sshHost;
        case PgSqlConnectionStringBuilder.Keywords.SshPort:
          return this.sshPort;
        case PgSqlConnectionStringBuilder.Keywords.SshUser:
          return this.sshUser;
        case PgSqlConnectionStringBuilder.Keywords.SshPassword:
          return this.sshPassword;
        case PgSqlConnectionStringBuilder.Keywords.SshCipherList:
          return this.sshCipherList;
        case PgSqlConnectionStringBuilder.Keywords.SshPrivateKey:
          return this.sshPrivateKey;
        case PgSqlConnectionStringBuilder.Keywords.SshPassphrase:
          return this.sshPassphrase;
        case PgSqlConnectionStringBuilder.Keywords.SshAuthenticationType:
          return this.sshAuthenticationType;
        case PgSqlConnectionStringBuilder.Keywords.SshHostKey:
          return this.sshHostKey;
        case PgSqlConnectionStringBuilder.Keywords.SshStrictHostKeyChecking:
          return this.sshStrictHostKeyChecking;
        case PgSqlConnectionStringBuilder.Keywords.SslMode:
          return this.SslMode;
        case PgSqlConnectionStringBuilder.Keywords.SslCipherList:
          return this.SslCipherList;
        case PgSqlConnectionStringBuilder.Keywords.SslCACert:
          return this.SslCACert;
        case PgSqlConnectionStringBuilder.Keywords.SslCert:
          return this.SslCert;
        case PgSqlConnectionStringBuilder.Keywords.SslKey:
          return this.SslKey;
        case PgSqlConnectionStringBuilder.Keywords.SslTlsProtocol:
          return this.SslTlsProtocol;
        case PgSqlConnectionStringBuilder.Keywords.SslOld:
          return this.sslOld;
        case PgSqlConnectionStringBuilder.Keywords.ProxyHost:
          return this.ProxyHost;
        case PgSqlConnectionStringBuilder.Keywords.ProxyPort:
          return this.ProxyPort;
        case PgSqlConnectionStringBuilder.Keywords.ProxyUser:
          return this.ProxyUser;
        case PgSqlConnectionStringBuilder.Keywords.ProxyPassword:
          return this.ProxyPassword;
        case PgSqlConnectionStringBuilder.Keywords.KeepConnected:
          return this.KeepConnected;
        case PgSqlConnectionStringBuilder.Keywords.Enlist:
          return this.Enlist;
        case PgSqlConnectionStringBuilder.Keywords.TransactionScopeLocal:
          return this.TransactionScopeLocal;
        case PgSqlConnectionStringBuilder.Keywords.AllowDateTimeOffset:
          return this.AllowDateTimeOffset;
        case PgSqlConnectionStringBuilder.Keywords.KeepAlive:
          return this.KeepAlive;
        case PgSqlConnectionStringBuilder.Keywords.UnpreparedExecute:
          return this.UnpreparedExecute;
        case PgSqlConnectionStringBuilder.Keywords.IgnoreUnnamedParameters:
          return this.IgnoreUnnamedParameters;
        case PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll:
          return this.DefaultFetchAll;
        case PgSqlConnectionStringBuilder.Keywords.ApplicationName:
          return this.ApplicationName;
        case PgSqlConnectionStringBuilder.Keywords.ValidateConnection:
          return this.ValidateConnection;
        case PgSqlConnectionStringBuilder.Keywords.InitializationCommand:
          // These two keywords have no field read here. Their values come from the
          // GetInitializationCommand and GetRunOnceCommand accessors, paired with the Set… calls
          // used in the indexer setter.
          return this.GetInitializationCommand();
        case PgSqlConnectionStringBuilder.Keywords.RunOnceCommand:
          return this.GetRunOnceCommand();
        case PgSqlConnectionStringBuilder.Keywords.TransactionErrorBehavior:
          return this.TransactionErrorBehavior;
        case PgSqlConnectionStringBuilder.Keywords.TargetSession:
          return this.TargetSession;
        case PgSqlConnectionStringBuilder.Keywords.JoinStatementNotices:
          return this.JoinStatementNotices;
        case PgSqlConnectionStringBuilder.Keywords.ForceIPv4:
          return this.ForceIPv4;
      }
      // The switch has a case for every Keywords member, so this throw is reached only for a value
      // outside the named members. The message uses the canonical name found by the same index.
      throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", PgSqlConnectionStringBuilder.validKeywords[(int)index]));
    }

    /// <summary>
    /// Copies an AttributeCollection into an array of exactly Count elements, the form the
    /// ConnectionStringPropertyDescriptor constructor takes. An empty collection gives an empty
    /// array.
    /// </summary>
    private Attribute[] GetAttributeArrayFromCollection(AttributeCollection collection)
    {
      Attribute[] array = new Attribute[collection.Count];
      collection.CopyTo(array, 0);
      return array;
    }

    /// <summary>
    /// Maps keyword text to its Keywords value through the case-insensitive alias table. Both "uid"
    /// and "User Id" map to Keywords.UserId. Unlike TryGetValue and Remove, an unknown keyword
    /// raises NotSupportedException here, so the indexer getter and setter both fail loudly on bad
    /// names.
    /// </summary>
    private PgSqlConnectionStringBuilder.Keywords GetIndex(string keyword)
    {
      CommonUtils.CheckArgumentNotNull(keyword, "keyword");
      object keywordIndex;
      if (CommonUtils.TryGetValue(PgSqlConnectionStringBuilder.keywords, keyword, out keywordIndex))
      {
        return (PgSqlConnectionStringBuilder.Keywords)keywordIndex;
      }
      throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", keyword));
    }

    /// <summary>
    /// Supplies descriptors for three properties here and leaves the rest to the base
    /// implementation. Entries are keyed by display name ("Integrated Security", "Password", "User
    /// Id"), not by property name.
    /// </summary>
    protected override void GetProperties(Hashtable propertyDescriptors)
    {
      // Passing true tells TypeDescriptor to ignore any custom type descriptor the instance
      // provides. The list therefore comes from the declared properties and their attributes,
      // which avoids asking this builder for its own descriptors while it is building them.
      foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(this, true))
      {
        bool isRedirected = false;
        bool isReadOnly = false;
        string displayName = propertyDescriptor.DisplayName;
        // Integrated Security is the only descriptor marked as redirected, and it keeps the
        // read-only flag reported by the reflected property.
        if ("Integrated Security" == displayName)
        {
          isRedirected = true;
          isReadOnly = propertyDescriptor.IsReadOnly;
        }
        else
        {
          // Every property other than Password and User Id is skipped by this continue. These two
          // are always created as writable and not redirected.
          if ("Password" != displayName && "User Id" != displayName)
          {
            continue;
          }
          isReadOnly = false;
        }
        Attribute[] attributeArrayFromCollection = this.GetAttributeArrayFromCollection(propertyDescriptor.Attributes);
        ConnectionStringPropertyDescriptor descriptor = new ConnectionStringPropertyDescriptor(propertyDescriptor.Name, propertyDescriptor.ComponentType, propertyDescriptor.PropertyType, isReadOnly, attributeArrayFromCollection);
        descriptor.SetIsRedirected(isRedirected);
        // Assigning through the indexer replaces any existing entry with the same display name
        // instead of throwing, as Hashtable.Add would on a duplicate.
        propertyDescriptors[displayName] = descriptor;
      }
      // Called after the three entries above are in the table, so the base implementation receives
      // them along with the table it fills.
      base.GetProperties(propertyDescriptors);
    }

    /// <summary>
    /// Removes a keyword from the base store and returns its field to the default. Aliases are
    /// accepted in any case, but the base store is addressed by the canonical name. "uid" maps to
    /// Keywords.UserId (0), so "User Id" is removed and userId becomes "". The result is true for
    /// any recognised keyword, even one that was never set.
    /// </summary>
    public override bool Remove(string keyword)
    {
      CommonUtils.CheckArgumentNotNull(keyword, "keyword");
      object keywordIndex;
      bool result;
      if (CommonUtils.TryGetValue(PgSqlConnectionStringBuilder.keywords, keyword, out keywordIndex))
      {
        // The base store only ever receives canonical names, because every property setter writes
        // under its canonical name. Removing by the alias itself would miss the stored entry.
        base.Remove(PgSqlConnectionStringBuilder.validKeywords[(int)keywordIndex]);
        // The base removal alone would leave the typed field holding the old value. Reset brings
        // GetAt, and so the indexer, back in line with the connection string.
        this.Reset((PgSqlConnectionStringBuilder.Keywords)keywordIndex);
        result = true;
      }
      else
      {
        // An unrecognised keyword is not an error here; the method returns false and changes
        // nothing.
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Restores one keyword's default, the same value the constructor assigns, including 100 for
    /// Max Pool Size, 15 for Connection Timeout and SuppressLoadBalancing for Target Session. Only
    /// the typed field changes. Callers such as Remove and Clear are responsible for the base
    /// store.
    /// </summary>
    private void Reset(PgSqlConnectionStringBuilder.Keywords index)
    {
      switch (index)
      {
        case PgSqlConnectionStringBuilder.Keywords.Pooling:
          this.pooling = true;
          return;
        case PgSqlConnectionStringBuilder.Keywords.MinPoolSize:
          this.minPoolSize = 0;
          return;
        case PgSqlConnectionStringBuilder.Keywords.MaxPoolSize:
          this.maxPoolSize = 100;
          return;
        case PgSqlConnectionStringBuilder.Keywords.ConnectionLifetime:
          this.connectionLifetime = 0;
          return;
        case PgSqlConnectionStringBuilder.Keywords.UserId:
          this.userId = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.Password:
          this.password = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.Host:
          this.host = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.Database:
          this.database = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.Port:
          this.port = 5432;
          return;
        case PgSqlConnectionStringBuilder.Keywords.ConnectionTimeout:
          this.connectionTimeout = 15;
          return;
        case PgSqlConnectionStringBuilder.Keywords.DefaultCommandTimeout:
          this.defaultCommandTimeout = 30;
          return;
        case PgSqlConnectionStringBuilder.Keywords.Charset:
          this.charset = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.Unicode:
          this.unicode = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.Protocol:
          this.protocol = ProtocolVersion.Undefined;
          return;
        case PgSqlConnectionStringBuilder.Keywords.PersistSecurityInfo:
          this.persistSecurityInfo = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.IntegratedSecurity:
          this.integratedSecurity = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshHost:
          this.sshHost = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshPort:
          this.sshPort = 22;
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshUser:
          this.sshUser = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshPassword:
          this.sshPassword = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshCipherList:
          this.sshCipherList = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshPrivateKey:
          this.sshPrivateKey = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshPassphrase:
          this.sshPassphrase = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshAuthenticationType:
          this.sshAuthenticationType = SshAuthenticationType.Password;
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshHostKey:
          this.sshHostKey = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SshStrictHostKeyChecking:
          this.sshStrictHostKeyChecking = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslMode:
          this.sslMode = SslMode.Disable;
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslCipherList:
          this.sslCipherList = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslCACert:
          this.sslCACert = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslCert:
          this.sslCert = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslKey:
          this.sslKey = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslTlsProtocol:
          this.sslTlsProtocol = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.SslOld:
          this.sslOld = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.ProxyHost:
          // The proxy keywords have no fields of their own. Their defaults are written back into
          // proxyOptions through its setters, with port 3128 matching the field initializer.
          this.proxyOptions.SetHost("");
          return;
        case PgSqlConnectionStringBuilder.Keywords.ProxyPort:
          this.proxyOptions.SetPort(3128);
          return;
        case PgSqlConnectionStringBuilder.Keywords.ProxyUser:
          this.proxyOptions.SetUser("");
          return;
        case PgSqlConnectionStringBuilder.Keywords.ProxyPassword:
          this.proxyOptions.SetPassword("");
          return;
        case PgSqlConnectionStringBuilder.Keywords.KeepConnected:
          this.keepConnected = 0;
          return;
        case PgSqlConnectionStringBuilder.Keywords.Enlist:
          this.enlist = true;
          return;
        case PgSqlConnectionStringBuilder.Keywords.TransactionScopeLocal:
          this.transactionScopeLocal = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.AllowDateTimeOffset:
          this.allowDateTimeOffset = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.Schema:
          this.schema = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.KeepAlive:
          this.keepAlive = 0;
          return;
        case PgSqlConnectionStringBuilder.Keywords.UnpreparedExecute:
          this.unpreparedExecute = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.IgnoreUnnamedParameters:
          this.ignoreUnnamedParameters = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll:
          this.defaultFetchAll = true;
          return;
        case PgSqlConnectionStringBuilder.Keywords.ApplicationName:
          this.applicationName = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.ValidateConnection:
          this.validateConnection = false;
          return;
        case PgSqlConnectionStringBuilder.Keywords.InitializationCommand:
          this.initializationCommand = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.RunOnceCommand:
          this.runOnceCommand = "";
          return;
        case PgSqlConnectionStringBuilder.Keywords.TransactionErrorBehavior:
          this.transactionErrorBehavior = TransactionErrorBehavior.None;
          return;
        case PgSqlConnectionStringBuilder.Keywords.TargetSession:
          this.targetSession = TargetSession.SuppressLoadBalancing;
          return;
        case PgSqlConnectionStringBuilder.Keywords.JoinStatementNotices:
          this.joinStatementNotices = true;
          return;
        case PgSqlConnectionStringBuilder.Keywords.ForceIPv4:
          this.forceIPv4 = false;
          return;
      }
      // Every Keywords member has a case above, so this throw is reached only for a value outside
      // the named members.
      throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", PgSqlConnectionStringBuilder.validKeywords[(int)index]));
    }

    /// <summary>
    /// Decides through the base ShouldSerialize, using the canonical name. "Data Source" maps to
    /// Keywords.Host, so the base is asked about "Host". An unknown keyword returns false before
    /// the base is consulted.
    /// </summary>
    public override bool ShouldSerialize(string keyword)
    {
      CommonUtils.CheckArgumentNotNull(keyword, "keyword");
      object keywordIndex;
      return CommonUtils.TryGetValue(PgSqlConnectionStringBuilder.keywords, keyword, out keywordIndex) && base.ShouldSerialize(PgSqlConnectionStringBuilder.validKeywords[(int)keywordIndex]);
    }

    /// <summary>
    /// Never throws for an unknown keyword. It sets value to null and returns false instead. For a
    /// recognised one it returns true with the current value even if the keyword was never set, so
    /// TryGetValue("port") on a fresh builder yields 5432.
    /// </summary>
    public override bool TryGetValue(string keyword, out object value)
    {
      object keywordIndex;
      bool result;
      if (CommonUtils.TryGetValue(PgSqlConnectionStringBuilder.keywords, keyword, out keywordIndex))
      {
        value = this.GetAt((PgSqlConnectionStringBuilder.Keywords)keywordIndex);
        result = true;
      }
      else
      {
        value = null;
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Returns the canonical names only, in Keywords order. Aliases such as "uid" are accepted as
    /// input but never listed.
    /// </summary>
    public override ICollection Keys
    {
      get
      {
        return PgSqlConnectionStringBuilder.validKeywords;
      }
    }

    /// <summary>
    /// Builds one GetAt result per index in the same order as Keys, so Keys and Values line up
    /// position by position. Element 3 is "Port" in Keys and the boxed port number in Values.
    /// </summary>
    public override ICollection Values
    {
      get
      {
        object[] array = new object[PgSqlConnectionStringBuilder.validKeywords.Length];
        for (int i = 0; i < PgSqlConnectionStringBuilder.validKeywords.Length; i++)
        {
          array[i] = this.GetAt((PgSqlConnectionStringBuilder.Keywords)i);
        }
        return array;
      }
    }

    /// <summary>
    /// Accepts either a ProtocolVersion or any value ValueConverter can turn into text. The text is
    /// trimmed and lower-cased before matching, so " Ver30 " becomes "ver30" and maps to Ver30. An
    /// empty string gives Undefined, and any other text raises ArgumentException.
    /// </summary>
    internal static ProtocolVersion ConvertToProtocol(object value)
    {
      if (value is ProtocolVersion)
      {
        return (ProtocolVersion)value;
      }
      // Each protocol has two accepted spellings: the digit written by ProtocolToString ("2", "3")
      // and the enum-style name ("ver20", "ver30"). A value written by the Protocol setter
      // therefore parses back to the same enum.
      string text = CommonUtils.ToTrimmedLower(ValueConverter.ToStringValue(value));
      switch (text)
      {
        case "":
        case "undefined":
          return ProtocolVersion.Undefined;
        case "2":
        case "ver20":
          return ProtocolVersion.Ver20;
        case "3":
        case "ver30":
          return ProtocolVersion.Ver30;
      }
      // Unrecognised text is rejected here. The indexer setter calls this before touching the
      // Protocol property, so a bad value leaves the current protocol unchanged.
      throw new ArgumentException(MessageResources.GetString("InvalidProtocol"));
    }

    /// <summary>
    /// The reverse of ConvertToProtocol: Ver20 becomes "2", Ver30 becomes "3" and Undefined becomes
    /// "". Any other enum value throws ArgumentException. The Protocol setter calls this before
    /// assigning the field, so that exception leaves the field untouched.
    /// </summary>
    internal static string ProtocolToString(ProtocolVersion value)
    {
      string result;
      if (value != ProtocolVersion.Ver20)
      {
        if (value != ProtocolVersion.Ver30)
        {
          if (value != ProtocolVersion.Undefined)
          {
            throw new ArgumentException(MessageResources.GetString("InvalidProtocolValue"));
          }
          result = "";
        }
        else
        {
          result = "3";
        }
      }
      else
      {
        result = "2";
      }
      return result;
    }

    /// <summary>
    /// Accepts the enum directly or text, trimmed and lower-cased. "", "0" and "none" give None;
    /// "1", "rollbacktransaction" and "rollback transaction" give RollbackTransaction. Anything
    /// else throws, and the message quotes the original text, not the lowered form.
    /// </summary>
    internal static TransactionErrorBehavior ConvertToTransactionErrorBehavior(object value)
    {
      if (value is TransactionErrorBehavior)
      {
        return (TransactionErrorBehavior)value;
      }
      string text = CommonUtils.ToTrimmedLower(ValueConverter.ToStringValue(value));
      switch (text)
      {
        case "":
        case "0":
        case "none":
          return TransactionErrorBehavior.None;
        case "1":
        case "rollbacktransaction":
        case "rollback transaction":
          return TransactionErrorBehavior.RollbackTransaction;
      }
      throw new ArgumentException(string.Format("Can not determine transaction error behavior: {0}.", ValueConverter.ToStringValue(value)));
    }

    /// <summary>
    /// Writes None as "" and RollbackTransaction as "RollbackTransaction". Both read back through
    /// ConvertToTransactionErrorBehavior: "" matches the empty case, and the name matches once
    /// lower-cased.
    /// </summary>
    internal static string TransactionErrorBehaviorToString(TransactionErrorBehavior value)
    {
      switch (value)
      {
        case TransactionErrorBehavior.None:
          return "";
        case TransactionErrorBehavior.RollbackTransaction:
          return "RollbackTransaction";
        default:
          throw new ArgumentException("Transaction error behavior is invalid.");
      }
    }

    /// <summary>
    /// Accepts the enum directly or text, trimmed and lower-cased. Each target has a digit code and
    /// a name: "0" or "suppressloadbalancing", "1" or "any", "2" or "preferstandby", "3" or
    /// "preferprimary", "4" or "primary", "5" or "standby". An empty string also gives
    /// SuppressLoadBalancing. Anything else throws ArgumentException with the original text in the
    /// message.
    /// </summary>
    internal static TargetSession ConvertToTargetSession(object value)
    {
      if (value is TargetSession)
      {
        return (TargetSession)value;
      }
      string text = CommonUtils.ToTrimmedLower(ValueConverter.ToStringValue(value));
      switch (text)
      {
        case "":
        case "0":
        case "suppressloadbalancing":
          return TargetSession.SuppressLoadBalancing;
        case "1":
        case "any":
          return TargetSession.Any;
        case "2":
        case "preferstandby":
          return TargetSession.PreferStandby;
        case "3":
        case "preferprimary":
          return TargetSession.PreferPrimary;
        case "4":
        case "primary":
          return TargetSession.Primary;
        case "5":
        case "standby":
          return TargetSession.Standby;
      }
      throw new ArgumentException(string.Format("Can not determine target session: {0}.", ValueConverter.ToStringValue(value)));
    }

    /// <summary>
    /// Always writes the member name, even for the default SuppressLoadBalancing, which is not
    /// written as "". Each name parses back through ConvertToTargetSession once lower-cased, and an
    /// undefined enum value throws before the setter stores anything.
    /// </summary>
    internal static string TargetSessionToString(TargetSession value)
    {
      string result;
      switch (value)
      {
        case TargetSession.Any:
          result = "Any";
          break;
        case TargetSession.PreferStandby:
          result = "PreferStandby";
          break;
        case TargetSession.Primary:
          result = "Primary";
          break;
        case TargetSession.Standby:
          result = "Standby";
          break;
        case TargetSession.PreferPrimary:
          result = "PreferPrimary";
          break;
        case TargetSession.SuppressLoadBalancing:
          result = "SuppressLoadBalancing";
          break;
        default:
          throw new ArgumentException("Target session is invalid.");
      }
      return result;
    }

    /// <summary>
    /// Accepts the enum directly or one of four names. The text is lower-cased but not trimmed, and
    /// there is no empty-string case. "Require" maps to Require, but " require" with a leading
    /// space or "" raises ArgumentException.
    /// </summary>
    internal static SslMode ConvertToSslMode(object value)
    {
      if (value is SslMode)
      {
        return (SslMode)value;
      }
      // String.ToLower without arguments uses the current culture's casing rules, unlike the
      // ordinal alias table used for keywords.
      string text = ValueConverter.ToStringValue(value).ToLower();
      switch (text)
      {
        case "allow":
          return SslMode.Allow;
        case "disable":
          return SslMode.Disable;
        case "prefer":
          return SslMode.Prefer;
        case "require":
          return SslMode.Require;
      }
      throw new ArgumentException(MessageResources.GetString("InvalidSslMode"));
    }

    /// <summary>
    /// Maps each of the four SslMode values to its capitalised name for WriteKeyword. Each name
    /// parses back through ConvertToSslMode after lower-casing, and any other value throws before
    /// the SslMode setter changes its field.
    /// </summary>
    internal static string SslModeToString(SslMode value)
    {
      string result;
      switch (value)
      {
        case SslMode.Allow:
          result = "Allow";
          break;
        case SslMode.Disable:
          result = "Disable";
          break;
        case SslMode.Prefer:
          result = "Prefer";
          break;
        case SslMode.Require:
          result = "Require";
          break;
        default:
          throw new ArgumentException(MessageResources.GetString("InvalidSslModeValue"));
      }
      return result;
    }

    /// <summary>
    /// Accepts the enum directly or text, trimmed and lower-cased. Two modes take the spelling with
    /// or without a space: "public key" or "publickey", and "keyboard interactive" or
    /// "keyboardinteractive". Only "password" is accepted for the third mode. Empty or other text
    /// raises ArgumentException.
    /// </summary>
    internal static SshAuthenticationType ConvertToSshAuthenticationType(object value)
    {
      if (value is SshAuthenticationType)
      {
        return (SshAuthenticationType)value;
      }
      string text = CommonUtils.ToTrimmedLower(ValueConverter.ToStringValue(value));
      switch (text)
      {
        case "password":
          return SshAuthenticationType.Password;
        case "public key":
        case "publickey":
          return SshAuthenticationType.PublicKey;
        case "keyboard interactive":
        case "keyboardinteractive":
          return SshAuthenticationType.KeyboardInteractive;
      }
      throw new ArgumentException(MessageResources.GetString("InvalidSshAuthenticationType"));
    }

    /// <summary>
    /// Gets or sets any keyword by name or alias. The getter throws NotSupportedException for
    /// unknown names through GetIndex, and the setter sends each value through the matching typed
    /// property.
    /// </summary>
    public override object this[string keyword]
    {
      get
      {
        // The getter never touches the base store directly. It reads the typed value, so an unset
        // keyword returns its default rather than failing.
        PgSqlConnectionStringBuilder.Keywords index = this.GetIndex(keyword);
        return this.GetAt(index);
      }
      set
      {
        // A null value means "remove", handled after the switch. A non-null value is converted to
        // the property's type and assigned through the property, so the base store and the field
        // change together.
        if (value != null)
        {
          // GetIndex throws for an unknown keyword before any conversion runs. builder["server"] =
          // "db1" resolves to Keywords.Host and ends in Host's setter, which writes "Host" =
          // "db1". builder["Protocol"] = "3" becomes Ver30, which is written back as "3".
          switch (this.GetIndex(keyword))
          {
            case PgSqlConnectionStringBuilder.Keywords.Pooling:
              this.Pooling = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.MinPoolSize:
              this.MinPoolSize = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.MaxPoolSize:
              this.MaxPoolSize = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ConnectionLifetime:
              this.ConnectionLifetime = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.UserId:
              this.UserId = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Password:
              this.Password = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Host:
              this.Host = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Database:
              this.Database = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Port:
              this.Port = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ConnectionTimeout:
              this.ConnectionTimeout = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.DefaultCommandTimeout:
              this.DefaultCommandTimeout = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Charset:
              this.Charset = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Unicode:
              this.Unicode = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Protocol:
              this.Protocol = PgSqlConnectionStringBuilder.ConvertToProtocol(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Schema:
              this.Schema = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.PersistSecurityInfo:
              this.PersistSecurityInfo = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.IntegratedSecurity:
              this.IntegratedSecurity = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshHost:
              this.SshHost = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshPort:
              this.SshPort = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshUser:
              this.SshUser = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshPassword:
              this.SshPassword = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshCipherList:
              this.SshCipherList = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshPrivateKey:
              this.SshPrivateKey = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshPassphrase:
              this.SshPassphrase = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshAuthenticationType:
              this.SshAuthenticationType = PgSqlConnectionStringBuilder.ConvertToSshAuthenticationType(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshHostKey:
              this.SshHostKey = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SshStrictHostKeyChecking:
              this.SshStrictHostKeyChecking = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslMode:
              this.SslMode = PgSqlConnectionStringBuilder.ConvertToSslMode(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslCipherList:
              this.SslCipherList = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslCACert:
              this.SslCACert = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslCert:
              this.SslCert = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslKey:
              this.SslKey = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslTlsProtocol:
              this.SslTlsProtocol = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.SslOld:
              this.SslOld = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ProxyHost:
              this.ProxyHost = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ProxyPort:
              this.ProxyPort = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ProxyUser:
              this.ProxyUser = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ProxyPassword:
              this.ProxyPassword = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.KeepConnected:
              this.KeepConnected = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.Enlist:
              this.Enlist = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.TransactionScopeLocal:
              this.TransactionScopeLocal = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.AllowDateTimeOffset:
              this.AllowDateTimeOffset = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.KeepAlive:
              this.KeepAlive = ValueConverter.ToInt32Value(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.UnpreparedExecute:
              this.UnpreparedExecute = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.IgnoreUnnamedParameters:
              this.IgnoreUnnamedParameters = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll:
              this.DefaultFetchAll = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ApplicationName:
              this.ApplicationName = ValueConverter.ToStringValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ValidateConnection:
              this.ValidateConnection = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.InitializationCommand:
              this.SetInitializationCommand(ValueConverter.ToStringValue(value));
              return;
            case PgSqlConnectionStringBuilder.Keywords.RunOnceCommand:
              this.SetRunOnceCommand(ValueConverter.ToStringValue(value));
              return;
            case PgSqlConnectionStringBuilder.Keywords.TransactionErrorBehavior:
              this.TransactionErrorBehavior = PgSqlConnectionStringBuilder.ConvertToTransactionErrorBehavior(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.TargetSession:
              this.TargetSession = PgSqlConnectionStringBuilder.ConvertToTargetSession(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.JoinStatementNotices:
              this.JoinStatementNotices = ValueConverter.ToBooleanValue(value);
              return;
            case PgSqlConnectionStringBuilder.Keywords.ForceIPv4:
              this.ForceIPv4 = ValueConverter.ToBooleanValue(value);
              return;
          }
          // Every Keywords member has a case, so this throw is reached only for a value outside
          // the named members.
          throw new NotSupportedException(MessageResources.GetString("KeywordNotSupported", keyword));
        }
        // Assigning null goes through Remove, which returns false for an unknown keyword instead
        // of throwing. Setting null on an unrecognised name is silently ignored, while setting any
        // other value on it throws.
        this.Remove(keyword);
      }
    }

    /// <summary>
    /// Hidden from property browsing because it describes the keyword collection, not a connection
    /// setting. It reports true because the key set is the fixed list in validKeywords.
    /// </summary>
    [Browsable(false)]
    public override bool IsFixedSize
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Every public setting below follows one pattern: the setter passes the canonical keyword and
    /// value to WriteKeyword, then stores the field. The attributes give the property-grid name,
    /// category and resource key. RefreshProperties.All makes a property grid re-read every
    /// property after a change.
    /// </summary>
    [ResourceKeyAttribute("DbConnectionString_Pooling")]
    [DisplayName("Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Pooling")]
    public bool Pooling
    {
      get
      {
        return this.pooling;
      }
      set
      {
        // The keyword is written before the field is assigned. If WriteKeyword throws, the typed
        // value stays as it was and the two stores do not diverge.
        base.WriteKeyword("Pooling", value);
        this.pooling = value;
      }
    }

    /// <summary>
    /// Stored as given; the builder applies no range check and no ordering check against Max Pool
    /// Size. The default is 0.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Pooling")]
    [DisplayName("Min Pool Size")]
    [ResourceKeyAttribute("DbConnectionString_MinPoolSize")]
    public int MinPoolSize
    {
      get
      {
        return this.minPoolSize;
      }
      set
      {
        base.WriteKeyword("Min Pool Size", value);
        this.minPoolSize = value;
      }
    }

    /// <summary>
    /// Stored as given with no range check. The default of 100 is repeated in the constructor and
    /// in Reset.
    /// </summary>
    [DisplayName("Max Pool Size")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Pooling")]
    [ResourceKeyAttribute("DbConnectionString_MaxPoolSize")]
    public int MaxPoolSize
    {
      get
      {
        return this.maxPoolSize;
      }
      set
      {
        base.WriteKeyword("Max Pool Size", value);
        this.maxPoolSize = value;
      }
    }

    /// <summary>
    /// Stored as given under "Connection Lifetime". The default is 0 in both the constructor and
    /// Reset.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Connection Lifetime")]
    [Category("Pooling")]
    [ResourceKeyAttribute("DbConnectionString_ConnectionLifetime")]
    public int ConnectionLifetime
    {
      get
      {
        return this.connectionLifetime;
      }
      set
      {
        base.WriteKeyword("Connection Lifetime", value);
        this.connectionLifetime = value;
      }
    }

    /// <summary>
    /// The display name "User Id" is one of the three that GetProperties builds its own descriptor
    /// for. Input aliases "UserId", "user", "uid" and "extuid" all end up here through the indexer.
    /// </summary>
    [DisplayName("User Id")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Security")]
    [ResourceKeyAttribute("DbConnectionString_UserId")]
    public string UserId
    {
      get
      {
        return this.userId;
      }
      set
      {
        base.WriteKeyword("User Id", value);
        this.userId = value;
      }
    }

    /// <summary>
    /// PasswordPropertyText masks the value in a property grid. The alias "pwd" also lands here.
    /// EquivalentTo compares this value with ordinal ==, so case differences make two builders
    /// non-equivalent.
    /// </summary>
    [DisplayName("Password")]
    [Category("Security")]
    [ResourceKeyAttribute("DbConnectionString_Password")]
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    public string Password
    {
      get
      {
        return this.password;
      }
      set
      {
        base.WriteKeyword("Password", value);
        this.password = value;
      }
    }

    /// <summary>
    /// The editor is named by a type string, so the design-time assembly is needed only when a
    /// designer opens this property. The aliases "data source" and "server" also set Host.
    /// </summary>
    [Category("Source")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionHostEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("DbConnectionString_Host")]
    [DisplayName("Host")]
    public string Host
    {
      get
      {
        return this.host;
      }
      set
      {
        base.WriteKeyword("Host", value);
        this.host = value;
      }
    }

    /// <summary>
    /// As with Host, the database editor is resolved by name only when a designer asks for it. The
    /// default is "" in both the constructor and Reset.
    /// </summary>
    [Category("Source")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderDatabaseEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [DisplayName("Database")]
    [ResourceKeyAttribute("DbConnectionString_Database")]
    [RefreshProperties(RefreshProperties.All)]
    public string Database
    {
      get
      {
        return this.database;
      }
      set
      {
        base.WriteKeyword("Database", value);
        this.database = value;
      }
    }

    /// <summary>
    /// DefaultValue(5432) matches the constructor and Reset default, so a property grid treats 5432
    /// as the unchanged value and can reset to it.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Source")]
    [DefaultValue(5432)]
    [ResourceKeyAttribute("DbConnectionString_Port")]
    [DisplayName("Port")]
    public int Port
    {
      get
      {
        return this.port;
      }
      set
      {
        base.WriteKeyword("Port", value);
        this.port = value;
      }
    }

    /// <summary>
    /// The alias "connect timeout" also lands here. The default is 15 in both the constructor and
    /// Reset.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Initialization")]
    [DisplayName("Connection Timeout")]
    [ResourceKeyAttribute("DbConnectionString_ConnectionTimeout")]
    public int ConnectionTimeout
    {
      get
      {
        return this.connectionTimeout;
      }
      set
      {
        base.WriteKeyword("Connection Timeout", value);
        this.connectionTimeout = value;
      }
    }

    /// <summary>
    /// Stored under "Default Command Timeout" with a default of 30. The builder applies no range
    /// check.
    /// </summary>
    [ResourceKeyAttribute("DbConnectionString_DefaultCommandTimeout")]
    [DisplayName("Default Command Timeout")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    public int DefaultCommandTimeout
    {
      get
      {
        return this.defaultCommandTimeout;
      }
      set
      {
        base.WriteKeyword("Default Command Timeout", value);
        this.defaultCommandTimeout = value;
      }
    }

    /// <summary>
    /// Written under the canonical name "Character Set". The shorter alias "charset" is accepted on
    /// input but is never what gets stored.
    /// </summary>
    [DisplayName("Character Set")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderCharSetEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [Category("Initialization")]
    [ResourceKeyAttribute("DbConnectionString_CharSet")]
    public string Charset
    {
      get
      {
        return this.charset;
      }
      set
      {
        base.WriteKeyword("Character Set", value);
        this.charset = value;
      }
    }

    /// <summary>
    /// Written as the short text form from ProtocolToString ("2", "3" or ""), not as the enum name.
    /// The indexer and ConvertToProtocol read that text back.
    /// </summary>
    [DisplayName("Protocol")]
    [ResourceKeyAttribute("DbConnectionString_Protocol")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    public ProtocolVersion Protocol
    {
      get
      {
        return this.protocol;
      }
      set
      {
        // An undefined ProtocolVersion throws inside ProtocolToString before WriteKeyword or the
        // field assignment runs.
        base.WriteKeyword("Protocol", PgSqlConnectionStringBuilder.ProtocolToString(value));
        this.protocol = value;
      }
    }

    /// <summary>
    /// A boolean written unchanged under "Unicode". Its default is false.
    /// </summary>
    [Category("Initialization")]
    [ResourceKeyAttribute("DbConnectionString_Unicode")]
    [DisplayName("Unicode")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Unicode
    {
      get
      {
        return this.unicode;
      }
      set
      {
        base.WriteKeyword("Unicode", value);
        this.unicode = value;
      }
    }

    /// <summary>
    /// The property is named Schema but shows and stores under "Initial Schema"; the keywords
    /// "schema" and "initial schema" both reach it through the indexer. The constructor defaults it
    /// to string.Empty and Reset to "", which are the same string value.
    /// </summary>
    [DisplayName("Initial Schema")]
    [Category("Source")]
    [ResourceKeyAttribute("DbConnectionString_InitialSchema")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderInitialSchemaEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [RefreshProperties(RefreshProperties.All)]
    public string Schema
    {
      get
      {
        return this.schema;
      }
      set
      {
        base.WriteKeyword("Initial Schema", value);
        this.schema = value;
      }
    }

    /// <summary>
    /// A boolean stored under "Persist Security Info", defaulting to false in both the constructor
    /// and Reset.
    /// </summary>
    [DisplayName("Persist Security Info")]
    [ResourceKeyAttribute("DbConnectionString_PersistSecurityInfo")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Security")]
    public bool PersistSecurityInfo
    {
      get
      {
        return this.persistSecurityInfo;
      }
      set
      {
        base.WriteKeyword("Persist Security Info", value);
        this.persistSecurityInfo = value;
      }
    }

    /// <summary>
    /// Besides the canonical name, the alias "IntegratedSecurity" reaches this property.
    /// GetProperties gives it the one redirected descriptor.
    /// </summary>
    [Category("Security")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Integrated Security")]
    [ResourceKeyAttribute("PgSqlConnectionString_IntegratedSecurity")]
    public bool IntegratedSecurity
    {
      get
      {
        return this.integratedSecurity;
      }
      set
      {
        base.WriteKeyword("Integrated Security", value);
        this.integratedSecurity = value;
      }
    }

    /// <summary>
    /// The SSH settings below are stored in their own fields and written under names that begin
    /// with "SSH".
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("SSH Host")]
    [Category("SSH")]
    [ResourceKeyAttribute("SshOptions_Host")]
    public string SshHost
    {
      get
      {
        return this.sshHost;
      }
      set
      {
        base.WriteKeyword("SSH Host", value);
        this.sshHost = value;
      }
    }

    /// <summary>
    /// The default SSH port is 22, set in both the constructor and Reset. No range check is
    /// applied.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("SshOptions_Port")]
    [DisplayName("SSH Port")]
    [Category("SSH")]
    public int SshPort
    {
      get
      {
        return this.sshPort;
      }
      set
      {
        base.WriteKeyword("SSH Port", value);
        this.sshPort = value;
      }
    }

    [ResourceKeyAttribute("SshOptions_User")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DisplayName("SSH User")]
    public string SshUser
    {
      get
      {
        return this.sshUser;
      }
      set
      {
        base.WriteKeyword("SSH User", value);
        this.sshUser = value;
      }
    }

    /// <summary>
    /// Masked in a property grid through PasswordPropertyText, like Password and SshPassphrase.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("SSH Password")]
    [ResourceKeyAttribute("SshOptions_Password")]
    [PasswordPropertyText(true)]
    [Category("SSH")]
    public string SshPassword
    {
      get
      {
        return this.sshPassword;
      }
      set
      {
        base.WriteKeyword("SSH Password", value);
        this.sshPassword = value;
      }
    }

    [ResourceKeyAttribute("SshOptions_CipherList")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("SSH Cipher List")]
    [Category("SSH")]
    public string SshCipherList
    {
      get
      {
        return this.sshCipherList;
      }
      set
      {
        base.WriteKeyword("SSH Cipher List", value);
        this.sshCipherList = value;
      }
    }

    /// <summary>
    /// Edited at design time through an editor resolved by type name. The value is stored as plain
    /// text.
    /// </summary>
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSshPrivateKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [ResourceKeyAttribute("SshOptions_PrivateKey")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    [DisplayName("SSH Private Key")]
    public string SshPrivateKey
    {
      get
      {
        return this.sshPrivateKey;
      }
      set
      {
        base.WriteKeyword("SSH Private Key", value);
        this.sshPrivateKey = value;
      }
    }

    /// <summary>
    /// Masked in a property grid. The default is "" in both the constructor and Reset.
    /// </summary>
    [DisplayName("SSH Passphrase")]
    [ResourceKeyAttribute("")]
    [PasswordPropertyText(true)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSH")]
    public string SshPassphrase
    {
      get
      {
        return this.sshPassphrase;
      }
      set
      {
        base.WriteKeyword("SSH Passphrase", value);
        this.sshPassphrase = value;
      }
    }

    /// <summary>
    /// The value is written as the enum's name, which ConvertToSshAuthenticationType accepts back
    /// after lower-casing. The default is Password.
    /// </summary>
    [ResourceKeyAttribute("SshOptions_AuthenticationType")]
    [Category("SSH")]
    [DisplayName("SSH Authentication Type")]
    [RefreshProperties(RefreshProperties.All)]
    public SshAuthenticationType SshAuthenticationType
    {
      get
      {
        return this.sshAuthenticationType;
      }
      set
      {
        // Enum ToString is used here rather than a dedicated converter. A defined value such as
        // PublicKey is written as "PublicKey", which matches the "publickey" case when parsed.
        base.WriteKeyword("SSH Authentication Type", value.ToString());
        this.sshAuthenticationType = value;
      }
    }

    /// <summary>
    /// The value is written through ToString, which for a string returns the same text.
    /// </summary>
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSshHostKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [ResourceKeyAttribute("SshOptions_HostKey")]
    [DisplayName("SSH Host Key")]
    [Category("SSH")]
    [RefreshProperties(RefreshProperties.All)]
    public string SshHostKey
    {
      get
      {
        return this.sshHostKey;
      }
      set
      {
        base.WriteKeyword("SSH Host Key", value.ToString());
        this.sshHostKey = value;
      }
    }

    /// <summary>
    /// The alias "SSH StrictHostKeyChecking" also reaches this property. The default is false.
    /// </summary>
    [DisplayName("SSH Strict Host Key Checking")]
    [ResourceKeyAttribute("SshOptions_Strict_Host_Key_Checking")]
    [Category("SSH")]
    [RefreshProperties(RefreshProperties.All)]
    public bool SshStrictHostKeyChecking
    {
      get
      {
        return this.sshStrictHostKeyChecking;
      }
      set
      {
        // Written as the text "True" or "False" from bool.ToString, unlike the other boolean
        // settings, which pass the bool itself to WriteKeyword.
        base.WriteKeyword("SSH Strict Host Key Checking", value.ToString());
        this.sshStrictHostKeyChecking = value;
      }
    }

    /// <summary>
    /// Both "SSLMode" and "SSL Mode" reach this property, but it is always written back as
    /// "SSLMode". The default is Disable.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("SslOptions_SSLMode")]
    [DisplayName("SSLMode")]
    [Category("SSL")]
    public SslMode SslMode
    {
      get
      {
        return this.sslMode;
      }
      set
      {
        // SslModeToString throws for an undefined value before WriteKeyword runs, so the field
        // keeps its previous mode.
        base.WriteKeyword("SSLMode", PgSqlConnectionStringBuilder.SslModeToString(value));
        this.sslMode = value;
      }
    }

    /// <summary>
    /// The SSL text settings below default to "" and are stored exactly as given, without parsing.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    [ResourceKeyAttribute("SslOptions_CipherList")]
    [DisplayName("SSL Cipher List")]
    public string SslCipherList
    {
      get
      {
        return this.sslCipherList;
      }
      set
      {
        base.WriteKeyword("SSL Cipher List", value);
        this.sslCipherList = value;
      }
    }

    /// <summary>
    /// The CA certificate value is stored as given, and its editor is resolved by type name at
    /// design time.
    /// </summary>
    [DisplayName("SSL CA Cert")]
    [ResourceKeyAttribute("SslOptions_CACert")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslCACertEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    public string SslCACert
    {
      get
      {
        return this.sslCACert;
      }
      set
      {
        base.WriteKeyword("SSL CA Cert", value);
        this.sslCACert = value;
      }
    }

    /// <summary>
    /// The client certificate value is stored as given, and its editor is resolved by type name at
    /// design time.
    /// </summary>
    [DisplayName("SSL Cert")]
    [ResourceKeyAttribute("SslOptions_Cert")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslCertEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("SSL")]
    public string SslCert
    {
      get
      {
        return this.sslCert;
      }
      set
      {
        base.WriteKeyword("SSL Cert", value);
        this.sslCert = value;
      }
    }

    /// <summary>
    /// The key value is stored as given, and its editor is resolved by type name at design time.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("SslOptions_Key")]
    [Category("SSL")]
    [Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [DisplayName("SSL Key")]
    public string SslKey
    {
      get
      {
        return this.sslKey;
      }
      set
      {
        base.WriteKeyword("SSL Key", value);
        this.sslKey = value;
      }
    }

    /// <summary>
    /// The alias "SSL TLSProtocol" also reaches this property. The value is free text with no
    /// validation here.
    /// </summary>
    [DisplayName("SSL TLS Protocol")]
    [ResourceKeyAttribute("SslOptions_TlsProtocol")]
    [Category("SSL")]
    [RefreshProperties(RefreshProperties.All)]
    public string SslTlsProtocol
    {
      get
      {
        return this.sslTlsProtocol;
      }
      set
      {
        base.WriteKeyword("SSL TLS Protocol", value);
        this.sslTlsProtocol = value;
      }
    }

    /// <summary>
    /// Protected and without browsing attributes, so it doesn't appear as a public property. It is
    /// still reachable through the indexer under "SSL Old" or "SSLOld", and GetAt reads its field
    /// directly.
    /// </summary>
    protected bool SslOld
    {
      get
      {
        return this.sslOld;
      }
      set
      {
        base.WriteKeyword("SSL Old", value);
        this.sslOld = value;
      }
    }

    /// <summary>
    /// The proxy settings have no fields in this class. Each getter and setter forwards to
    /// proxyOptions after writing the keyword, so proxyOptions is the only copy of the typed proxy
    /// value.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("ProxyOptions_Host")]
    [DisplayName("Proxy Host")]
    [Category("Proxy Options")]
    public string ProxyHost
    {
      get
      {
        return this.proxyOptions.GetHost();
      }
      set
      {
        base.WriteKeyword("Proxy Host", value);
        this.proxyOptions.SetHost(value);
      }
    }

    /// <summary>
    /// The default 3128 comes from the proxyOptions initializer and is restored by Reset. It is
    /// stored as given, with no range check here.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("ProxyOptions_Port")]
    [Category("Proxy Options")]
    [DisplayName("Proxy Port")]
    public int ProxyPort
    {
      get
      {
        return this.proxyOptions.GetPort();
      }
      set
      {
        base.WriteKeyword("Proxy Port", value);
        this.proxyOptions.SetPort(value);
      }
    }

    /// <summary>
    /// Forwarded to proxyOptions.SetUser after the keyword is written. Reset restores "".
    /// </summary>
    [ResourceKeyAttribute("ProxyOptions_User")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Proxy User")]
    public string ProxyUser
    {
      get
      {
        return this.proxyOptions.GetUser();
      }
      set
      {
        base.WriteKeyword("Proxy User", value);
        this.proxyOptions.SetUser(value);
      }
    }

    /// <summary>
    /// Forwarded to proxyOptions.SetPassword after the keyword is written. Unlike the other
    /// password properties, it carries no PasswordPropertyText attribute.
    /// </summary>
    [DisplayName("Proxy Password")]
    [ResourceKeyAttribute("ProxyOptions_Password")]
    [Category("Proxy Options")]
    [RefreshProperties(RefreshProperties.All)]
    public string ProxyPassword
    {
      get
      {
        return this.proxyOptions.GetPassword();
      }
      set
      {
        base.WriteKeyword("Proxy Password", value);
        this.proxyOptions.SetPassword(value);
      }
    }

    /// <summary>
    /// DefaultValue(0) matches the constructor and Reset default. The alias "KeepConnected" also
    /// reaches this property.
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_KeepConnected")]
    [DisplayName("Keep Connected")]
    [Category("Behaviour")]
    [DefaultValue(0)]
    [RefreshProperties(RefreshProperties.All)]
    public int KeepConnected
    {
      get
      {
        return this.keepConnected;
      }
      set
      {
        base.WriteKeyword("Keep Connected", value);
        this.keepConnected = value;
      }
    }

    /// <summary>
    /// Defaults to true in both the constructor and Reset, one of the few booleans here that start
    /// as true.
    /// </summary>
    [Category("Behaviour")]
    [ResourceKeyAttribute("DbConnectionString_Enlist")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Enlist")]
    public bool Enlist
    {
      get
      {
        return this.enlist;
      }
      set
      {
        base.WriteKeyword("Enlist", value);
        this.enlist = value;
      }
    }

    /// <summary>
    /// A boolean stored under "Transaction Scope Local", defaulting to false.
    /// </summary>
    [Category("Behaviour")]
    [DisplayName("Transaction Scope Local")]
    [ResourceKeyAttribute("DbConnectionString_TransactionScopeLocal")]
    [RefreshProperties(RefreshProperties.All)]
    public bool TransactionScopeLocal
    {
      get
      {
        return this.transactionScopeLocal;
      }
      set
      {
        base.WriteKeyword("Transaction Scope Local", value);
        this.transactionScopeLocal = value;
      }
    }

    /// <summary>
    /// The canonical name has no space, while the alias "Allow DateTimeOffset" adds one. Both reach
    /// this property, but the stored keyword is always "AllowDateTimeOffset".
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_AllowDateTimeOffset")]
    [DisplayName("AllowDateTimeOffset")]
    [Category("Behaviour")]
    [RefreshProperties(RefreshProperties.All)]
    public bool AllowDateTimeOffset
    {
      get
      {
        return this.allowDateTimeOffset;
      }
      set
      {
        base.WriteKeyword("AllowDateTimeOffset", value);
        this.allowDateTimeOffset = value;
      }
    }

    /// <summary>
    /// DefaultValue(0) matches the constructor and Reset default. The alias "KeepAlive" also
    /// reaches this property.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [Category("Initialization")]
    [DefaultValue(0)]
    [ResourceKeyAttribute("PgSqlConnectionString_KeepAlive")]
    [DisplayName("Keep Alive")]
    public int KeepAlive
    {
      get
      {
        return this.keepAlive;
      }
      set
      {
        base.WriteKeyword("Keep Alive", value);
        this.keepAlive = value;
      }
    }

    /// <summary>
    /// The alias "UnpreparedExecute" also reaches this property. The default is false.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("PgSqlConnectionString_UnpreparedExecute")]
    [DisplayName("Unprepared Execute")]
    [Category("Behaviour")]
    public bool UnpreparedExecute
    {
      get
      {
        return this.unpreparedExecute;
      }
      set
      {
        base.WriteKeyword("Unprepared Execute", value);
        this.unpreparedExecute = value;
      }
    }

    /// <summary>
    /// The alias "IgnoreUnnamedParameters" also reaches this property. The default is false.
    /// </summary>
    [DisplayName("Ignore Unnamed Parameters")]
    [Category("Behaviour")]
    [ResourceKeyAttribute("PgSqlConnectionString_IgnoreUnnamedParameters")]
    [RefreshProperties(RefreshProperties.All)]
    public bool IgnoreUnnamedParameters
    {
      get
      {
        return this.ignoreUnnamedParameters;
      }
      set
      {
        base.WriteKeyword("Ignore Unnamed Parameters", value);
        this.ignoreUnnamedParameters = value;
      }
    }

    /// <summary>
    /// Three spellings reach this property ("DefaultFetchAll", "Default FetchAll", "Default Fetch
    /// All"), and it is stored under the middle one. The default is true.
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_DefaultFetchAll")]
    [Category("Initialization")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Default FetchAll")]
    public bool DefaultFetchAll
    {
      get
      {
        return this.defaultFetchAll;
      }
      set
      {
        base.WriteKeyword("Default FetchAll", value);
        this.defaultFetchAll = value;
      }
    }

    /// <summary>
    /// Stored under "ApplicationName" without a space, although "Application Name" is accepted on
    /// input. The default is "".
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_ApplicationName")]
    [Category("Initialization")]
    [DisplayName("ApplicationName")]
    [RefreshProperties(RefreshProperties.All)]
    public string ApplicationName
    {
      get
      {
        return this.applicationName;
      }
      set
      {
        base.WriteKeyword("ApplicationName", value);
        this.applicationName = value;
      }
    }

    /// <summary>
    /// The alias "ValidateConnection" also reaches this property. The default is false.
    /// </summary>
    [ResourceKeyAttribute("DbConnectionString_ValidateConnection")]
    [Category("Behaviour")]
    [DisplayName("Validate Connection")]
    [RefreshProperties(RefreshProperties.All)]
    public bool ValidateConnection
    {
      get
      {
        return this.validateConnection;
      }
      set
      {
        base.WriteKeyword("Validate Connection", value);
        this.validateConnection = value;
      }
    }

    /// <summary>
    /// Written in the text form from TransactionErrorBehaviorToString, so the default None is
    /// stored as "" and RollbackTransaction as its name.
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_TransactionErrorBehavior")]
    [DisplayName("Transaction Error Behavior")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Behaviour")]
    public TransactionErrorBehavior TransactionErrorBehavior
    {
      get
      {
        return this.transactionErrorBehavior;
      }
      set
      {
        // An undefined enum value throws inside TransactionErrorBehaviorToString before anything
        // is written, so the field keeps its previous value.
        this.WriteKeyword("Transaction Error Behavior", PgSqlConnectionStringBuilder.TransactionErrorBehaviorToString(value));
        this.transactionErrorBehavior = value;
      }
    }

    /// <summary>
    /// DefaultValue(SuppressLoadBalancing) matches the constructor and Reset default. The value is
    /// written as its member name through TargetSessionToString.
    /// </summary>
    [ResourceKeyAttribute("PgSqlConnectionString_TargetSession")]
    [DisplayName("Target Session")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Behaviour")]
    [DefaultValue(TargetSession.SuppressLoadBalancing)]
    public TargetSession TargetSession
    {
      get
      {
        return this.targetSession;
      }
      set
      {
        // TargetSessionToString throws for an undefined value before WriteKeyword runs, so neither
        // store changes.
        base.WriteKeyword("Target Session", PgSqlConnectionStringBuilder.TargetSessionToString(value));
        this.targetSession = value;
      }
    }

    /// <summary>
    /// DefaultValue(true) matches the constructor and Reset default, so a property grid shows true
    /// as unchanged.
    /// </summary>
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    [ResourceKeyAttribute("PgSqlConnectionString_JoinStatementNotices")]
    [DisplayName("Join Statement Notices")]
    [Category("Behaviour")]
    public bool JoinStatementNotices
    {
      get
      {
        return this.joinStatementNotices;
      }
      set
      {
        base.WriteKeyword("Join Statement Notices", value);
        this.joinStatementNotices = value;
      }
    }

    /// <summary>
    /// DefaultValue(false) matches the constructor and Reset default. Both "Force IPv4" and
    /// "ForceIPv4" reach this property through the indexer.
    /// </summary>
    [DefaultValue(false)]
    [DisplayName("Force IPv4")]
    [Category("Behaviour")]
    [ResourceKeyAttribute("PgSqlConnectionString_ForceIPv4")]
    [RefreshProperties(RefreshProperties.All)]
    public bool ForceIPv4
    {
      get
      {
        return this.forceIPv4;
      }
      set
      {
        base.WriteKeyword("force IPv4", value);
        this.forceIPv4 = value;
      }
    }

    /// <summary>
    /// The fields below hold the typed values that GetAt reads and Reset restores. Each one is
    /// written by its property setter after the base keyword store has been updated.
    /// </summary>
    private bool pooling;

    private int minPoolSize;

    private int maxPoolSize;

    private int connectionLifetime;

    /// <summary>
    /// The login fields that EquivalentTo compares in login-only mode, together with port and
    /// database. Each starts as "".
    /// </summary>
    private string userId;

    private string password;

    private string host;

    private string database;

    private string charset;

    private int port;

    private int connectionTimeout;

    private int defaultCommandTimeout;

    private bool unicode;

    /// <summary>
    /// Holds the parsed enum, while the base store keeps the short text form ("2", "3" or "").
    /// </summary>
    private ProtocolVersion protocol;

    private string schema;

    private bool persistSecurityInfo;

    private bool integratedSecurity;

    private bool unpreparedExecute;

    private bool ignoreUnnamedParameters;

    private bool defaultFetchAll;

    private string applicationName;

    private bool validateConnection;

    private int keepAlive;

    private TransactionErrorBehavior transactionErrorBehavior;

    private TargetSession targetSession;

    private bool joinStatementNotices;

    private bool forceIPv4;

    private bool enlist;

    private bool transactionScopeLocal;

    private bool allowDateTimeOffset;

    /// <summary>
    /// The SSH settings, each defaulted in the constructor and restored by Reset. Port 22 and the
    /// Password authentication type are the non-empty defaults.
    /// </summary>
    private string sshHost;

    private int sshPort;

    private string sshUser;

    private string sshPassword;

    private string sshCipherList;

    private string sshPrivateKey;

    private string sshPassphrase;

    private SshAuthenticationType sshAuthenticationType;

    private string sshHostKey;

    private bool sshStrictHostKeyChecking;

    /// <summary>
    /// The SSL settings. sslMode starts at Disable and the text values start as "".
    /// </summary>
    private SslMode sslMode;

    private string sslCipherList;

    private string sslCACert;

    private string sslCert;

    private string sslKey;

    private string sslTlsProtocol;

    private bool sslOld;

    /// <summary>
    /// The single store for the four proxy settings. The initializer runs before any constructor
    /// body, which gives a new builder an empty host, user and password and port 3128. Reset sets
    /// the same values back through the setters.
    /// </summary>
    private ProxyOptions proxyOptions = new ProxyOptions(string.Empty, 3128, string.Empty, string.Empty);

    /// <summary>
    /// The keep-connected value, defaulting to 0 in both the constructor and Reset.
    /// </summary>
    private int keepConnected;

    /// <summary>
    /// Canonical keyword names, indexed by the integer value of Keywords:
    /// validKeywords[(int)Keywords.Schema] is validKeywords[16], "Initial Schema". The order must
    /// match the enum exactly, because Clear, Values, Remove, ShouldSerialize and the error
    /// messages all index this array by the enum value.
    /// </summary>
    private static readonly string[] validKeywords = new string[]
    {
      "User Id",
      "Password",
      "Host",
      "Port",
      "Database",
      "Unicode",
      "Character Set",
      "Protocol",
      "Connection Timeout",
      "Default Command Timeout",
      "Pooling",
      "Min Pool Size",
      "Max Pool Size",
      "Connection Lifetime",
      "Persist Security Info",
      "Integrated Security",
      "Initial Schema",
      "SSH Host",
      "SSH Port",
      "SSH User",
      "SSH Password",
      "SSH Private Key",
      "SSH Passphrase",
      "SSH Authentication Type",
      "SSH Cipher List",
      "SSH Host Key",
      "SSH Strict Host Key Checking",
      "SSLMode",
      "SSL Cipher List",
      "SSL CA Cert",
      "SSL Cert",
      "SSL Key",
      "SSL TLS Protocol",
      "SSL Old",
      "Proxy Host",
      "Proxy Port",
      "Proxy User",
      "Proxy Password",
      "Keep Connected",
      "Enlist",
      "Transaction Scope Local",
      "AllowDateTimeOffset",
      "Keep Alive",
      "Unprepared Execute",
      "Ignore Unnamed Parameters",
      "Default FetchAll",
      "ApplicationName",
      "Validate Connection",
      "Initialization Command",
      "Run Once Command",
      "Transaction Error Behavior",
      "Target Session",
      "Join Statement Notices",
      "Force IPv4"
    };

    /// <summary>
    /// Maps every accepted spelling to its Keywords value, compared with ordinal rules ignoring
    /// case. Each entry of validKeywords appears here too, so canonical names resolve as well as
    /// aliases. Because the initializer calls Add, two keys that differ only by case would throw
    /// during type initialization, making the whole class unusable.
    /// </summary>
    private static readonly Hashtable keywords = new Hashtable(StringComparer.OrdinalIgnoreCase)
    {
      {
        "User Id",
        PgSqlConnectionStringBuilder.Keywords.UserId
      },
      {
        "UserId",
        PgSqlConnectionStringBuilder.Keywords.UserId
      },
      {
        "Password",
        PgSqlConnectionStringBuilder.Keywords.Password
      },
      {
        "Host",
        PgSqlConnectionStringBuilder.Keywords.Host
      },
      {
        "Database",
        PgSqlConnectionStringBuilder.Keywords.Database
      },
      {
        "Port",
        PgSqlConnectionStringBuilder.Keywords.Port
      },
      {
        "Connection Timeout",
        PgSqlConnectionStringBuilder.Keywords.ConnectionTimeout
      },
      {
        "Default Command Timeout",
        PgSqlConnectionStringBuilder.Keywords.DefaultCommandTimeout
      },
      {
        "Character Set",
        PgSqlConnectionStringBuilder.Keywords.Charset
      },
      {
        "Unicode",
        PgSqlConnectionStringBuilder.Keywords.Unicode
      },
      {
        "Protocol",
        PgSqlConnectionStringBuilder.Keywords.Protocol
      },
      {
        "Pooling",
        PgSqlConnectionStringBuilder.Keywords.Pooling
      },
      {
        "Min Pool Size",
        PgSqlConnectionStringBuilder.Keywords.MinPoolSize
      },
      {
        "Max Pool Size",
        PgSqlConnectionStringBuilder.Keywords.MaxPoolSize
      },
      {
        "Connection Lifetime",
        PgSqlConnectionStringBuilder.Keywords.ConnectionLifetime
      },
      {
        "user",
        PgSqlConnectionStringBuilder.Keywords.UserId
      },
      {
        "uid",
        PgSqlConnectionStringBuilder.Keywords.UserId
      },
      {
        "pwd",
        PgSqlConnectionStringBuilder.Keywords.Password
      },
      {
        "extuid",
        PgSqlConnectionStringBuilder.Keywords.UserId
      },
      {
        "extpwd",
        PgSqlConnectionStringBuilder.Keywords.Password
      },
      {
        "data source",
        PgSqlConnectionStringBuilder.Keywords.Host
      },
      {
        "server",
        PgSqlConnectionStringBuilder.Keywords.Host
      },
      {
        "connect timeout",
        PgSqlConnectionStringBuilder.Keywords.ConnectionTimeout
      },
      {
        "charset",
        PgSqlConnectionStringBuilder.Keywords.Charset
      },
      {
        "initial schema",
        PgSqlConnectionStringBuilder.Keywords.Schema
      },
      {
        "schema",
        PgSqlConnectionStringBuilder.Keywords.Schema
      },
      {
        "Persist Security Info",
        PgSqlConnectionStringBuilder.Keywords.PersistSecurityInfo
      },
      {
        "Integrated Security",
        PgSqlConnectionStringBuilder.Keywords.IntegratedSecurity
      },
      {
        "IntegratedSecurity",
        PgSqlConnectionStringBuilder.Keywords.IntegratedSecurity
      },
      {
        "SSH Host",
        PgSqlConnectionStringBuilder.Keywords.SshHost
      },
      {
        "SSH Port",
        PgSqlConnectionStringBuilder.Keywords.SshPort
      },
      {
        "SSH User",
        PgSqlConnectionStringBuilder.Keywords.SshUser
      },
      {
        "SSH Password",
        PgSqlConnectionStringBuilder.Keywords.SshPassword
      },
      {
        "SSH Cipher List",
        PgSqlConnectionStringBuilder.Keywords.SshCipherList
      },
      {
        "SSH Private Key",
        PgSqlConnectionStringBuilder.Keywords.SshPrivateKey
      },
      {
        "SSH Passphrase",
        PgSqlConnectionStringBuilder.Keywords.SshPassphrase
      },
      {
        "SSH Authentication Type",
        PgSqlConnectionStringBuilder.Keywords.SshAuthenticationType
      },
      {
        "SSH Host Key",
        PgSqlConnectionStringBuilder.Keywords.SshHostKey
      },
      {
        "SSH Strict Host Key Checking",
        PgSqlConnectionStringBuilder.Keywords.SshStrictHostKeyChecking
      },
      {
        "SSH StrictHostKeyChecking",
        PgSqlConnectionStringBuilder.Keywords.SshStrictHostKeyChecking
      },
      {
        "SSLMode",
        PgSqlConnectionStringBuilder.Keywords.SslMode
      },
      {
        "SSL Mode",
        PgSqlConnectionStringBuilder.Keywords.SslMode
      },
      {
        "SSL Cipher List",
        PgSqlConnectionStringBuilder.Keywords.SslCipherList
      },
      {
        "SSL CA Cert",
        PgSqlConnectionStringBuilder.Keywords.SslCACert
      },
      {
        "SSL Cert",
        PgSqlConnectionStringBuilder.Keywords.SslCert
      },
      {
        "SSL Key",
        PgSqlConnectionStringBuilder.Keywords.SslKey
      },
      {
        "SSL TLS Protocol",
        PgSqlConnectionStringBuilder.Keywords.SslTlsProtocol
      },
      {
        "SSL TLSProtocol",
        PgSqlConnectionStringBuilder.Keywords.SslTlsProtocol
      },
      {
        "SSL Old",
        PgSqlConnectionStringBuilder.Keywords.SslOld
      },
      {
        "SSLOld",
        PgSqlConnectionStringBuilder.Keywords.SslOld
      },
      {
        "Proxy Host",
        PgSqlConnectionStringBuilder.Keywords.ProxyHost
      },
      {
        "Proxy Port",
        PgSqlConnectionStringBuilder.Keywords.ProxyPort
      },
      {
        "Proxy User",
        PgSqlConnectionStringBuilder.Keywords.ProxyUser
      },
      {
        "Proxy Password",
        PgSqlConnectionStringBuilder.Keywords.ProxyPassword
      },
      {
        "Keep Connected",
        PgSqlConnectionStringBuilder.Keywords.KeepConnected
      },
      {
        "KeepConnected",
        PgSqlConnectionStringBuilder.Keywords.KeepConnected
      },
      {
        "Enlist",
        PgSqlConnectionStringBuilder.Keywords.Enlist
      },
      {
        "Transaction Scope Local",
        PgSqlConnectionStringBuilder.Keywords.TransactionScopeLocal
      },
      {
        "AllowDateTimeOffset",
        PgSqlConnectionStringBuilder.Keywords.AllowDateTimeOffset
      },
      {
        "Allow DateTimeOffset",
        PgSqlConnectionStringBuilder.Keywords.AllowDateTimeOffset
      },
      {
        "Keep Alive",
        PgSqlConnectionStringBuilder.Keywords.KeepAlive
      },
      {
        "KeepAlive",
        PgSqlConnectionStringBuilder.Keywords.KeepAlive
      },
      {
        "UnpreparedExecute",
        PgSqlConnectionStringBuilder.Keywords.UnpreparedExecute
      },
      {
        "Unprepared Execute",
        PgSqlConnectionStringBuilder.Keywords.UnpreparedExecute
      },
      {
        "IgnoreUnnamedParameters",
        PgSqlConnectionStringBuilder.Keywords.IgnoreUnnamedParameters
      },
      {
        "Ignore Unnamed Parameters",
        PgSqlConnectionStringBuilder.Keywords.IgnoreUnnamedParameters
      },
      {
        "DefaultFetchAll",
        PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll
      },
      {
        "Default FetchAll",
        PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll
      },
      {
        "Default Fetch All",
        PgSqlConnectionStringBuilder.Keywords.DefaultFetchAll
      },
      {
        "ApplicationName",
        PgSqlConnectionStringBuilder.Keywords.ApplicationName
      },
      {
        "Application Name",
        PgSqlConnectionStringBuilder.Keywords.ApplicationName
      },
      {
        "Validate Connection",
        PgSqlConnectionStringBuilder.Keywords.ValidateConnection
      },
      {
        "ValidateConnection",
        PgSqlConnectionStringBuilder.Keywords.ValidateConnection
      },
      {
        "Initialization Command",
        PgSqlConnectionStringBuilder.Keywords.InitializationCommand
      },
      {
        "InitializationCommand",
        PgSqlConnectionStringBuilder.Keywords.InitializationCommand
      },
      {
        "Run Once Command",
        PgSqlConnectionStringBuilder.Keywords.RunOnceCommand
      },
      {
        "RunOnceCommand",
        PgSqlConnectionStringBuilder.Keywords.RunOnceCommand
      },
      {
        "TransactionErrorBehavior",
        PgSqlConnectionStringBuilder.Keywords.TransactionErrorBehavior
      },
      {
        "Transaction Error Behavior",
        PgSqlConnectionStringBuilder.Keywords.TransactionErrorBehavior
      },
      {
        "JoinStatementNotices",
        PgSqlConnectionStringBuilder.Keywords.JoinStatementNotices
      },
      {
        "Join Statement Notices",
        PgSqlConnectionStringBuilder.Keywords.JoinStatementNotices
      },
      {
        "Force IPv4",
        PgSqlConnectionStringBuilder.Keywords.ForceIPv4
      },
      {
        "ForceIPv4",
        PgSqlConnectionStringBuilder.Keywords.ForceIPv4
      },
      {
        "TargetSession",
        PgSqlConnectionStringBuilder.Keywords.TargetSession
      },
      {
        "Target Session",
        PgSqlConnectionStringBuilder.Keywords.TargetSession
      }
    };

    /// <summary>
    /// The integer values 0 to 53 double as positions in validKeywords. New members must be added
    /// at the same position in validKeywords, with cases in GetAt, Reset and the indexer setter, or
    /// those methods fall through to their NotSupportedException.
    /// </summary>
    private enum Keywords
    {
      UserId,
      Password,
      Host,
      Port,
      Database,
      Unicode,
      Charset,
      Protocol,
      ConnectionTimeout,
      DefaultCommandTimeout,
      Pooling,
      MinPoolSize,
      MaxPoolSize,
      ConnectionLifetime,
      PersistSecurityInfo,
      IntegratedSecurity,
      Schema,
      SshHost,
      SshPort,
      SshUser,
      SshPassword,
      SshPrivateKey,
      SshPassphrase,
      SshAuthenticationType,
      SshCipherList,
      SshHostKey,
      SshStrictHostKeyChecking,
      SslMode,
      SslCipherList,
      SslCACert,
      SslCert,
      SslKey,
      SslTlsProtocol,
      SslOld,
      ProxyHost,
      ProxyPort,
      ProxyUser,
      ProxyPassword,
      KeepConnected,
      Enlist,
      TransactionScopeLocal,
      AllowDateTimeOffset,
      KeepAlive,
      UnpreparedExecute,
      IgnoreUnnamedParameters,
      DefaultFetchAll,
      ApplicationName,
      ValidateConnection,
      InitializationCommand,
      RunOnceCommand,
      TransactionErrorBehavior,
      TargetSession,
      JoinStatementNotices,
      ForceIPv4
    }

    /// <summary>
    /// A converter that lets designer code serialization recreate a builder. It expresses the
    /// builder as a call to the one-string constructor.
    /// </summary>
    internal sealed class PgSqlConnectionStringBuilderConverter : ExpandableObjectConverter
    {
      public PgSqlConnectionStringBuilderConverter()
      {
      }

      /// <summary>
      /// Declares that an InstanceDescriptor can be produced. Designer serializers use this to emit
      /// constructor code, and every other target type is left to ExpandableObjectConverter.
      /// </summary>
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (typeof(InstanceDescriptor) == destinationType)
        {
          return true;
        }
        return base.CanConvertTo(context, destinationType);
      }

      /// <summary>
      /// Produces an InstanceDescriptor only when both the target is InstanceDescriptor and the
      /// value is a PgSqlConnectionStringBuilder. Any other combination falls through to the base
      /// converter.
      /// </summary>
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        // A null target type is rejected before any type comparison.
        if (destinationType == null)
        {
          throw new ArgumentNullException("destinationType");
        }
        if (typeof(InstanceDescriptor) == destinationType)
        {
          PgSqlConnectionStringBuilder pgSqlConnectionStringBuilder = value as PgSqlConnectionStringBuilder;
          if (pgSqlConnectionStringBuilder != null)
          {
            return this.ConvertToInstanceDescriptor(pgSqlConnectionStringBuilder);
          }
        }
        // Also reached when the target is InstanceDescriptor but the value isn't this builder
        // type, so the base converter decides that case too.
        return base.ConvertTo(context, culture, value, destinationType);
      }

      /// <summary>
      /// Captures the current ConnectionString and pairs it with the public constructor that takes
      /// a single string. Running the descriptor builds a new instance that applies the string
      /// after the defaults, which restores the settings held in the connection string.
      /// </summary>
      private InstanceDescriptor ConvertToInstanceDescriptor(PgSqlConnectionStringBuilder options)
      {
        return new InstanceDescriptor(typeof(PgSqlConnectionStringBuilder).GetConstructor(new Type[]
        {
          typeof(string)
        }), new object[]
        {
          options.ConnectionString
        });
      }
    }
  }
}
