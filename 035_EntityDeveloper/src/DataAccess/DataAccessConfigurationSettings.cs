using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Text.RegularExpressions;

using System.Data;
using EntityDeveloper.Common;

namespace EntityDeveloper.DataAccess
{
	/// <summary>
	/// The description class DataAccessConfigurationSettings.
	/// </summary>
	public class DataAccessConfigurationSettings : NotifiedPropertyObjectBase
	{
		/// <summary>
		/// Starts as true, which matches its [DefaultValue(true)]. The property grid therefore
		/// shows it as unchanged until it is cleared.
		/// </summary>
		private bool enableSaveConfiguration = true;
		/// <summary>
		/// Property EnableSaveConfiguration
		/// </summary>
		[DefaultValue(true)]
		[Browsable(false)]
		public bool EnableSaveConfiguration
		{
			get { return enableSaveConfiguration; }
			set
			{
				// Returning early on an equal value means that setting the same value twice raises
				// no notifications. Listeners see each real change exactly once.
				if (enableSaveConfiguration != value)
				{
					// This must run before the assignment so that handlers of the before-change
					// notification still read the old value through the getter.
					SendPropertyChanging("EnableSaveConfiguration");
					enableSaveConfiguration = value;
					// This runs only after the field holds the new value, so handlers read the
					// updated state.
					SendPropertyChanged("EnableSaveConfiguration");
				}
			}
		}

		/// <summary>
		/// Writes the field directly and raises neither notification. Use it only where listeners
		/// must not see the change.
		/// </summary>
		internal void SetEnableSaveConfiguration(bool state)
		{
			// No equality check is needed here, because nothing is raised either way.
			enableSaveConfiguration = state;
		}

		private bool generateXmlConfiguration = false;
		/// <summary>
		/// Property GenerateXmlConfiguration
		/// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
		public bool GenerateXmlConfiguration
		{
			get { return generateXmlConfiguration; }
			set
			{
				if (generateXmlConfiguration != value)
				{
					SendPropertyChanging("GenerateXmlConfiguration");
					generateXmlConfiguration = value;
					SendPropertyChanged("GenerateXmlConfiguration");
				}
			}
		}

		/// <summary>
		/// Like SetEnableSaveConfiguration, this sets the field without any change notification.
		/// </summary>
		internal void SetGenerateXmlConfiguration(bool state)
		{
			generateXmlConfiguration = state;
		}
		
		private string driver;
		/// <summary>
		/// Controls the name of the driver to be used. Only in cases where the NTDS or ODP drivers are to be used you need to specify this here.
		/// </summary>
		[Category("Backend")]
		[Description("Controls the name of the driver to be used. Only in cases where the NTDS or ODP drivers are to be used you need to specify this here.")]
		[DefaultValue(null)]
		[DisplayName("Driver")]
		public string Driver
		{
			get { return driver; }
			set
			{
				// String != compares contents, so assigning an equal but separate string instance
				// raises nothing. Null and an empty string count as different values, so switching
				// between them raises both notifications.
				if (driver != value)
				{
					SendPropertyChanging("Driver");
					driver = value;
					SendPropertyChanged("Driver");
				}
			}
		}
		
		private bool? defaultMappingAlwaysCreateIndexOnJoinTableValueColumns;
		/// <summary>
		/// Controls the default value for the index generation in join tables.
		/// </summary>
		[Category("Default Mapping")]
		[DisplayName("Always Create Index On Join Table Value Columns")]
		[Description("Controls the default value for the index generation in join tables.")]
		[DefaultValue(null)]
		public bool? DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns
		{
			get { return defaultMappingAlwaysCreateIndexOnJoinTableValueColumns; }
			set
			{
				// For a bool?, == is true only when both sides are null or both hold the same
				// value. null to false therefore counts as a change: {null, false} gives false,
				// and the negation lets the setter proceed.
				if (!(defaultMappingAlwaysCreateIndexOnJoinTableValueColumns == value))
				{
					SendPropertyChanging("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns");
					defaultMappingAlwaysCreateIndexOnJoinTableValueColumns = value;
					SendPropertyChanged("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns");
				}
			}
		}

		private DataAccessCacheStrategy? defaultMappingCacheStrategy;
		/// <summary>
		/// Controls the default value for the cache strategy.
		/// </summary>		
		[DisplayName("Cache Strategy")]
		[Description("Controls the default value for the cache strategy.")]
		[Category("Default Mapping")]
		[DefaultValue(null)]
		public DataAccessCacheStrategy? DefaultMappingCacheStrategy
		{
			get { return defaultMappingCacheStrategy; }
			set
			{
				// Lifted enum equality follows the same rule as the bool? setters. Clearing to
				// null after any member is a change, and null to null is not.
				if (!(defaultMappingCacheStrategy == value))
				{
					SendPropertyChanging("DefaultMappingCacheStrategy");
					defaultMappingCacheStrategy = value;
					SendPropertyChanged("DefaultMappingCacheStrategy");
				}
			}
		}
		
		/// <summary>
		/// Starts as true, yet its [DefaultValue] is null. A property grid therefore shows the
		/// initial true as a non-default value, and resetting it in the grid stores null rather
		/// than true.
		/// </summary>
		private bool? defaultMappingNullForeignKey = true;
		/// <summary>
		/// Controls the default value for whether foreign keys can be null.
		/// </summary>		
		[Category("Default Mapping")]
		[DisplayName("Null Foreign Key")]
		[Description("Controls the default value for whether foreign keys can be null.")]
		[DefaultValue(null)]
		public bool? DefaultMappingNullForeignKey
		{
			get { return defaultMappingNullForeignKey; }
			set
			{
				// True, false and null are three distinct states here. Moving from the initial
				// true to null raises both notifications.
				if (!(defaultMappingNullForeignKey == value))
				{
					SendPropertyChanging("DefaultMappingNullForeignKey");
					defaultMappingNullForeignKey = value;
					SendPropertyChanged("DefaultMappingNullForeignKey");
				}
			}
		}
		
		private DataAccessConcurrencyMode? defaultMappingOptimisticConcurrencyMode;
		/// <summary>
		/// Controls the default value for the concurrency control strategy.
		/// </summary>
		[Category("Default Mapping")]
		[DefaultValue(null)]
		[DisplayName("Optimistic Concurrency Mode")]
		[Description("Controls the default value for the concurrency control strategy.")]
		public DataAccessConcurrencyMode? DefaultMappingOptimisticConcurrencyMode
		{
			get { return defaultMappingOptimisticConcurrencyMode; }
			set
			{
				if (!(defaultMappingOptimisticConcurrencyMode == value))
				{
					SendPropertyChanging("DefaultMappingOptimisticConcurrencyMode");
					defaultMappingOptimisticConcurrencyMode = value;
					SendPropertyChanged("DefaultMappingOptimisticConcurrencyMode");
				}
			}
		}
		
		private bool? defaultMappingUseDelimitedSQL;
		/// <summary>
		/// Controls if plain or delimited SQL is used.
		/// </summary>
		[Category("Default Mapping")]
		[DefaultValue(null)]
		[DisplayName("Use Delimited SQL")]
		[Description("Controls if plain or delimited SQL is used.")]
		public bool? DefaultMappingUseDelimitedSQL
		{
			get { return defaultMappingUseDelimitedSQL; }
			set
			{
				if (!(defaultMappingUseDelimitedSQL == value))
				{
					SendPropertyChanging("DefaultMappingUseDelimitedSQL");
					defaultMappingUseDelimitedSQL = value;
					SendPropertyChanged("DefaultMappingUseDelimitedSQL");
				}
			}
		}
		
		private bool? defaultMappingUseStoredProceduresForInsert;
		/// <summary>
		/// Controls whether stored procedures are used for insert operations.
		/// </summary>
		[DisplayName("Use Stored Procedures For Insert")]
		[Description("Controls whether stored procedures are used for insert operations.")]
		[Category("Default Mapping")]
		[DefaultValue(null)]
		public bool? DefaultMappingUseStoredProceduresForInsert
		{
			get { return defaultMappingUseStoredProceduresForInsert; }
			set
			{
				if (!(defaultMappingUseStoredProceduresForInsert == value))
				{
					SendPropertyChanging("DefaultMappingUseStoredProceduresForInsert");
					defaultMappingUseStoredProceduresForInsert = value;
					SendPropertyChanged("DefaultMappingUseStoredProceduresForInsert");
				}
			}
		}
		
		private bool? defaultMappingUseStoredProceduresForUpdate;
		/// <summary>
		/// Controls whether stored procedures are used for update operations.
		/// </summary>
		[DisplayName("Use Stored Procedures For Update")]
		[Description("Controls whether stored procedures are used for update operations.")]
		[Category("Default Mapping")]
		[DefaultValue(null)]
		public bool? DefaultMappingUseStoredProceduresForUpdate
		{
			get { return defaultMappingUseStoredProceduresForUpdate; }
			set
			{
				if (!(defaultMappingUseStoredProceduresForUpdate == value))
				{
					SendPropertyChanging("DefaultMappingUseStoredProceduresForUpdate");
					defaultMappingUseStoredProceduresForUpdate = value;
					SendPropertyChanged("DefaultMappingUseStoredProceduresForUpdate");
				}
			}
		}
		
		private bool? defaultMappingUseStoredProceduresForDelete;
		/// <summary>
		/// Controls whether stored procedures are used for delete operations.
		/// </summary>
		[Category("Default Mapping")]
		[DefaultValue(null)]
		[DisplayName("Use Stored Procedures For Delete")]
		[Description("Controls whether stored procedures are used for delete operations.")]
		public bool? DefaultMappingUseStoredProceduresForDelete
		{
			get { return defaultMappingUseStoredProceduresForDelete; }
			set
			{
				if (!(defaultMappingUseStoredProceduresForDelete == value))
				{
					SendPropertyChanging("DefaultMappingUseStoredProceduresForDelete");
					defaultMappingUseStoredProceduresForDelete = value;
					SendPropertyChanged("DefaultMappingUseStoredProceduresForDelete");
				}
			}
		}
		
		private bool? allowCascadeDelete;
		/// <summary>
		/// Controls the default behavior for deletion when nothing is specified on the class level in the MetadataContainer.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Allow Cascade Delete")]
		[Description("Controls the default behavior for deletion when nothing is specified on the class level in the MetadataContainer.")]
		[Category("Backend Runtime")]
		public bool? AllowCascadeDelete
		{
			get { return allowCascadeDelete; }
			set
			{
				if (!(allowCascadeDelete == value))
				{
					SendPropertyChanging("AllowCascadeDelete");
					allowCascadeDelete = value;
					SendPropertyChanged("AllowCascadeDelete");
				}
			}
		}
		
		private bool? allowNonNullableColumnsInTPTInheritance;
		/// <summary>
		/// Allows the generation of non nullable columns in TPT inherited classes.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Allow Non Nullable Columns In TPT Inheritance")]
		[Description("Allows the generation of non nullable columns in TPT inherited classes.")]
		public bool? AllowNonNullableColumnsInTPTInheritance
		{
			get { return allowNonNullableColumnsInTPTInheritance; }
			set
			{
				if (!(allowNonNullableColumnsInTPTInheritance == value))
				{
					SendPropertyChanging("AllowNonNullableColumnsInTPTInheritance");
					allowNonNullableColumnsInTPTInheritance = value;
					SendPropertyChanged("AllowNonNullableColumnsInTPTInheritance");
				}
			}
		}
		
		private bool? allowReadAfterDelete;
		/// <summary>
		/// Controls if read operations on the already deleted instances are allowed. This property controls if read access on existing persistent objects is allowed after it has been deleted.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Allow Read After Delete")]
		[Description("Controls if read operations on the already deleted instances are allowed. This property controls if read access on existing persistent objects is allowed after it has been deleted.")]
		[Category("Backend Runtime")]
		public bool? AllowReadAfterDelete
		{
			get { return allowReadAfterDelete; }
			set
			{
				if (!(allowReadAfterDelete == value))
				{
					SendPropertyChanging("AllowReadAfterDelete");
					allowReadAfterDelete = value;
					SendPropertyChanged("AllowReadAfterDelete");
				}
			}
		}
		
		private bool? allowReadAfterDispose;
		/// <summary>
		/// Controls if read operations on the already fetched instances are allowed after managing context disposal.
		/// This property controls if read access on existing persistent objects is allowed after the managing context has been disposed.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls if read operations on the already fetched instances are allowed after managing context disposal.\r\nThis property controls if read access on existing persistent objects is allowed after the managing context has been disposed.")]
		[Category("Backend Runtime")]
		[DisplayName("Allow Read After Dispose")]
		public bool? AllowReadAfterDispose
		{
			get { return allowReadAfterDispose; }
			set
			{
				if (!(allowReadAfterDispose == value))
				{
					SendPropertyChanging("AllowReadAfterDispose");
					allowReadAfterDispose = value;
					SendPropertyChanged("AllowReadAfterDispose");
				}
			}
		}
		
		private DataAccessCacheReferenceType? cacheReferenceType;
		/// <summary>
		/// Controls the type of reference that is used in the cache of the object scope.
		/// </summary>	
		[DefaultValue(null)]
		[Description("Controls the type of reference that is used in the cache of the object scope.")]
		[Category("Backend Runtime")]
		[DisplayName("Cache Reference Type")]
		public DataAccessCacheReferenceType? CacheReferenceType
		{
			get { return cacheReferenceType; }
			set
			{
				if (!(cacheReferenceType == value))
				{
					SendPropertyChanging("CacheReferenceType");
					cacheReferenceType = value;
					SendPropertyChanged("CacheReferenceType");
				}
			}
		}
		
		private bool? checkObjectConsistencyOnCommit;
		/// <summary>
		/// Controls whether the consistency of the object graph in the local cache is ensured.
		/// If set to 'true', this makes sure that all birectional relationships (one-many and many-many) are in sync.
		/// </summary>
		[Category("Backend Runtime")]
		[DisplayName("Check Object Consistency On Commit")]
		[Description("Controls whether the consistency of the object graph in the local cache is ensured. If set to 'true', this makes sure that all birectional relationships (one-many and many-many) are in sync.")]
		[DefaultValue(null)]
		public bool? CheckObjectConsistencyOnCommit
		{
			get { return checkObjectConsistencyOnCommit; }
			set
			{
				if (!(checkObjectConsistencyOnCommit == value))
				{
					SendPropertyChanging("CheckObjectConsistencyOnCommit");
					checkObjectConsistencyOnCommit = value;
					SendPropertyChanged("CheckObjectConsistencyOnCommit");
				}
			}
		}
		
		private bool? checkSchemaConsistencyOnStartup;
		/// <summary>
		/// Controls if the class/table mapping is validated on startup of the application.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls if the class/table mapping is validated on startup of the application.")]
		[DisplayName("Check Schema Consistency On Startup")]
		[Category("Backend Runtime")]
		public bool? CheckSchemaConsistencyOnStartup
		{
			get { return checkSchemaConsistencyOnStartup; }
			set
			{
				if (!(checkSchemaConsistencyOnStartup == value))
				{
					SendPropertyChanging("CheckSchemaConsistencyOnStartup");
					checkSchemaConsistencyOnStartup = value;
					SendPropertyChanged("CheckSchemaConsistencyOnStartup");
				}
			}
		}
		
		private DataAccessKind? classBehavior;
		/// <summary>
		/// Controls the default modification behavior of persistent types.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Class Behavior")]
		[Description("Controls the default modification behavior of persistent types.")]
		public DataAccessKind? ClassBehavior
		{
			get { return classBehavior; }
			set
			{
				if (!(classBehavior == value))
				{
					SendPropertyChanging("ClassBehavior");
					classBehavior = value;
					SendPropertyChanged("ClassBehavior");
				}
			}
		}
		
		private bool? closeDatabaseWithActiveTransactions;
		/// <summary>
		/// Controls if closing a database with active transactions is allowed.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Close Database With Active Transactions")]
		[Description("Controls if closing a database with active transactions is allowed.")]
		public bool? CloseDatabaseWithActiveTransactions
		{
			get { return closeDatabaseWithActiveTransactions; }
			set
			{
				if (!(closeDatabaseWithActiveTransactions == value))
				{
					SendPropertyChanging("CloseDatabaseWithActiveTransactions");
					closeDatabaseWithActiveTransactions = value;
					SendPropertyChanged("CloseDatabaseWithActiveTransactions");
				}
			}
		}
		
		private bool? closeScopesWithActiveTransaction;
		/// <summary>
		/// Controls if closing of an object scope with an active transaction is allowed.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Close Scopes With Active Transaction")]
		[Category("Backend Runtime")]
		[Description("Controls if closing of an object scope with an active transaction is allowed.")]
		public bool? CloseScopesWithActiveTransaction
		{
			get { return closeScopesWithActiveTransaction; }
			set
			{
				if (!(closeScopesWithActiveTransaction == value))
				{
					SendPropertyChanging("CloseScopesWithActiveTransaction");
					closeScopesWithActiveTransaction = value;
					SendPropertyChanged("CloseScopesWithActiveTransaction");
				}
			}
		}
		
		/// <summary>
		/// Holds seconds, in contrast to LockTimeoutMSec, which holds milliseconds. Only null
		/// versus non-null is tracked, and no range is enforced, so zero or negative values are
		/// stored as given.
		/// </summary>
		private int? commandTimeout;
		/// <summary>
		/// Controls the global CommainTimeout value in seconds that is set to all DbCommands used in Telerik Data Access.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Command Timeout")]
		[Description("Controls the global CommainTimeout value in seconds that is set to all DbCommands used in Telerik Data Access.")]
		[Category("Backend Runtime")]
		public int? CommandTimeout
		{
			get { return commandTimeout; }
			set
			{
				// Lifted int equality: 0 and null differ, so clearing a stored 0 raises the
				// notifications.
				if (!(commandTimeout == value))
				{
					SendPropertyChanging("CommandTimeout");
					commandTimeout = value;
					SendPropertyChanged("CommandTimeout");
				}
			}
		}
		
		private int? compiledQueryCacheSize;
		/// <summary>
		/// Controls the maximum number of queries that are kept in the precompiled query cache.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Compiled Query Cache Size")]
		[Description("Controls the maximum number of queries that are kept in the precompiled query cache.")]
		[Category("Backend Runtime")]
		public int? CompiledQueryCacheSize
		{
			get { return compiledQueryCacheSize; }
			set
			{
				if (!(compiledQueryCacheSize == value))
				{
					SendPropertyChanging("CompiledQueryCacheSize");
					compiledQueryCacheSize = value;
					SendPropertyChanged("CompiledQueryCacheSize");
				}
			}
		}

		private DataAccessTransactionMode? concurrency;
		/// <summary>
		/// Specifies which concurrency control is used.
		/// </summary>
		[Category("Backend Runtime")]
		[DisplayName("Concurrency")]
		[DefaultValue(null)]
		[Description("Specifies which concurrency control is used.")]
		public DataAccessTransactionMode? Concurrency
		{
			get { return concurrency; }
			set
			{
				if (!(concurrency == value))
				{
					SendPropertyChanging("Concurrency");
					concurrency = value;
					SendPropertyChanged("Concurrency");
				}
			}
		}
		
		private int? defaultStreamBufferSize;
		/// <summary>
		/// Gets or sets the default buffer size for Stream fields.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Default Stream Buffer Size")]
		[Description("Gets or sets the default buffer size for Stream fields.")]
		[Category("Backend Runtime")]
		public int? DefaultStreamBufferSize
		{
			get { return defaultStreamBufferSize; }
			set
			{
				if (!(defaultStreamBufferSize == value))
				{
					SendPropertyChanging("DefaultStreamBufferSize");
					defaultStreamBufferSize = value;
					SendPropertyChanged("DefaultStreamBufferSize");
				}
			}
		}
		
		private bool? hasTempTables;
		/// <summary>
		/// Controls is the database will attempt to use temporary tables.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Has Temp Tables")]
		[Description("Controls is the database will attempt to use temporary tables.")]
		public bool? HasTempTables
		{
			get { return hasTempTables; }
			set
			{
				if (!(hasTempTables == value))
				{
					SendPropertyChanging("HasTempTables");
					hasTempTables = value;
					SendPropertyChanged("HasTempTables");
				}
			}
		}
		
		private bool? interceptDefaultFetchGroupFieldAccess;
		/// <summary>
		/// Gets or sets if the optimized code path is used for fields in the default fetch group.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Intercept Default Fetch Group Field Access")]
		[Description("Gets or sets if the optimized code path is used for fields in the default fetch group.")]
		public bool? InterceptDefaultFetchGroupFieldAccess
		{
			get { return interceptDefaultFetchGroupFieldAccess; }
			set
			{
				if (!(interceptDefaultFetchGroupFieldAccess == value))
				{
					SendPropertyChanging("InterceptDefaultFetchGroupFieldAccess");
					interceptDefaultFetchGroupFieldAccess = value;
					SendPropertyChanged("InterceptDefaultFetchGroupFieldAccess");
				}
			}
		}
		
		private bool? likeWithEscape;
		/// <summary>
		/// Controls if the database will use the LIKE operator with the ESCAPE character set to backslash.
		/// </summary>
		[Description("Controls if the database will use the LIKE operator with the ESCAPE character set to backslash.")]
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Like With Escape")]
		public bool? LikeWithEscape
		{
			get { return likeWithEscape; }
			set
			{
				if (!(likeWithEscape == value))
				{
					SendPropertyChanging("LikeWithEscape");
					likeWithEscape = value;
					SendPropertyChanged("LikeWithEscape");
				}
			}
		}
		
		/// <summary>
		/// Any string is accepted and stored verbatim. Nothing here checks that it is valid SQL.
		/// </summary>
		private string lockSqlSuffix;
		/// <summary>
		/// Gets or sets the SQL that is appended to a 'SELECT FOR UPDATE' statement which is used to obtain a write lock 
		/// when using pessimistic concurrency control.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[Description("Gets or sets the SQL that is appended to a 'SELECT FOR UPDATE' statement which is used to obtain a write lock when using pessimistic concurrency control.")]
		[DisplayName("Lock SQL Suffix")]
		public string LockSqlSuffix
		{
			get { return lockSqlSuffix; }
			set
			{
				if (lockSqlSuffix != value)
				{
					SendPropertyChanging("LockSqlSuffix");
					lockSqlSuffix = value;
					SendPropertyChanged("LockSqlSuffix");
				}
			}
		}
		
		/// <summary>
		/// Holds milliseconds, for example 5000 means five seconds. No range is enforced.
		/// </summary>
		private int? lockTimeoutMSec;
		/// <summary>
		/// Controls the lock time out in milliseconds.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Lock Timeout MSec")]
		[Description("Controls the lock time out in milliseconds.")]
		public int? LockTimeoutMSec
		{
			get { return lockTimeoutMSec; }
			set
			{
				if (!(lockTimeoutMSec == value))
				{
					SendPropertyChanging("LockTimeoutMSec");
					lockTimeoutMSec = value;
					SendPropertyChanged("LockTimeoutMSec");
				}
			}
		}
		
		private bool? mediumTrust;
		/// <summary>
		/// Controls if medium-trust environments are supported.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Medium Trust")]
		[Category("Backend Runtime")]
		[Description("Controls if medium-trust environments are supported.")]
		public bool? MediumTrust
		{
			get { return mediumTrust; }
			set
			{
				if (!(mediumTrust == value))
				{
					SendPropertyChanging("MediumTrust");
					mediumTrust = value;
					SendPropertyChanged("MediumTrust");
				}
			}
		}
		
		private bool? nullsFirst;
		/// <summary>
		/// Controls if the database will use NULLS FIRST sorting.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Nulls First")]
		[Description("Controls if the database will use NULLS FIRST sorting.")]
		public bool? NullsFirst
		{
			get { return nullsFirst; }
			set
			{
				if (!(nullsFirst == value))
				{
					SendPropertyChanging("NullsFirst");
					nullsFirst = value;
					SendPropertyChanged("NullsFirst");
				}
			}
		}
		
		private bool? onlyMetadata;
		/// <summary>
		/// Controls if the OpenAccessContext will be created to obtain only the Metadata and not actually connect to the database.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls if the OpenAccessContext will be created to obtain only the Metadata and not actually connect to the database.")]
		[DisplayName("Only Metadata")]
		[Category("Backend Runtime")]
		public bool? OnlyMetadata
		{
			get { return onlyMetadata; }
			set
			{
				if (!(onlyMetadata == value))
				{
					SendPropertyChanging("OnlyMetadata");
					onlyMetadata = value;
					SendPropertyChanged("OnlyMetadata");
				}
			}
		}
		
		private bool? parallelFetchingEnabled;
		/// <summary>
		/// Gets or sets whether parallel fetching of a sub collection is enabled.
		/// Parallel fetching allows the use of multiple result sets, if the backend supports it, in a combined way for an improved performance.
		/// </summary>
		[Category("Backend Runtime")]
		[Description("Gets or sets whether parallel fetching of a sub collection is enabled.Parallel fetching allows the use of multiple result sets, if the backend supports it, in a combined way for an improved performance.")]
		[DefaultValue(null)]
		[DisplayName("Parallel Fetching Enabled")]
		public bool? ParallelFetchingEnabled
		{
			get { return parallelFetchingEnabled; }
			set
			{
				if (!(parallelFetchingEnabled == value))
				{
					SendPropertyChanging("ParallelFetchingEnabled");
					parallelFetchingEnabled = value;
					SendPropertyChanged("ParallelFetchingEnabled");
				}
			}
		}
		
		private bool? performanceCounter;
		/// <summary>
		/// Gets or sets whether performance counters for the Second level cache and Second level cache cluster are enabled.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[Description("Gets or sets whether performance counters for the Second level cache and Second level cache cluster are enabled.")]
		[DisplayName("Performance Counter")]
		public bool? PerformanceCounter
		{
			get { return performanceCounter; }
			set
			{
				if (!(performanceCounter == value))
				{
					SendPropertyChanging("PerformanceCounter");
					performanceCounter = value;
					SendPropertyChanged("PerformanceCounter");
				}
			}
		}
		
		/// <summary>
		/// Null and an empty name are distinct values for the change check.
		/// </summary>
		private string performanceCounterName;
		/// <summary>
		/// Gets or sets the name of the performance counter instance.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Performance Counter Name")]
		[Description("Gets or sets the name of the performance counter instance.")]
		[Category("Backend Runtime")]
		public string PerformanceCounterName
		{
			get { return performanceCounterName; }
			set
			{
				if (performanceCounterName != value)
				{
					SendPropertyChanging("PerformanceCounterName");
					performanceCounterName = value;
					SendPropertyChanged("PerformanceCounterName");
				}
			}
		}
		
		private bool? prepareCommands;
		/// <summary>
		/// Controls the creation of prepared commands used to perform CRUD operations.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls the creation of prepared commands used to perform CRUD operations.")]
		[DisplayName("Prepare Commands")]
		[Category("Backend Runtime")]
		public bool? PrepareCommands
		{
			get { return prepareCommands; }
			set
			{
				if (!(prepareCommands == value))
				{
					SendPropertyChanging("PrepareCommands");
					prepareCommands = value;
					SendPropertyChanged("PrepareCommands");
				}
			}
		}
		
		private bool? readOnly;
		/// <summary>
		/// Controls if write operations against the database are permitted.
		/// </summary>
		[Description("Controls if write operations against the database are permitted.")]
		[Category("Backend Runtime")]
		[DisplayName("Read Only")]
		[DefaultValue(null)]
		public bool? ReadOnly
		{
			get { return readOnly; }
			set
			{
				if (!(readOnly == value))
				{
					SendPropertyChanging("ReadOnly");
					readOnly = value;
					SendPropertyChanged("ReadOnly");
				}
			}
		}
		
		private bool? readWithoutTransactions;
		/// <summary>
		/// Controls if normal query operations are done without database transactions.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Read Without Transactions")]
		[Description("Controls if normal query operations are done without database transactions.")]
		public bool? ReadWithoutTransactions
		{
			get { return readWithoutTransactions; }
			set
			{
				if (!(readWithoutTransactions == value))
				{
					SendPropertyChanging("ReadWithoutTransactions");
					readWithoutTransactions = value;
					SendPropertyChanged("ReadWithoutTransactions");
				}
			}
		}
		
		private bool? requirePersistentClasses;
		/// <summary>
		/// Controls if the opening of a database requires persistent classes to be present.
		/// </summary>
		[DefaultValue(null)]
		[Category("Backend Runtime")]
		[DisplayName("Require Persistent Classes")]
		[Description("Controls if the opening of a database requires persistent classes to be present.")]
		public bool? RequirePersistentClasses
		{
			get { return requirePersistentClasses; }
			set
			{
				if (!(requirePersistentClasses == value))
				{
					SendPropertyChanging("RequirePersistentClasses");
					requirePersistentClasses = value;
					SendPropertyChanged("RequirePersistentClasses");
				}
			}
		}
		
		private bool? retainConnectionInOptimisticTransaction;
		/// <summary>
		/// Controls if the connection is to be retained in optimistic transactions.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls if the connection is to be retained in optimistic transactions.")]
		[DisplayName("Retain Connection In Optimistic Transaction")]
		[Category("Backend Runtime")]
		public bool? RetainConnectionInOptimisticTransaction
		{
			get { return retainConnectionInOptimisticTransaction; }
			set
			{
				if (!(retainConnectionInOptimisticTransaction == value))
				{
					SendPropertyChanging("RetainConnectionInOptimisticTransaction");
					retainConnectionInOptimisticTransaction = value;
					SendPropertyChanged("RetainConnectionInOptimisticTransaction");
				}
			}
		}
		
		private bool? returnNullForRowNotFound;
		/// <summary>
		/// Controls if null is to be returned when an object is not found.
		/// </summary>
		[DefaultValue(null)]
		[Category("Backend Runtime")]
		[Description("Controls if null is to be returned when an object is not found.")]
		[DisplayName("Return Null For Row Not Found")]
		public bool? ReturnNullForRowNotFound
		{
			get { return returnNullForRowNotFound; }
			set
			{
				if (!(returnNullForRowNotFound == value))
				{
					SendPropertyChanging("ReturnNullForRowNotFound");
					returnNullForRowNotFound = value;
					SendPropertyChanged("ReturnNullForRowNotFound");
				}
			}
		}
		
		private bool? scopeImplementationPoolEnabled;
		/// <summary>
		/// Controls if the implementation objects underlying the object scope can be pooled.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Scope Implementation Pool Enabled")]
		[Category("Backend Runtime")]
		[Description("Controls if the implementation objects underlying the object scope can be pooled.")]
		public bool? ScopeImplementationPoolEnabled
		{
			get { return scopeImplementationPoolEnabled; }
			set
			{
				if (!(scopeImplementationPoolEnabled == value))
				{
					SendPropertyChanging("ScopeImplementationPoolEnabled");
					scopeImplementationPoolEnabled = value;
					SendPropertyChanged("ScopeImplementationPoolEnabled");
				}
			}
		}
		
		private int? scopeImplementationPoolMaxIdle;
		/// <summary>
		/// Controls the maximum number of idle scope implementation objects.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[Description("Controls the maximum number of idle scope implementation objects.")]
		[DisplayName("Scope Implementation Pool Max Idle")]
		public int? ScopeImplementationPoolMaxIdle
		{
			get { return scopeImplementationPoolMaxIdle; }
			set
			{
				if (!(scopeImplementationPoolMaxIdle == value))
				{
					SendPropertyChanging("ScopeImplementationPoolMaxIdle");
					scopeImplementationPoolMaxIdle = value;
					SendPropertyChanged("ScopeImplementationPoolMaxIdle");
				}
			}
		}
		
		private bool? statementBatchingEnabled;
		/// <summary>
		/// Controls statement batching for modifying operations.
		/// </summary>
		[Description("Controls statement batching for modifying operations.")]
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Statement Batching Enabled")]
		public bool? StatementBatchingEnabled
		{
			get { return statementBatchingEnabled; }
			set
			{
				if (!(statementBatchingEnabled == value))
				{
					SendPropertyChanging("StatementBatchingEnabled");
					statementBatchingEnabled = value;
					SendPropertyChanged("StatementBatchingEnabled");
				}
			}
		}
		
		/// <summary>
		/// StatementBatchingSize and StatementBatchingThreshold are stored independently. Nothing
		/// here keeps one consistent with the other or with StatementBatchingEnabled.
		/// </summary>
		private int? statementBatchingSize;
		/// <summary>
		/// Controls the maximum amount of batched modification operations.
		/// </summary>
		[Description("Controls the maximum amount of batched modification operations.")]
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Statement Batching Size")]
		public int? StatementBatchingSize
		{
			get { return statementBatchingSize; }
			set
			{
				if (!(statementBatchingSize == value))
				{
					SendPropertyChanging("StatementBatchingSize");
					statementBatchingSize = value;
					SendPropertyChanged("StatementBatchingSize");
				}
			}
		}
		
		private int? statementBatchingThreshold;
		/// <summary>
		/// Controls the threshold for using statement batching of modifying operations.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls the threshold for using statement batching of modifying operations.")]
		[Category("Backend Runtime")]
		[DisplayName("Statement Batching Threshold")]
		public int? StatementBatchingThreshold
		{
			get { return statementBatchingThreshold; }
			set
			{
				if (!(statementBatchingThreshold == value))
				{
					SendPropertyChanging("StatementBatchingThreshold");
					statementBatchingThreshold = value;
					SendPropertyChanged("StatementBatchingThreshold");
				}
			}
		}
		
		private bool? supportConcurrentThreadsInScope;
		/// <summary>
		/// Controls if the runtime supports concurrent threads within one objects scope.
		/// </summary>
		[DefaultValue(null)]
		[Category("Backend Runtime")]
		[DisplayName("Support Concurrent Threads In Scope")]
		[Description("Controls if the runtime supports concurrent threads within one objects scope.")]
		public bool? SupportConcurrentThreadsInScope
		{
			get { return supportConcurrentThreadsInScope; }
			set
			{
				if (!(supportConcurrentThreadsInScope == value))
				{
					SendPropertyChanging("SupportConcurrentThreadsInScope");
					supportConcurrentThreadsInScope = value;
					SendPropertyChanged("SupportConcurrentThreadsInScope");
				}
			}
		}
		
		private bool? useUTCForAutoSetValues;
		/// <summary>
		/// Controls if the datetime values that are automatically set during commit will use UTC.
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls if the datetime values that are automatically set during commit will use UTC.")]
		[DisplayName("Use UTC For AutoSet Values")]
		[Category("Backend Runtime")]
		public bool? UseUTCForAutoSetValues
		{
			get { return useUTCForAutoSetValues; }
			set
			{
				if (!(useUTCForAutoSetValues == value))
				{
					SendPropertyChanging("UseUTCForAutoSetValues");
					useUTCForAutoSetValues = value;
					SendPropertyChanged("UseUTCForAutoSetValues");
				}
			}
		}
		
		private bool? useUTCForReadValues;
		/// <summary>
		/// Controls if the datetime values that are read will be converted to use UTC.
		/// </summary>
		[Category("Backend Runtime")]
		[DefaultValue(null)]
		[DisplayName("Use UTC For Read Values")]
		[Description("Controls if the datetime values that are read will be converted to use UTC.")]
		public bool? UseUTCForReadValues
		{
			get { return useUTCForReadValues; }
			set
			{
				if (!(useUTCForReadValues == value))
				{
					SendPropertyChanging("UseUTCForReadValues");
					useUTCForReadValues = value;
					SendPropertyChanged("UseUTCForReadValues");
				}
			}
		}
		
		private bool? writeArtificialTypesToDisk;
		/// <summary>
		/// Controls if assemblies containing artificial types are written to disk.
		/// </summary>
		[Description("Controls if assemblies containing artificial types are written to disk.")]
		[DisplayName("Write Artificial Types To Disk")]
		[DefaultValue(null)]
		[Category("Backend Runtime")]
		public bool? WriteArtificialTypesToDisk
		{
			get { return writeArtificialTypesToDisk; }
			set
			{
				if (!(writeArtificialTypesToDisk == value))
				{
					SendPropertyChanging("WriteArtificialTypesToDisk");
					writeArtificialTypesToDisk = value;
					SendPropertyChanged("WriteArtificialTypesToDisk");
				}
			}
		}
		
		private bool? cacheQueryResults;
		/// <summary>
		/// Controls if the second level cache should also cache query results.
		/// </summary>
		[Category("Second Level Cache")]
		[DefaultValue(null)]
		[Description("Controls if the second level cache should also cache query results.")]
		[DisplayName("Cache Query Results")]
		public bool? CacheQueryResults
		{
			get { return cacheQueryResults; }
			set
			{
				if (!(cacheQueryResults == value))
				{
					SendPropertyChanging("CacheQueryResults");
					cacheQueryResults = value;
					SendPropertyChanged("CacheQueryResults");
				}
			}
		}
		
		private bool? cacheEnabled;
		/// <summary>
		/// Controls if the second level cache is enabled.
		/// </summary>
		[Category("Second Level Cache")]
		[DefaultValue(null)]
		[Description("Controls if the second level cache is enabled.")]
		[DisplayName("Cache Enabled")]
		public bool? CacheEnabled
		{
			get { return cacheEnabled; }
			set
			{
				if (!(cacheEnabled == value))
				{
					SendPropertyChanging("CacheEnabled");
					cacheEnabled = value;
					SendPropertyChanged("CacheEnabled");
				}
			}
		}
		
		/// <summary>
		/// CacheNumberOfObjects and the query-result limits below are not checked against
		/// CacheEnabled or against each other.
		/// </summary>
		private int? cacheNumberOfObjects;
		/// <summary>
		/// Controls the number of objects to be cached.
		/// </summary>
		[Category("Second Level Cache")]
		[DefaultValue(null)]
		[DisplayName("Cache Number Of Objects")]
		[Description("Controls the number of objects to be cached.")]
		public int? CacheNumberOfObjects
		{
			get { return cacheNumberOfObjects; }
			set
			{
				if (!(cacheNumberOfObjects == value))
				{
					SendPropertyChanging("CacheNumberOfObjects");
					cacheNumberOfObjects = value;
					SendPropertyChanged("CacheNumberOfObjects");
				}
			}
		}
		
		/// <summary>
		/// By the description, a limit of 100 caches a result with 100 objects and skips one with
		/// 101.
		/// </summary>
		private int? cacheNumberOfObjectsPerQueryResults;
		/// <summary>
		/// Controls the maximum number of object in a cached query result.
		/// If the query result contains a less than or equal number of results, the query result is cache, if the query result contains more results, the query result is not cached
		/// </summary>
		[DefaultValue(null)]
		[Description("Controls the maximum number of object in a cached query result.\r\nIf the query result contains a less than or equal number of results, the query result is cache, if the query result contains more results, the query result is not cached")]
		[DisplayName("Cache Number Of Objects Per Query Results")]
		[Category("Second Level Cache")]
		public int? CacheNumberOfObjectsPerQueryResults
		{
			get { return cacheNumberOfObjectsPerQueryResults; }
			set
			{
				if (!(cacheNumberOfObjectsPerQueryResults == value))
				{
					SendPropertyChanging("CacheNumberOfObjectsPerQueryResults");
					cacheNumberOfObjectsPerQueryResults = value;
					SendPropertyChanged("CacheNumberOfObjectsPerQueryResults");
				}
			}
		}
		
		private int? cacheNumberOfQueryResults;
		/// <summary>
		/// Controls the number of query results to cache.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Cache Number Of Query Results")]
		[Category("Second Level Cache")]
		[Description("Controls the number of query results to cache.")]
		public int? CacheNumberOfQueryResults
		{
			get { return cacheNumberOfQueryResults; }
			set
			{
				if (!(cacheNumberOfQueryResults == value))
				{
					SendPropertyChanging("CacheNumberOfQueryResults");
					cacheNumberOfQueryResults = value;
					SendPropertyChanged("CacheNumberOfQueryResults");
				}
			}
		}
		
		private DataAccessCacheStrategy? cacheStrategy;
		/// <summary>
		/// Controls the default strategy to use.
		/// </summary>
		[DisplayName("Cache Strategy")]
		[Category("Second Level Cache")]
		[Description("Controls the default strategy to use.")]
		[DefaultValue(null)]
		public DataAccessCacheStrategy? CacheStrategy
		{
			get { return cacheStrategy; }
			set
			{
				if (!(cacheStrategy == value))
				{
					SendPropertyChanging("CacheStrategy");
					cacheStrategy = value;
					SendPropertyChanged("CacheStrategy");
				}
			}
		}
		
		private bool? downloaderAppend;
		/// <summary>
		/// Append to end of existing event text file (if any)
		/// </summary>
		[DefaultValue(null)]
		[Category("Tracing And Logging")]
		[DisplayName("Downloader Append")]
		[Description("Append to end of existing event text file (if any)")]
		public bool? DownloaderAppend
		{
			get { return downloaderAppend; }
			set
			{
				if (!(downloaderAppend == value))
				{
					SendPropertyChanging("DownloaderAppend");
					downloaderAppend = value;
					SendPropertyChanged("DownloaderAppend");
				}
			}
		}
		
		/// <summary>
		/// Stored as given. The format string is not parsed or validated here.
		/// </summary>
		private string downloaderDateFormat;
		/// <summary>
		/// Date format for event text file.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Downloader Date Format")]
		[Description("Date format for event text file.")]
		public string DownloaderDateFormat
		{
			get { return downloaderDateFormat; }
			set
			{
				if (downloaderDateFormat != value)
				{
					SendPropertyChanging("DownloaderDateFormat");
					downloaderDateFormat = value;
					SendPropertyChanged("DownloaderDateFormat");
				}
			}
		}

		private bool? downloaderEventBinary;
		/// <summary>
		/// Write events to a binary file (filename.oalog).
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Downloader Event Binary")]
		[Description("Write events to a binary file (filename.oalog).")]
		public bool? DownloaderEventBinary
		{
			get { return downloaderEventBinary; }
			set
			{
				if (!(downloaderEventBinary == value))
				{
					SendPropertyChanging("DownloaderEventBinary");
					downloaderEventBinary = value;
					SendPropertyChanged("DownloaderEventBinary");
				}
			}
		}
		
		private int? downloaderEventPollSeconds;
		/// <summary>
		/// Time in seconds between polls of the event ring buffer.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Downloader Event Poll Seconds")]
		[Description("Time in seconds between polls of the event ring buffer.")]
		public int? DownloaderEventPollSeconds
		{
			get { return downloaderEventPollSeconds; }
			set
			{
				if (!(downloaderEventPollSeconds == value))
				{
					SendPropertyChanging("DownloaderEventPollSeconds");
					downloaderEventPollSeconds = value;
					SendPropertyChanged("DownloaderEventPollSeconds");
				}
			}
		}
		
		private bool? downloaderEventText;
		/// <summary>
		/// Write events to text file (filename.txt).
		/// </summary>
		[Category("Tracing And Logging")]
		[DisplayName("Downloader Event Text")]
		[DefaultValue(null)]
		[Description("Write events to text file (filename.txt).")]
		public bool? DownloaderEventText
		{
			get { return downloaderEventText; }
			set
			{
				if (!(downloaderEventText == value))
				{
					SendPropertyChanging("DownloaderEventText");
					downloaderEventText = value;
					SendPropertyChanged("DownloaderEventText");
				}
			}
		}
		
		private string downloaderFilename;
		/// <summary>
		/// Data is written to files based on this name (default is openaccess_{ConnectionId}).
		/// </summary>
		[Category("Tracing And Logging")]
		[DisplayName("Downloader Filename")]
		[DefaultValue(null)]
		[Description("Data is written to files based on this name (default is openaccess_{ConnectionId}).")]
		public string DownloaderFilename
		{
			get { return downloaderFilename; }
			set
			{
				if (downloaderFilename != value)
				{
					SendPropertyChanging("DownloaderFilename");
					downloaderFilename = value;
					SendPropertyChanged("DownloaderFilename");
				}
			}
		}
		
		/// <summary>
		/// Holds kilobytes, for example 1024 means one megabyte before rollover.
		/// </summary>
		private int? downloaderMaxFileSizeKB;
		/// <summary>
		/// Maximum size for a file before rollover to backup.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Downloader Max File Size KB")]
		[Description("Maximum size for a file before rollover to backup.")]
		public int? DownloaderMaxFileSizeKB
		{
			get { return downloaderMaxFileSizeKB; }
			set
			{
				if (!(downloaderMaxFileSizeKB == value))
				{
					SendPropertyChanging("DownloaderMaxFileSizeKB");
					downloaderMaxFileSizeKB = value;
					SendPropertyChanged("DownloaderMaxFileSizeKB");
				}
			}
		}
		
		private bool? downloaderMetricBinary;
		/// <summary>
		/// Write metric snapshots to binary file (filename.oametric).
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[Description("Write metric snapshots to binary file (filename.oametric).")]
		[DisplayName("Downloader Metric Binary")]
		public bool? DownloaderMetricBinary
		{
			get { return downloaderMetricBinary; }
			set
			{
				if (!(downloaderMetricBinary == value))
				{
					SendPropertyChanging("DownloaderMetricBinary");
					downloaderMetricBinary = value;
					SendPropertyChanged("DownloaderMetricBinary");
				}
			}
		}
		
		private int? downloaderMetricPollSeconds;
		/// <summary>
		/// Time in seconds between polls of the metric snapshot ring buffer.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Downloader Metric Poll Seconds")]
		[Description("Time in seconds between polls of the metric snapshot ring buffer.")]
		public int? DownloaderMetricPollSeconds
		{
			get { return downloaderMetricPollSeconds; }
			set
			{
				if (!(downloaderMetricPollSeconds == value))
				{
					SendPropertyChanging("DownloaderMetricPollSeconds");
					downloaderMetricPollSeconds = value;
					SendPropertyChanged("DownloaderMetricPollSeconds");
				}
			}
		}
		
		private int? downloaderNumberOfBackups;
		/// <summary>
		/// Number of old log files to keep (filename.oalog.1, filename.oalog.2, ...).
		/// </summary>
		[Category("Tracing And Logging")]
		[DisplayName("Downloader Number Of Backups")]
		[Description("Number of old log files to keep (filename.oalog.1, filename.oalog.2, ...).")]
		[DefaultValue(null)]
		public int? DownloaderNumberOfBackups
		{
			get { return downloaderNumberOfBackups; }
			set
			{
				if (!(downloaderNumberOfBackups == value))
				{
					SendPropertyChanging("DownloaderNumberOfBackups");
					downloaderNumberOfBackups = value;
					SendPropertyChanged("DownloaderNumberOfBackups");
				}
			}
		}
		
		private int? eventStoreCapacity;
		/// <summary>
		/// Number of log events to cache.
		/// </summary>
		[DefaultValue(null)]
		[Category("Tracing And Logging")]
		[DisplayName("Event Store Capacity")]
		[Description("Number of log events to cache.")]
		public int? EventStoreCapacity
		{
			get { return eventStoreCapacity; }
			set
			{
				if (!(eventStoreCapacity == value))
				{
					SendPropertyChanging("EventStoreCapacity");
					eventStoreCapacity = value;
					SendPropertyChanged("EventStoreCapacity");
				}
			}
		}
		
		private bool? logErrorsToWindowsEventLog;
		/// <summary>
		/// Log errors to Windows Application Event Log.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Log Errors To Windows Event Log")]
		[Description("Log errors to Windows Application Event Log.")]
		public bool? LogErrorsToWindowsEventLog
		{
			get { return logErrorsToWindowsEventLog; }
			set
			{
				if (!(logErrorsToWindowsEventLog == value))
				{
					SendPropertyChanging("LogErrorsToWindowsEventLog");
					logErrorsToWindowsEventLog = value;
					SendPropertyChanged("LogErrorsToWindowsEventLog");
				}
			}
		}
		
		private DataAccessLoggingLevel? logEvents;
		/// <summary>
		/// Controls the logging level.
		/// </summary>
		[DefaultValue(null)]
		[Category("Tracing And Logging")]
		[Description("Controls the logging level.")]
		[DisplayName("Log Events")]
		public DataAccessLoggingLevel? LogEvents
		{
			get { return logEvents; }
			set
			{
				if (!(logEvents == value))
				{
					SendPropertyChanging("LogEvents");
					logEvents = value;
					SendPropertyChanged("LogEvents");
				}
			}
		}
		
		private bool? logEventsToSysOut;
		/// <summary>
		/// Log events to the System.Console.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Log Events To Sys Out")]
		[Description("Log events to the System.Console.")]
		[Category("Tracing And Logging")]
		public bool? LogEventsToSysOut
		{
			get { return logEventsToSysOut; }
			set
			{
				if (!(logEventsToSysOut == value))
				{
					SendPropertyChanging("LogEventsToSysOut");
					logEventsToSysOut = value;
					SendPropertyChanged("LogEventsToSysOut");
				}
			}
		}
		
		private bool? logEventsToTrace;
		/// <summary>
		/// Log events to the System.Diagnostics.Trace framework.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Log Events To Trace")]
		[Category("Tracing And Logging")]
		[Description("Log events to the System.Diagnostics.Trace framework.")]
		public bool? LogEventsToTrace
		{
			get { return logEventsToTrace; }
			set
			{
				if (!(logEventsToTrace == value))
				{
					SendPropertyChanging("LogEventsToTrace");
					logEventsToTrace = value;
					SendPropertyChanged("LogEventsToTrace");
				}
			}
		}
		
		private int? metricStoreCapacity;
		/// <summary>
		/// Controls the capacity of the metric snapshot store.
		/// </summary>
		[Description("Controls the capacity of the metric snapshot store.")]
		[DisplayName("Metric Store Capacity")]
		[DefaultValue(null)]
		[Category("Tracing And Logging")]
		public int? MetricStoreCapacity
		{
			get { return metricStoreCapacity; }
			set
			{
				if (!(metricStoreCapacity == value))
				{
					SendPropertyChanging("MetricStoreCapacity");
					metricStoreCapacity = value;
					SendPropertyChanged("MetricStoreCapacity");
				}
			}
		}
		
		/// <summary>
		/// Holds milliseconds, for example 60000 means one snapshot per minute.
		/// </summary>
		private int? metricStoreSnapshotInterval;
		/// <summary>
		/// Controls the interval to perform metric snapshots in milliseconds.
		/// </summary>
		[Category("Tracing And Logging")]
		[DefaultValue(null)]
		[DisplayName("Metric Store Snapshot Interval")]
		[Description("Controls the interval to perform metric snapshots in milliseconds.")]
		public int? MetricStoreSnapshotInterval
		{
			get { return metricStoreSnapshotInterval; }
			set
			{
				if (!(metricStoreSnapshotInterval == value))
				{
					SendPropertyChanging("MetricStoreSnapshotInterval");
					metricStoreSnapshotInterval = value;
					SendPropertyChanged("MetricStoreSnapshotInterval");
				}
			}
		}
		
		private bool? stackTrace;
		/// <summary>
		/// Controls whether messages have a stack trace attached.
		/// </summary>
		[DisplayName("Stack Trace")]
		[Description("Controls whether messages have a stack trace attached.")]
		[DefaultValue(null)]
		[Category("Tracing And Logging")]
		public bool? StackTrace
		{
			get { return stackTrace; }
			set
			{
				if (!(stackTrace == value))
				{
					SendPropertyChanging("StackTrace");
					stackTrace = value;
					SendPropertyChanged("StackTrace");
				}
			}
		}
		
		/// <summary>
		/// Holds seconds, for example 120 means two minutes.
		/// </summary>
		private int? connectionPoolActiveConnectionTimeout;
		/// <summary>
		/// Controls the time out in seconds for active connections; controls how long query results on the server are held open.
		/// </summary>
		[Category("Connection Pool")]
		[DisplayName("Active Connection Timeout")]
		[DefaultValue(null)]
		[Description("Controls the time out in seconds for active connections; controls how long query results on the server are held open.")]
		public int? ConnectionPoolActiveConnectionTimeout
		{
			get { return connectionPoolActiveConnectionTimeout; }
			set
			{
				if (!(connectionPoolActiveConnectionTimeout == value))
				{
					SendPropertyChanging("ConnectionPoolActiveConnectionTimeout");
					connectionPoolActiveConnectionTimeout = value;
					SendPropertyChanged("ConnectionPoolActiveConnectionTimeout");
				}
			}
		}
		
		private bool? connectionPoolBlockWhenFull;
		/// <summary>
		/// Controls the behavior of the empty connection pool when a new connection is requested. If this property is set to True, threads attempting to obtain a connection will wait, until one is available.
		/// </summary>
		[Category("Connection Pool")]
		[Description("Controls the behavior of the empty connection pool when a new connection is requested. If this property is set to True, threads attempting to obtain a connection will wait, until one is available.")]
		[DisplayName("Block When Full")]
		[DefaultValue(null)]
		public bool? ConnectionPoolBlockWhenFull
		{
			get { return connectionPoolBlockWhenFull; }
			set
			{
				if (!(connectionPoolBlockWhenFull == value))
				{
					SendPropertyChanging("ConnectionPoolBlockWhenFull");
					connectionPoolBlockWhenFull = value;
					SendPropertyChanged("ConnectionPoolBlockWhenFull");
				}
			}
		}
		
		/// <summary>
		/// Kept as one string. Nothing here splits it into statements or validates them.
		/// </summary>
		private string connectionPoolInitSQL;
		/// <summary>
		/// Specifies a list of SQL statements that will be executed after creation of a connection before it is put into the connection pool.
		/// </summary>
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[Description("Specifies a list of SQL statements that will be executed after creation of a connection before it is put into the connection pool.")]
		[DisplayName("Init SQL")]
		public string ConnectionPoolInitSQL
		{
			get { return connectionPoolInitSQL; }
			set
			{
				if (connectionPoolInitSQL != value)
				{
					SendPropertyChanging("ConnectionPoolInitSQL");
					connectionPoolInitSQL = value;
					SendPropertyChanged("ConnectionPoolInitSQL");
				}
			}
		}

		/// <summary>
		/// Uses the System.Data IsolationLevel enum. Null leaves the level unset, which is distinct
		/// from any member, including Unspecified.
		/// </summary>
		private IsolationLevel? connectionPoolIsolationLevel;
		/// <summary>
		/// Controls the isolation level that should be used on the database server.
		/// </summary>
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Isolation Level")]
		[Description("Controls the isolation level that should be used on the database server.")]
		public IsolationLevel? ConnectionPoolIsolationLevel
		{
			get { return connectionPoolIsolationLevel; }
			set
			{
				if (!(connectionPoolIsolationLevel == value))
				{
					SendPropertyChanging("ConnectionPoolIsolationLevel");
					connectionPoolIsolationLevel = value;
					SendPropertyChanged("ConnectionPoolIsolationLevel");
				}
			}
		}
		
		/// <summary>
		/// Not checked against ConnectionPoolReserved or the integrated pool idle limits.
		/// </summary>
		private int? connectionPoolMaxActive;
		/// <summary>
		/// Controls the maximum number of active connections in the connection pool.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Max Active")]
		[Description("Controls the maximum number of active connections in the connection pool.")]
		[Category("Connection Pool")]
		public int? ConnectionPoolMaxActive
		{
			get { return connectionPoolMaxActive; }
			set
			{
				if (!(connectionPoolMaxActive == value))
				{
					SendPropertyChanging("ConnectionPoolMaxActive");
					connectionPoolMaxActive = value;
					SendPropertyChanged("ConnectionPoolMaxActive");
				}
			}
		}
		
		private DataAccessConnectionPoolType? connectionPoolType;
		/// <summary>
		/// Controls which ConnectionPool behavior should be used. The behavior of the ADO driver or the behavior of Telerik Data Access.
		/// </summary>
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Pool Type")]
		[Description("Controls which ConnectionPool behavior should be used. The behavior of the ADO driver or the behavior of Telerik Data Access.")]
		public DataAccessConnectionPoolType? ConnectionPoolType
		{
			get { return connectionPoolType; }
			set
			{
				if (!(connectionPoolType == value))
				{
					SendPropertyChanging("ConnectionPoolType");
					connectionPoolType = value;
					SendPropertyChanged("ConnectionPoolType");
				}
			}
		}
		
		private int? connectionPoolReserved;
		/// <summary>
		/// Controls the number of pooled reserved connections (e.g. used by the HighLow key generator).
		/// </summary>
		[DisplayName("Reserved")]
		[DefaultValue(null)]
		[Description("Controls the number of pooled reserved connections (e.g. used by the HighLow key generator).")]
		[Category("Connection Pool")]
		public int? ConnectionPoolReserved
		{
			get { return connectionPoolReserved; }
			set
			{
				if (!(connectionPoolReserved == value))
				{
					SendPropertyChanging("ConnectionPoolReserved");
					connectionPoolReserved = value;
					SendPropertyChanged("ConnectionPoolReserved");
				}
			}
		}
		
		private int? integratedPoolConnectRetryCount;
		/// <summary>
		/// Controls the number of connect retries that are attempted until a connection can be established.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Connect Retry Count")]
		[Category("Connection Pool")]
		[Description("Controls the number of connect retries that are attempted until a connection can be established.")]
		public int? IntegratedPoolConnectRetryCount
		{
			get { return integratedPoolConnectRetryCount; }
			set
			{
				if (!(integratedPoolConnectRetryCount == value))
				{
					SendPropertyChanging("IntegratedPoolConnectRetryCount");
					integratedPoolConnectRetryCount = value;
					SendPropertyChanged("IntegratedPoolConnectRetryCount");
				}
			}
		}
		
		/// <summary>
		/// Holds milliseconds, whereas IntegratedPoolTestInterval holds seconds.
		/// </summary>
		private int? integratedPoolConnectRetryIntervalMSec;
		/// <summary>
		/// Controls the time between connect retry attempts in milliseconds.
		/// </summary>
		[DisplayName("Integrated Pool Connect Retry Interval MSec")]
		[Description("Controls the time between connect retry attempts in milliseconds.")]
		[Category("Connection Pool")]
		[DefaultValue(null)]
		public int? IntegratedPoolConnectRetryIntervalMSec
		{
			get { return integratedPoolConnectRetryIntervalMSec; }
			set
			{
				if (!(integratedPoolConnectRetryIntervalMSec == value))
				{
					SendPropertyChanging("IntegratedPoolConnectRetryIntervalMSec");
					integratedPoolConnectRetryIntervalMSec = value;
					SendPropertyChanged("IntegratedPoolConnectRetryIntervalMSec");
				}
			}
		}
		
		/// <summary>
		/// Counts returns to the pool, not elapsed time.
		/// </summary>
		private int? integratedPoolMaxConnectionAge;
		/// <summary>
		/// Controls the maximum number a connection can be returned to the connection pool before it is closed to free accumulated resources.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Max Connection Age")]
		[Description("Controls the maximum number a connection can be returned to the connection pool before it is closed to free accumulated resources.")]
		[Category("Connection Pool")]
		public int? IntegratedPoolMaxConnectionAge
		{
			get { return integratedPoolMaxConnectionAge; }
			set
			{
				if (!(integratedPoolMaxConnectionAge == value))
				{
					SendPropertyChanging("IntegratedPoolMaxConnectionAge");
					integratedPoolMaxConnectionAge = value;
					SendPropertyChanged("IntegratedPoolMaxConnectionAge");
				}
			}
		}
		
		/// <summary>
		/// IntegratedPoolMaxIdle and IntegratedPoolMinIdle are set independently. A minimum above
		/// the maximum is accepted here.
		/// </summary>
		private int? integratedPoolMaxIdle;
		/// <summary>
		/// Controls the maximum number of idle connections in the connection pool.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Max Idle")]
		[Description("Controls the maximum number of idle connections in the connection pool.")]
		[Category("Connection Pool")]
		public int? IntegratedPoolMaxIdle
		{
			get { return integratedPoolMaxIdle; }
			set
			{
				if (!(integratedPoolMaxIdle == value))
				{
					SendPropertyChanging("IntegratedPoolMaxIdle");
					integratedPoolMaxIdle = value;
					SendPropertyChanged("IntegratedPoolMaxIdle");
				}
			}
		}
		
		private int? integratedPoolMinIdle;
		/// <summary>
		/// Controls the minimum number of idle connections in the connection pool.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Min Idle")]
		[Description("Controls the minimum number of idle connections in the connection pool.")]
		[Category("Connection Pool")]
		public int? IntegratedPoolMinIdle
		{
			get { return integratedPoolMinIdle; }
			set
			{
				if (!(integratedPoolMinIdle == value))
				{
					SendPropertyChanging("IntegratedPoolMinIdle");
					integratedPoolMinIdle = value;
					SendPropertyChanged("IntegratedPoolMinIdle");
				}
			}
		}
		
		private bool? integratedPoolPreparedStatementCacheEnabled;
		/// <summary>
		/// Controls if the prepared statement pool cache is enabled.
		/// </summary>
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Prepared Statement Cache Enabled")]
		[Description("Controls if the prepared statement pool cache is enabled.")]
		public bool? IntegratedPoolPreparedStatementCacheEnabled
		{
			get { return integratedPoolPreparedStatementCacheEnabled; }
			set
			{
				if (!(integratedPoolPreparedStatementCacheEnabled == value))
				{
					SendPropertyChanging("IntegratedPoolPreparedStatementCacheEnabled");
					integratedPoolPreparedStatementCacheEnabled = value;
					SendPropertyChanged("IntegratedPoolPreparedStatementCacheEnabled");
				}
			}
		}
		
		private int? integratedPoolPreparedStatementCacheMax;
		/// <summary>
		/// Controls the maximum number of prepared statements to be cached on a connection.
		/// </summary>
		[Description("Controls the maximum number of prepared statements to be cached on a connection.")]
		[DisplayName("Integrated Pool Prepared Statement Cache Max")]
		[Category("Connection Pool")]
		[DefaultValue(null)]
		public int? IntegratedPoolPreparedStatementCacheMax
		{
			get { return integratedPoolPreparedStatementCacheMax; }
			set
			{
				if (!(integratedPoolPreparedStatementCacheMax == value))
				{
					SendPropertyChanging("IntegratedPoolPreparedStatementCacheMax");
					integratedPoolPreparedStatementCacheMax = value;
					SendPropertyChanged("IntegratedPoolPreparedStatementCacheMax");
				}
			}
		}
		
		/// <summary>
		/// Holds seconds between tests of idle connections.
		/// </summary>
		private int? integratedPoolTestInterval;
		/// <summary>
		/// Controls the time in seconds between subsequent tests whether an idle connection is still valid.
		/// </summary>
		[Description("Controls the time in seconds between subsequent tests whether an idle connection is still valid.")]
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Test Interval")]
		public int? IntegratedPoolTestInterval
		{
			get { return integratedPoolTestInterval; }
			set
			{
				if (!(integratedPoolTestInterval == value))
				{
					SendPropertyChanging("IntegratedPoolTestInterval");
					integratedPoolTestInterval = value;
					SendPropertyChanged("IntegratedPoolTestInterval");
				}
			}
		}
		
		private bool? integratedPoolTestOnAlloc;
		/// <summary>
		/// Controls if connections are tested for operation when they are unpooled.
		/// </summary>
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Test On Alloc")]
		[Description("Controls if connections are tested for operation when they are unpooled.")]
		public bool? IntegratedPoolTestOnAlloc
		{
			get { return integratedPoolTestOnAlloc; }
			set
			{
				if (!(integratedPoolTestOnAlloc == value))
				{
					SendPropertyChanging("IntegratedPoolTestOnAlloc");
					integratedPoolTestOnAlloc = value;
					SendPropertyChanged("IntegratedPoolTestOnAlloc");
				}
			}
		}
		
		private bool? integratedPoolTestOnException;
		/// <summary>
		/// Controls if connections are tested for operation after an exception occurred.
		/// </summary>
		[Category("Connection Pool")]
		[DisplayName("Integrated Pool Test On Exception")]
		[Description("Controls if connections are tested for operation after an exception occurred.")]
		[DefaultValue(null)]
		public bool? IntegratedPoolTestOnException
		{
			get { return integratedPoolTestOnException; }
			set
			{
				if (!(integratedPoolTestOnException == value))
				{
					SendPropertyChanging("IntegratedPoolTestOnException");
					integratedPoolTestOnException = value;
					SendPropertyChanged("IntegratedPoolTestOnException");
				}
			}
		}
		
		private bool? integratedPoolTestOnRelease;
		/// <summary>
		/// Controls if connections are tested for operation when they are pooled.
		/// </summary>
		[DisplayName("Integrated Pool Test On Release")]
		[Description("Controls if connections are tested for operation when they are pooled.")]
		[Category("Connection Pool")]
		[DefaultValue(null)]
		public bool? IntegratedPoolTestOnRelease
		{
			get { return integratedPoolTestOnRelease; }
			set
			{
				if (!(integratedPoolTestOnRelease == value))
				{
					SendPropertyChanging("IntegratedPoolTestOnRelease");
					integratedPoolTestOnRelease = value;
					SendPropertyChanged("IntegratedPoolTestOnRelease");
				}
			}
		}
		
		private bool? integratedPoolTestWhenIdle;
		/// <summary>
		/// Controls if connections are tested when they are idle.
		/// </summary>
		[DefaultValue(null)]
		[Category("Connection Pool")]
		[Description("Controls if connections are tested when they are idle.")]
		[DisplayName("Integrated Pool Test When Idle")]
		public bool? IntegratedPoolTestWhenIdle
		{
			get { return integratedPoolTestWhenIdle; }
			set
			{
				if (!(integratedPoolTestWhenIdle == value))
				{
					SendPropertyChanging("IntegratedPoolTestWhenIdle");
					integratedPoolTestWhenIdle = value;
					SendPropertyChanged("IntegratedPoolTestWhenIdle");
				}
			}
		}
		
		private string integratedPoolValidateSQL;
		/// <summary>
		/// Controls the SQL that is used to test connections for operation.
		/// </summary>
		[Description("Controls the SQL that is used to test connections for operation.")]
		[Category("Connection Pool")]
		[DefaultValue(null)]
		[DisplayName("Integrated Pool Validate SQL")]
		public string IntegratedPoolValidateSQL
		{
			get { return integratedPoolValidateSQL; }
			set
			{
				if (integratedPoolValidateSQL != value)
				{
					SendPropertyChanging("IntegratedPoolValidateSQL");
					integratedPoolValidateSQL = value;
					SendPropertyChanged("IntegratedPoolValidateSQL");
				}
			}
		}
		
		private bool? highLowGeneratorCreateTable;
		/// <summary>
		/// Defines whether this table should be created or not.
		/// </summary>
		[DisplayName("Create Table")]
		[DefaultValue(null)]
		[Description("Defines whether this table should be created or not.")]
		[Category("HighLow Key Generator")]
		public bool? HighLowGeneratorCreateTable
		{
			get { return highLowGeneratorCreateTable; }
			set
			{
				if (!(highLowGeneratorCreateTable == value))
				{
					SendPropertyChanging("HighLowGeneratorCreateTable");
					highLowGeneratorCreateTable = value;
					SendPropertyChanged("HighLowGeneratorCreateTable");
				}
			}
		}
		
		private int? highLowGeneratorGrabSize;
		/// <summary>
		/// The number of new keys fetched in  one server call.
		/// </summary>
		[Category("HighLow Key Generator")]
		[DefaultValue(null)]
		[Description("The number of new keys fetched in  one server call.")]
		[DisplayName("Grab Size")]
		public int? HighLowGeneratorGrabSize
		{
			get { return highLowGeneratorGrabSize; }
			set
			{
				if (!(highLowGeneratorGrabSize == value))
				{
					SendPropertyChanging("HighLowGeneratorGrabSize");
					highLowGeneratorGrabSize = value;
					SendPropertyChanged("HighLowGeneratorGrabSize");
				}
			}
		}
		
		private bool? highLowGeneratorIgnoreMissingTables;
		/// <summary>
		/// If a table is missing in the actual database the keygen table entry will not be written and no objects can be created.
		/// </summary>
		[Category("HighLow Key Generator")]
		[DisplayName("Ignore Missing Tables")]
		[DefaultValue(null)]
		[Description("If a table is missing in the actual database the keygen table entry will not be written and no objects can be created.")]
		public bool? HighLowGeneratorIgnoreMissingTables
		{
			get { return highLowGeneratorIgnoreMissingTables; }
			set
			{
				if (!(highLowGeneratorIgnoreMissingTables == value))
				{
					SendPropertyChanging("HighLowGeneratorIgnoreMissingTables");
					highLowGeneratorIgnoreMissingTables = value;
					SendPropertyChanged("HighLowGeneratorIgnoreMissingTables");
				}
			}
		}
		
		private int? highLowGeneratorKeyColumnLength;
		/// <summary>
		/// Defines the length for the primary key column storing the table name.
		/// </summary>
		[DefaultValue(null)]
		[Category("HighLow Key Generator")]
		[Description("Defines the length for the primary key column storing the table name.")]
		[DisplayName("Key Column Length")]
		public int? HighLowGeneratorKeyColumnLength
		{
			get { return highLowGeneratorKeyColumnLength; }
			set
			{
				if (!(highLowGeneratorKeyColumnLength == value))
				{
					SendPropertyChanging("HighLowGeneratorKeyColumnLength");
					highLowGeneratorKeyColumnLength = value;
					SendPropertyChanged("HighLowGeneratorKeyColumnLength");
				}
			}
		}
		
		private string highLowGeneratorKeyColumnName;
		/// <summary>
		/// Defines the name for the primary key column storing the table name.
		/// </summary>
		[DefaultValue(null)]
		[Category("HighLow Key Generator")]
		[DisplayName("Key Column Name")]
		[Description("Defines the name for the primary key column storing the table name.")]
		public string HighLowGeneratorKeyColumnName
		{
			get { return highLowGeneratorKeyColumnName; }
			set
			{
				if (highLowGeneratorKeyColumnName != value)
				{
					SendPropertyChanging("HighLowGeneratorKeyColumnName");
					highLowGeneratorKeyColumnName = value;
					SendPropertyChanged("HighLowGeneratorKeyColumnName");
				}
			}
		}
		
		/// <summary>
		/// The grid edits this through DataAccessTypeConverter rather than the default enum
		/// converter. The setter still compares with lifted enum equality.
		/// </summary>
		private DataAccessType? highLowGeneratorKeyColumnOpenAccessType;
		/// <summary>
		/// Defines the sql type for the primary key column storing the table name.
		/// </summary>
		[DefaultValue(null)]
		[Category("HighLow Key Generator")]
		[TypeConverter(typeof(DataAccessTypeConverter))]
		[DisplayName("Key Column OpenAccess Type")]
		[Description("Defines the sql type for the primary key column storing the table name.")]
		public DataAccessType? HighLowGeneratorKeyColumnOpenAccessType
		{
			get { return highLowGeneratorKeyColumnOpenAccessType; }
			set
			{
				if (!(highLowGeneratorKeyColumnOpenAccessType == value))
				{
					SendPropertyChanging("HighLowGeneratorKeyColumnOpenAccessType");
					highLowGeneratorKeyColumnOpenAccessType = value;
					SendPropertyChanged("HighLowGeneratorKeyColumnOpenAccessType");
				}
			}
		}
		
		/// <summary>
		/// Stored as an int?, so values beyond the int range cannot be entered. No lower bound is
		/// enforced.
		/// </summary>
		private int? highLowGeneratorStart;
		/// <summary>
		/// The starting value as given out by the key generator.
		/// </summary>
		[Description("The starting value as given out by the key generator.")]
		[DisplayName("Start")]
		[DefaultValue(null)]
		[Category("HighLow Key Generator")]
		public int? HighLowGeneratorStart
		{
			get { return highLowGeneratorStart; }
			set
			{
				if (!(highLowGeneratorStart == value))
				{
					SendPropertyChanging("HighLowGeneratorStart");
					highLowGeneratorStart = value;
					SendPropertyChanged("HighLowGeneratorStart");
				}
			}
		}
		
		/// <summary>
		/// HighLowGeneratorTableName and the column names below are stored verbatim, with no
		/// identifier or length check. HighLowGeneratorKeyColumnLength is not compared with the
		/// length of any name.
		/// </summary>
		private string highLowGeneratorTableName;
		/// <summary>
		/// Defines the table name used by the highlow key generator.
		/// </summary>
		[Description("Defines the table name used by the highlow key generator.")]
		[DisplayName("Table Name")]
		[Category("HighLow Key Generator")]
		[DefaultValue(null)]
		public string HighLowGeneratorTableName
		{
			get { return highLowGeneratorTableName; }
			set
			{
				if (highLowGeneratorTableName != value)
				{
					SendPropertyChanging("HighLowGeneratorTableName");
					highLowGeneratorTableName = value;
					SendPropertyChanged("HighLowGeneratorTableName");
				}
			}
		}
		
		private string highLowGeneratorValueColumnName;
		/// <summary>
		/// Defines the name for the column storing the most recent pk value.
		/// </summary>
		[Category("HighLow Key Generator")]
		[Description("Defines the name for the column storing the most recent pk value.")]
		[DefaultValue(null)]
		[DisplayName("Value Column Name")]
		public string HighLowGeneratorValueColumnName
		{
			get { return highLowGeneratorValueColumnName; }
			set
			{
				if (highLowGeneratorValueColumnName != value)
				{
					SendPropertyChanging("HighLowGeneratorValueColumnName");
					highLowGeneratorValueColumnName = value;
					SendPropertyChanged("HighLowGeneratorValueColumnName");
				}
			}
		}

	}
}
