/*
 * Saves and restores the data-access part of a model's settings as XML attributes by overriding
 * four hooks of the shared ModelSettingsSerializer. WriteModelSettingsOptions calls the base
 * writer first and then adds two column-preservation flags; WriteConfiguration writes one
 * Configuration element whose attributes carry the configuration values. The two Read methods
 * mirror the writers with GetAttribute lookups by name. All four cast Model.Settings to
 * DataAccessModelSettings, so the model must carry settings of that type. Writing omits values
 * that are null, empty or at a fixed default, and reading changes a property only when its
 * attribute is found, so an omitted value keeps whatever the settings object held before the read.
 */
using System;
using System.Xml;
using System.Data;
using EntityDeveloper.Serialization;

namespace EntityDeveloper.DataAccess.Serialization {
	/// <summary>
	/// Declares no fields, so all state lives in the model's settings object, which each override
	/// reaches through the inherited Model property at the moment it runs.
	/// </summary>
	internal class DataAccessModelSettingsSerializer : ModelSettingsSerializer {

		/// <summary>
		/// Passes the model on to the base serializer unchanged; this class keeps no reference of
		/// its own.
		/// </summary>
		public DataAccessModelSettingsSerializer(ContextModel model) : base(model) {
		}

		/// <summary>
		/// Adds the two column-preservation flags to the attributes the base writes. Each flag is
		/// written only when it is false, so with both flags true the element carries only what the
		/// base writer added.
		/// </summary>
		protected override void WriteModelSettingsOptions(XmlTextWriter writer) {
            // Base attributes go first. Everything this override adds is an attribute on the same
            // open start tag, so writing a child element here would close that tag and make any
            // later attribute write fail.
            base.WriteModelSettingsOptions(writer);

            // Throws InvalidCastException if the model carries settings of another type; every
            // method of this serializer relies on the same cast.
            DataAccessModelSettings modelSettings = (DataAccessModelSettings)Model.Settings;

            // Only the false case is stored, as "False". The reader treats a missing attribute as
            // "leave unchanged", not as true, so the property keeps whatever value it had before
            // reading.
            if (!modelSettings.PreserveColumnDetails)
                writer.WriteAttributeString("PreserveColumnDetails", modelSettings.PreserveColumnDetails.ToString());
            
            // Same false-only rule as PreserveColumnDetails: false writes
            // PreserveColumnType="False", and true writes nothing.
            if (!modelSettings.PreserveColumnType)
                writer.WriteAttributeString("PreserveColumnType", modelSettings.PreserveColumnType.ToString());
		}

		/// <summary>
		/// Writes one Configuration element whose attributes hold each configuration value that is
		/// set, for example &lt;Configuration Driver="x" CommandTimeout="30" /&gt;. It opens and
		/// closes the element itself and writes no child nodes.
		/// </summary>
		protected override void WriteConfiguration(XmlTextWriter writer) {
			// Unlike WriteModelSettingsOptions, this override does not call its base method, so
			// the element and all of its attributes come from here alone.
			writer.WriteStartElement("Configuration");
			// Fetched once and reused for every attribute below; the cast throws if Model.Settings
			// is not DataAccessModelSettings.
			DataAccessConfigurationSettings configuration = ((DataAccessModelSettings)Model.Settings).ConfigurationSettings;
				// Two flags have fixed defaults built into their tests: GenerateXmlConfiguration
				// is written only when true, and EnableSaveConfiguration only when false. Every
				// other value is tested against null or empty instead.
				if (configuration.GenerateXmlConfiguration)
					writer.WriteAttributeString("GenerateXmlConfiguration", configuration.GenerateXmlConfiguration.ToString());
				// Always written as "False" when present. When ReadConfiguration finds no
				// EnableSaveConfiguration attribute, it leaves the property unchanged.
				if (!configuration.EnableSaveConfiguration)
					writer.WriteAttributeString("EnableSaveConfiguration", configuration.EnableSaveConfiguration.ToString());
				// String values use IsNullOrEmpty, so an empty Driver is dropped just like null,
				// and reading then leaves Driver at its prior value. Non-empty text is written
				// verbatim, and the writer escapes markup characters such as & and quotes.
				if (!string.IsNullOrEmpty(configuration.Driver))
					writer.WriteAttributeString("Driver", configuration.Driver);
				// Only null is skipped by this test. False and 0 pass it and are written, for
				// example DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns="False".
				if (configuration.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns != null)
					writer.WriteAttributeString("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns", configuration.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns.ToString());
				// Enum values are written with ToString, which gives the member name, or the
				// number if the value matches no named member. Enum.Parse on the read side accepts
				// either form.
				if (configuration.DefaultMappingCacheStrategy != null)
					writer.WriteAttributeString("DefaultMappingCacheStrategy", configuration.DefaultMappingCacheStrategy.ToString());
				if (configuration.DefaultMappingNullForeignKey != null)
					writer.WriteAttributeString("DefaultMappingNullForeignKey", configuration.DefaultMappingNullForeignKey.ToString());
				if (configuration.DefaultMappingOptimisticConcurrencyMode != null)
					writer.WriteAttributeString("DefaultMappingOptimisticConcurrencyMode", configuration.DefaultMappingOptimisticConcurrencyMode.ToString());
				if (configuration.DefaultMappingUseDelimitedSQL != null)
					writer.WriteAttributeString("DefaultMappingUseDelimitedSQL", configuration.DefaultMappingUseDelimitedSQL.ToString());
				if (configuration.DefaultMappingUseStoredProceduresForInsert != null)
					writer.WriteAttributeString("DefaultMappingUseStoredProceduresForInsert", configuration.DefaultMappingUseStoredProceduresForInsert.ToString());
				if (configuration.DefaultMappingUseStoredProceduresForUpdate != null)
					writer.WriteAttributeString("DefaultMappingUseStoredProceduresForUpdate", configuration.DefaultMappingUseStoredProceduresForUpdate.ToString());
				if (configuration.DefaultMappingUseStoredProceduresForDelete != null)
					writer.WriteAttributeString("DefaultMappingUseStoredProceduresForDelete", configuration.DefaultMappingUseStoredProceduresForDelete.ToString());
				// The Allow, Check and Close flags that follow repeat the null test. Each
				// attribute name here must match the string in ReadConfiguration exactly, because
				// GetAttribute matches names case-sensitively.
				if (configuration.AllowCascadeDelete != null)
					writer.WriteAttributeString("AllowCascadeDelete", configuration.AllowCascadeDelete.ToString());
				if (configuration.AllowNonNullableColumnsInTPTInheritance != null)
					writer.WriteAttributeString("AllowNonNullableColumnsInTPTInheritance", configuration.AllowNonNullableColumnsInTPTInheritance.ToString());
				if (configuration.AllowReadAfterDelete != null)
					writer.WriteAttributeString("AllowReadAfterDelete", configuration.AllowReadAfterDelete.ToString());
				if (configuration.AllowReadAfterDispose != null)
					writer.WriteAttributeString("AllowReadAfterDispose", configuration.AllowReadAfterDispose.ToString());
				// CacheReferenceType is read back as DataAccessCacheReferenceType, so the name
				// written here must still be a member of that enum when the file is loaded.
				if (configuration.CacheReferenceType != null)
					writer.WriteAttributeString("CacheReferenceType", configuration.CacheReferenceType.ToString());
				if (configuration.CheckObjectConsistencyOnCommit != null)
					writer.WriteAttributeString("CheckObjectConsistencyOnCommit", configuration.CheckObjectConsistencyOnCommit.ToString());
				if (configuration.CheckSchemaConsistencyOnStartup != null)
					writer.WriteAttributeString("CheckSchemaConsistencyOnStartup", configuration.CheckSchemaConsistencyOnStartup.ToString());
				// ClassBehavior is an enum setting, read back as DataAccessKind, not a flag.
				if (configuration.ClassBehavior != null)
					writer.WriteAttributeString("ClassBehavior", configuration.ClassBehavior.ToString());
				if (configuration.CloseDatabaseWithActiveTransactions != null)
					writer.WriteAttributeString("CloseDatabaseWithActiveTransactions", configuration.CloseDatabaseWithActiveTransactions.ToString());
				if (configuration.CloseScopesWithActiveTransaction != null)
					writer.WriteAttributeString("CloseScopesWithActiveTransaction", configuration.CloseScopesWithActiveTransaction.ToString());
				// Numbers are formatted by ToString and read back by int.Parse, and both follow
				// the current culture. A CommandTimeout of 30 becomes "30" and parses back to 30.
				if (configuration.CommandTimeout != null)
					writer.WriteAttributeString("CommandTimeout", configuration.CommandTimeout.ToString());
				if (configuration.CompiledQueryCacheSize != null)
					writer.WriteAttributeString("CompiledQueryCacheSize", configuration.CompiledQueryCacheSize.ToString());
				// Concurrency is read back as DataAccessTransactionMode, so its text is a member
				// name rather than True or False.
				if (configuration.Concurrency != null)
					writer.WriteAttributeString("Concurrency", configuration.Concurrency.ToString());
				if (configuration.DefaultStreamBufferSize != null)
					writer.WriteAttributeString("DefaultStreamBufferSize", configuration.DefaultStreamBufferSize.ToString());
				if (configuration.HasTempTables != null)
					writer.WriteAttributeString("HasTempTables", configuration.HasTempTables.ToString());
				if (configuration.InterceptDefaultFetchGroupFieldAccess != null)
					writer.WriteAttributeString("InterceptDefaultFetchGroupFieldAccess", configuration.InterceptDefaultFetchGroupFieldAccess.ToString());
				if (configuration.LikeWithEscape != null)
					writer.WriteAttributeString("LikeWithEscape", configuration.LikeWithEscape.ToString());
				// LockSqlSuffix is free SQL text stored in an attribute. It depends on the writer
				// to escape characters such as < and &, and on the reader to undo that escaping.
				if (!string.IsNullOrEmpty(configuration.LockSqlSuffix))
					writer.WriteAttributeString("LockSqlSuffix", configuration.LockSqlSuffix);
				if (configuration.LockTimeoutMSec != null)
					writer.WriteAttributeString("LockTimeoutMSec", configuration.LockTimeoutMSec.ToString());
				if (configuration.MediumTrust != null)
					writer.WriteAttributeString("MediumTrust", configuration.MediumTrust.ToString());
				if (configuration.NullsFirst != null)
					writer.WriteAttributeString("NullsFirst", configuration.NullsFirst.ToString());
				if (configuration.OnlyMetadata != null)
					writer.WriteAttributeString("OnlyMetadata", configuration.OnlyMetadata.ToString());
				if (configuration.ParallelFetchingEnabled != null)
					writer.WriteAttributeString("ParallelFetchingEnabled", configuration.ParallelFetchingEnabled.ToString());
				if (configuration.PerformanceCounter != null)
					writer.WriteAttributeString("PerformanceCounter", configuration.PerformanceCounter.ToString());
				// The name is saved independently of the PerformanceCounter flag above: it is
				// written whenever it is non-empty, whether or not the flag is set.
				if (!string.IsNullOrEmpty(configuration.PerformanceCounterName))
					writer.WriteAttributeString("PerformanceCounterName", configuration.PerformanceCounterName);
				if (configuration.PrepareCommands != null)
					writer.WriteAttributeString("PrepareCommands", configuration.PrepareCommands.ToString());
				if (configuration.ReadOnly != null)
					writer.WriteAttributeString("ReadOnly", configuration.ReadOnly.ToString());
				if (configuration.ReadWithoutTransactions != null)
					writer.WriteAttributeString("ReadWithoutTransactions", configuration.ReadWithoutTransactions.ToString());
				if (configuration.RequirePersistentClasses != null)
					writer.WriteAttributeString("RequirePersistentClasses", configuration.RequirePersistentClasses.ToString());
				if (configuration.RetainConnectionInOptimisticTransaction != null)
					writer.WriteAttributeString("RetainConnectionInOptimisticTransaction", configuration.RetainConnectionInOptimisticTransaction.ToString());
				if (configuration.ReturnNullForRowNotFound != null)
					writer.WriteAttributeString("ReturnNullForRowNotFound", configuration.ReturnNullForRowNotFound.ToString());
				if (configuration.ScopeImplementationPoolEnabled != null)
					writer.WriteAttributeString("ScopeImplementationPoolEnabled", configuration.ScopeImplementationPoolEnabled.ToString());
				if (configuration.ScopeImplementationPoolMaxIdle != null)
					writer.WriteAttributeString("ScopeImplementationPoolMaxIdle", configuration.ScopeImplementationPoolMaxIdle.ToString());
				if (configuration.StatementBatchingEnabled != null)
					writer.WriteAttributeString("StatementBatchingEnabled", configuration.StatementBatchingEnabled.ToString());
				if (configuration.StatementBatchingSize != null)
					writer.WriteAttributeString("StatementBatchingSize", configuration.StatementBatchingSize.ToString());
				if (configuration.StatementBatchingThreshold != null)
					writer.WriteAttributeString("StatementBatchingThreshold", configuration.StatementBatchingThreshold.ToString());
				if (configuration.SupportConcurrentThreadsInScope != null)
					writer.WriteAttributeString("SupportConcurrentThreadsInScope", configuration.SupportConcurrentThreadsInScope.ToString());
				if (configuration.UseUTCForAutoSetValues != null)
					writer.WriteAttributeString("UseUTCForAutoSetValues", configuration.UseUTCForAutoSetValues.ToString());
				if (configuration.UseUTCForReadValues != null)
					writer.WriteAttributeString("UseUTCForReadValues", configuration.UseUTCForReadValues.ToString());
				if (configuration.WriteArtificialTypesToDisk != null)
					writer.WriteAttributeString("WriteArtificialTypesToDisk", configuration.WriteArtificialTypesToDisk.ToString());
				// The cache group is written here, near the end, but ReadConfiguration reads it
				// early. Attribute order carries no meaning, because each attribute is looked up
				// by name.
				if (configuration.CacheQueryResults != null)
					writer.WriteAttributeString("CacheQueryResults", configuration.CacheQueryResults.ToString());
				if (configuration.CacheEnabled != null)
					writer.WriteAttributeString("CacheEnabled", configuration.CacheEnabled.ToString());
				if (configuration.CacheNumberOfObjects != null)
					writer.WriteAttributeString("CacheNumberOfObjects", configuration.CacheNumberOfObjects.ToString());
				if (configuration.CacheNumberOfObjectsPerQueryResults != null)
					writer.WriteAttributeString("CacheNumberOfObjectsPerQueryResults", configuration.CacheNumberOfObjectsPerQueryResults.ToString());
				if (configuration.CacheNumberOfQueryResults != null)
					writer.WriteAttributeString("CacheNumberOfQueryResults", configuration.CacheNumberOfQueryResults.ToString());
				if (configuration.CacheStrategy != null)
					writer.WriteAttributeString("CacheStrategy", configuration.CacheStrategy.ToString());
				// The Downloader group mixes flags, numbers and strings. DownloaderDateFormat and
				// DownloaderFilename follow the empty-skipping string rule, and the rest follow
				// the null rule.
				if (configuration.DownloaderAppend != null)
					writer.WriteAttributeString("DownloaderAppend", configuration.DownloaderAppend.ToString());
				if (!string.IsNullOrEmpty(configuration.DownloaderDateFormat))
					writer.WriteAttributeString("DownloaderDateFormat", configuration.DownloaderDateFormat);
				if (configuration.DownloaderEventBinary != null)
					writer.WriteAttributeString("DownloaderEventBinary", configuration.DownloaderEventBinary.ToString());
				if (configuration.DownloaderEventPollSeconds != null)
					writer.WriteAttributeString("DownloaderEventPollSeconds", configuration.DownloaderEventPollSeconds.ToString());
				if (configuration.DownloaderEventText != null)
					writer.WriteAttributeString("DownloaderEventText", configuration.DownloaderEventText.ToString());
				if (!string.IsNullOrEmpty(configuration.DownloaderFilename))
					writer.WriteAttributeString("DownloaderFilename", configuration.DownloaderFilename);
				if (configuration.DownloaderMaxFileSizeKB != null)
					writer.WriteAttributeString("DownloaderMaxFileSizeKB", configuration.DownloaderMaxFileSizeKB.ToString());
				if (configuration.DownloaderMetricBinary != null)
					writer.WriteAttributeString("DownloaderMetricBinary", configuration.DownloaderMetricBinary.ToString());
				if (configuration.DownloaderMetricPollSeconds != null)
					writer.WriteAttributeString("DownloaderMetricPollSeconds", configuration.DownloaderMetricPollSeconds.ToString());
				if (configuration.DownloaderNumberOfBackups != null)
					writer.WriteAttributeString("DownloaderNumberOfBackups", configuration.DownloaderNumberOfBackups.ToString());
				// Store capacities and the logging switches follow. LogEvents is read back as
				// DataAccessLoggingLevel, so it is written as an enum name here.
				if (configuration.EventStoreCapacity != null)
					writer.WriteAttributeString("EventStoreCapacity", configuration.EventStoreCapacity.ToString());
				if (configuration.LogErrorsToWindowsEventLog != null)
					writer.WriteAttributeString("LogErrorsToWindowsEventLog", configuration.LogErrorsToWindowsEventLog.ToString());
				if (configuration.LogEvents != null)
					writer.WriteAttributeString("LogEvents", configuration.LogEvents.ToString());
				if (configuration.LogEventsToSysOut != null)
					writer.WriteAttributeString("LogEventsToSysOut", configuration.LogEventsToSysOut.ToString());
				if (configuration.LogEventsToTrace != null)
					writer.WriteAttributeString("LogEventsToTrace", configuration.LogEventsToTrace.ToString());
				if (configuration.MetricStoreCapacity != null)
					writer.WriteAttributeString("MetricStoreCapacity", configuration.MetricStoreCapacity.ToString());
				if (configuration.MetricStoreSnapshotInterval != null)
					writer.WriteAttributeString("MetricStoreSnapshotInterval", configuration.MetricStoreSnapshotInterval.ToString());
				// StackTrace is stored as "True" or "False" when set, like the other flags.
				if (configuration.StackTrace != null)
					writer.WriteAttributeString("StackTrace", configuration.StackTrace.ToString());
				// In the connection pool group, ConnectionPoolInitSQL is text written verbatim,
				// ConnectionPoolIsolationLevel and ConnectionPoolType are enums, and the rest are
				// numbers or flags.
				if (configuration.ConnectionPoolActiveConnectionTimeout != null)
					writer.WriteAttributeString("ConnectionPoolActiveConnectionTimeout", configuration.ConnectionPoolActiveConnectionTimeout.ToString());
				if (configuration.ConnectionPoolBlockWhenFull != null)
					writer.WriteAttributeString("ConnectionPoolBlockWhenFull", configuration.ConnectionPoolBlockWhenFull.ToString());
				if (!string.IsNullOrEmpty(configuration.ConnectionPoolInitSQL))
					writer.WriteAttributeString("ConnectionPoolInitSQL", configuration.ConnectionPoolInitSQL);
				// Written as a System.Data.IsolationLevel name, for example "ReadCommitted", which
				// Enum.Parse turns back into the same member.
				if (configuration.ConnectionPoolIsolationLevel != null)
					writer.WriteAttributeString("ConnectionPoolIsolationLevel", configuration.ConnectionPoolIsolationLevel.ToString());
				if (configuration.ConnectionPoolMaxActive != null)
					writer.WriteAttributeString("ConnectionPoolMaxActive", configuration.ConnectionPoolMaxActive.ToString());
				// ConnectionPoolType is written even when no IntegratedPool value is set; none of
				// the tests here depend on each other.
				if (configuration.ConnectionPoolType != null)
					writer.WriteAttributeString("ConnectionPoolType", configuration.ConnectionPoolType.ToString());
				if (configuration.ConnectionPoolReserved != null)
					writer.WriteAttributeString("ConnectionPoolReserved", configuration.ConnectionPoolReserved.ToString());
				// Each IntegratedPool value is saved whenever it is set, whatever
				// ConnectionPoolType holds.
				if (configuration.IntegratedPoolConnectRetryCount != null)
					writer.WriteAttributeString("IntegratedPoolConnectRetryCount", configuration.IntegratedPoolConnectRetryCount.ToString());
				if (configuration.IntegratedPoolConnectRetryIntervalMSec != null)
					writer.WriteAttributeString("IntegratedPoolConnectRetryIntervalMSec", configuration.IntegratedPoolConnectRetryIntervalMSec.ToString());
				if (configuration.IntegratedPoolMaxConnectionAge != null)
					writer.WriteAttributeString("IntegratedPoolMaxConnectionAge", configuration.IntegratedPoolMaxConnectionAge.ToString());
				if (configuration.IntegratedPoolMaxIdle != null)
					writer.WriteAttributeString("IntegratedPoolMaxIdle", configuration.IntegratedPoolMaxIdle.ToString());
				if (configuration.IntegratedPoolMinIdle != null)
					writer.WriteAttributeString("IntegratedPoolMinIdle", configuration.IntegratedPoolMinIdle.ToString());
				if (configuration.IntegratedPoolPreparedStatementCacheEnabled != null)
					writer.WriteAttributeString("IntegratedPoolPreparedStatementCacheEnabled", configuration.IntegratedPoolPreparedStatementCacheEnabled.ToString());
				if (configuration.IntegratedPoolPreparedStatementCacheMax != null)
					writer.WriteAttributeString("IntegratedPoolPreparedStatementCacheMax", configuration.IntegratedPoolPreparedStatementCacheMax.ToString());
				if (configuration.IntegratedPoolTestInterval != null)
					writer.WriteAttributeString("IntegratedPoolTestInterval", configuration.IntegratedPoolTestInterval.ToString());
				if (configuration.IntegratedPoolTestOnAlloc != null)
					writer.WriteAttributeString("IntegratedPoolTestOnAlloc", configuration.IntegratedPoolTestOnAlloc.ToString());
				if (configuration.IntegratedPoolTestOnException != null)
					writer.WriteAttributeString("IntegratedPoolTestOnException", configuration.IntegratedPoolTestOnException.ToString());
				if (configuration.IntegratedPoolTestOnRelease != null)
					writer.WriteAttributeString("IntegratedPoolTestOnRelease", configuration.IntegratedPoolTestOnRelease.ToString());
				if (configuration.IntegratedPoolTestWhenIdle != null)
					writer.WriteAttributeString("IntegratedPoolTestWhenIdle", configuration.IntegratedPoolTestWhenIdle.ToString());
				if (!string.IsNullOrEmpty(configuration.IntegratedPoolValidateSQL))
					writer.WriteAttributeString("IntegratedPoolValidateSQL", configuration.IntegratedPoolValidateSQL);
				// The HighLowGenerator settings end the element. The table name and the two column
				// names are strings under the empty-skipping rule,
				// HighLowGeneratorKeyColumnOpenAccessType is an enum, and the rest are numbers and
				// flags.
				if (configuration.HighLowGeneratorCreateTable != null)
					writer.WriteAttributeString("HighLowGeneratorCreateTable", configuration.HighLowGeneratorCreateTable.ToString());
				if (configuration.HighLowGeneratorGrabSize != null)
					writer.WriteAttributeString("HighLowGeneratorGrabSize", configuration.HighLowGeneratorGrabSize.ToString());
				if (configuration.HighLowGeneratorIgnoreMissingTables != null)
					writer.WriteAttributeString("HighLowGeneratorIgnoreMissingTables", configuration.HighLowGeneratorIgnoreMissingTables.ToString());
				// A length of 0 is written as "0", since only null is skipped.
				if (configuration.HighLowGeneratorKeyColumnLength != null)
					writer.WriteAttributeString("HighLowGeneratorKeyColumnLength", configuration.HighLowGeneratorKeyColumnLength.ToString());
				if (!string.IsNullOrEmpty(configuration.HighLowGeneratorKeyColumnName))
					writer.WriteAttributeString("HighLowGeneratorKeyColumnName", configuration.HighLowGeneratorKeyColumnName);
				// Read back as DataAccessType, even though the attribute name says OpenAccessType;
				// the writer's and the reader's spellings must stay identical.
				if (configuration.HighLowGeneratorKeyColumnOpenAccessType != null)
					writer.WriteAttributeString("HighLowGeneratorKeyColumnOpenAccessType", configuration.HighLowGeneratorKeyColumnOpenAccessType.ToString());
				if (configuration.HighLowGeneratorStart != null)
					writer.WriteAttributeString("HighLowGeneratorStart", configuration.HighLowGeneratorStart.ToString());
				if (!string.IsNullOrEmpty(configuration.HighLowGeneratorTableName))
					writer.WriteAttributeString("HighLowGeneratorTableName", configuration.HighLowGeneratorTableName);
				if (!string.IsNullOrEmpty(configuration.HighLowGeneratorValueColumnName))
					writer.WriteAttributeString("HighLowGeneratorValueColumnName", configuration.HighLowGeneratorValueColumnName);
			// Closes Configuration. No content was written between the start and end calls, so
			// XmlTextWriter emits it as a self-closing tag.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Mirrors WriteModelSettingsOptions: it reads the two column-preservation flags from the
		/// element the reader is on and leaves each one unchanged when its attribute is missing.
		/// </summary>
		protected override void ReadModelSettingsOptions(XmlTextReader reader) {
            // Base attributes are read first, matching the write side, where the base wrote first.
            base.ReadModelSettingsOptions(reader);
            // The same cast as on the write side; settings of any other type throw
            // InvalidCastException.
            DataAccessModelSettings modelSettings = (DataAccessModelSettings)Model.Settings;

            // Unlike ReadConfiguration, this checks only for null. An attribute written as
            // PreserveColumnDetails="" reaches bool.Parse and raises FormatException. "False",
            // "false" and " true " all parse, because bool.Parse ignores case and surrounding
            // whitespace.
            string value = reader.GetAttribute("PreserveColumnDetails");
            if (value != null)
                modelSettings.PreserveColumnDetails = bool.Parse(value);

            // Same null-only test for PreserveColumnType: a stored "False" sets it to false, and
            // absence keeps the current value.
            value = reader.GetAttribute("PreserveColumnType");
            if (value != null)
                modelSettings.PreserveColumnType = bool.Parse(value);
		}

		/// <summary>
		/// Loads the Configuration element's attributes back into the configuration settings.
		/// GetAttribute only inspects the current node, so the caller must have the reader
		/// positioned on that element. Each value is looked up by name, assigned only when present
		/// and non-empty, and either copied as text or parsed with bool.Parse, int.Parse or
		/// Enum.Parse.
		/// </summary>
		protected override void ReadConfiguration(XmlTextReader reader) {
			// The same object WriteConfiguration reads from. Properties with no matching attribute
			// keep whatever they held before this call.
			DataAccessConfigurationSettings configuration = ((DataAccessModelSettings)Model.Settings).ConfigurationSettings;
			// Reused for every lookup. Each step overwrites it before testing it, so no earlier
			// value carries over into the next property.
			string attrValue;
			attrValue = reader.GetAttribute("GenerateXmlConfiguration");
			// A missing or empty attribute both mean "not set", which matches the writer, since it
			// never writes an empty value. Malformed text such as "yes" makes bool.Parse throw
			// FormatException, which stops the read part-way and leaves the earlier properties
			// already assigned.
			if (!string.IsNullOrEmpty(attrValue))
				configuration.GenerateXmlConfiguration = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("EnableSaveConfiguration");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.EnableSaveConfiguration = bool.Parse(attrValue);
			// Driver and the other string settings are assigned exactly as the reader returns
			// them, with XML escapes already undone.
			attrValue = reader.GetAttribute("Driver");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.Driver = attrValue;
			attrValue = reader.GetAttribute("DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingAlwaysCreateIndexOnJoinTableValueColumns = bool.Parse(attrValue);
			// Enum.Parse is case-sensitive here and accepts a member name or a number. A name that
			// is not a member of DataAccessCacheStrategy throws ArgumentException. The cast is
			// needed because Enum.Parse returns object.
			attrValue = reader.GetAttribute("DefaultMappingCacheStrategy");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingCacheStrategy = (DataAccessCacheStrategy)Enum.Parse(typeof(DataAccessCacheStrategy), attrValue);
			attrValue = reader.GetAttribute("DefaultMappingNullForeignKey");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingNullForeignKey = bool.Parse(attrValue);
			// DefaultMappingOptimisticConcurrencyMode parses into DataAccessConcurrencyMode, which
			// is a different enum from the DataAccessTransactionMode used for Concurrency below.
			attrValue = reader.GetAttribute("DefaultMappingOptimisticConcurrencyMode");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingOptimisticConcurrencyMode = (DataAccessConcurrencyMode)Enum.Parse(typeof(DataAccessConcurrencyMode), attrValue);
			attrValue = reader.GetAttribute("DefaultMappingUseDelimitedSQL");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingUseDelimitedSQL = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DefaultMappingUseStoredProceduresForInsert");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingUseStoredProceduresForInsert = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DefaultMappingUseStoredProceduresForUpdate");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingUseStoredProceduresForUpdate = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DefaultMappingUseStoredProceduresForDelete");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultMappingUseStoredProceduresForDelete = bool.Parse(attrValue);
			// The cache group is read here, earlier than it is written. Because GetAttribute finds
			// attributes by name, the read order and the write order need not match.
			attrValue = reader.GetAttribute("CacheQueryResults");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheQueryResults = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("CacheEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheEnabled = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("CacheEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheEnabled = bool.Parse(attrValue);
			// int.Parse follows the current culture, as the writer's ToString does. A value
			// outside the int range, for example "3000000000", throws OverflowException.
			attrValue = reader.GetAttribute("CacheNumberOfObjects");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheNumberOfObjects = int.Parse(attrValue);
			attrValue = reader.GetAttribute("CacheNumberOfObjectsPerQueryResults");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheNumberOfObjectsPerQueryResults = int.Parse(attrValue);
			attrValue = reader.GetAttribute("CacheNumberOfQueryResults");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheNumberOfQueryResults = int.Parse(attrValue);
			attrValue = reader.GetAttribute("CacheStrategy");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheStrategy = (DataAccessCacheStrategy)Enum.Parse(typeof(DataAccessCacheStrategy), attrValue);
			attrValue = reader.GetAttribute("AllowCascadeDelete");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.AllowCascadeDelete = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("AllowNonNullableColumnsInTPTInheritance");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.AllowNonNullableColumnsInTPTInheritance = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("AllowReadAfterDelete");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.AllowReadAfterDelete = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("AllowReadAfterDispose");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.AllowReadAfterDispose = bool.Parse(attrValue);
			// CacheReferenceType parses into DataAccessCacheReferenceType; the stored text is the
			// name ToString produced when the file was written.
			attrValue = reader.GetAttribute("CacheReferenceType");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CacheReferenceType = (DataAccessCacheReferenceType)Enum.Parse(typeof(DataAccessCacheReferenceType), attrValue);
			attrValue = reader.GetAttribute("CheckObjectConsistencyOnCommit");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CheckObjectConsistencyOnCommit = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("CheckSchemaConsistencyOnStartup");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CheckSchemaConsistencyOnStartup = bool.Parse(attrValue);
			// ClassBehavior parses into DataAccessKind, so its text must name a member of that
			// enum or be a number.
			attrValue = reader.GetAttribute("ClassBehavior");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ClassBehavior = (DataAccessKind)Enum.Parse(typeof(DataAccessKind), attrValue);
			attrValue = reader.GetAttribute("CloseDatabaseWithActiveTransactions");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CloseDatabaseWithActiveTransactions = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("CloseScopesWithActiveTransaction");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CloseScopesWithActiveTransaction = bool.Parse(attrValue);
			// "30" becomes 30. No range check is made here, so "-1" is assigned as -1.
			attrValue = reader.GetAttribute("CommandTimeout");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CommandTimeout = int.Parse(attrValue);
			attrValue = reader.GetAttribute("CompiledQueryCacheSize");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.CompiledQueryCacheSize = int.Parse(attrValue);
			// Concurrency parses into DataAccessTransactionMode, not into a bool.
			attrValue = reader.GetAttribute("Concurrency");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.Concurrency = (DataAccessTransactionMode)Enum.Parse(typeof(DataAccessTransactionMode), attrValue);
			attrValue = reader.GetAttribute("DefaultStreamBufferSize");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DefaultStreamBufferSize = int.Parse(attrValue);
			attrValue = reader.GetAttribute("HasTempTables");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HasTempTables = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("InterceptDefaultFetchGroupFieldAccess");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.InterceptDefaultFetchGroupFieldAccess = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("LikeWithEscape");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LikeWithEscape = bool.Parse(attrValue);
			// LockSqlSuffix is taken as raw text with no parsing. An empty attribute leaves the
			// previous suffix in place rather than clearing it.
			attrValue = reader.GetAttribute("LockSqlSuffix");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LockSqlSuffix = attrValue;
			// LockTimeoutMSec goes through int.Parse; "0" is accepted and assigned, because only
			// missing or empty text is skipped.
			attrValue = reader.GetAttribute("LockTimeoutMSec");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LockTimeoutMSec = int.Parse(attrValue);
			attrValue = reader.GetAttribute("MediumTrust");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.MediumTrust = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("NullsFirst");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.NullsFirst = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("OnlyMetadata");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.OnlyMetadata = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("ParallelFetchingEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ParallelFetchingEnabled = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("PerformanceCounter");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.PerformanceCounter = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("PerformanceCounterName");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.PerformanceCounterName = attrValue;
			attrValue = reader.GetAttribute("PrepareCommands");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.PrepareCommands = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("ReadOnly");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ReadOnly = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("ReadWithoutTransactions");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ReadWithoutTransactions = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("RequirePersistentClasses");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.RequirePersistentClasses = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("RetainConnectionInOptimisticTransaction");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.RetainConnectionInOptimisticTransaction = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("ReturnNullForRowNotFound");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ReturnNullForRowNotFound = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("ScopeImplementationPoolEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ScopeImplementationPoolEnabled = bool.Parse(attrValue);
			// ScopeImplementationPoolMaxIdle is numeric, while ScopeImplementationPoolEnabled
			// above is a flag. They are read independently, so either can be set without the
			// other.
			attrValue = reader.GetAttribute("ScopeImplementationPoolMaxIdle");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ScopeImplementationPoolMaxIdle = int.Parse(attrValue);
			attrValue = reader.GetAttribute("StatementBatchingEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.StatementBatchingEnabled = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("StatementBatchingSize");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.StatementBatchingSize = int.Parse(attrValue);
			attrValue = reader.GetAttribute("StatementBatchingThreshold");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.StatementBatchingThreshold = int.Parse(attrValue);
			attrValue = reader.GetAttribute("SupportConcurrentThreadsInScope");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.SupportConcurrentThreadsInScope = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("UseUTCForAutoSetValues");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.UseUTCForAutoSetValues = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("UseUTCForReadValues");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.UseUTCForReadValues = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("WriteArtificialTypesToDisk");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.WriteArtificialTypesToDisk = bool.Parse(attrValue);
			// In the Downloader group, strings are copied, flags go through bool.Parse, and
			// intervals, sizes and counts go through int.Parse.
			attrValue = reader.GetAttribute("DownloaderAppend");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderAppend = bool.Parse(attrValue);
			// A date format string is copied as is; it is not checked against any date here.
			attrValue = reader.GetAttribute("DownloaderDateFormat");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderDateFormat = attrValue;
			attrValue = reader.GetAttribute("DownloaderEventBinary");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderEventBinary = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderEventPollSeconds");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderEventPollSeconds = int.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderEventText");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderEventText = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderFilename");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderFilename = attrValue;
			attrValue = reader.GetAttribute("DownloaderMaxFileSizeKB");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderMaxFileSizeKB = int.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderMetricBinary");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderMetricBinary = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderMetricPollSeconds");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderMetricPollSeconds = int.Parse(attrValue);
			attrValue = reader.GetAttribute("DownloaderNumberOfBackups");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.DownloaderNumberOfBackups = int.Parse(attrValue);
			attrValue = reader.GetAttribute("EventStoreCapacity");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.EventStoreCapacity = int.Parse(attrValue);
			attrValue = reader.GetAttribute("LogErrorsToWindowsEventLog");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LogErrorsToWindowsEventLog = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("LogEvents");
			// LogEvents is read as a DataAccessLoggingLevel enum, not a bool, so a stored "True"
			// throws here unless that enum has a member with that name.
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LogEvents = (DataAccessLoggingLevel)Enum.Parse(typeof(DataAccessLoggingLevel), attrValue);
			attrValue = reader.GetAttribute("LogEventsToSysOut");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LogEventsToSysOut = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("LogEventsToTrace");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.LogEventsToTrace = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("MetricStoreCapacity");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.MetricStoreCapacity = int.Parse(attrValue);
			attrValue = reader.GetAttribute("MetricStoreSnapshotInterval");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.MetricStoreSnapshotInterval = int.Parse(attrValue);
			attrValue = reader.GetAttribute("StackTrace");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.StackTrace = bool.Parse(attrValue);
			// ConnectionPoolActiveConnectionTimeout goes through int.Parse like the other numbers,
			// so "30" becomes 30.
			attrValue = reader.GetAttribute("ConnectionPoolActiveConnectionTimeout");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolActiveConnectionTimeout = int.Parse(attrValue);
			attrValue = reader.GetAttribute("ConnectionPoolBlockWhenFull");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolBlockWhenFull = bool.Parse(attrValue);
			// ConnectionPoolInitSQL is stored exactly as the reader returns it; no trimming or
			// checking of the SQL happens here.
			attrValue = reader.GetAttribute("ConnectionPoolInitSQL");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolInitSQL = attrValue;
			// The fully qualified name pins this to the System.Data enum. Values such as
			// "ReadCommitted" or "Serializable" parse to the matching member.
			attrValue = reader.GetAttribute("ConnectionPoolIsolationLevel");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolIsolationLevel = (System.Data.IsolationLevel)Enum.Parse(typeof(System.Data.IsolationLevel), attrValue);
			attrValue = reader.GetAttribute("ConnectionPoolMaxActive");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolMaxActive = int.Parse(attrValue);
			// ConnectionPoolType parses into DataAccessConnectionPoolType and is read
			// independently of the IntegratedPool values that follow.
			attrValue = reader.GetAttribute("ConnectionPoolType");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolType = (DataAccessConnectionPoolType)Enum.Parse(typeof(DataAccessConnectionPoolType), attrValue);
			attrValue = reader.GetAttribute("ConnectionPoolReserved");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.ConnectionPoolReserved = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolConnectRetryCount");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolConnectRetryCount = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolConnectRetryIntervalMSec");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolConnectRetryIntervalMSec = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolMaxConnectionAge");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolMaxConnectionAge = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolMaxIdle");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolMaxIdle = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolMinIdle");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolMinIdle = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolPreparedStatementCacheEnabled");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolPreparedStatementCacheEnabled = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolPreparedStatementCacheMax");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolPreparedStatementCacheMax = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolTestInterval");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolTestInterval = int.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolTestOnAlloc");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolTestOnAlloc = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolTestOnException");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolTestOnException = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolTestOnRelease");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolTestOnRelease = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("IntegratedPoolTestWhenIdle");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolTestWhenIdle = bool.Parse(attrValue);
			// IntegratedPoolValidateSQL is raw SQL text copied unchanged, under the same
			// empty-skipping rule as the other strings.
			attrValue = reader.GetAttribute("IntegratedPoolValidateSQL");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.IntegratedPoolValidateSQL = attrValue;
			attrValue = reader.GetAttribute("HighLowGeneratorCreateTable");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorCreateTable = bool.Parse(attrValue);
			// HighLowGeneratorGrabSize goes through int.Parse; text such as "10" becomes 10.
			attrValue = reader.GetAttribute("HighLowGeneratorGrabSize");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorGrabSize = int.Parse(attrValue);
			attrValue = reader.GetAttribute("HighLowGeneratorIgnoreMissingTables");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorIgnoreMissingTables = bool.Parse(attrValue);
			attrValue = reader.GetAttribute("HighLowGeneratorKeyColumnLength");
			// "0" is accepted and assigned, because only missing or empty text is skipped.
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorKeyColumnLength = int.Parse(attrValue);
			attrValue = reader.GetAttribute("HighLowGeneratorKeyColumnName");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorKeyColumnName = attrValue;
			attrValue = reader.GetAttribute("HighLowGeneratorKeyColumnOpenAccessType");
			// Parses into DataAccessType. The attribute name
			// HighLowGeneratorKeyColumnOpenAccessType must match the writer's spelling exactly, or
			// the value is silently left unchanged.
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorKeyColumnOpenAccessType = (DataAccessType)Enum.Parse(typeof(DataAccessType), attrValue);
			// HighLowGeneratorStart goes through int.Parse like the other HighLowGenerator
			// numbers.
			attrValue = reader.GetAttribute("HighLowGeneratorStart");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorStart = int.Parse(attrValue);
			attrValue = reader.GetAttribute("HighLowGeneratorTableName");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorTableName = attrValue;
			// This is the last lookup. GetAttribute never moves the reader, so the method returns
			// with the reader still on the node it was given.
			attrValue = reader.GetAttribute("HighLowGeneratorValueColumnName");
			if (!string.IsNullOrEmpty(attrValue))
				configuration.HighLowGeneratorValueColumnName = attrValue;
		}
	}
}
