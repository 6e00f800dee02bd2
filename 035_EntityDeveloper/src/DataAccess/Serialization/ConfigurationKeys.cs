/*
 * Holds the fixed string keys that name configuration settings. Heading comments group them into
 * advanced, AutoTable, BaseDataAccessContext, Downloader, Instrumentation and integrated
 * connection pool keys, followed by an unheaded HighLowGenerator group and a Driver key. The class
 * has no state or methods, so callers name a setting through a constant instead of retyping its
 * text. Most values repeat their identifier exactly, and the few that differ only in letter case
 * are noted where they occur.
 */
namespace EntityDeveloper.DataAccess.Serialization
{
    /// <summary>
    /// Static and internal, so it is never instantiated and its constants are visible only in this
    /// assembly; being const, each value is copied into its uses at compile time.
    /// </summary>
    internal static class ConfigurationKeys
    {
        // advanced

        public const string PreserveColumnDetails = "PreserveColumnDetails";
        /// <summary>
        /// The quoted text is the key itself, so renaming an identifier changes no key, while
        /// editing the text gives that setting a different key.
        /// </summary>
        public const string PreserveColumnType = "PreserveColumnType";
        public const string GenerateXmlConfiguration = "GenerateXmlConfiguration";
        public const string EnableSaveConfiguration = "EnableSaveConfiguration";

        // AutoTable

        public const string DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns = "DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns";
        /// <summary>
        /// The AutoTable group's keys all start with DefaultMapping; the heading is only a comment
        /// and appears in no key.
        /// </summary>
        public const string DefaultMappingCacheStrategy = "DefaultMappingCacheStrategy";
        public const string DefaultMappingNullForeignKey = "DefaultMappingNullForeignKey";
        public const string DefaultMappingOptimisticConcurrencyMode = "DefaultMappingOptimisticConcurrencyMode";
        /// <summary>
        /// The value ends in upper-case SQL while the identifier ends in Sql, so keep the quoted
        /// casing as written wherever keys are compared by exact text.
        /// </summary>
        public const string DefaultMappingUseDelimitedSql = "DefaultMappingUseDelimitedSQL";
        public const string DefaultMappingUseStoredProceduresForInsert = "DefaultMappingUseStoredProceduresForInsert";
        public const string DefaultMappingUseStoredProceduresForUpdate = "DefaultMappingUseStoredProceduresForUpdate";
        public const string DefaultMappingUseStoredProceduresForDelete = "DefaultMappingUseStoredProceduresForDelete";

        // BaseDataAccessContext

        public const string CacheQueryResults = "CacheQueryResults";
        /// <summary>
        /// No two constants in this class share a value, and a duplicate would make two settings
        /// use one key.
        /// </summary>
        public const string CacheEnabled = "CacheEnabled";
        public const string CacheNumberOfObjects = "CacheNumberOfObjects";
        public const string CacheNumberOfObjectsPerQueryResults = "CacheNumberOfObjectsPerQueryResults";
        public const string CacheNumberOfQueryResults = "CacheNumberOfQueryResults";
        public const string CacheStrategy = "CacheStrategy";
        public const string AllowCascadeDelete = "AllowCascadeDelete";
        /// <summary>
        /// TPT is upper case in the value but Tpt in the identifier, the same split as the Sql
        /// keys.
        /// </summary>
        public const string AllowNonNullableColumnsInTptInheritance = "AllowNonNullableColumnsInTPTInheritance";
        public const string AllowReadAfterDelete = "AllowReadAfterDelete";
        public const string AllowReadAfterDispose = "AllowReadAfterDispose";
        public const string CacheReferenceType = "CacheReferenceType";
        public const string CheckObjectConsistencyOnCommit = "CheckObjectConsistencyOnCommit";
        public const string CheckSchemaConsistencyOnStartup = "CheckSchemaConsistencyOnStartup";
        public const string ClassBehavior = "ClassBehavior";
        public const string CloseDatabaseWithActiveTransactions = "CloseDatabaseWithActiveTransactions";
        /// <summary>
        /// Transaction is singular here but plural in the key above, and both values repeat their
        /// identifiers exactly, so a hand-typed key must keep that difference.
        /// </summary>
        public const string CloseScopesWithActiveTransaction = "CloseScopesWithActiveTransaction";
        public const string CommandTimeout = "CommandTimeout";
        public const string CompiledQueryCacheSize = "CompiledQueryCacheSize";
        public const string Concurrency = "Concurrency";
        public const string DefaultStreamBufferSize = "DefaultStreamBufferSize";
        public const string HasTempTables = "HasTempTables";
        public const string InterceptDefaultFetchGroupFieldAccess = "InterceptDefaultFetchGroupFieldAccess";
        public const string LikeWithEscape = "LikeWithEscape";
        public const string LockSqlSuffix = "LockSqlSuffix";
        /// <summary>
        /// MSec is only part of the key text; the constants hold names, not numbers or units, and
        /// the same holds for the KB and PollSeconds keys further down.
        /// </summary>
        public const string LockTimeoutMSec = "LockTimeoutMSec";
        public const string MediumTrust = "MediumTrust";
        public const string NullsFirst = "NullsFirst";
        public const string OnlyMetadata = "OnlyMetadata";
        public const string ParallelFetchingEnabled = "ParallelFetchingEnabled";
        public const string PerformanceCounter = "PerformanceCounter";
        public const string PerformanceCounterName = "PerformanceCounterName";
        public const string PrepareCommands = "PrepareCommands";
        public const string ReadOnly = "ReadOnly";
        public const string ReadWithoutTransactions = "ReadWithoutTransactions";
        public const string RequirePersistentClasses = "RequirePersistentClasses";
        public const string RetainConnectionInOptimisticTransaction = "RetainConnectionInOptimisticTransaction";
        public const string ReturnNullForRowNotFound = "ReturnNullForRowNotFound";
        public const string ScopeImplementationPoolEnabled = "ScopeImplementationPoolEnabled";
        public const string ScopeImplementationPoolMaxIdle = "ScopeImplementationPoolMaxIdle";
        public const string StatementBatchingEnabled = "StatementBatchingEnabled";
        public const string StatementBatchingSize = "StatementBatchingSize";
        public const string StatementBatchingThreshold = "StatementBatchingThreshold";
        public const string SupportConcurrentThreadsInScope = "SupportConcurrentThreadsInScope";
        /// <summary>
        /// Both UTC keys spell UTC in capitals in the value, unlike the Utc in their identifiers.
        /// </summary>
        public const string UseUtcForAutoSetValues = "UseUTCForAutoSetValues";
        public const string UseUtcForReadValues = "UseUTCForReadValues";
        public const string WriteArtificialTypesToDisk = "WriteArtificialTypesToDisk";

        // Downloader

        public const string DownloaderAppend = "DownloaderAppend";
        /// <summary>
        /// Every Downloader key carries the Downloader prefix in both identifier and value.
        /// </summary>
        public const string DownloaderDateFormat = "DownloaderDateFormat";
        public const string DownloaderEventBinary = "DownloaderEventBinary";
        public const string DownloaderEventPollSeconds = "DownloaderEventPollSeconds";
        public const string DownloaderEventText = "DownloaderEventText";
        public const string DownloaderFilename = "DownloaderFilename";
        public const string DownloaderMaxFileSizeKB = "DownloaderMaxFileSizeKB";
        public const string DownloaderMetricBinary = "DownloaderMetricBinary";
        public const string DownloaderMetricPollSeconds = "DownloaderMetricPollSeconds";
        public const string DownloaderNumberOfBackups = "DownloaderNumberOfBackups";

        // Instrumentation

        public const string EventStoreCapacity = "EventStoreCapacity";
        public const string LogErrorsToWindowsEventLog = "LogErrorsToWindowsEventLog";
        public const string LogEvents = "LogEvents";
        public const string LogEventsToSysOut = "LogEventsToSysOut";
        public const string LogEventsToTrace = "LogEventsToTrace";
        public const string MetricStoreCapacity = "MetricStoreCapacity";
        public const string MetricStoreSnapshotInterval = "MetricStoreSnapshotInterval";
        /// <summary>
        /// Here StackTrace is only a key string in the Instrumentation group, not the framework
        /// type of the same name.
        /// </summary>
        public const string StackTrace = "StackTrace";

        // Integrated ConnectionPool

        public const string ConnectionPoolActiveConnectionTimeout = "ConnectionPoolActiveConnectionTimeout";
        public const string ConnectionPoolBlockWhenFull = "ConnectionPoolBlockWhenFull";
        /// <summary>
        /// InitSQL in the value versus InitSql in the identifier; IntegratedPoolValidateSQL below
        /// has the same split.
        /// </summary>
        public const string ConnectionPoolInitSql = "ConnectionPoolInitSQL";
        public const string ConnectionPoolIsolationLevel = "ConnectionPoolIsolationLevel";
        public const string ConnectionPoolMaxActive = "ConnectionPoolMaxActive";
        /// <summary>
        /// Keys in this group use either the ConnectionPool or the IntegratedPool prefix, and the
        /// two prefixes are different key texts.
        /// </summary>
        public const string ConnectionPoolType = "ConnectionPoolType";
        public const string ConnectionPoolReserved = "ConnectionPoolReserved";
        public const string IntegratedPoolConnectRetryCount = "IntegratedPoolConnectRetryCount";
        public const string IntegratedPoolConnectRetryIntervalMSec = "IntegratedPoolConnectRetryIntervalMSec";
        public const string IntegratedPoolMaxConnectionAge = "IntegratedPoolMaxConnectionAge";
        public const string IntegratedPoolMaxIdle = "IntegratedPoolMaxIdle";
        public const string IntegratedPoolMinIdle = "IntegratedPoolMinIdle";
        public const string IntegratedPoolPreparedStatementCacheEnabled = "IntegratedPoolPreparedStatementCacheEnabled";
        public const string IntegratedPoolPreparedStatementCacheMax = "IntegratedPoolPreparedStatementCacheMax";
        public const string IntegratedPoolTestInterval = "IntegratedPoolTestInterval";
        public const string IntegratedPoolTestOnAlloc = "IntegratedPoolTestOnAlloc";
        public const string IntegratedPoolTestOnException = "IntegratedPoolTestOnException";
        public const string IntegratedPoolTestOnRelease = "IntegratedPoolTestOnRelease";
        public const string IntegratedPoolTestWhenIdle = "IntegratedPoolTestWhenIdle";
        public const string IntegratedPoolValidateSql = "IntegratedPoolValidateSQL";

        /// <summary>
        /// These keys follow the connection pool group with no heading comment of their own and are
        /// grouped only by their shared HighLowGenerator prefix.
        /// </summary>
        public const string HighLowGeneratorCreateTable = "HighLowGeneratorCreateTable";
        public const string HighLowGeneratorGrabSize = "HighLowGeneratorGrabSize";
        public const string HighLowGeneratorIgnoreMissingTables = "HighLowGeneratorIgnoreMissingTables";
        public const string HighLowGeneratorKeyColumnLength = "HighLowGeneratorKeyColumnLength";
        public const string HighLowGeneratorKeyColumnName = "HighLowGeneratorKeyColumnName";
        public const string HighLowGeneratorKeyColumnOpenAccessType = "HighLowGeneratorKeyColumnOpenAccessType";
        public const string HighLowGeneratorStart = "HighLowGeneratorStart";
        public const string HighLowGeneratorTableName = "HighLowGeneratorTableName";
        /// <summary>
        /// The HighLowGenerator group ends here, and the Driver key after it stands alone under its
        /// own heading.
        /// </summary>
        public const string HighLowGeneratorValueColumnName = "HighLowGeneratorValueColumnName";

        // Driver

        public const string Driver = "Driver";
    }
}
