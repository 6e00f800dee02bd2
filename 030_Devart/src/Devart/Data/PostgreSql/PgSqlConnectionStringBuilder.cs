/*
 * Holds the settings of a PostgreSQL connection string as typed fields and keeps them in step with
 * the keyword/value store kept by ConnectionStringBuilderBase. Each typed property setter hands
 * the text or value to SetInternalValue under the canonical keyword first, then updates its
 * backing field. The string indexer resolves a keyword through the static keywords alias table to
 * a Keywords value, converts the value loosely and routes it to that setter; GetAt reads the
 * values back the same way. Remove and Clear call Reset, which restores the same defaults the
 * constructor assigns. validKeywords, the Keywords enum and the switches in the indexer, GetAt and
 * Reset are tied together by the enum's numeric order and must stay aligned.
 */
namespace Devart.Data.PostgreSql
{
	using System;
	using System.ComponentModel;
	using System.Data.Common;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Security;

	using Devart.Common;
	using Devart.Common.Devart.Data.PostgreSql177055;

	/// <summary>
	/// Fixed-size builder: its set of keywords never grows. An unrecognised keyword raises
	/// NotSupportedException from the indexer instead of being stored. Removing a known keyword
	/// restores the field's default rather than dropping the setting from the typed view.
	/// </summary>
	internal class PgSqlConnectionStringBuilder : ConnectionStringBuilderBase
	{
		/// <summary>
		/// Passing null skips the parse step in the other constructor, so a builder made this way
		/// holds only the defaults.
		/// </summary>
		public PgSqlConnectionStringBuilder()
			: this(null)
		{
		}

		public PgSqlConnectionStringBuilder(string connectionString)
		{
			// These defaults must agree with Reset, because Clear and Remove rely on Reset to
			// return a field to its starting state. For example Port starts at 5432 and Reset also
			// restores 5432, MaxPoolSize is 100 in both places, and SshPort is 22 in both. The
			// proxy settings are not assigned here because the proxyOptions field initializer
			// already holds their defaults.
			pooling = true;
			minPoolSize = 0;
			maxPoolSize = 100;
			connectionLifetime = 0;
			userId = "";
			password = "";
			host = "";
			database = "";
			port = 5432;
			connectionTimeout = 15;
			defaultCommandTimeout = 30;
			charset = "";
			unicode = false;
			protocol = ProtocolVersion.Undefined;
			schema = string.Empty;
			persistSecurityInfo = false;
			integratedSecurity = false;
			sshHost = "";
			sshPort = 22;
			sshUser = "";
			sshPassword = "";
			sshCipherList = "";
			sshPrivateKey = "";
			sshPassphrase = "";
			sshAuthenticationType = SshAuthenticationType.Password;
			sshHostKey = "";
			sshStrictHostKeyChecking = false;
			sslMode = SslMode.Disable;
			sslCipherList = "";
			sslCACert = "";
			sslCert = "";
			sslKey = "";
			sslTlsProtocol = "";
			sslOld = false;
			keepConnected = 0;
			enlist = true;
			transactionScopeLocal = false;
			allowDateTimeOffset = false;
			keepAlive = 0;
			unpreparedExecute = false;
			ignoreUnnamedParameters = false;
			applicationName = "";
			defaultFetchAll = true;
			validateConnection = false;
			initializationCommand = "";
			transactionErrorBehavior = TransactionErrorBehavior.None;
			targetSession = TargetSession.SuppressLoadBalancing;
			joinStatementNotices = true;
			forceIPv4 = false;
			// The connection string is assigned last, so any values it sets are written after the
			// defaults above and override them. Null and the empty string both leave the builder
			// at its defaults.
			if (connectionString != null && connectionString != "")
				this.ConnectionString = connectionString;
		}

		#region Properties

		/// <summary>
		/// Reports a fixed size because the keyword set is the closed list in validKeywords;
		/// entries are reset, never added or dropped.
		/// </summary>
		[Browsable(false)]
		public override bool IsFixedSize
		{
			get { return true; }
		}

		/// <summary>
		/// The keyword can be the canonical name or any alias from the keywords table, e.g.
		/// "server", "data source" and "Host" all reach the Host setting.
		/// </summary>
		public override object this[string keyword]
		{
			get
			{
				// Unlike TryGetValue, an unknown keyword here throws NotSupportedException from
				// GetIndex instead of returning false.
				Keywords index = GetIndex(keyword);
				return GetAt(index);
			}
			set
			{
				// A null value means removal: it routes to Remove, which also resets the field.
				// For example builder["Port"] = null brings Port back to 5432.
				if (value != null)
				{
					// Each case converts the incoming object loosely through ValueConverter and
					// then goes through the typed property, so the base store and the field change
					// together. An alias such as "pwd" resolves to Keywords.Password before this
					// switch and lands in the Password case.
					switch (GetIndex(keyword))
					{
						case Keywords.Pooling:
							this.Pooling = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.MinPoolSize:
							this.MinPoolSize = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.MaxPoolSize:
							this.MaxPoolSize = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.ConnectionLifetime:
							this.ConnectionLifetime = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.UserId:
							this.UserId = ValueConverter.ToStringValue(value);
							break;
						case Keywords.Password:
							this.Password = ValueConverter.ToStringValue(value);
							break;
						case Keywords.Host:
							this.Host = ValueConverter.ToStringValue(value);
							break;
						case Keywords.Database:
							this.Database = ValueConverter.ToStringValue(value);
							break;
						case Keywords.Port:
							this.Port = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.ConnectionTimeout:
							this.ConnectionTimeout = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.DefaultCommandTimeout:
							this.DefaultCommandTimeout = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.Charset:
							this.Charset = ValueConverter.ToStringValue(value);
							break;
						case Keywords.Unicode:
							this.Unicode = ValueConverter.ToBooleanValue(value);
							break;
						// Enum-valued settings use this class's own ConvertTo* parsers, which
						// accept the enum itself or its accepted text forms and throw
						// ArgumentException for anything else.
						case Keywords.Protocol:
							this.Protocol = ConvertToProtocol(value);
							break;
						case Keywords.Schema:
							this.Schema = ValueConverter.ToStringValue(value);
							break;
						case Keywords.PersistSecurityInfo:
							this.PersistSecurityInfo = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.IntegratedSecurity:
							this.IntegratedSecurity = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.SshHost:
							this.SshHost = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshPort:
							this.SshPort = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.SshUser:
							this.SshUser = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshPassword:
							this.SshPassword = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshCipherList:
							this.SshCipherList = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshPrivateKey:
							this.SshPrivateKey = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshPassphrase:
							this.SshPassphrase = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshAuthenticationType:
							this.SshAuthenticationType = ConvertToSshAuthenticationType(value);
							break;
						case Keywords.SshHostKey:
							this.SshHostKey = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SshStrictHostKeyChecking:
							this.SshStrictHostKeyChecking = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.SslMode:
							this.SslMode = ConvertToSslMode(value);
							break;
						case Keywords.SslCipherList:
							this.SslCipherList = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SslCACert:
							this.SslCACert = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SslCert:
							this.SslCert = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SslKey:
							this.SslKey = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SslTlsProtocol:
							this.SslTlsProtocol = ValueConverter.ToStringValue(value);
							break;
						case Keywords.SslOld:
							this.SslOld = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.ProxyHost:
							this.ProxyHost = ValueConverter.ToStringValue(value);
							break;
						case Keywords.ProxyPort:
							this.ProxyPort = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.ProxyUser:
							this.ProxyUser = ValueConverter.ToStringValue(value);
							break;
						case Keywords.ProxyPassword:
							this.ProxyPassword = ValueConverter.ToStringValue(value);
							break;
						case Keywords.KeepConnected:
							this.KeepConnected = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.Enlist:
							this.Enlist = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.TransactionScopeLocal:
							this.TransactionScopeLocal = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.AllowDateTimeOffset:
							this.AllowDateTimeOffset = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.KeepAlive:
							this.KeepAlive = ValueConverter.ToInt32Value(value);
							break;
						case Keywords.UnpreparedExecute:
							this.UnpreparedExecute = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.IgnoreUnnamedParameters:
							this.IgnoreUnnamedParameters = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.DefaultFetchAll:
							this.DefaultFetchAll = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.ApplicationName:
							this.ApplicationName = ValueConverter.ToStringValue(value);
							break;
						case Keywords.ValidateConnection:
							this.ValidateConnection = ValueConverter.ToBooleanValue(value);
							break;
						// The two command settings go through InitializationCommandInternal and
						// RunOnceCommandInternal, and GetAt reads them back through the same
						// members.
						case Keywords.InitializationCommand:
							this.InitializationCommandInternal = ValueConverter.ToStringValue(value);
							break;
						case Keywords.RunOnceCommand:
							this.RunOnceCommandInternal = ValueConverter.ToStringValue(value);
							break;
						case Keywords.TransactionErrorBehavior:
							this.TransactionErrorBehavior = ConvertToTransactionErrorBehavior(value);
							break;
						case Keywords.TargetSession:
							this.TargetSession = ConvertToTargetSession(value);
							break;
						case Keywords.JoinStatementNotices:
							this.JoinStatementNotices = ValueConverter.ToBooleanValue(value);
							break;
						case Keywords.ForceIPv4:
							this.ForceIPv4 = ValueConverter.ToBooleanValue(value);
							break;
						// Every Keywords value currently has a case above. A new enum member also
						// needs a case here, in GetAt and in Reset, or it reaches one of the
						// default branches.
						default:
							throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", keyword));
					}
				}
				else
					Remove(keyword);
			}
		}

		#region Connection

		/// <summary>
		/// Every typed property setter in this class follows this order: SetInternalValue is called
		/// with the canonical keyword before the field is assigned. If that call throws, the field
		/// keeps its old value. RefreshProperties.All asks a property grid to reread all properties
		/// after a change.
		/// </summary>
		[DisplayName("Pooling")]
		[ResourceDescription("DbConnectionString_Pooling")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Pooling
		{
			get { return pooling; }
			set 
			{
				SetInternalValue("Pooling", value);
				pooling = value;
			}
		}

		/// <summary>
		/// Stored as given. The starting value and the value Reset restores are both 0.
		/// </summary>
		[DisplayName("Min Pool Size")]
		[ResourceDescription("DbConnectionString_MinPoolSize")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MinPoolSize
		{
			get { return minPoolSize; }
			set 
			{
				SetInternalValue("Min Pool Size", value);
				minPoolSize = value;
			}
		}

		/// <summary>
		/// Stored as given, with no range check in this class. The default of 100 is restored by
		/// Reset.
		/// </summary>
		[DisplayName("Max Pool Size")]
		[ResourceDescription("DbConnectionString_MaxPoolSize")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxPoolSize
		{
			get { return maxPoolSize; }
			set 
			{
				SetInternalValue("Max Pool Size", value);
				maxPoolSize = value;
			}
		}

		/// <summary>
		/// Defaults to 0 in both the constructor and Reset.
		/// </summary>
		[DisplayName("Connection Lifetime")]
		[ResourceDescription("DbConnectionString_ConnectionLifetime")]
		[Category("Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionLifetime
		{
			get { return connectionLifetime; }
			set 
			{
				SetInternalValue("Connection Lifetime", value);
				connectionLifetime = value;
			}
		}

		/// <summary>
		/// The keywords "User Id", "UserId", "user", "uid" and "extuid" all resolve to this
		/// property. GetProperties replaces its descriptor with a
		/// PgSqlConnectionStringBuilderPropertyDescriptor that is forced writable.
		/// </summary>
		[DisplayName("User Id")]
		[ResourceDescription("DbConnectionString_UserId")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string UserId
		{
			get { return userId; }
			set 
			{
				SetInternalValue("User Id", value);
				userId = value;
			}
		}

		/// <summary>
		/// Reached through "Password", "pwd" and "extpwd". PasswordPropertyText masks the value in
		/// a property grid. EquivalentTo with loginOnly compares it with plain ==, so the case of
		/// letters matters.
		/// </summary>
		[DisplayName("Password")]
		[ResourceDescription("DbConnectionString_Password")]
		[PasswordPropertyText(true)]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public string Password
		{
			get { return password; }
			set 
			{
				SetInternalValue("Password", value);
				password = value;
			}
		}

		/// <summary>
		/// Reached through "Host", "server" and "data source". The Editor attribute names a
		/// design-time editor type that a property grid loads by name.
		/// </summary>
		[DisplayName("Host")]
		[ResourceDescription("DbConnectionString_Host")]
		[Category("Source")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionHostEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string Host
		{
			get { return host; }
			set 
			{
				SetInternalValue("Host", value);
				host = value;
			}
		}

		/// <summary>
		/// The Editor attribute supplies a design-time picker. In a login-only comparison this
		/// value is compared with Strings.SameText rather than ==.
		/// </summary>
		[DisplayName("Database")]
		[ResourceDescription("DbConnectionString_Database")]
		[Category("Source")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderDatabaseEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string Database
		{
			get { return database; }
			set 
			{
				SetInternalValue("Database", value);
				database = value;
			}
		}

		/// <summary>
		/// DefaultValue(5432) matches the constructor default and the value Reset restores.
		/// </summary>
		[DisplayName("Port")]
		[ResourceDescription("DbConnectionString_Port")]
		[DefaultValue(5432)]
		[Category("Source")]
		[RefreshProperties(RefreshProperties.All)]
		public int Port
		{
			get { return port; }
			set 
			{
				SetInternalValue("Port", value);
				port = value;
			}
		}

		/// <summary>
		/// Reached through "Connection Timeout" and "connect timeout". The default is 15 and is
		/// stored as given.
		/// </summary>
		[DisplayName("Connection Timeout")]
		[ResourceDescription("DbConnectionString_ConnectionTimeout")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionTimeout
		{
			get { return connectionTimeout; }
			set 
			{
				SetInternalValue("Connection Timeout", value);
				connectionTimeout = value;
			}
		}

		/// <summary>
		/// The default is 30, set in the constructor and restored by Reset.
		/// </summary>
		[DisplayName("Default Command Timeout")]
		[ResourceDescription("DbConnectionString_DefaultCommandTimeout")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int DefaultCommandTimeout
		{
			get { return defaultCommandTimeout; }
			set 
			{
				SetInternalValue("Default Command Timeout", value);
				defaultCommandTimeout = value;
			}
		}

		/// <summary>
		/// The display and canonical name "Character Set" differs from the property name. The short
		/// alias "charset" maps here as well.
		/// </summary>
		[DisplayName("Character Set")]
		[ResourceDescription("DbConnectionString_CharSet")]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderCharSetEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string Charset
		{
			get { return charset; }
			set 
			{
				SetInternalValue("Character Set", value);
				charset = value;
			}
		}

		/// <summary>
		/// The default is false, restored by Reset.
		/// </summary>
		[DisplayName("Unicode")]
		[ResourceDescription("DbConnectionString_Unicode")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Unicode
		{
			get { return unicode; }
			set 
			{
				SetInternalValue("Unicode", value);
				unicode = value;
			}
		}

		/// <summary>
		/// The store receives the text form from ProtocolToString, not the enum. For example Ver30
		/// is stored as "3" and Undefined as "", and ConvertToProtocol maps each of these back to
		/// the same enum.
		/// </summary>
		[DisplayName("Protocol")]
		[ResourceDescription("DbConnectionString_Protocol")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public ProtocolVersion Protocol
		{
			get { return protocol; }
			set 
			{
				SetInternalValue("Protocol", ProtocolToString(value));
				protocol = value;
			}
		}

		/// <summary>
		/// The canonical keyword is "Initial Schema", with "schema" as an alias. The Editor
		/// attribute supplies a design-time picker.
		/// </summary>
		[DisplayName("Initial Schema")]
		[ResourceDescription("DbConnectionString_InitialSchema")]
		[Category("Source")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderInitialSchemaEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string Schema
		{
			get { return schema; }
			set 
			{
				SetInternalValue("Initial Schema", value);
				schema = value;
			}
		}

		/// <summary>
		/// A plain flag, false by default and after Reset.
		/// </summary>
		[DisplayName("Persist Security Info")]
		[ResourceDescription("DbConnectionString_PersistSecurityInfo")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool PersistSecurityInfo
		{
			get { return persistSecurityInfo; }
			set 
			{
				SetInternalValue("Persist Security Info", value);
				persistSecurityInfo = value;
			}
		}

		/// <summary>
		/// GetProperties gives this property a PgSqlConnectionStringBuilderPropertyDescriptor that
		/// is flagged through SetIntegratedSecurity(true) and keeps the property's own read-only
		/// state.
		/// </summary>
		[DisplayName("Integrated Security")]
		[ResourceDescription("PgSqlConnectionString_IntegratedSecurity")]
		[Category("Security")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IntegratedSecurity
		{
			get { return integratedSecurity; }
			set 
			{
				SetInternalValue("Integrated Security", value);
				integratedSecurity = value;
			}
		}
		#endregion

		#region SSH
		/// <summary>
		/// SSH settings default to empty strings, except SshPort at 22 and SshAuthenticationType at
		/// Password. The constructor and Reset use the same values.
		/// </summary>
		[DisplayName("SSH Host")]
		[ResourceDescription("SshOptions_Host")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public string SshHost
		{
			get { return sshHost; }
			set
			{
				SetInternalValue("SSH Host", value);
				sshHost = value;
			}
		}


		/// <summary>
		/// The default is 22, restored by Reset.
		/// </summary>
		[DisplayName("SSH Port")]
		[ResourceDescription("SshOptions_Port")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public int SshPort
		{
			get { return sshPort; }
			set
			{
				SetInternalValue("SSH Port", value);
				sshPort = value;
			}
		}

		[DisplayName("SSH User")]
		[ResourceDescription("SshOptions_User")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public string SshUser
		{
			get { return sshUser; }
			set
			{
				SetInternalValue("SSH User", value);
				sshUser = value;
			}
		}

		/// <summary>
		/// PasswordPropertyText masks the value in a property grid.
		/// </summary>
		[DisplayName("SSH Password")]
		[ResourceDescription("SshOptions_Password")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		public string SshPassword
		{
			get { return sshPassword; }
			set
			{
				SetInternalValue("SSH Password", value);
				sshPassword = value;
			}
		}

		[DisplayName("SSH Cipher List")]
		[ResourceDescription("SshOptions_CipherList")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public string SshCipherList
		{
			get { return sshCipherList; }
			set
			{
				SetInternalValue("SSH Cipher List", value);
				sshCipherList = value;
			}
		}

		/// <summary>
		/// The Editor attribute supplies a design-time picker for this value.
		/// </summary>
		[DisplayName("SSH Private Key")]
		[ResourceDescription("SshOptions_PrivateKey")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSshPrivateKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string SshPrivateKey
		{
			get { return sshPrivateKey; }
			set
			{
				SetInternalValue("SSH Private Key", value);
				sshPrivateKey = value;
			}
		}

		/// <summary>
		/// PasswordPropertyText masks the passphrase in a property grid.
		/// </summary>
		[DisplayName("SSH Passphrase")]
		[ResourceDescription("Gets or sets the SSH privateKeyfile passphrase.")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		public string SshPassphrase
		{
			get { return sshPassphrase; }
			set
			{
				SetInternalValue("SSH Passphrase", value);
				sshPassphrase = value;
			}
		}

		/// <summary>
		/// The store receives the enum name from ToString. For example PublicKey becomes
		/// "PublicKey", which ConvertToSshAuthenticationType lowercases to "publickey" and maps
		/// back to PublicKey.
		/// </summary>
		[DisplayName("SSH Authentication Type")]
		[ResourceDescription("SshOptions_AuthenticationType")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public SshAuthenticationType SshAuthenticationType
		{
			get { return sshAuthenticationType; }
			set
			{
				SetInternalValue("SSH Authentication Type", value.ToString());
				sshAuthenticationType = value;
			}
		}

		[DisplayName("SSH Host Key")]
		[ResourceDescription("SshOptions_HostKey")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSshHostKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string SshHostKey
		{
			get { return sshHostKey; }
			set
			{
				SetInternalValue("SSH Host Key", value.ToString());
				sshHostKey = value;
			}
		}

		/// <summary>
		/// The store receives the bool's text, "True" or "False", rather than the bool itself. The
		/// spelling "SSH StrictHostKeyChecking" is accepted as an alias.
		/// </summary>
		[DisplayName("SSH Strict Host Key Checking")]
		[ResourceDescription("SshOptions_Strict_Host_Key_Checking")]
		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SshStrictHostKeyChecking
		{
			get { return sshStrictHostKeyChecking; }
			set
			{
				SetInternalValue("SSH Strict Host Key Checking", value.ToString());
				sshStrictHostKeyChecking = value;
			}
		}
		#endregion SSH

		#region SSL

		/// <summary>
		/// The store receives the name from SslModeToString. For example Require is stored as
		/// "Require", which ConvertToSslMode lowercases and maps back. "SSL Mode" is accepted as an
		/// alias.
		/// </summary>
		[DisplayName("SSLMode")]
		[ResourceDescription("SslOptions_SSLMode")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		public SslMode SslMode
		{
			get { return sslMode; }
			set
			{
				SetInternalValue("SSLMode", SslModeToString(value));
				sslMode = value;
			}
		}

		/// <summary>
		/// The SSL text settings below default to "" and are stored as given.
		/// </summary>
		[DisplayName("SSL Cipher List")]
		[ResourceDescription("SslOptions_CipherList")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		public string SslCipherList
		{
			get { return sslCipherList; }
			set
			{
				SetInternalValue("SSL Cipher List", value);
				sslCipherList = value;
			}
		}

		/// <summary>
		/// The Editor attribute supplies a design-time picker for the CA certificate value.
		/// </summary>
		[DisplayName("SSL CA Cert")]
		[ResourceDescription("SslOptions_CACert")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslCACertEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string SslCACert
		{
			get { return sslCACert; }
			set
			{
				SetInternalValue("SSL CA Cert", value);
				sslCACert = value;
			}
		}

		[DisplayName("SSL Cert")]
		[ResourceDescription("SslOptions_Cert")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslCertEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string SslCert
		{
			get { return sslCert; }
			set
			{
				SetInternalValue("SSL Cert", value);
				sslCert = value;
			}
		}

		[DisplayName("SSL Key")]
		[ResourceDescription("SslOptions_Key")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor("Devart.Data.PostgreSql.Design.PgSqlConnectionStringBuilderSslKeyEditor, Devart.Data.PostgreSql.Design, Version=8.3.10.0, Culture=neutral, PublicKeyToken=09af7300eec23701", typeof(UITypeEditor))]
		public string SslKey
		{
			get { return sslKey; }
			set
			{
				SetInternalValue("SSL Key", value);
				sslKey = value;
			}
		}

		/// <summary>
		/// Also reached through the alias "SSL TLSProtocol".
		/// </summary>
		[DisplayName("SSL TLS Protocol")]
		[ResourceDescription("SslOptions_TlsProtocol")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		public string SslTlsProtocol
		{
			get { return sslTlsProtocol; }
			set
			{
				SetInternalValue("SSL TLS Protocol", value);
				sslTlsProtocol = value;
			}
		}

		/// <summary>
		/// Being protected, this property is not among the public properties that TypeDescriptor
		/// reports to a property grid. It can still be set through the indexer with "SSL Old" or
		/// "SSLOld".
		/// </summary>
		protected bool SslOld
		{
			get { return sslOld; }
			set
			{
				SetInternalValue("SSL Old", value);
				sslOld = value;
			}
		}

		#endregion

		#region Proxy Options

		/// <summary>
		/// The proxy values live in the shared proxyOptions object rather than in their own fields.
		/// Reset writes its defaults into that object as well.
		/// </summary>
		[DisplayName("Proxy Host")]
		[ResourceDescription("ProxyOptions_Host")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyHost
		{
			get { return proxyOptions.Host; }
			set
			{
				SetInternalValue("Proxy Host", value);
				proxyOptions.Host = value;
			}
		}

		/// <summary>
		/// The starting value comes from the proxyOptions initializer, and Reset restores the same
		/// 3128.
		/// </summary>
		[DisplayName("Proxy Port")]
		[ResourceDescription("ProxyOptions_Port")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public int ProxyPort
		{
			get { return proxyOptions.Port; }
			set
			{
				SetInternalValue("Proxy Port", value);
				proxyOptions.Port = value;
			}
		}

		[DisplayName("Proxy User")]
		[ResourceDescription("ProxyOptions_User")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyUser
		{
			get { return proxyOptions.UserName; }
			set
			{
				SetInternalValue("Proxy User", value);
				proxyOptions.UserName = value;
			}
		}

		[DisplayName("Proxy Password")]
		[ResourceDescription("ProxyOptions_Password")]
		[Category("Proxy Options")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyPassword
		{
			get { return proxyOptions.Password; }
			set
			{
				SetInternalValue("Proxy Password", value);
				proxyOptions.Password = value;
			}
		}

		#endregion

		#region Behaviour
		/// <summary>
		/// Reached through "Keep Connected" and "KeepConnected". DefaultValue(0) matches the
		/// constructor and Reset.
		/// </summary>
		[DisplayName("Keep Connected")]
		[ResourceDescription("PgSqlConnectionString_KeepConnected")]
		[DefaultValue(0)]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public int KeepConnected
		{
			get { return keepConnected; }
			set 
			{
				SetInternalValue("Keep Connected", value);
				keepConnected = value;
			}
		}

		/// <summary>
		/// Unlike most flags here, this one defaults to true in both the constructor and Reset.
		/// </summary>
		[DisplayName("Enlist")]
		[ResourceDescription("DbConnectionString_Enlist")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enlist
		{
			get { return enlist; }
			set 
			{
				SetInternalValue("Enlist", value);
				enlist = value;
			}
		}

		[DisplayName("Transaction Scope Local")]
		[ResourceDescription("DbConnectionString_TransactionScopeLocal")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool TransactionScopeLocal
		{
			get { return transactionScopeLocal; }
			set 
			{
				SetInternalValue("Transaction Scope Local", value);
				transactionScopeLocal = value;
			}
		}

		/// <summary>
		/// The canonical name has no space. "Allow DateTimeOffset" is accepted as an alias.
		/// </summary>
		[DisplayName("AllowDateTimeOffset")]
		[ResourceDescription("PgSqlConnectionString_AllowDateTimeOffset")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool AllowDateTimeOffset
		{
			get { return allowDateTimeOffset; }
			set 
			{
				SetInternalValue("AllowDateTimeOffset", value);
				allowDateTimeOffset = value;
			}
		}

		/// <summary>
		/// Reached through "Keep Alive" and "KeepAlive". DefaultValue(0) matches the constructor
		/// and Reset.
		/// </summary>
		[DisplayName("Keep Alive")]
		[ResourceDescription("PgSqlConnectionString_KeepAlive")]
		[DefaultValue(0)]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public int KeepAlive
		{
			get { return keepAlive; }
			set 
			{
				SetInternalValue("Keep Alive", value);
				keepAlive = value;
			}
		}

		/// <summary>
		/// Reached through "Unprepared Execute" and "UnpreparedExecute". The default is false.
		/// </summary>
		[DisplayName("Unprepared Execute")]
		[ResourceDescription("PgSqlConnectionString_UnpreparedExecute")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UnpreparedExecute
		{
			get { return unpreparedExecute; }
			set 
			{
				SetInternalValue("Unprepared Execute", value);
				unpreparedExecute = value;
			}
		}

		[DisplayName("Ignore Unnamed Parameters")]
		[ResourceDescription("PgSqlConnectionString_IgnoreUnnamedParameters")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool IgnoreUnnamedParameters
		{
			get { return ignoreUnnamedParameters; }
			set 
			{
				SetInternalValue("Ignore Unnamed Parameters", value);
				ignoreUnnamedParameters = value;
			}
		}

		/// <summary>
		/// The default is true. "DefaultFetchAll", "Default FetchAll" and "Default Fetch All" all
		/// resolve here.
		/// </summary>
		[DisplayName("Default FetchAll")]
		[ResourceDescription("PgSqlConnectionString_DefaultFetchAll")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public bool DefaultFetchAll
		{
			get { return defaultFetchAll; }
			set 
			{
				SetInternalValue("Default FetchAll", value);
				defaultFetchAll = value;
			}
		}

		/// <summary>
		/// The canonical name has no space. "Application Name" is accepted as an alias.
		/// </summary>
		[DisplayName("ApplicationName")]
		[ResourceDescription("PgSqlConnectionString_ApplicationName")]
		[Category("Initialization")]
		[RefreshProperties(RefreshProperties.All)]
		public string ApplicationName
		{
			get { return applicationName; }
			set 
			{
				SetInternalValue("ApplicationName", value);
				applicationName = value;
			}
		}

		[DisplayName("Validate Connection")]
		[ResourceDescription("DbConnectionString_ValidateConnection")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ValidateConnection
		{
			get { return validateConnection; }
			set 
			{
				SetInternalValue("Validate Connection", value);
				validateConnection = value;
			}
		}

		/// <summary>
		/// The store receives TransactionErrorBehaviorToString's text: None becomes "" and
		/// RollbackTransaction becomes "RollbackTransaction". ConvertToTransactionErrorBehavior
		/// accepts both forms back.
		/// </summary>
		[DisplayName("Transaction Error Behavior")]
		[ResourceDescription("PgSqlConnectionString_TransactionErrorBehavior")]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public TransactionErrorBehavior TransactionErrorBehavior
		{
			get { return transactionErrorBehavior; }
			set
			{
				SetInternalValue("Transaction Error Behavior", TransactionErrorBehaviorToString(value));
				transactionErrorBehavior = value;
			}
		}

		/// <summary>
		/// The store receives the enum name from TargetSessionToString. For example PreferStandby
		/// is stored as "PreferStandby", which the parser lowercases and maps back.
		/// </summary>
		[DisplayName("Target Session")]
		[ResourceDescription("PgSqlConnectionString_TargetSession")]
		[DefaultValue(TargetSession.SuppressLoadBalancing)]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public TargetSession TargetSession
		{
			get { return targetSession; }
			set
			{
				SetInternalValue("Target Session", TargetSessionToString(value));
				targetSession = value;
			}
		}

		/// <summary>
		/// DefaultValue(true) matches the constructor and Reset.
		/// </summary>
		[DisplayName("Join Statement Notices")]
		[ResourceDescription("PgSqlConnectionString_JoinStatementNotices")]
		[DefaultValue(true)]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool JoinStatementNotices
		{
			get { return joinStatementNotices; }
			set
			{
				SetInternalValue("Join Statement Notices", value);
				joinStatementNotices = value;
			}
		}
		#endregion

		/// <summary>
		/// Reached through "Force IPv4" and "ForceIPv4". The setter's keyword text matches the
		/// table entry because the table ignores case.
		/// </summary>
		[DisplayName("Force IPv4")]
		[ResourceDescription("PgSqlConnectionString_ForceIPv4")]
		[DefaultValue(false)]
		[Category("Behaviour")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ForceIPv4
		{
			get { return forceIPv4; }
			set
			{
				SetInternalValue("force IPv4", value);
				forceIPv4 = value;
			}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// base.Clear empties the underlying store, then each Keywords value from 0 up to
		/// validKeywords.Length - 1 is reset. This relies on the enum being numbered from 0 in the
		/// same order as validKeywords, which holds 54 names.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			for (int i = 0; i < validKeywords.Length; i++)
			{
				Reset((Keywords)i);
			}
		}

		/// <summary>
		/// Lets other classes in the assembly call ClearPropertyDescriptorsInternal.
		/// </summary>
		internal void ClearPropertyDescriptors()
		{
			this.ClearPropertyDescriptorsInternal();
		}

		/// <summary>
		/// Looks only in the alias table, so this tells whether the keyword is recognised, not
		/// whether it has been set. A fresh builder answers true for "pwd" or "SERVER" because the
		/// table ignores case.
		/// </summary>
		public override bool ContainsKey(string keyword)
		{
			Strings.CheckArgument((object)keyword, "keyword");
			return keywords.ContainsKey(keyword);
		}

		/// <summary>
		/// Two modes: with loginOnly only the login fields are compared, otherwise the whole
		/// comparison is left to the base class.
		/// </summary>
		public override bool EquivalentTo(ConnectionStringBuilderBase connectionStringBuilder, bool loginOnly)
		{
			// The runtime type must match exactly, so an instance of any subclass compares as not
			// equivalent.
			if (connectionStringBuilder.GetType() != typeof(PgSqlConnectionStringBuilder))
				return false;
			PgSqlConnectionStringBuilder other = (PgSqlConnectionStringBuilder)connectionStringBuilder;
			// The password must match by ordinal ==. User, host and database go through
			// Strings.SameText, and the ports must be equal.
			if (loginOnly)
				return this.Password == other.Password &&
					   Strings.SameText(this.UserId, other.UserId, true) &&
					   Strings.SameText(this.Host, other.Host, true) &&
					   this.Port == other.Port &&
					   Strings.SameText(this.Database, other.Database, true);
			return base.EquivalentTo(connectionStringBuilder);
		}

		/// <summary>
		/// Returns the current value whether or not it was ever set, so an untouched Port yields
		/// 5432. Value types come back boxed, and enums come back as enums, not as their stored
		/// text.
		/// </summary>
		private object GetAt(Keywords index)
		{
			switch (index)
			{
				case Keywords.UserId:
					return this.UserId;
				case Keywords.Password:
					return this.Password;
				case Keywords.Host:
					return this.Host;
				case Keywords.Database:
					return this.Database;
				case Keywords.Port:
					return this.Port;
				case Keywords.ConnectionTimeout:
					return this.ConnectionTimeout;
				case Keywords.DefaultCommandTimeout:
					return this.DefaultCommandTimeout;
				case Keywords.Charset:
					return this.Charset;
				case Keywords.Unicode:
					return this.Unicode;
				case Keywords.Protocol:
					return this.Protocol;
				case Keywords.Pooling:
					return this.Pooling;
				case Keywords.MinPoolSize:
					return this.MinPoolSize;
				case Keywords.MaxPoolSize:
					return this.MaxPoolSize;
				case Keywords.ConnectionLifetime:
					return this.ConnectionLifetime;
				case Keywords.Schema:
					return this.schema;
				case Keywords.PersistSecurityInfo:
					return this.PersistSecurityInfo;
				case Keywords.IntegratedSecurity:
					return this.IntegratedSecurity;
				case Keywords.SshHost:
					return this.sshHost;
				case Keywords.SshPort:
					return this.sshPort;
				case Keywords.SshUser:
					return this.sshUser;
				case Keywords.SshPassword:
					return this.sshPassword;
				case Keywords.SshCipherList:
					return this.sshCipherList;
				case Keywords.SshPrivateKey:
					return this.sshPrivateKey;
				case Keywords.SshPassphrase:
					return this.sshPassphrase;
				case Keywords.SshAuthenticationType:
					return this.sshAuthenticationType;
				case Keywords.SshHostKey:
					return this.sshHostKey;
				case Keywords.SshStrictHostKeyChecking:
					return this.sshStrictHostKeyChecking;
				case Keywords.SslMode:
					return this.SslMode;
				case Keywords.SslCipherList:
					return this.sslCipherList;
				case Keywords.SslCACert:
					return this.sslCACert;
				case Keywords.SslCert:
					return this.SslCert;
				case Keywords.SslKey:
					return this.SslKey;
				case Keywords.SslTlsProtocol:
					return this.sslTlsProtocol;
				case Keywords.SslOld:
					return this.sslOld;
				case Keywords.ProxyHost:
					return this.ProxyHost;
				case Keywords.ProxyPort:
					return this.ProxyPort;
				case Keywords.ProxyUser:
					return this.ProxyUser;
				case Keywords.ProxyPassword:
					return this.ProxyPassword;
				case Keywords.KeepConnected:
					return this.KeepConnected;
				case Keywords.Enlist:
					return this.Enlist;
				case Keywords.TransactionScopeLocal:
					return this.TransactionScopeLocal;
				case Keywords.AllowDateTimeOffset:
					return this.AllowDateTimeOffset;
				case Keywords.KeepAlive:
					return this.KeepAlive;
				case Keywords.UnpreparedExecute:
					return this.UnpreparedExecute;
				case Keywords.IgnoreUnnamedParameters:
					return this.IgnoreUnnamedParameters;
				case Keywords.DefaultFetchAll:
					return this.DefaultFetchAll;
				case Keywords.ApplicationName:
					return this.ApplicationName;
				case Keywords.ValidateConnection:
					return this.ValidateConnection;
				case Keywords.InitializationCommand:
					return this.InitializationCommandInternal;
				case Keywords.RunOnceCommand:
					return this.RunOnceCommandInternal;
				case Keywords.TransactionErrorBehavior:
					return this.TransactionErrorBehavior;
				case Keywords.TargetSession:
					return this.TargetSession;
				case Keywords.JoinStatementNotices:
					return this.JoinStatementNotices;
				case Keywords.ForceIPv4:
					return this.ForceIPv4;
				default:
					// The error names the canonical keyword for the index instead of the alias the
					// caller used.
					throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", validKeywords[(int)index]));
			}
		}

		/// <summary>
		/// Copies the attribute collection into a plain array, which the
		/// PgSqlConnectionStringBuilderPropertyDescriptor constructor takes.
		/// </summary>
		private Attribute[] GetAttributeArrayFromCollection(AttributeCollection collection)
		{
			Attribute[] attributeArray = new Attribute[collection.Count];
			collection.CopyTo(attributeArray, 0);
			return attributeArray;
		}

		/// <summary>
		/// Null is rejected by CheckArgument. The table was built with an ordinal case-insensitive
		/// comparer, so "HOST" and "host" give the same Keywords value. Unknown text throws
		/// NotSupportedException.
		/// </summary>
		private Keywords GetIndex(string keyword)
		{
			Strings.CheckArgument((object)keyword, "keyword");
			object index;
			if (Strings.TryGetValue(keywords, keyword, out index))
				return (Keywords)index;
			throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", keyword));
		}

		/// <summary>
		/// Puts custom descriptors for three properties into the table, then lets the base class
		/// fill in the rest.
		/// </summary>
		protected override void GetProperties(System.Collections.Hashtable propertyDescriptors)
		{
			// Passing true reads the reflected properties without going through a custom type
			// descriptor, so the loop sees the class's own public properties.
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, true))
			{
				bool isIntegratedSecurity = false;
				bool isReadOnly = false;
				string propertyName = pd.DisplayName;
				// Integrated Security keeps its reflected read-only state and is flagged as the
				// integrated-security descriptor.
				if (propertyName == "Integrated Security")
				{
					isIntegratedSecurity = true;
					isReadOnly = pd.IsReadOnly;
				}
				else
				{
					// Every other property except Password and User Id is skipped here. Those two
					// are forced writable and left unflagged.
					if (!(propertyName == "Password" || propertyName == "User Id"))
						continue;
					isReadOnly = false;
				}
				Attribute[] atts = GetAttributeArrayFromCollection(pd.Attributes);
				PgSqlConnectionStringBuilderPropertyDescriptor iss = new PgSqlConnectionStringBuilderPropertyDescriptor(pd.Name, pd.ComponentType, pd.PropertyType, isReadOnly, atts);
				iss.SetIntegratedSecurity(isIntegratedSecurity);
				// Entries are keyed by display name, e.g. "User Id" rather than the property name
				// UserId.
				propertyDescriptors[propertyName] = (object)iss;
			}
            // The base call comes after the three entries are placed in the table.
            base.GetProperties(propertyDescriptors);
		}

		/// <summary>
		/// Returns false for an unknown keyword instead of throwing, unlike the indexer.
		/// </summary>
		public override bool Remove(string keyword)
		{
			Strings.CheckArgument((object)keyword, "keyword");
			object index;
			if (Strings.TryGetValue(keywords, keyword, out index))
			{
                // The base store is keyed by canonical name, so an alias is translated first. For
                // example Remove("pwd") removes the "Password" entry and resets the password field
                // to "".
                base.Remove(validKeywords[(int)index]);
				Reset((Keywords)index);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each case must mirror the constructor's default for that setting so a removed or cleared
		/// setting looks like a fresh one.
		/// </summary>
		private void Reset(Keywords index)
		{
			switch (index)
			{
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
				case Keywords.UserId:
					this.userId = "";
					break;
				case Keywords.Password:
					this.password = "";
					break;
				case Keywords.Host:
					this.host = "";
					break;
				case Keywords.Database:
					this.database = "";
					break;
				case Keywords.Port:
					this.port = 5432;
					break;
				case Keywords.ConnectionTimeout:
					this.connectionTimeout = 15;
					break;
				case Keywords.DefaultCommandTimeout:
					this.defaultCommandTimeout = 30;
					break;
				case Keywords.Charset:
					this.charset = "";
					break;
				case Keywords.Unicode:
					this.unicode = false;
					break;
				case Keywords.Protocol:
					this.protocol = ProtocolVersion.Undefined;
					break;
				case Keywords.PersistSecurityInfo:
					this.persistSecurityInfo = false;
					break;
				case Keywords.IntegratedSecurity:
					this.integratedSecurity = false;
					break;
				case Keywords.SshHost:
					this.sshHost = "";
					break;
				case Keywords.SshPort:
					this.sshPort = 22;
					break;
				case Keywords.SshUser:
					this.sshUser = "";
					break;
				case Keywords.SshPassword:
					this.sshPassword = "";
					break;
				case Keywords.SshCipherList:
					this.sshCipherList = "";
					break;
				case Keywords.SshPrivateKey:
					this.sshPrivateKey = "";
					break;
				case Keywords.SshPassphrase:
					this.sshPassphrase = "";
					break;
				case Keywords.SshAuthenticationType:
					this.sshAuthenticationType = SshAuthenticationType.Password;
					break;
				case Keywords.SshHostKey:
					this.sshHostKey = "";
					break;
				case Keywords.SshStrictHostKeyChecking:
					this.sshStrictHostKeyChecking = false;
					break;
				case Keywords.SslMode:
					this.sslMode = SslMode.Disable;
					break;
				case Keywords.SslCipherList:
					this.sslCipherList = "";
					break;
				case Keywords.SslCACert:
					this.sslCACert = "";
					break;
				case Keywords.SslCert:
					this.sslCert = "";
					break;
				case Keywords.SslKey:
					this.sslKey = "";
					break;
				case Keywords.SslTlsProtocol:
					this.sslTlsProtocol = "";
					break;
				case Keywords.SslOld:
					this.sslOld = false;
					break;
				case Keywords.ProxyHost:
					this.proxyOptions.Host = "";
					break;
				case Keywords.ProxyPort:
					// Matches the port given in the proxyOptions field initializer.
					this.proxyOptions.Port = 3128;
					break;
				case Keywords.ProxyUser:
					this.proxyOptions.UserName = "";
					break;
				case Keywords.ProxyPassword:
					this.proxyOptions.Password = "";
					break;
				case Keywords.KeepConnected:
					this.keepConnected = 0;
					break;
				case Keywords.Enlist:
					this.enlist = true;
					break;
				case Keywords.TransactionScopeLocal:
					this.transactionScopeLocal = false;
					break;
				case Keywords.AllowDateTimeOffset:
					this.allowDateTimeOffset = false;
					break;
				// "" here equals the string.Empty the constructor assigns.
				case Keywords.Schema:
					this.schema = "";
					break;
				case Keywords.KeepAlive:
					this.keepAlive = 0;
					break;
				case Keywords.UnpreparedExecute:
					this.unpreparedExecute = false;
					break;
				case Keywords.IgnoreUnnamedParameters:
					this.ignoreUnnamedParameters = false;
					break;
				case Keywords.DefaultFetchAll:
					this.defaultFetchAll = true;
					break;
				case Keywords.ApplicationName:
					this.applicationName = "";
					break;
				case Keywords.ValidateConnection:
					this.validateConnection = false;
					break;
				case Keywords.InitializationCommand:
					this.initializationCommand = "";
					break;
				case Keywords.RunOnceCommand:
					this.runOnceCommand = "";
					break;
				case Keywords.TransactionErrorBehavior:
					this.transactionErrorBehavior = TransactionErrorBehavior.None;
					break;
				case Keywords.TargetSession:
					this.targetSession = TargetSession.SuppressLoadBalancing;
					break;
				case Keywords.JoinStatementNotices:
					this.joinStatementNotices = true;
					break;
				case Keywords.ForceIPv4:
					this.forceIPv4 = false;
					break;
				default:
					throw new NotSupportedException(ResourceStrings.GetString("KeywordNotSupported", validKeywords[(int)index]));
			}
		}

		/// <summary>
		/// Translates an alias to its canonical name before asking the base, so "uid" asks about
		/// "User Id". An unknown keyword yields false.
		/// </summary>
		public override bool ShouldSerialize(string keyword)
		{
			Strings.CheckArgument((object)keyword, "keyword");
			object index;
			if (Strings.TryGetValue(keywords, keyword, out index))
				return base.ShouldSerialize(validKeywords[(int)index]);
			return false;
		}

		/// <summary>
		/// An unknown keyword sets value to null and returns false rather than throwing. A known
		/// one returns its current value, which may be the default.
		/// </summary>
		public override bool TryGetValue(string keyword, out object value)
		{
			object index;
			if (Strings.TryGetValue(keywords, keyword, out index))
			{
				value = this.GetAt((Keywords)index);
				return true;
			}
			value = null;
			return false;
		}

		/// <summary>
		/// Returns the canonical names in Keywords order, so position i here corresponds to
		/// position i in Values.
		/// </summary>
		public override System.Collections.ICollection Keys
		{
			get { return validKeywords; }
		}

		/// <summary>
		/// Builds a fresh snapshot on each call. Index i holds GetAt((Keywords)i), which lines up
		/// with Keys because both follow the enum order.
		/// </summary>
		public override System.Collections.ICollection Values 
		{ 
			get 
			{ 
				object[] tempValues = new object[validKeywords.Length];
				for (int i = 0; i < validKeywords.Length; ++i)
				{
					tempValues[i] = this.GetAt((Keywords)i);
				}
				return tempValues;
			}
		}
		#endregion Methods

		#region Object level

		/// <summary>
		/// A ProtocolVersion passes through unchanged. Other input is turned to text and
		/// lowercased, so "Ver30" becomes "ver30", which maps to Ver30. The empty string maps to
		/// Undefined, and anything unlisted throws ArgumentException.
		/// </summary>
		internal static ProtocolVersion ConvertToProtocol(object value)
		{
			if (value is ProtocolVersion)
				return (ProtocolVersion)value;
			string text = Strings.ToLowerInvariant(ValueConverter.ToStringValue(value));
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
				default:
					throw new ArgumentException(ResourceStrings.GetString("InvalidProtocol"));
			}
		}

		/// <summary>
		/// The inverse of ConvertToProtocol for the three known values. Each string returned here
		/// parses back to the same enum.
		/// </summary>
		internal static string ProtocolToString(ProtocolVersion value)
		{
			switch (value)
			{
				case ProtocolVersion.Ver20:
					return "2";
				case ProtocolVersion.Ver30:
					return "3";
				default:
					{
						// Undefined has no case label of its own, so it is handled here. Any other
						// unlisted value falls through to the throw below.
						if (value == ProtocolVersion.Undefined)
							return "";
						break;
					}
			}
			throw new ArgumentException(ResourceStrings.GetString("InvalidProtocolValue"));
		}
		
		/// <summary>
		/// The empty string, "0" and "none" mean None. "1" and both spellings of rollback
		/// transaction, with or without the space, mean RollbackTransaction. Matching is on
		/// lowercased text.
		/// </summary>
		internal static TransactionErrorBehavior ConvertToTransactionErrorBehavior(object value)
		{
			if (value is TransactionErrorBehavior)
				return (TransactionErrorBehavior)value;
			string text = Strings.ToLowerInvariant(ValueConverter.ToStringValue(value));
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
				default:
					// The message quotes the value as given, before lowercasing.
					throw new ArgumentException(string.Format("Can not determine transaction error behavior: {0}.", ValueConverter.ToStringValue(value)));
			}
		}

		/// <summary>
		/// None becomes "", which ConvertToTransactionErrorBehavior maps back to None.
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
		/// Accepts either the digits 0 to 5 or the lowercased names. For example "PreferPrimary"
		/// and "3" both give PreferPrimary, and the empty string gives SuppressLoadBalancing.
		/// </summary>
		internal static TargetSession ConvertToTargetSession(object value)
		{
			if (value is TargetSession)
				return (TargetSession)value;
			string text = Strings.ToLowerInvariant(ValueConverter.ToStringValue(value));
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
				default:
					throw new ArgumentException(string.Format("Can not determine target session: {0}.", ValueConverter.ToStringValue(value)));
			}
		}

		/// <summary>
		/// Returns enum names whose lowercase forms are the labels ConvertToTargetSession accepts,
		/// so the text round-trips.
		/// </summary>
		internal static string TargetSessionToString(TargetSession value)
		{
			switch (value)
			{
				case TargetSession.Any:
					return "Any";
				case TargetSession.PreferStandby:
					return "PreferStandby";
				case TargetSession.Primary:
					return "Primary";
				case TargetSession.Standby:
					return "Standby";
				case TargetSession.PreferPrimary:
					return "PreferPrimary";
				case TargetSession.SuppressLoadBalancing:
					return "SuppressLoadBalancing";
				default:
					throw new ArgumentException("Target session is invalid.");
			}
		}

		/// <summary>
		/// Only the four names are accepted, ignoring case. Unlike the other parsers here there is
		/// no empty-string case, so "" throws ArgumentException.
		/// </summary>
		internal static SslMode ConvertToSslMode(object value)
		{
			if (value is SslMode)
				return (SslMode)value;
			switch (ValueConverter.ToStringValue(value).ToLower(CultureInfo.InvariantCulture))
			{
				case "allow":
					return SslMode.Allow;
				case "disable":
					return SslMode.Disable;
				case "prefer":
					return SslMode.Prefer;
				case "require":
					return SslMode.Require;
				default:
					throw new ArgumentException(ResourceStrings.GetString("InvalidSslMode"));
			}
		}

		/// <summary>
		/// Type converter that lets a designer serialise a builder as a constructor call.
		/// </summary>
		internal sealed class PgSqlConnectionStringBuilderConverter : ExpandableObjectConverter
		{
			/// <summary>
			/// Adds InstanceDescriptor as a supported target; every other target type is left to
			/// the base converter.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType)
					return true;
				return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// A null destinationType throws. A value that is not a builder, or any other target
			/// type, goes to the base conversion.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
					throw new ArgumentNullException("destinationType");
				if (typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType)
				{
					PgSqlConnectionStringBuilder options = value as PgSqlConnectionStringBuilder;
					if (options != null)
					{
						return ConvertToInstanceDescriptor(options);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// The whole configuration is carried by the ConnectionString, passed to the
			/// single-string constructor. Rebuilding from it reparses every stored keyword.
			/// </summary>
			private System.ComponentModel.Design.Serialization.InstanceDescriptor ConvertToInstanceDescriptor(PgSqlConnectionStringBuilder options)
			{
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(typeof(PgSqlConnectionStringBuilder).GetConstructor(new Type[] { typeof(string) }), new object[] { options.ConnectionString });
			}
		}

		/// <summary>
		/// Returns capitalised names whose lowercase forms are the labels ConvertToSslMode accepts.
		/// </summary>
		internal static string SslModeToString(SslMode value)
		{
			switch (value)
			{
				case SslMode.Allow:
					return "Allow";
				case SslMode.Disable:
					return "Disable";
				case SslMode.Prefer:
					return "Prefer";
				case SslMode.Require:
					return "Require";
				default:
					throw new ArgumentException(ResourceStrings.GetString("InvalidSslModeValue"));
			}
		}

		/// <summary>
		/// Accepts the names with or without a space after lowercasing, e.g. "Public Key" and
		/// "PublicKey" both give PublicKey. The empty string is not listed and throws.
		/// </summary>
		internal static SshAuthenticationType ConvertToSshAuthenticationType(object value)
		{
			if (value is SshAuthenticationType)
				return (SshAuthenticationType)value;
			string text = Strings.ToLowerInvariant(ValueConverter.ToStringValue(value));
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
				default:
					throw new ArgumentException(ResourceStrings.GetString("InvalidSshAuthenticationType"));
			}
		}

		#endregion Object level

		#region Internal members

		/// <summary>
		/// The numeric order is an index into validKeywords and is also used by Clear and Values.
		/// Inserting a member means inserting its name at the same position there.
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
			ForceIPv4,
		}

		/// <summary>
		/// Canonical names indexed by (int)Keywords. These are the names passed to the base store
		/// by Remove and ShouldSerialize.
		/// </summary>
		static private readonly string[] validKeywords;
		/// <summary>
		/// Maps every accepted spelling to its Keywords value and ignores case. Several spellings
		/// can share one value.
		/// </summary>
		static private readonly System.Collections.Hashtable keywords;

		/// <summary>
		/// Backing fields for the typed properties. Each one is written by its setter after
		/// SetInternalValue and reset to the constructor's default by Reset.
		/// </summary>
		private bool pooling;
		private int minPoolSize;
		private int maxPoolSize;
		private int connectionLifetime;
		private string userId;
		private string password;
		private string host;
		private string database;
		private string charset;
		private int port;
		private int connectionTimeout;
		private int defaultCommandTimeout;
		private bool unicode;
		private ProtocolVersion protocol;
		private string schema;
		private bool persistSecurityInfo;
		private bool integratedSecurity;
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
		private SslMode sslMode;
		private string sslCipherList;
		private string sslCACert;
		private string sslCert;
		private string sslKey;
		private string sslTlsProtocol;
		private bool sslOld;
		private int keepConnected;
		private bool enlist;
		private bool transactionScopeLocal;
		private bool allowDateTimeOffset;
		private int keepAlive;
		private bool unpreparedExecute;
		private bool ignoreUnnamedParameters;
		private bool defaultFetchAll;
		private string applicationName;
		private bool validateConnection;
		private TransactionErrorBehavior transactionErrorBehavior;
		private TargetSession targetSession;
		private bool joinStatementNotices;
		private bool forceIPv4;

		/// <summary>
		/// Holds the four proxy settings. The initializer's values are the defaults that Reset
		/// restores one by one.
		/// </summary>
		private ProxyOptions proxyOptions = new ProxyOptions(string.Empty, 3128, string.Empty, string.Empty);

		/// <summary>
		/// Runs once before the type is first used and builds both lookup tables that the instances
		/// share.
		/// </summary>
		static PgSqlConnectionStringBuilder()
		{
			string[] temp = new string[]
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
			// The array's order must match the Keywords enum member for member.
			validKeywords = temp;
			// With an ordinal case-insensitive comparer, "Port", "PORT" and "port" are one key.
			keywords = new System.Collections.Hashtable(StringComparer.OrdinalIgnoreCase);
			// Hashtable.Add throws on a key that is already present under the comparer. Two
			// spellings that differ only in case would therefore fail here, and the type could not
			// be initialised.
			keywords.Add("User Id", Keywords.UserId);
			keywords.Add("UserId", Keywords.UserId);
			keywords.Add("Password", Keywords.Password);
			keywords.Add("Host", Keywords.Host);
			keywords.Add("Database", Keywords.Database);
			keywords.Add("Port", Keywords.Port);
			keywords.Add("Connection Timeout", Keywords.ConnectionTimeout);
			keywords.Add("Default Command Timeout", Keywords.DefaultCommandTimeout);
			keywords.Add("Character Set", Keywords.Charset);
			keywords.Add("Unicode", Keywords.Unicode);
			keywords.Add("Protocol", Keywords.Protocol);
			keywords.Add("Pooling", Keywords.Pooling);
			keywords.Add("Min Pool Size", Keywords.MinPoolSize);
			keywords.Add("Max Pool Size", Keywords.MaxPoolSize);
			keywords.Add("Connection Lifetime", Keywords.ConnectionLifetime);
			// Short aliases: "user", "uid" and "extuid" map to UserId, "pwd" and "extpwd" to
			// Password, and "server" and "data source" to Host.
			keywords.Add("user", Keywords.UserId);
			keywords.Add("uid", Keywords.UserId);
			keywords.Add("pwd", Keywords.Password);
			keywords.Add("extuid", Keywords.UserId);
			keywords.Add("extpwd", Keywords.Password);
			keywords.Add("data source", Keywords.Host);
			keywords.Add("server", Keywords.Host);
			keywords.Add("connect timeout", Keywords.ConnectionTimeout);
			keywords.Add("charset", Keywords.Charset);
			// Added in lowercase but, because of the comparer, it also matches the canonical
			// "Initial Schema" used by validKeywords.
			keywords.Add("initial schema", Keywords.Schema);
			keywords.Add("schema", Keywords.Schema);

			keywords.Add("Persist Security Info", Keywords.PersistSecurityInfo);
			keywords.Add("Integrated Security", Keywords.IntegratedSecurity);
			keywords.Add("IntegratedSecurity", Keywords.IntegratedSecurity);

			keywords.Add("SSH Host", Keywords.SshHost);
			keywords.Add("SSH Port", Keywords.SshPort);
			keywords.Add("SSH User", Keywords.SshUser);
			keywords.Add("SSH Password", Keywords.SshPassword);
			keywords.Add("SSH Cipher List", Keywords.SshCipherList);
			keywords.Add("SSH Private Key", Keywords.SshPrivateKey);
			keywords.Add("SSH Passphrase", Keywords.SshPassphrase);
			keywords.Add("SSH Authentication Type", Keywords.SshAuthenticationType);
			keywords.Add("SSH Host Key", Keywords.SshHostKey);
			keywords.Add("SSH Strict Host Key Checking", Keywords.SshStrictHostKeyChecking);
			// A second spelling of the same keyword. The table holds several such pairs so that
			// both the spaced and the run-together forms resolve.
			keywords.Add("SSH StrictHostKeyChecking", Keywords.SshStrictHostKeyChecking);

			keywords.Add("SSLMode", Keywords.SslMode);
			keywords.Add("SSL Mode", Keywords.SslMode);
			keywords.Add("SSL Cipher List", Keywords.SslCipherList);
			keywords.Add("SSL CA Cert", Keywords.SslCACert);
			keywords.Add("SSL Cert", Keywords.SslCert);
			keywords.Add("SSL Key", Keywords.SslKey);
			keywords.Add("SSL TLS Protocol", Keywords.SslTlsProtocol);
			keywords.Add("SSL TLSProtocol", Keywords.SslTlsProtocol);
			keywords.Add("SSL Old", Keywords.SslOld);
			keywords.Add("SSLOld", Keywords.SslOld);


			keywords.Add("Proxy Host", Keywords.ProxyHost);
			keywords.Add("Proxy Port", Keywords.ProxyPort);
			keywords.Add("Proxy User", Keywords.ProxyUser);
			keywords.Add("Proxy Password", Keywords.ProxyPassword);
			keywords.Add("Keep Connected", Keywords.KeepConnected);
			keywords.Add("KeepConnected", Keywords.KeepConnected);
			keywords.Add("Enlist", Keywords.Enlist);
			keywords.Add("Transaction Scope Local", Keywords.TransactionScopeLocal);
			keywords.Add("AllowDateTimeOffset", Keywords.AllowDateTimeOffset);
			keywords.Add("Allow DateTimeOffset", Keywords.AllowDateTimeOffset);
			keywords.Add("Keep Alive", Keywords.KeepAlive);
			keywords.Add("KeepAlive", Keywords.KeepAlive);
			keywords.Add("UnpreparedExecute", Keywords.UnpreparedExecute);
			keywords.Add("Unprepared Execute", Keywords.UnpreparedExecute);
			keywords.Add("IgnoreUnnamedParameters", Keywords.IgnoreUnnamedParameters);
			keywords.Add("Ignore Unnamed Parameters", Keywords.IgnoreUnnamedParameters);
			keywords.Add("DefaultFetchAll", Keywords.DefaultFetchAll);
			keywords.Add("Default FetchAll", Keywords.DefaultFetchAll);
			keywords.Add("Default Fetch All", Keywords.DefaultFetchAll);
			keywords.Add("ApplicationName", Keywords.ApplicationName);
			keywords.Add("Application Name", Keywords.ApplicationName);
			keywords.Add("Validate Connection", Keywords.ValidateConnection);
			keywords.Add("ValidateConnection", Keywords.ValidateConnection);
			keywords.Add("Initialization Command", Keywords.InitializationCommand);
			keywords.Add("InitializationCommand", Keywords.InitializationCommand);
			keywords.Add("Run Once Command", Keywords.RunOnceCommand);
			keywords.Add("RunOnceCommand", Keywords.RunOnceCommand);
			keywords.Add("TransactionErrorBehavior", Keywords.TransactionErrorBehavior);
			keywords.Add("Transaction Error Behavior", Keywords.TransactionErrorBehavior);
			keywords.Add("JoinStatementNotices", Keywords.JoinStatementNotices);
			keywords.Add("Join Statement Notices", Keywords.JoinStatementNotices);
			// Each name in validKeywords has a matching entry in this table, which Remove and
			// ShouldSerialize depend on when they translate names.
			keywords.Add("Force IPv4", Keywords.ForceIPv4);
			keywords.Add("ForceIPv4", Keywords.ForceIPv4);
			keywords.Add("TargetSession", Keywords.TargetSession);
			keywords.Add("Target Session", Keywords.TargetSession);
		}
		#endregion Internal members
	}
}
