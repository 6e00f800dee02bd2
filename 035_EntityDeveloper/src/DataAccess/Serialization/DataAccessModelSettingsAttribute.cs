namespace EntityDeveloper.DataAccess.Serialization
{
#region class DataAccessModelSettingsAttribute

  /// <summary>
  /// Attribute keys, which parameters are stored in the data model file.
  /// </summary>
  internal static class DataAccessModelSettingsAttribute
  {
    /// <summary>
    /// Name of the ContextBase.PreserveColumnDetails.
    /// </summary>
    public const string PreserveColumnDetails = "PreserveColumnDetails";

    /// <summary>
    /// Name of the ContextBase.PreserveColumnType.
    /// </summary>
    public const string PreserveColumnType = "PreserveColumnType";

    /// <summary>
    /// Name of the ContextBase.GenerateXmlConfiguration.
    /// </summary>
    public const string GenerateXmlConfiguration = "GenerateXmlConfiguration";

    /// <summary>
    /// Name of the ContextBase.EnableSaveConfiguration.
    /// </summary>
    public const string EnableSaveConfiguration = "EnableSaveConfiguration";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.AlwaysCreateIndexOnJoinTableValueColumns.
    /// </summary>
    public const string DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns = "DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.CacheStrategy.
    /// </summary>
    public const string DefaultMappingCacheStrategy = "DefaultMappingCacheStrategy";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.NullForeignKey.
    /// </summary>
    public const string DefaultMappingNullForeignKey = "DefaultMappingNullForeignKey";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.OptimisticConcurrencyMode.
    /// </summary>
    public const string DefaultMappingOptimisticConcurrencyMode = "DefaultMappingOptimisticConcurrencyMode";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.UseDelimitedSQL.
    /// </summary>
    public const string DefaultMappingUseDelimitedSQL = "DefaultMappingUseDelimitedSQL";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.UseStoredProceduresForInsert.
    /// </summary>
    public const string DefaultMappingUseStoredProceduresForInsert = "DefaultMappingUseStoredProceduresForInsert";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.UseStoredProceduresForUpdate.
    /// </summary>
    public const string DefaultMappingUseStoredProceduresForUpdate = "DefaultMappingUseStoredProceduresForUpdate";

    /// <summary>
    /// Name of the ContextBase.DefaultMapping.UseStoredProceduresForDelete.
    /// </summary>
    public const string DefaultMappingUseStoredProceduresForDelete = "DefaultMappingUseStoredProceduresForDelete";

    /// <summary>
    /// Name of the ContextBase.Cache.CacheQueryResults.
    /// </summary>
    public const string CacheQueryResults = "CacheQueryResults";

    /// <summary>
    /// Name of the ContextBase.Cache.Enabled.
    /// </summary>
    public const string CacheEnabled = "CacheEnabled";

    /// <summary>
    /// Name of the ContextBase.Cache.NumberOfObjects.
    /// </summary>
    public const string CacheNumberOfObjects = "CacheNumberOfObjects";

    /// <summary>
    /// Name of the ContextBase.Cache.NumberOfObjectsPerQueryResults.
    /// </summary>
    public const string CacheNumberOfObjectsPerQueryResults = "CacheNumberOfObjectsPerQueryResults";

    /// <summary>
    /// Name of the ContextBase.Cache.NumberOfQueryResults.
    /// </summary>
    public const string CacheNumberOfQueryResults = "CacheNumberOfQueryResults";

    /// <summary>
    /// Name of the ContextBase.Cache.Strategy.
    /// </summary>
    public const string CacheStrategy = "CacheStrategy";

    /// <summary>
    /// Name of the ContextBase.AllowCascadeDelete.
    /// </summary>
    public const string AllowCascadeDelete = "AllowCascadeDelete";

    /// <summary>
    /// Name of the ContextBase.AllowNonNullableColumnsInTPTInheritance.
    /// </summary>
    public const string AllowNonNullableColumnsInTPTInheritance = "AllowNonNullableColumnsInTPTInheritance";

    /// <summary>
    /// Name of the ContextBase.AllowReadAfterDelete.
    /// </summary>
    public const string AllowReadAfterDelete = "AllowReadAfterDelete";

    /// <summary>
    /// Name of the ContextBase.AllowReadAfterDispose.
    /// </summary>
    public const string AllowReadAfterDispose = "AllowReadAfterDispose";

    /// <summary>
    /// Name of the ContextBase.CacheReferenceType.
    /// </summary>
    public const string CacheReferenceType = "CacheReferenceType";

    /// <summary>
    /// Name of the ContextBase.CheckObjectConsistencyOnCommit.
    /// </summary>
    public const string CheckObjectConsistencyOnCommit = "CheckObjectConsistencyOnCommit";

    /// <summary>
    /// Name of the ContextBase.CheckSchemaConsistencyOnStartup.
    /// </summary>
    public const string CheckSchemaConsistencyOnStartup = "CheckSchemaConsistencyOnStartup";

    /// <summary>
    /// Name of the ContextBase.ClassBehavior.
    /// </summary>
    public const string ClassBehavior = "ClassBehavior";

    /// <summary>
    /// Name of the ContextBase.CloseDatabaseWithActiveTransactions.
    /// </summary>
    public const string CloseDatabaseWithActiveTransactions = "CloseDatabaseWithActiveTransactions";

    /// <summary>
    /// Name of the ContextBase.CloseScopesWithActiveTransaction.
    /// </summary>
    public const string CloseScopesWithActiveTransaction = "CloseScopesWithActiveTransaction";

    /// <summary>
    /// Name of the ContextBase.CommandTimeout.
    /// </summary>
    public const string CommandTimeout = "CommandTimeout";

    /// <summary>
    /// Name of the ContextBase.CompiledQueryCacheSize.
    /// </summary>
    public const string CompiledQueryCacheSize = "CompiledQueryCacheSize";

    /// <summary>
    /// Name of the ContextBase.Concurrency.
    /// </summary>
    public const string Concurrency = "Concurrency";

    /// <summary>
    /// Name of the ContextBase.DefaultStreamBufferSize.
    /// </summary>
    public const string DefaultStreamBufferSize = "DefaultStreamBufferSize";

    /// <summary>
    /// Name of the ContextBase.HasTempTables.
    /// </summary>
    public const string HasTempTables = "HasTempTables";

    /// <summary>
    /// Name of the ContextBase.InterceptDefaultFetchGroupFieldAccess.
    /// </summary>
    public const string InterceptDefaultFetchGroupFieldAccess = "InterceptDefaultFetchGroupFieldAccess";

    /// <summary>
    /// Name of the ContextBase.LikeWithEscape.
    /// </summary>
    public const string LikeWithEscape = "LikeWithEscape";

    /// <summary>
    /// Name of the ContextBase.LockSqlSuffix.
    /// </summary>
    public const string LockSqlSuffix = "LockSqlSuffix";

    /// <summary>
    /// Name of the ContextBase.LockTimeoutMSec.
    /// </summary>
    public const string LockTimeoutMSec = "LockTimeoutMSec";

    /// <summary>
    /// Name of the ContextBase.MediumTrust.
    /// </summary>
    public const string MediumTrust = "MediumTrust";

    /// <summary>
    /// Name of the ContextBase.NullsFirst.
    /// </summary>
    public const string NullsFirst = "NullsFirst";

    /// <summary>
    /// Name of the ContextBase.OnlyMetadata.
    /// </summary>
    public const string OnlyMetadata = "OnlyMetadata";

    /// <summary>
    /// Name of the ContextBase.ParallelFetchingEnabled.
    /// </summary>
    public const string ParallelFetchingEnabled = "ParallelFetchingEnabled";

    /// <summary>
    /// Name of the ContextBase.PerformanceCounter.
    /// </summary>
    public const string PerformanceCounter = "PerformanceCounter";

    /// <summary>
    /// Name of the ContextBase.PerformanceCounterName.
    /// </summary>
    public const string PerformanceCounterName = "PerformanceCounterName";

    /// <summary>
    /// Name of the ContextBase.PrepareCommands.
    /// </summary>
    public const string PrepareCommands = "PrepareCommands";

    /// <summary>
    /// Name of the ContextBase.ReadOnly.
    /// </summary>
    public const string ReadOnly = "ReadOnly";

    /// <summary>
    /// Name of the ContextBase.ReadWithoutTransactions.
    /// </summary>
    public const string ReadWithoutTransactions = "ReadWithoutTransactions";

    /// <summary>
    /// Name of the ContextBase.RequirePersistentClasses.
    /// </summary>
    public const string RequirePersistentClasses = "RequirePersistentClasses";

    /// <summary>
    /// Name of the ContextBase.RetainConnectionInOptimisticTransaction.
    /// </summary>
    public const string RetainConnectionInOptimisticTransaction = "RetainConnectionInOptimisticTransaction";

    /// <summary>
    /// Name of the ContextBase.ReturnNullForRowNotFound.
    /// </summary>
    public const string ReturnNullForRowNotFound = "ReturnNullForRowNotFound";

    /// <summary>
    /// Name of the ContextBase.ScopeImplementationPoolEnabled.
    /// </summary>
    public const string ScopeImplementationPoolEnabled = "ScopeImplementationPoolEnabled";

    /// <summary>
    /// Name of the ContextBase.ScopeImplementationPoolMaxIdle.
    /// </summary>
    public const string ScopeImplementationPoolMaxIdle = "ScopeImplementationPoolMaxIdle";

    /// <summary>
    /// Name of the ContextBase.StatementBatchingEnabled.
    /// </summary>
    public const string StatementBatchingEnabled = "StatementBatchingEnabled";

    /// <summary>
    /// Name of the ContextBase.StatementBatchingSize.
    /// </summary>
    public const string StatementBatchingSize = "StatementBatchingSize";

    /// <summary>
    /// Name of the ContextBase.StatementBatchingThreshold.
    /// </summary>
    public const string StatementBatchingThreshold = "StatementBatchingThreshold";

    /// <summary>
    /// Name of the ContextBase.SupportConcurrentThreadsInScope.
    /// </summary>
    public const string SupportConcurrentThreadsInScope = "SupportConcurrentThreadsInScope";

    /// <summary>
    /// Name of the ContextBase.UseUTCForAutoSetValues.
    /// </summary>
    public const string UseUTCForAutoSetValues = "UseUTCForAutoSetValues";

    /// <summary>
    /// Name of the ContextBase.UseUTCForReadValues.
    /// </summary>
    public const string UseUTCForReadValues = "UseUTCForReadValues";

    /// <summary>
    /// Name of the ContextBase.WriteArtificialTypesToDisk.
    /// </summary>
    public const string WriteArtificialTypesToDisk = "WriteArtificialTypesToDisk";

    /// <summary>
    /// Name of the ContextBase.DownloaderAppend.
    /// </summary>
    public const string DownloaderAppend = "DownloaderAppend";

    /// <summary>
    /// Name of the ContextBase.DownloaderDateFormat.
    /// </summary>
    public const string DownloaderDateFormat = "DownloaderDateFormat";

    /// <summary>
    /// Name of the ContextBase.DownloaderEventBinary.
    /// </summary>
    public const string DownloaderEventBinary = "DownloaderEventBinary";

    /// <summary>
    /// Name of the ContextBase.DownloaderEventPollSeconds.
    /// </summary>
    public const string DownloaderEventPollSeconds = "DownloaderEventPollSeconds";

    /// <summary>
    /// Name of the ContextBase.DownloaderEventText.
    /// </summary>
    public const string DownloaderEventText = "DownloaderEventText";

    /// <summary>
    /// Name of the ContextBase.DownloaderFilename.
    /// </summary>
    public const string DownloaderFilename = "DownloaderFilename";

    /// <summary>
    /// Name of the ContextBase.DownloaderMaxFileSizeKB.
    /// </summary>
    public const string DownloaderMaxFileSizeKB = "DownloaderMaxFileSizeKB";

    /// <summary>
    /// Name of the ContextBase.DownloaderMetricBinary.
    /// </summary>
    public const string DownloaderMetricBinary = "DownloaderMetricBinary";

    /// <summary>
    /// Name of the ContextBase.DownloaderMetricPollSeconds.
    /// </summary>
    public const string DownloaderMetricPollSeconds = "DownloaderMetricPollSeconds";

    /// <summary>
    /// Name of the ContextBase.DownloaderNumberOfBackups.
    /// </summary>
    public const string DownloaderNumberOfBackups = "DownloaderNumberOfBackups";

    /// <summary>
    /// Name of the ContextBase.EventStoreCapacity.
    /// </summary>
    public const string EventStoreCapacity = "EventStoreCapacity";

    /// <summary>
    /// Name of the ContextBase.LogErrorsToWindowsEventLog.
    /// </summary>
    public const string LogErrorsToWindowsEventLog = "LogErrorsToWindowsEventLog";

    /// <summary>
    /// Name of the ContextBase.LogEvents.
    /// </summary>
    public const string LogEvents = "LogEvents";

    /// <summary>
    /// Name of the ContextBase.LogEventsToSysOut.
    /// </summary>
    public const string LogEventsToSysOut = "LogEventsToSysOut";

    /// <summary>
    /// Name of the ContextBase.LogEventsToTrace.
    /// </summary>
    public const string LogEventsToTrace = "LogEventsToTrace";

    /// <summary>
    /// Name of the ContextBase.MetricStoreCapacity.
    /// </summary>
    public const string MetricStoreCapacity = "MetricStoreCapacity";

    /// <summary>
    /// Name of the ContextBase.MetricStoreSnapshotInterval.
    /// </summary>
    public const string MetricStoreSnapshotInterval = "MetricStoreSnapshotInterval";

    /// <summary>
    /// Name of the ContextBase.StackTrace.
    /// </summary>
    public const string StackTrace = "StackTrace";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolActiveConnectionTimeout.
    /// </summary>
    public const string ConnectionPoolActiveConnectionTimeout = "ConnectionPoolActiveConnectionTimeout";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolBlockWhenFull.
    /// </summary>
    public const string ConnectionPoolBlockWhenFull = "ConnectionPoolBlockWhenFull";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolInitSQL.
    /// </summary>
    public const string ConnectionPoolInitSQL = "ConnectionPoolInitSQL";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolIsolationLevel.
    /// </summary>
    public const string ConnectionPoolIsolationLevel = "ConnectionPoolIsolationLevel";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolMaxActive.
    /// </summary>
    public const string ConnectionPoolMaxActive = "ConnectionPoolMaxActive";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolType.
    /// </summary>
    public const string ConnectionPoolType = "ConnectionPoolType";

    /// <summary>
    /// Name of the ContextBase.ConnectionPoolReserved.
    /// </summary>
    public const string ConnectionPoolReserved = "ConnectionPoolReserved";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolConnectRetryCount.
    /// </summary>
    public const string IntegratedPoolConnectRetryCount = "IntegratedPoolConnectRetryCount";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolConnectRetryIntervalMSec.
    /// </summary>
    public const string IntegratedPoolConnectRetryIntervalMSec = "IntegratedPoolConnectRetryIntervalMSec";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolMaxConnectionAge.
    /// </summary>
    public const string IntegratedPoolMaxConnectionAge = "IntegratedPoolMaxConnectionAge";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolMaxIdle.
    /// </summary>
    public const string IntegratedPoolMaxIdle = "IntegratedPoolMaxIdle";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolMinIdle.
    /// </summary>
    public const string IntegratedPoolMinIdle = "IntegratedPoolMinIdle";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolPreparedStatementCacheEnabled.
    /// </summary>
    public const string IntegratedPoolPreparedStatementCacheEnabled = "IntegratedPoolPreparedStatementCacheEnabled";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolPreparedStatementCacheMax.
    /// </summary>
    public const string IntegratedPoolPreparedStatementCacheMax = "IntegratedPoolPreparedStatementCacheMax";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolTestInterval.
    /// </summary>
    public const string IntegratedPoolTestInterval = "IntegratedPoolTestInterval";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolTestOnAlloc.
    /// </summary>
    public const string IntegratedPoolTestOnAlloc = "IntegratedPoolTestOnAlloc";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolTestOnException.
    /// </summary>
    public const string IntegratedPoolTestOnException = "IntegratedPoolTestOnException";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolTestOnRelease.
    /// </summary>
    public const string IntegratedPoolTestOnRelease = "IntegratedPoolTestOnRelease";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolTestWhenIdle.
    /// </summary>
    public const string IntegratedPoolTestWhenIdle = "IntegratedPoolTestWhenIdle";

    /// <summary>
    /// Name of the ContextBase.IntegratedPoolValidateSQL.
    /// </summary>
    public const string IntegratedPoolValidateSQL = "IntegratedPoolValidateSQL";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorCreateTable.
    /// </summary>
    public const string HighLowGeneratorCreateTable = "HighLowGeneratorCreateTable";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorGrabSize.
    /// </summary>
    public const string HighLowGeneratorGrabSize = "HighLowGeneratorGrabSize";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorIgnoreMissingTables.
    /// </summary>
    public const string HighLowGeneratorIgnoreMissingTables = "HighLowGeneratorIgnoreMissingTables";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorKeyColumnLength.
    /// </summary>
    public const string HighLowGeneratorKeyColumnLength = "HighLowGeneratorKeyColumnLength";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorKeyColumnName.
    /// </summary>
    public const string HighLowGeneratorKeyColumnName = "HighLowGeneratorKeyColumnName";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorKeyColumnOpenAccessType.
    /// </summary>
    public const string HighLowGeneratorKeyColumnOpenAccessType = "HighLowGeneratorKeyColumnOpenAccessType";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorStart.
    /// </summary>
    public const string HighLowGeneratorStart = "HighLowGeneratorStart";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorTableName.
    /// </summary>
    public const string HighLowGeneratorTableName = "HighLowGeneratorTableName";

    /// <summary>
    /// Name of the ContextBase.HighLowGeneratorValueColumnName.
    /// </summary>
    public const string HighLowGeneratorValueColumnName = "HighLowGeneratorValueColumnName";

    /// <summary>
    /// Name of the ContextBase.Driver.
    /// </summary>
    public const string Driver = "Driver";
  }

#endregion
}
