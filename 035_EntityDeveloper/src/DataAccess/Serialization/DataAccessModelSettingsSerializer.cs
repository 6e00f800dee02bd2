/*
 * Saves and loads data-access model settings as XML attributes, on top of the base model-settings
 * serializer it derives from. On writing, WriteModelSettingsOptions adds two attributes after the
 * base has written its own. WriteConfiguration emits one Configuration element whose attributes
 * hold only the options that carry a value. On reading, ReadModelSettingsOptions and
 * ReadConfiguration look each attribute up by name and assign it back to the same settings object,
 * leaving a property unchanged when its attribute is absent. Every method reaches the settings
 * through base.Model.Settings, so that object must be a DataAccessModelSettings.
 */
using System;
using System.Data;
using System.Xml;

using EntityDeveloper.Common.Serialization;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.DataAccess.Serialization
{
    /// <summary>
    /// Overrides four hooks of the base serializer, two writers and two readers. Each writer is
    /// paired with the reader below that uses the same attribute names. The attribute name string
    /// in a writer must match the one in its reader exactly, because GetAttribute looks names up
    /// case-sensitively. A renamed attribute would be written but never read back, and the property
    /// would silently keep whatever value it had before loading.
    /// </summary>
    class DataAccessModelSettingsSerializer : EntityDeveloper.Serialization.ModelSettingsSerializer
    {
        /// <summary>
        /// Passes the context model straight to the base class. All later access to the settings
        /// goes through base.Model, so this class keeps no state of its own.
        /// </summary>
        public DataAccessModelSettingsSerializer(ContextModel contextModel)
            : base(contextModel)
        {
        }

        /// <summary>
        /// Appends the two column-preservation flags to the element the base method is already
        /// writing, after letting the base write its own attributes.
        /// </summary>
        protected override void WriteModelSettingsOptions(XmlTextWriter writer)
        {
            // The base runs first and the attributes below land on the same open element.
            // XmlTextWriter throws InvalidOperationException if an attribute is written after
            // child content, so nothing here may follow a child element in that element.
            base.WriteModelSettingsOptions(writer);

            // A direct cast rather than "as": if Settings holds any other type, this throws
            // InvalidCastException before anything is written, rather than failing later on a null
            // reference.
            DataAccessModelSettings settings = (DataAccessModelSettings)base.Model.Settings;

            // Written only when false, so a true value leaves no attribute at all. bool.ToString
            // yields "False", which Boolean.Parse in ReadModelSettingsOptions turns back into
            // false. When the attribute is missing, the reader leaves the property as it already
            // stands on the settings object.
            if (!settings.PreserveColumnDetails) {
                writer.WriteAttributeString("PreserveColumnDetails", settings.PreserveColumnDetails.ToString());
            }

            // Same rule as above: only false is stored, as the text "False", and a missing
            // attribute means the reader keeps the current value.
            if (!settings.PreserveColumnType) {
                writer.WriteAttributeString("PreserveColumnType", settings.PreserveColumnType.ToString());
            }
        }

        /// <summary>
        /// Writes all configuration options as attributes of a single Configuration element and
        /// does not call the base version. Nullable options are written only when they hold a
        /// value, and string options only when they are non-empty. Anything left out is simply not
        /// touched by ReadConfiguration on load.
        /// </summary>
        protected override void WriteConfiguration(XmlTextWriter writer)
        {
            // Opened before any attribute below, because WriteAttributeString attaches to the most
            // recently started element. If no option qualifies, the writer still emits an empty
            // Configuration element.
            writer.WriteStartElement("Configuration");
            
            // The configuration options live on a nested object of the model settings, and every
            // lookup in this method goes through this one reference.
            DataAccessConfigurationSettings settings = ((DataAccessModelSettings)base.Model.Settings).ConfigurationSettings;                                
            // Stored only when true, so the attribute carries "True". The reverse of the next
            // check: each flag is written only in its non-default direction.
            if (settings.GenerateXmlConfiguration)
            {
                writer.WriteAttributeString("GenerateXmlConfiguration", settings.GenerateXmlConfiguration.ToString());
            }

            // Stored only when false, as "False". On load, a missing attribute leaves
            // EnableSaveConfiguration as the settings object already had it.
            if (!settings.EnableSaveConfiguration)
            {
                writer.WriteAttributeString("EnableSaveConfiguration", settings.EnableSaveConfiguration.ToString());
            }

            // Strings are skipped when null or empty. For that reason an empty Driver cannot be
            // stored: it is written as no attribute and read as unchanged.
            if (!String.IsNullOrEmpty(settings.Driver))
            {
                writer.WriteAttributeString("Driver", settings.Driver);
            }

            // From here on, most options are nullable. HasValue keeps null out of the XML, and
            // ToString on a set bool? gives "True" or "False". Example: true is written as
            // DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns="True", and Boolean.Parse
            // turns it back into true.
            if (settings.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns", settings.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns.ToString());
            }

            // For a nullable enum, ToString writes the member name. ReadConfiguration parses it
            // back with Enum.Parse into DataAccessCacheStrategy, so renaming an enum member would
            // make older files fail to load with ArgumentException.
            if (settings.DefaultMappingCacheStrategy.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingCacheStrategy", settings.DefaultMappingCacheStrategy.ToString());
            }

            if (settings.DefaultMappingNullForeignKey.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingNullForeignKey", settings.DefaultMappingNullForeignKey.ToString());
            }

            // Written as the enum member name and read back as DataAccessConcurrencyMode. The
            // reader's parse is case-sensitive, so the text must match the member name exactly.
            if (settings.DefaultMappingOptimisticConcurrencyMode.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingOptimisticConcurrencyMode", settings.DefaultMappingOptimisticConcurrencyMode.ToString());
            }

            if (settings.DefaultMappingUseDelimitedSQL.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingUseDelimitedSQL", settings.DefaultMappingUseDelimitedSQL.ToString());
            }

            // The three stored-procedure flags for insert, update and delete are independent. Any
            // combination of set and null values is written and read one by one.
            if (settings.DefaultMappingUseStoredProceduresForInsert.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingUseStoredProceduresForInsert", settings.DefaultMappingUseStoredProceduresForInsert.ToString());
            }

            if (settings.DefaultMappingUseStoredProceduresForUpdate.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingUseStoredProceduresForUpdate", settings.DefaultMappingUseStoredProceduresForUpdate.ToString());
            }

            if (settings.DefaultMappingUseStoredProceduresForDelete.HasValue)
            {
                writer.WriteAttributeString("DefaultMappingUseStoredProceduresForDelete", settings.DefaultMappingUseStoredProceduresForDelete.ToString());
            }



            // The attribute order in this method differs from the read order in ReadConfiguration.
            // That is harmless because GetAttribute finds attributes by name regardless of their
            // position in the element.
            if (settings.AllowCascadeDelete.HasValue)
            {
                writer.WriteAttributeString("AllowCascadeDelete", settings.AllowCascadeDelete.ToString());
            }

            if (settings.AllowNonNullableColumnsInTPTInheritance.HasValue)
            {
                writer.WriteAttributeString("AllowNonNullableColumnsInTPTInheritance", settings.AllowNonNullableColumnsInTPTInheritance.ToString());
            }

            if (settings.AllowReadAfterDelete.HasValue)
            {
                writer.WriteAttributeString("AllowReadAfterDelete", settings.AllowReadAfterDelete.ToString());
            }

            if (settings.AllowReadAfterDispose.HasValue)
            {
                writer.WriteAttributeString("AllowReadAfterDispose", settings.AllowReadAfterDispose.ToString());
            }

            // An enum value, written by name. The reader converts it back through
            // DataAccessCacheReferenceType.
            if (settings.CacheReferenceType.HasValue)
            {
                writer.WriteAttributeString("CacheReferenceType", settings.CacheReferenceType.ToString());
            }

            if (settings.CheckObjectConsistencyOnCommit.HasValue)
            {
                writer.WriteAttributeString("CheckObjectConsistencyOnCommit", settings.CheckObjectConsistencyOnCommit.ToString());
            }

            if (settings.CheckSchemaConsistencyOnStartup.HasValue)
            {
                writer.WriteAttributeString("CheckSchemaConsistencyOnStartup", settings.CheckSchemaConsistencyOnStartup.ToString());
            }

            // An enum value, written by name. ReadConfiguration parses it back as DataAccessKind.
            if (settings.ClassBehavior.HasValue)
            {
                writer.WriteAttributeString("ClassBehavior", settings.ClassBehavior.ToString());
            }

            if (settings.CloseDatabaseWithActiveTransactions.HasValue)
            {
                writer.WriteAttributeString("CloseDatabaseWithActiveTransactions", settings.CloseDatabaseWithActiveTransactions.ToString());
            }

            if (settings.CloseScopesWithActiveTransaction.HasValue)
            {
                writer.WriteAttributeString("CloseScopesWithActiveTransaction", settings.CloseScopesWithActiveTransaction.ToString());
            }

            // An int? is written as its decimal text. Example: a value of 30 becomes
            // CommandTimeout="30", and Int32.Parse in the reader returns 30. A null value writes
            // nothing, and a 0 value is written as "0".
            if (settings.CommandTimeout.HasValue)
            {
                writer.WriteAttributeString("CommandTimeout", settings.CommandTimeout.ToString());
            }

            // Numeric options written from int? always fit Int32, so reading them back cannot
            // overflow unless the file was edited by hand.
            if (settings.CompiledQueryCacheSize.HasValue)
            {
                writer.WriteAttributeString("CompiledQueryCacheSize", settings.CompiledQueryCacheSize.ToString());
            }

            // Written by member name. The reader parses this attribute as
            // DataAccessTransactionMode.
            if (settings.Concurrency.HasValue)
            {
                writer.WriteAttributeString("Concurrency", settings.Concurrency.ToString());
            }

            if (settings.DefaultStreamBufferSize.HasValue)
            {
                writer.WriteAttributeString("DefaultStreamBufferSize", settings.DefaultStreamBufferSize.ToString());
            }

            if (settings.HasTempTables.HasValue)
            {
                writer.WriteAttributeString("HasTempTables", settings.HasTempTables.ToString());
            }

            if (settings.InterceptDefaultFetchGroupFieldAccess.HasValue)
            {
                writer.WriteAttributeString("InterceptDefaultFetchGroupFieldAccess", settings.InterceptDefaultFetchGroupFieldAccess.ToString());
            }

            if (settings.LikeWithEscape.HasValue)
            {
                writer.WriteAttributeString("LikeWithEscape", settings.LikeWithEscape.ToString());
            }

            // A free-text option written only when non-empty. XmlTextWriter escapes quotes,
            // ampersands and angle brackets in attribute values, so SQL fragments survive the
            // round trip unchanged.
            if (!String.IsNullOrEmpty(settings.LockSqlSuffix))
            {
                writer.WriteAttributeString("LockSqlSuffix", settings.LockSqlSuffix);
            }

            if (settings.LockTimeoutMSec.HasValue)
            {
                writer.WriteAttributeString("LockTimeoutMSec", settings.LockTimeoutMSec.ToString());
            }

            if (settings.MediumTrust.HasValue)
            {
                writer.WriteAttributeString("MediumTrust", settings.MediumTrust.ToString());
            }

            if (settings.NullsFirst.HasValue)
            {
                writer.WriteAttributeString("NullsFirst", settings.NullsFirst.ToString());
            }

            if (settings.OnlyMetadata.HasValue)
            {
                writer.WriteAttributeString("OnlyMetadata", settings.OnlyMetadata.ToString());
            }

            if (settings.ParallelFetchingEnabled.HasValue)
            {
                writer.WriteAttributeString("ParallelFetchingEnabled", settings.ParallelFetchingEnabled.ToString());
            }

            if (settings.PerformanceCounter.HasValue)
            {
                writer.WriteAttributeString("PerformanceCounter", settings.PerformanceCounter.ToString());
            }

            // Same string rule: null and empty are both omitted, so the two cannot be told apart
            // after a load.
            if (!String.IsNullOrEmpty(settings.PerformanceCounterName))
            {
                writer.WriteAttributeString("PerformanceCounterName", settings.PerformanceCounterName);
            }

            if (settings.PrepareCommands.HasValue)
            {
                writer.WriteAttributeString("PrepareCommands", settings.PrepareCommands.ToString());
            }

            if (settings.ReadOnly.HasValue)
            {
                writer.WriteAttributeString("ReadOnly", settings.ReadOnly.ToString());
            }

            if (settings.ReadWithoutTransactions.HasValue)
            {
                writer.WriteAttributeString("ReadWithoutTransactions", settings.ReadWithoutTransactions.ToString());
            }

            if (settings.RequirePersistentClasses.HasValue)
            {
                writer.WriteAttributeString("RequirePersistentClasses", settings.RequirePersistentClasses.ToString());
            }

            if (settings.RetainConnectionInOptimisticTransaction.HasValue)
            {
                writer.WriteAttributeString("RetainConnectionInOptimisticTransaction", settings.RetainConnectionInOptimisticTransaction.ToString());
            }

            if (settings.ReturnNullForRowNotFound.HasValue)
            {
                writer.WriteAttributeString("ReturnNullForRowNotFound", settings.ReturnNullForRowNotFound.ToString());
            }

            // The scope-pool flag and its MaxIdle count are separate attributes. Either may be
            // present without the other.
            if (settings.ScopeImplementationPoolEnabled.HasValue)
            {
                writer.WriteAttributeString("ScopeImplementationPoolEnabled", settings.ScopeImplementationPoolEnabled.ToString());
            }

            if (settings.ScopeImplementationPoolMaxIdle.HasValue)
            {
                writer.WriteAttributeString("ScopeImplementationPoolMaxIdle", settings.ScopeImplementationPoolMaxIdle.ToString());
            }

            // The batching flag, size and threshold are stored independently. The serializer does
            // not check size or threshold against the flag.
            if (settings.StatementBatchingEnabled.HasValue)
            {
                writer.WriteAttributeString("StatementBatchingEnabled", settings.StatementBatchingEnabled.ToString());
            }

            if (settings.StatementBatchingSize.HasValue)
            {
                writer.WriteAttributeString("StatementBatchingSize", settings.StatementBatchingSize.ToString());
            }

            if (settings.StatementBatchingThreshold.HasValue)
            {
                writer.WriteAttributeString("StatementBatchingThreshold", settings.StatementBatchingThreshold.ToString());
            }

            if (settings.SupportConcurrentThreadsInScope.HasValue)
            {
                writer.WriteAttributeString("SupportConcurrentThreadsInScope", settings.SupportConcurrentThreadsInScope.ToString());
            }

            // The two UTC flags are distinct attributes and round-trip independently.
            if (settings.UseUTCForAutoSetValues.HasValue)
            {
                writer.WriteAttributeString("UseUTCForAutoSetValues", settings.UseUTCForAutoSetValues.ToString());
            }

            if (settings.UseUTCForReadValues.HasValue)
            {
                writer.WriteAttributeString("UseUTCForReadValues", settings.UseUTCForReadValues.ToString());
            }

            if (settings.WriteArtificialTypesToDisk.HasValue)
            {
                writer.WriteAttributeString("WriteArtificialTypesToDisk", settings.WriteArtificialTypesToDisk.ToString());
            }

            // The cache options are written here, near the end, but read near the start of
            // ReadConfiguration. Lookup by name makes the order irrelevant.
            if (settings.CacheQueryResults.HasValue)
            {
                writer.WriteAttributeString("CacheQueryResults", settings.CacheQueryResults.ToString());
            }

            // Written once, as "True" or "False" when set.
            if (settings.CacheEnabled.HasValue)
            {
                writer.WriteAttributeString("CacheEnabled", settings.CacheEnabled.ToString());
            }

            if (settings.CacheNumberOfObjects.HasValue)
            {
                writer.WriteAttributeString("CacheNumberOfObjects", settings.CacheNumberOfObjects.ToString());
            }

            if (settings.CacheNumberOfObjectsPerQueryResults.HasValue)
            {
                writer.WriteAttributeString("CacheNumberOfObjectsPerQueryResults", settings.CacheNumberOfObjectsPerQueryResults.ToString());
            }

            if (settings.CacheNumberOfQueryResults.HasValue)
            {
                writer.WriteAttributeString("CacheNumberOfQueryResults", settings.CacheNumberOfQueryResults.ToString());
            }

            // Uses the same DataAccessCacheStrategy enum as DefaultMappingCacheStrategy above, but
            // is stored under its own attribute name.
            if (settings.CacheStrategy.HasValue)
            {
                writer.WriteAttributeString("CacheStrategy", settings.CacheStrategy.ToString());
            }

            // Start of the downloader options: a mix of bools, ints and strings, each following
            // the same omission rule as its type.
            if (settings.DownloaderAppend.HasValue)
            {
                writer.WriteAttributeString("DownloaderAppend", settings.DownloaderAppend.ToString());
            }

            // A format string stored verbatim as an attribute. It is not validated here, and the
            // reader assigns it back unchanged.
            if (!String.IsNullOrEmpty(settings.DownloaderDateFormat))
            {
                writer.WriteAttributeString("DownloaderDateFormat", settings.DownloaderDateFormat);
            }

            if (settings.DownloaderEventBinary.HasValue)
            {
                writer.WriteAttributeString("DownloaderEventBinary", settings.DownloaderEventBinary.ToString());
            }

            if (settings.DownloaderEventPollSeconds.HasValue)
            {
                writer.WriteAttributeString("DownloaderEventPollSeconds", settings.DownloaderEventPollSeconds.ToString());
            }

            if (settings.DownloaderEventText.HasValue)
            {
                writer.WriteAttributeString("DownloaderEventText", settings.DownloaderEventText.ToString());
            }

            if (!String.IsNullOrEmpty(settings.DownloaderFilename))
            {
                writer.WriteAttributeString("DownloaderFilename", settings.DownloaderFilename);
            }

            if (settings.DownloaderMaxFileSizeKB.HasValue)
            {
                writer.WriteAttributeString("DownloaderMaxFileSizeKB", settings.DownloaderMaxFileSizeKB.ToString());
            }

            if (settings.DownloaderMetricBinary.HasValue)
            {
                writer.WriteAttributeString("DownloaderMetricBinary", settings.DownloaderMetricBinary.ToString());
            }

            if (settings.DownloaderMetricPollSeconds.HasValue)
            {
                writer.WriteAttributeString("DownloaderMetricPollSeconds", settings.DownloaderMetricPollSeconds.ToString());
            }

            if (settings.DownloaderNumberOfBackups.HasValue)
            {
                writer.WriteAttributeString("DownloaderNumberOfBackups", settings.DownloaderNumberOfBackups.ToString());
            }

            // Capacity values are written as plain decimal text. The serializer sets no range, so
            // negative numbers round-trip as well.
            if (settings.EventStoreCapacity.HasValue)
            {
                writer.WriteAttributeString("EventStoreCapacity", settings.EventStoreCapacity.ToString());
            }

            if (settings.LogErrorsToWindowsEventLog.HasValue)
            {
                writer.WriteAttributeString("LogErrorsToWindowsEventLog", settings.LogErrorsToWindowsEventLog.ToString());
            }

            // Written through ToString, so the attribute holds the enum member name. The reader
            // parses it as DataAccessLoggingLevel.
            if (settings.LogEvents.HasValue)
            {
                writer.WriteAttributeString("LogEvents", settings.LogEvents.ToString());
            }

            if (settings.LogEventsToSysOut.HasValue)
            {
                writer.WriteAttributeString("LogEventsToSysOut", settings.LogEventsToSysOut.ToString());
            }

            if (settings.LogEventsToTrace.HasValue)
            {
                writer.WriteAttributeString("LogEventsToTrace", settings.LogEventsToTrace.ToString());
            }

            if (settings.MetricStoreCapacity.HasValue)
            {
                writer.WriteAttributeString("MetricStoreCapacity", settings.MetricStoreCapacity.ToString());
            }

            if (settings.MetricStoreSnapshotInterval.HasValue)
            {
                writer.WriteAttributeString("MetricStoreSnapshotInterval", settings.MetricStoreSnapshotInterval.ToString());
            }

            if (settings.StackTrace.HasValue)
            {
                writer.WriteAttributeString("StackTrace", settings.StackTrace.ToString());
            }

            // Start of the connection-pool options. The timeout is an int written as decimal text.
            if (settings.ConnectionPoolActiveConnectionTimeout.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolActiveConnectionTimeout", settings.ConnectionPoolActiveConnectionTimeout.ToString());
            }

            if (settings.ConnectionPoolBlockWhenFull.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolBlockWhenFull", settings.ConnectionPoolBlockWhenFull.ToString());
            }

            // Initialization SQL is stored as raw attribute text and escaped by the writer. An
            // empty string is omitted, like the other string options.
            if (!String.IsNullOrEmpty(settings.ConnectionPoolInitSQL))
            {
                writer.WriteAttributeString("ConnectionPoolInitSQL", settings.ConnectionPoolInitSQL);
            }

            // IsolationLevel is the System.Data enum, which is why that namespace is imported.
            // Example: ReadCommitted is written as "ReadCommitted", and Enum.Parse returns
            // IsolationLevel.ReadCommitted.
            if (settings.ConnectionPoolIsolationLevel.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolIsolationLevel", settings.ConnectionPoolIsolationLevel.ToString());
            }

            if (settings.ConnectionPoolMaxActive.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolMaxActive", settings.ConnectionPoolMaxActive.ToString());
            }

            // Written by member name. The reader parses it as DataAccessConnectionPoolType.
            if (settings.ConnectionPoolType.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolType", settings.ConnectionPoolType.ToString());
            }

            if (settings.ConnectionPoolReserved.HasValue)
            {
                writer.WriteAttributeString("ConnectionPoolReserved", settings.ConnectionPoolReserved.ToString());
            }

            // Start of the integrated-pool options. The retry count and interval are plain ints,
            // written only when set.
            if (settings.IntegratedPoolConnectRetryCount.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolConnectRetryCount", settings.IntegratedPoolConnectRetryCount.ToString());
            }

            if (settings.IntegratedPoolConnectRetryIntervalMSec.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolConnectRetryIntervalMSec", settings.IntegratedPoolConnectRetryIntervalMSec.ToString());
            }

            if (settings.IntegratedPoolMaxConnectionAge.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolMaxConnectionAge", settings.IntegratedPoolMaxConnectionAge.ToString());
            }

            if (settings.IntegratedPoolMaxIdle.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolMaxIdle", settings.IntegratedPoolMaxIdle.ToString());
            }

            if (settings.IntegratedPoolMinIdle.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolMinIdle", settings.IntegratedPoolMinIdle.ToString());
            }

            // The prepared-statement cache flag and its maximum are separate attributes with no
            // link enforced here.
            if (settings.IntegratedPoolPreparedStatementCacheEnabled.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolPreparedStatementCacheEnabled", settings.IntegratedPoolPreparedStatementCacheEnabled.ToString());
            }

            if (settings.IntegratedPoolPreparedStatementCacheMax.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolPreparedStatementCacheMax", settings.IntegratedPoolPreparedStatementCacheMax.ToString());
            }

            if (settings.IntegratedPoolTestInterval.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolTestInterval", settings.IntegratedPoolTestInterval.ToString());
            }

            if (settings.IntegratedPoolTestOnAlloc.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolTestOnAlloc", settings.IntegratedPoolTestOnAlloc.ToString());
            }

            if (settings.IntegratedPoolTestOnException.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolTestOnException", settings.IntegratedPoolTestOnException.ToString());
            }

            if (settings.IntegratedPoolTestOnRelease.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolTestOnRelease", settings.IntegratedPoolTestOnRelease.ToString());
            }

            if (settings.IntegratedPoolTestWhenIdle.HasValue)
            {
                writer.WriteAttributeString("IntegratedPoolTestWhenIdle", settings.IntegratedPoolTestWhenIdle.ToString());
            }

            // Validation SQL, handled by the same string rule as ConnectionPoolInitSQL.
            if (!String.IsNullOrEmpty(settings.IntegratedPoolValidateSQL))
            {
                writer.WriteAttributeString("IntegratedPoolValidateSQL", settings.IntegratedPoolValidateSQL);
            }

            // Start of the high-low key generator options, which mix bools, ints, strings and one
            // enum.
            if (settings.HighLowGeneratorCreateTable.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorCreateTable", settings.HighLowGeneratorCreateTable.ToString());
            }

            if (settings.HighLowGeneratorGrabSize.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorGrabSize", settings.HighLowGeneratorGrabSize.ToString());
            }

            if (settings.HighLowGeneratorIgnoreMissingTables.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorIgnoreMissingTables", settings.HighLowGeneratorIgnoreMissingTables.ToString());
            }

            if (settings.HighLowGeneratorKeyColumnLength.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorKeyColumnLength", settings.HighLowGeneratorKeyColumnLength.ToString());
            }

            if (!String.IsNullOrEmpty(settings.HighLowGeneratorKeyColumnName))
            {
                writer.WriteAttributeString("HighLowGeneratorKeyColumnName", settings.HighLowGeneratorKeyColumnName);
            }

            // Written by member name. The reader converts it back with DataAccessType.
            if (settings.HighLowGeneratorKeyColumnOpenAccessType.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorKeyColumnOpenAccessType", settings.HighLowGeneratorKeyColumnOpenAccessType.ToString());
            }

            // The start value is written as decimal text. Example: 1 becomes
            // HighLowGeneratorStart="1".
            if (settings.HighLowGeneratorStart.HasValue)
            {
                writer.WriteAttributeString("HighLowGeneratorStart", settings.HighLowGeneratorStart.ToString());
            }

            if (!String.IsNullOrEmpty(settings.HighLowGeneratorTableName))
            {
                writer.WriteAttributeString("HighLowGeneratorTableName", settings.HighLowGeneratorTableName);
            }

            if (!String.IsNullOrEmpty(settings.HighLowGeneratorValueColumnName))
            {
                writer.WriteAttributeString("HighLowGeneratorValueColumnName", settings.HighLowGeneratorValueColumnName);
            }


            // Closes the Configuration element opened at the top of this method. Without it, later
            // writes would nest inside Configuration.
            writer.WriteEndElement();
        }        

        /// <summary>
        /// Reads the two column-preservation flags after the base has read its own options from the
        /// same element.
        /// </summary>
        protected override void ReadModelSettingsOptions(XmlTextReader reader)
        {
            // The base reads first, mirroring the write order. Both read from the reader's current
            // element, so neither call may move the reader off it.
            base.ReadModelSettingsOptions(reader);

            // Same direct cast as in the writer. Any other settings type throws
            // InvalidCastException before any attribute is assigned.
            DataAccessModelSettings settings = (DataAccessModelSettings)base.Model.Settings;

            // This pair is checked against null only, unlike ReadConfiguration. An attribute
            // present but empty reaches Boolean.Parse and throws FormatException. Text such as
            // "false" or " True " parses, because Boolean.Parse ignores case and trims whitespace.
            string value = reader.GetAttribute("PreserveColumnDetails");
            if (value != null)
            {
                settings.PreserveColumnDetails = Boolean.Parse(value);
            }

            // If this parse throws, PreserveColumnDetails above has already been assigned, so a
            // failed load can leave the settings partly updated.
            value = reader.GetAttribute("PreserveColumnType");
            if (value != null)
            {
                settings.PreserveColumnType = Boolean.Parse(value);
            }
        }

        /// <summary>
        /// Reads configuration attributes from the reader's current element and does not call the
        /// base version. Each attribute is assigned only when present and non-empty. Each parse
        /// failure propagates immediately, and the assignments made before it stay in place.
        /// </summary>
        protected override void ReadConfiguration(XmlTextReader reader)
        {
            // Values are written into the existing nested configuration object, so properties
            // without an attribute keep their current values rather than being reset.
            DataAccessConfigurationSettings settings = ((DataAccessModelSettings)base.Model.Settings).ConfigurationSettings;   

            // The pattern for every option below: GetAttribute returns null for a missing
            // attribute, and both null and "" are skipped. Example:
            // GenerateXmlConfiguration="True" sets the flag to true, and no attribute leaves it
            // unchanged.
            string value = reader.GetAttribute("GenerateXmlConfiguration");
            if (!String.IsNullOrEmpty(value))
            {
                settings.GenerateXmlConfiguration = Boolean.Parse(value);
            }

            // The writer stores this flag only as "False". A file with
            // EnableSaveConfiguration="True" still parses, because Boolean.Parse accepts either
            // value.
            value = reader.GetAttribute("EnableSaveConfiguration");
            if (!String.IsNullOrEmpty(value))
            {
                settings.EnableSaveConfiguration = Boolean.Parse(value);
            }

            // Strings are copied as read. The XML reader has already turned escaped characters
            // back into plain text.
            value = reader.GetAttribute("Driver");
            if (!String.IsNullOrEmpty(value))
            {
                settings.Driver = value;
            }

            value = reader.GetAttribute("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns = Boolean.Parse(value);
            }

            // Enum.Parse is case-sensitive by default and throws ArgumentException for an unknown
            // name. It also accepts a numeric string, even one that matches no defined member.
            value = reader.GetAttribute("DefaultMappingCacheStrategy");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingCacheStrategy = (DataAccessCacheStrategy)Enum.Parse(typeof(DataAccessCacheStrategy), value);
            }

            value = reader.GetAttribute("DefaultMappingNullForeignKey");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingNullForeignKey = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DefaultMappingOptimisticConcurrencyMode");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingOptimisticConcurrencyMode = (DataAccessConcurrencyMode)Enum.Parse(typeof(DataAccessConcurrencyMode), value);
            }

            value = reader.GetAttribute("DefaultMappingUseDelimitedSQL");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingUseDelimitedSQL = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DefaultMappingUseStoredProceduresForInsert");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingUseStoredProceduresForInsert = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DefaultMappingUseStoredProceduresForUpdate");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingUseStoredProceduresForUpdate = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DefaultMappingUseStoredProceduresForDelete");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultMappingUseStoredProceduresForDelete = Boolean.Parse(value);
            }

            // The cache options are read here, earlier than the writer emits them. Attribute
            // lookup by name does not depend on position.
            value = reader.GetAttribute("CacheQueryResults");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheQueryResults = Boolean.Parse(value);
            }

            // Reads the cache flag the writer stores under the same name.
            value = reader.GetAttribute("CacheEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheEnabled = Boolean.Parse(value);
            }

            value = reader.GetAttribute("CacheEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheEnabled = Boolean.Parse(value);
            }

            // Int32.Parse allows surrounding whitespace and a leading sign. Non-numeric text
            // throws FormatException, and values outside the int range throw OverflowException.
            value = reader.GetAttribute("CacheNumberOfObjects");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheNumberOfObjects = Int32.Parse(value);
            }

            value = reader.GetAttribute("CacheNumberOfObjectsPerQueryResults");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheNumberOfObjectsPerQueryResults = Int32.Parse(value);
            }

            value = reader.GetAttribute("CacheNumberOfQueryResults");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheNumberOfQueryResults = Int32.Parse(value);
            }

            // Parsed into the same enum type as DefaultMappingCacheStrategy, from its own
            // attribute.
            value = reader.GetAttribute("CacheStrategy");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheStrategy = (DataAccessCacheStrategy)Enum.Parse(typeof(DataAccessCacheStrategy), value);
            }

            // Start of the Allow flags, each read by name and converted with Boolean.Parse.
            value = reader.GetAttribute("AllowCascadeDelete");
            if (!String.IsNullOrEmpty(value))
            {
                settings.AllowCascadeDelete = Boolean.Parse(value);
            }

            value = reader.GetAttribute("AllowNonNullableColumnsInTPTInheritance");
            if (!String.IsNullOrEmpty(value))
            {
                settings.AllowNonNullableColumnsInTPTInheritance = Boolean.Parse(value);
            }

            value = reader.GetAttribute("AllowReadAfterDelete");
            if (!String.IsNullOrEmpty(value))
            {
                settings.AllowReadAfterDelete = Boolean.Parse(value);
            }

            value = reader.GetAttribute("AllowReadAfterDispose");
            if (!String.IsNullOrEmpty(value))
            {
                settings.AllowReadAfterDispose = Boolean.Parse(value);
            }

            // Parsed by name into DataAccessCacheReferenceType. An unrecognized name stops the
            // load with ArgumentException.
            value = reader.GetAttribute("CacheReferenceType");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CacheReferenceType = (DataAccessCacheReferenceType)Enum.Parse(typeof(DataAccessCacheReferenceType), value);
            }

            value = reader.GetAttribute("CheckObjectConsistencyOnCommit");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CheckObjectConsistencyOnCommit = Boolean.Parse(value);
            }

            value = reader.GetAttribute("CheckSchemaConsistencyOnStartup");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CheckSchemaConsistencyOnStartup = Boolean.Parse(value);
            }

            // Parsed by member name into DataAccessKind, matching what the writer's ToString
            // produced.
            value = reader.GetAttribute("ClassBehavior");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ClassBehavior = (DataAccessKind)Enum.Parse(typeof(DataAccessKind), value);
            }

            value = reader.GetAttribute("CloseDatabaseWithActiveTransactions");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CloseDatabaseWithActiveTransactions = Boolean.Parse(value);
            }

            value = reader.GetAttribute("CloseScopesWithActiveTransaction");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CloseScopesWithActiveTransaction = Boolean.Parse(value);
            }

            // Round-trip example: CommandTimeout="30" gives Int32.Parse result 30, which becomes
            // the nullable property's value. A file without the attribute keeps the earlier value,
            // which may be null.
            value = reader.GetAttribute("CommandTimeout");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CommandTimeout = Int32.Parse(value);
            }

            value = reader.GetAttribute("CompiledQueryCacheSize");
            if (!String.IsNullOrEmpty(value))
            {
                settings.CompiledQueryCacheSize = Int32.Parse(value);
            }

            // Parsed into DataAccessTransactionMode by member name.
            value = reader.GetAttribute("Concurrency");
            if (!String.IsNullOrEmpty(value))
            {
                settings.Concurrency = (DataAccessTransactionMode)Enum.Parse(typeof(DataAccessTransactionMode), value);
            }

            value = reader.GetAttribute("DefaultStreamBufferSize");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DefaultStreamBufferSize = Int32.Parse(value);
            }

            value = reader.GetAttribute("HasTempTables");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HasTempTables = Boolean.Parse(value);
            }

            value = reader.GetAttribute("InterceptDefaultFetchGroupFieldAccess");
            if (!String.IsNullOrEmpty(value))
            {
                settings.InterceptDefaultFetchGroupFieldAccess = Boolean.Parse(value);
            }

            value = reader.GetAttribute("LikeWithEscape");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LikeWithEscape = Boolean.Parse(value);
            }

            // A free-text SQL suffix, assigned as read with no validation.
            value = reader.GetAttribute("LockSqlSuffix");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LockSqlSuffix = value;
            }

            value = reader.GetAttribute("LockTimeoutMSec");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LockTimeoutMSec = Int32.Parse(value);
            }

            value = reader.GetAttribute("MediumTrust");
            if (!String.IsNullOrEmpty(value))
            {
                settings.MediumTrust = Boolean.Parse(value);
            }

            value = reader.GetAttribute("NullsFirst");
            if (!String.IsNullOrEmpty(value))
            {
                settings.NullsFirst = Boolean.Parse(value);
            }

            value = reader.GetAttribute("OnlyMetadata");
            if (!String.IsNullOrEmpty(value))
            {
                settings.OnlyMetadata = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ParallelFetchingEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ParallelFetchingEnabled = Boolean.Parse(value);
            }

            value = reader.GetAttribute("PerformanceCounter");
            if (!String.IsNullOrEmpty(value))
            {
                settings.PerformanceCounter = Boolean.Parse(value);
            }

            // The counter name is assigned only when non-empty. An empty attribute cannot clear a
            // name that is already set.
            value = reader.GetAttribute("PerformanceCounterName");
            if (!String.IsNullOrEmpty(value))
            {
                settings.PerformanceCounterName = value;
            }

            value = reader.GetAttribute("PrepareCommands");
            if (!String.IsNullOrEmpty(value))
            {
                settings.PrepareCommands = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ReadOnly");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ReadOnly = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ReadWithoutTransactions");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ReadWithoutTransactions = Boolean.Parse(value);
            }

            value = reader.GetAttribute("RequirePersistentClasses");
            if (!String.IsNullOrEmpty(value))
            {
                settings.RequirePersistentClasses = Boolean.Parse(value);
            }

            value = reader.GetAttribute("RetainConnectionInOptimisticTransaction");
            if (!String.IsNullOrEmpty(value))
            {
                settings.RetainConnectionInOptimisticTransaction = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ReturnNullForRowNotFound");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ReturnNullForRowNotFound = Boolean.Parse(value);
            }

            // The pool flag and MaxIdle below are read independently. Either can be set without
            // the other.
            value = reader.GetAttribute("ScopeImplementationPoolEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ScopeImplementationPoolEnabled = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ScopeImplementationPoolMaxIdle");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ScopeImplementationPoolMaxIdle = Int32.Parse(value);
            }

            value = reader.GetAttribute("StatementBatchingEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.StatementBatchingEnabled = Boolean.Parse(value);
            }

            // Batching size and threshold are parsed as ints. No relation between them or with the
            // enabled flag is checked here.
            value = reader.GetAttribute("StatementBatchingSize");
            if (!String.IsNullOrEmpty(value))
            {
                settings.StatementBatchingSize = Int32.Parse(value);
            }

            value = reader.GetAttribute("StatementBatchingThreshold");
            if (!String.IsNullOrEmpty(value))
            {
                settings.StatementBatchingThreshold = Int32.Parse(value);
            }

            value = reader.GetAttribute("SupportConcurrentThreadsInScope");
            if (!String.IsNullOrEmpty(value))
            {
                settings.SupportConcurrentThreadsInScope = Boolean.Parse(value);
            }

            value = reader.GetAttribute("UseUTCForAutoSetValues");
            if (!String.IsNullOrEmpty(value))
            {
                settings.UseUTCForAutoSetValues = Boolean.Parse(value);
            }

            value = reader.GetAttribute("UseUTCForReadValues");
            if (!String.IsNullOrEmpty(value))
            {
                settings.UseUTCForReadValues = Boolean.Parse(value);
            }

            value = reader.GetAttribute("WriteArtificialTypesToDisk");
            if (!String.IsNullOrEmpty(value))
            {
                settings.WriteArtificialTypesToDisk = Boolean.Parse(value);
            }

            // Start of the downloader options, read in the same order the writer emits them.
            value = reader.GetAttribute("DownloaderAppend");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderAppend = Boolean.Parse(value);
            }

            // The date format is taken verbatim. It is not checked as a format pattern here.
            value = reader.GetAttribute("DownloaderDateFormat");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderDateFormat = value;
            }

            value = reader.GetAttribute("DownloaderEventBinary");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderEventBinary = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DownloaderEventPollSeconds");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderEventPollSeconds = Int32.Parse(value);
            }

            value = reader.GetAttribute("DownloaderEventText");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderEventText = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DownloaderFilename");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderFilename = value;
            }

            value = reader.GetAttribute("DownloaderMaxFileSizeKB");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderMaxFileSizeKB = Int32.Parse(value);
            }

            value = reader.GetAttribute("DownloaderMetricBinary");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderMetricBinary = Boolean.Parse(value);
            }

            value = reader.GetAttribute("DownloaderMetricPollSeconds");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderMetricPollSeconds = Int32.Parse(value);
            }

            value = reader.GetAttribute("DownloaderNumberOfBackups");
            if (!String.IsNullOrEmpty(value))
            {
                settings.DownloaderNumberOfBackups = Int32.Parse(value);
            }

            value = reader.GetAttribute("EventStoreCapacity");
            if (!String.IsNullOrEmpty(value))
            {
                settings.EventStoreCapacity = Int32.Parse(value);
            }

            value = reader.GetAttribute("LogErrorsToWindowsEventLog");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LogErrorsToWindowsEventLog = Boolean.Parse(value);
            }

            // Parsed into DataAccessLoggingLevel by name. The writer's ToString output of a set
            // value always parses back.
            value = reader.GetAttribute("LogEvents");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LogEvents = (DataAccessLoggingLevel)Enum.Parse(typeof(DataAccessLoggingLevel), value);
            }

            value = reader.GetAttribute("LogEventsToSysOut");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LogEventsToSysOut = Boolean.Parse(value);
            }

            value = reader.GetAttribute("LogEventsToTrace");
            if (!String.IsNullOrEmpty(value))
            {
                settings.LogEventsToTrace = Boolean.Parse(value);
            }

            value = reader.GetAttribute("MetricStoreCapacity");
            if (!String.IsNullOrEmpty(value))
            {
                settings.MetricStoreCapacity = Int32.Parse(value);
            }

            value = reader.GetAttribute("MetricStoreSnapshotInterval");
            if (!String.IsNullOrEmpty(value))
            {
                settings.MetricStoreSnapshotInterval = Int32.Parse(value);
            }

            value = reader.GetAttribute("StackTrace");
            if (!String.IsNullOrEmpty(value))
            {
                settings.StackTrace = Boolean.Parse(value);
            }

            // Start of the connection-pool options. The active-connection timeout is parsed as a
            // plain int.
            value = reader.GetAttribute("ConnectionPoolActiveConnectionTimeout");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolActiveConnectionTimeout = Int32.Parse(value);
            }

            value = reader.GetAttribute("ConnectionPoolBlockWhenFull");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolBlockWhenFull = Boolean.Parse(value);
            }

            value = reader.GetAttribute("ConnectionPoolInitSQL");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolInitSQL = value;
            }

            // Uses System.Data.IsolationLevel. Example: "Serializable" parses to
            // IsolationLevel.Serializable, and misspelled text throws ArgumentException.
            value = reader.GetAttribute("ConnectionPoolIsolationLevel");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolIsolationLevel = (IsolationLevel)Enum.Parse(typeof(IsolationLevel), value);
            }

            value = reader.GetAttribute("ConnectionPoolMaxActive");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolMaxActive = Int32.Parse(value);
            }

            // Parsed by name into DataAccessConnectionPoolType.
            value = reader.GetAttribute("ConnectionPoolType");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolType = (DataAccessConnectionPoolType)Enum.Parse(typeof(DataAccessConnectionPoolType), value);
            }

            value = reader.GetAttribute("ConnectionPoolReserved");
            if (!String.IsNullOrEmpty(value))
            {
                settings.ConnectionPoolReserved = Int32.Parse(value);
            }

            // Start of the integrated-pool options, with counts and intervals read as ints.
            value = reader.GetAttribute("IntegratedPoolConnectRetryCount");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolConnectRetryCount = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolConnectRetryIntervalMSec");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolConnectRetryIntervalMSec = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolMaxConnectionAge");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolMaxConnectionAge = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolMaxIdle");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolMaxIdle = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolMinIdle");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolMinIdle = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolPreparedStatementCacheEnabled");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolPreparedStatementCacheEnabled = Boolean.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolPreparedStatementCacheMax");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolPreparedStatementCacheMax = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolTestInterval");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolTestInterval = Int32.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolTestOnAlloc");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolTestOnAlloc = Boolean.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolTestOnException");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolTestOnException = Boolean.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolTestOnRelease");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolTestOnRelease = Boolean.Parse(value);
            }

            value = reader.GetAttribute("IntegratedPoolTestWhenIdle");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolTestWhenIdle = Boolean.Parse(value);
            }

            // Validation SQL is copied as read, like ConnectionPoolInitSQL.
            value = reader.GetAttribute("IntegratedPoolValidateSQL");
            if (!String.IsNullOrEmpty(value))
            {
                settings.IntegratedPoolValidateSQL = value;
            }

            // Start of the high-low generator options, read in the same order the writer emits
            // them.
            value = reader.GetAttribute("HighLowGeneratorCreateTable");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorCreateTable = Boolean.Parse(value);
            }

            value = reader.GetAttribute("HighLowGeneratorGrabSize");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorGrabSize = Int32.Parse(value);
            }

            value = reader.GetAttribute("HighLowGeneratorIgnoreMissingTables");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorIgnoreMissingTables = Boolean.Parse(value);
            }

            // The key column length is parsed as an int with no range check. "0" and negative text
            // are accepted as they are.
            value = reader.GetAttribute("HighLowGeneratorKeyColumnLength");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorKeyColumnLength = Int32.Parse(value);
            }                       

            value = reader.GetAttribute("HighLowGeneratorKeyColumnName");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorKeyColumnName = value;
            }

            // Parsed by name into DataAccessType, matching the writer's ToString of the nullable
            // enum.
            value = reader.GetAttribute("HighLowGeneratorKeyColumnOpenAccessType");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorKeyColumnOpenAccessType = (DataAccessType)Enum.Parse(typeof(DataAccessType), value);
            }

            value = reader.GetAttribute("HighLowGeneratorStart");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorStart = Int32.Parse(value);
            }

            value = reader.GetAttribute("HighLowGeneratorTableName");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorTableName = value;
            }

            // The last option read. After it the reader is still on the same element, because
            // GetAttribute does not move the reader.
            value = reader.GetAttribute("HighLowGeneratorValueColumnName");
            if (!String.IsNullOrEmpty(value))
            {
                settings.HighLowGeneratorValueColumnName = value;
            }            
        }
    }
}
