/*
 * Streams rows into Salesforce through the bulk API as a sequence of batches within a single job,
 * then waits for the server to finish them and exposes per-record outcomes. Open resolves the
 * loader columns into bulk column descriptors, picks the external-id column, looks up an
 * assignment rule when asked, creates the job and starts the first batch writer. Callers then fill
 * the current row with SetValue and commit it with NextRow, which cuts a new batch when a row
 * count, byte size or repeated external-id value demands it. Close submits the last batch, closes
 * the job and polls until no batch is queued or running; GetResults and GetIDs are meant to be
 * called after that.
 */
using Devart.Common;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Threading;
using Devart.Data.Salesforce;
using System.Data;
using Devart.Data.Salesforce.Bulk;
using Devart.Data.Internal.PartnerService;

namespace Devart.Data.Salesforce
{
    /// <summary>
    /// Loads data to a Salesforce table in batches.
    /// </summary>
    [ToolboxItem(true)]
    [DesignerSerializer("Devart.Data.Salesforce.Design.SalesforceLoaderSerializer, Devart.Data.Salesforce.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [ToolboxBitmap(typeof(SalesforceLoader), "Images.SalesforceLoader.bmp")]
    [ResourceKey("DbLoader_Description")]
    [Designer("Devart.Data.Salesforce.Design.SalesforceLoaderDesigner, Devart.Data.Salesforce.Design")]
    public sealed class SalesforceLoader : DbLoader
    {
        /// <summary>
        /// Row count at which NextRow submits a batch unless BatchSize is changed.
        /// </summary>
        private const int DEFAULT_BATCH_SIZE = 5000;
        /// <summary>
        /// Milliseconds that Close sleeps between status polls.
        /// </summary>
        private const int DEFAULT_UPDATE_STATUS_INTERVAL = 1000;
        private const int DEFAULT_MAX_BUFFER_SIZE = 10485760; //10 * 1024 * 1024

        private int _batchSize = DEFAULT_BATCH_SIZE;
        private int _updateStatusInterval = DEFAULT_UPDATE_STATUS_INTERVAL;
        /// <summary>
        /// Position in Columns of the first column marked ExternalId, or -1 when none is, which
        /// disables the repeated-value check in NextRow.
        /// </summary>
        private int _externalIdIdx;
        /// <summary>
        /// External-id values already written to the current batch; created in Open only when an
        /// external-id column exists, otherwise it stays null.
        /// </summary>
        private HashSet<object> _externalIds;
        private bool _parallelBatchProcessing = true;
        private SalesforceLoaderMode _mode = SalesforceLoaderMode.Insert;
        /// <summary>
        /// Bulk API handle taken from the connection in Open or CreateColumns; GetResults and
        /// GetIDs treat null as never opened.
        /// </summary>
        private BulkApi _socker;
        private BulkJob _sfJob;
        /// <summary>
        /// Writer for the batch being filled; replaced by a fresh one after each submission.
        /// </summary>
        private BulkXmlWriter _batch;
        /// <summary>
        /// Submitted batches with their row counts, in submission order; GetResults and GetIDs rely
        /// on this order to place each record's outcome at its row position.
        /// </summary>
        private List<BatchEntry> _sfBatches;
        /// <summary>
        /// Values for the row being built, indexed like Columns and reset after each NextRow.
        /// </summary>
        private BulkValue[] _rec;
        /// <summary>
        /// Rows written to the current batch writer; zero means nothing is pending.
        /// </summary>
        private int _batchCount;
        /// <summary>
        /// Rows accepted by NextRow since Open across all batches; it sizes the arrays returned by
        /// GetResults and GetIDs.
        /// </summary>
        private int _recCount;
        /// <summary>
        /// Bulk column descriptors built in Open, one per loader column in the same order, passed
        /// to every batch writer.
        /// </summary>
        private BulkColumn[] _sfBatchStates;
        private string _assignmentRuleId;

        /// <summary>
        /// Initializes an instance of the <see cref="T:Devart.Data.Salesforce.SalesforceLoader"/> class.
        /// </summary>
        public SalesforceLoader()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="T:Devart.Data.Salesforce.SalesforceLoader"/> class with the specified table name.
        /// </summary>
        /// <param name="tableName">
        /// A <see cref="T:System.String"/> that specifies the name of a table in the Salesforce database.
        /// </param>
        public SalesforceLoader(string tableName)
            : this(tableName, null)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="T:Devart.Data.Salesforce.SalesforceLoader"/> class with the specified table name and <see cref="T:Devart.Data.Salesforce.SalesforceConnection"/> object.
        /// </summary>
        /// <param name="tableName">
        /// A <see cref="T:System.String"/> that represents the table name.
        /// </param>
        /// <param name="connection">
        /// An object of a <see cref="T:Devart.Data.Salesforce.SalesforceConnection"/> class that represents a connection.
        /// </param>
        public SalesforceLoader(string tableName, SalesforceConnection connection)
        {
            // Sets the base field directly rather than through BufferSize, so the range check in
            // that setter is not run here.
            loaderBufferSize = DEFAULT_MAX_BUFFER_SIZE;

            TableName = tableName;
            Connection = connection;
        }

        /// <summary>
        /// Represents an operation which the SalesforceLoader instance performs when calling the Close method and sending data to a server. The default mode is Insert.
        /// </summary>
        [ResourceKey("SalesforceLoader_Mode")]
        [DefaultValue(SalesforceLoaderMode.Insert)]
        [Category("Options")]
        public SalesforceLoaderMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                CheckPropertyChanging("Mode");
                _mode = value;
            }
        }

        /// <summary>
        /// Represents the number of rows to send to a server at a time. The default value is 5000.
        /// </summary>
        [ResourceKey("SalesforceLoader_BatchSize")]
        [DefaultValue(DEFAULT_BATCH_SIZE)]
        [Category("Options")]
        public int BatchSize
        {
            get
            {
                return _batchSize;
            }
            set
            {
                CheckPropertyChanging("BatchSize");
                _batchSize = value;
            }
        }

        /// <summary>
        /// Specifies the interval between requests to Salesforce for batch processing status. The default value is 1000.
        /// </summary>
        [ResourceKey("SalesforceLoader_UpdateStatusInterval")]
        [DefaultValue(DEFAULT_UPDATE_STATUS_INTERVAL)]
        [Category("Options")]
        public int UpdateStatusInterval
        {
            get { return _updateStatusInterval; }
            set
            {
                CheckPropertyChanging("UpdateStatusInterval");
                _updateStatusInterval = value;
            }
        }

        /// <summary>
        /// Specifies the mode of batch processing. False value specify to process batches in serial mode. The default value is True.
        /// </summary>
        [ResourceKey("SalesforceLoader_ParallelBatchProcessing")]
        [DefaultValue(true)]
        [Category("Options")]
        public bool ParallelBatchProcessing
        {
            get { return _parallelBatchProcessing; }
            set
            {
                CheckPropertyChanging("ParallelBatchProcessing");
                _parallelBatchProcessing = value;
            }
        }

        /// <summary>
        /// Specifies whether to insert records with AssignmentRule (Lead and Case only). Should contains value of custom assinment rule Id.
        /// </summary>
        [ResourceKey("SalesforceLoader_AssignmentRuleId")]
        [Category("Options")]
        public string AssignmentRuleId
        {
            get { return _assignmentRuleId; }
            set
            {
                CheckPropertyChanging("AssignmentRuleId");
                _assignmentRuleId = value;
            }

        }

        /// <summary>
        /// Represents the collection of loader columns.
        /// </summary>
        [ResourceKey("DbLoader_Columns")]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public new SalesforceLoaderColumnCollection Columns
        { get { return (SalesforceLoaderColumnCollection)base.Columns; } }

        /// <summary>
        /// Represents the connection to the database.
        /// </summary>
        [ResourceKey("DbLoader_Connection")]
        [Category("Behavior")]
        [TypeConverter("Devart.Common.Design.ParentTypeConverter, Devart.Data.Design")]
        [MergableProperty(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Devart.Data.Salesforce.Design.SalesforceConnectionEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public new SalesforceConnection Connection
        {
            get { return (SalesforceConnection)base.Connection; }
            set
            {
                CheckPropertyChanging("Connection");
                base.Connection = value;
            }
        }

        /// <summary>
        /// Represents the table name.
        /// </summary>
        [ResourceKey("DbLoader_TableName")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Devart.Data.Salesforce.Design.SalesforceTableNameEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Category("Data")]
        public new string TableName
        {
            get { return base.TableName; }
            set
            {
                CheckPropertyChanging("TableName");
                base.TableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of buffer which SalesforceLoader uses to transfer data to a server.
        /// The maximum buffer size is 10485760 bytes (10Mb).
        /// </summary>
        [DefaultValue(DEFAULT_MAX_BUFFER_SIZE)]
        [ResourceKey("DbLoader_BufferSize")]
        [Category("Options")]
        public new int BufferSize
        {
            get { return base.BufferSize; }
            set
            {
                CheckPropertyChanging("BufferSize");
                // Setting the current value does nothing and skips validation; any other value
                // must lie between 1 and 10485760 bytes or the setter throws.
                if (value != BufferSize)
                {
                    if (value > DEFAULT_MAX_BUFFER_SIZE || value < 1)
                        throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_InvalidBufferSize"));

                    base.BufferSize = value;
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Close runs before the references are dropped; base.Dispose still runs in the
                    // finally block even if Close throws.
                    Close();
                    _socker = null;
                    _sfJob = null;
                    _batch = null;
                    _sfBatches = null;
                    _rec = null;
                    _sfBatchStates = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        protected override string QuoteIfNeed(string name)
        {
            return NameQuoting.QuoteIfNeed(name);
        }


        protected override string UnQuote(string name)
        {
            return NameQuoting.UnquoteIfNeed(name);
        }

        /// <summary>
        /// Opens the object. This method overrides the DbLoader.Open method.
        /// </summary>
        public override void Open()
        {
            // A second Open while already open does nothing.
            if (isOpened)
                return;

            CheckTableName();
            CheckConnection();

            ProductLicense.Check(2);

            // Read-only connections are refused before any bulk call is made.
            if (((ConnectionSettings)Connection.ConnectionOptions).IsReadOnly())
                throw new InvalidOperationException(CoreStrings.GetString("Loader_ReadonlySource"));

            _socker = Connection.GetInnerConnection().GetBulkApi();
            // With no columns defined and a non-proxy bulk API, columns are generated from the
            // table's insertable fields; through a proxy the collection is used as it is, even
            // when empty.
            if (Columns.Count == 0 && !_socker.IsBulkApiProxy())
                CreateColumns();

            var objName = TableName;
            string externalIdName = null;

            // Reset on each Open so an earlier run's external-id column does not carry over.
            _externalIdIdx = -1;

            if (_socker.IsBulkApiProxy())
            {
                // Proxy branch: descriptors are built from the loader column settings alone, with
                // no metadata lookup and no upsert validation.
                _sfBatchStates = new BulkColumn[Columns.Count];
                for (int i = 0; i < _sfBatchStates.Length; i++)
                {
                    var sfCol = Columns[i];

                    // Only the first column marked ExternalId counts; later ones are treated as
                    // ordinary columns.
                    if (string.IsNullOrEmpty(externalIdName) && sfCol.ExternalId)
                    {
                        externalIdName = sfCol.Name;
                        _externalIdIdx = i;
                    }

                    if (sfCol.IsReference)
                    {
                        _sfBatchStates[i] = new BulkColumn(sfCol.Name, sfCol.SalesforceType
                            , sfCol.ReferencedTable, sfCol.ReferencedColumn, sfCol.IsPolymorphicReference);
                    }
                    else
                        _sfBatchStates[i] = new BulkColumn(sfCol.Name, sfCol.SalesforceType);
                }
            }
            else
            {
                // Direct branch: each column name is resolved against the object's metadata, and
                // descriptors use the API names reported there.
                var sfServiceInfo = _socker.GetServiceInfo();
                var sfObject = GetSfObject();

                _sfBatchStates = new BulkColumn[Columns.Count];
                IFieldInfo externalIdInfo = null;
                for (int i = 0; i < _sfBatchStates.Length; i++)
                {
                    var sfCol = Columns[i];
                    var sfLoaderColumn = sfObject.GetField(sfCol.Name);
                    if (sfCol.ExternalId && externalIdInfo == null)
                    {
                        externalIdInfo = sfLoaderColumn;
                        _externalIdIdx = i;
                    }

                    // A reference column is written through this field's relationship, not the
                    // field itself. The referenced column must be an IdLookup field, and this
                    // field must have a relationship whose related object is the referenced table,
                    // otherwise Open throws. The first matching relationship supplies the name.
                    if (sfCol.IsReference)
                    {
                        IObjectInfo referedInfo = sfServiceInfo.Get(sfCol.ReferencedTable);
                        IFieldInfo referedColumn = referedInfo.GetField(sfCol.ReferencedColumn);

                        if ((referedColumn.Flags & FieldFlags.IdLookup) != FieldFlags.IdLookup)
                            throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_ColumnNotLookupId", sfCol.Name));

                        IRelationshipInfo m2olookupColumn = null;
                        foreach (IRelationshipInfo r in sfLoaderColumn.Relationships)
                        {
                            if (r.RelatedObject == referedInfo)
                            {
                                m2olookupColumn = r;
                                break;
                            }
                        }

                        if (m2olookupColumn == null)
                            throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_ColumnNotFKColumn", sfCol.Name));

                        _sfBatchStates[i] = new BulkColumn(m2olookupColumn.Name, referedColumn.SfType
                            , referedInfo.ApiName, referedColumn.ApiName, sfLoaderColumn.IsPolymorphic);
                    }
                    else
                        _sfBatchStates[i] = new BulkColumn(sfLoaderColumn.ApiName, sfLoaderColumn.SfType);
                }

                // Upsert needs a column marked ExternalId, and the server field behind it must
                // carry the ExternalId flag; other modes accept an external-id column without
                // these checks.
                if (Mode == SalesforceLoaderMode.Upsert)
                {
                    if (externalIdInfo == null)
                        throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_MarkColumnAsExternalId"));

                    if ((externalIdInfo.Flags & FieldFlags.ExternalId) != FieldFlags.ExternalId)
                        throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_ColumnNotExternalId", externalIdInfo.Name));
                }

                // The job is created under the API name from metadata rather than the possibly
                // quoted TableName.
                objName = sfObject.ApiName;
                if (externalIdInfo != null)
                    externalIdName = externalIdInfo.ApiName;
            }

            if (_externalIdIdx != -1)
                _externalIds = new HashSet<object>();

            // An explicit AssignmentRuleId wins. Otherwise, for Lead and Case (compared after
            // ToLower) with the connection's UseAssignmentRules option on, the active rule for the
            // object is queried. Its Id is used only if the query is done and returns exactly one
            // record with a non-empty Id, so zero or several active rules leave the id empty.
            var assignmentRuleId = _assignmentRuleId;
            if ((objName.ToLower() == "lead" || objName.ToLower() == "case") && string.IsNullOrEmpty(assignmentRuleId) && ((ConnectionSettings)Connection.ConnectionOptions).GetOptions().UseAssignmentRules)
            {
                string sql = string.Format("SELECT Id, SobjectType, Active FROM AssignmentRule WHERE (SobjectType = '{0}') AND (Active = True)", objName);
                QueryResult result = _socker.Query(sql);
                if (result.done && result.size == 1 && !string.IsNullOrEmpty(result.records[0].Id))
                    assignmentRuleId = result.records[0].Id;
            }

            // Any failure while creating the job or the first batch is wrapped in
            // SalesforceException, and isOpened stays false because it is set only after every
            // step succeeds.
            try
            {
                _sfJob = _socker.CreateJob(objName, ConvertMode(_mode), externalIdName, _parallelBatchProcessing, assignmentRuleId);
                _sfBatches = new List<BatchEntry>();

                // One value slot per column; SetValue writes into these and NextRow writes them to
                // the batch.
                _rec = new BulkValue[Columns.Count];

                _batchCount = 0;
                _recCount = 0;
                _batch = _socker.CreateBatch(_sfJob, _sfBatchStates);

                isOpened = true;
            }
            catch (Exception e)
            {
                throw new SalesforceException(CoreStrings.GetString("SalesforceLoader_OpenFailed"), e);
            }
        }

        /// <summary>
        /// Closes the loader.
        /// </summary>
        /// <param name="sendData">
        /// When set to <b>false</b> deletes data without sending it to the database.
        /// </param>
        public override void Close(bool sendData)
        {
            // Closing a loader that is not open does nothing.
            if (!isOpened)
                return;

            try
            {
                // Marked closed before any server call, so a failure below still leaves the loader
                // closed and GetResults and GetIDs callable.
                isOpened = false;
                if (_externalIds != null) _externalIds.Clear();

                if (sendData)
                {
                    // Rows still in the current writer are submitted as the final batch; an empty
                    // writer is not sent.
                    if (_batchCount > 0)
                    {
                        BulkBatch sfBatch = _socker.ExecuteBatch(_sfJob, _batch);
                        _sfBatches.Add(new BatchEntry(sfBatch, _batchCount));
                        _batchCount = 0;
                    }
                    // The job is closed only after its last batch is submitted.
                    _socker.CloseJob(_sfJob);

                    // Batches are keyed by id so RefreshStatus can update each one in place.
                    var batchIds = new Dictionary<string, BulkBatch>(_sfBatches.Count);
                    for (int i = 0; i < _sfBatches.Count; i++)
                    {
                        var batchStat = _sfBatches[i].Batch;
                        batchIds.Add(batchStat.GetId(), batchStat);
                    }


                    var hasIncompletedBatches = false;
                    int batchRecCount = 0;
                    int completedBathcRecCount = 0;
                    string jobError = "";

                    // Polls until a pass finds no Queued or InProgress batch, sleeping
                    // UpdateStatusInterval milliseconds between passes; the loop has no time
                    // limit.
                    while (true)
                    {
                        _socker.RefreshStatus(_sfJob, batchIds);

                        bool hasWaithingBatches = false;
                        // Totals are recomputed on each pass, and a pass stops summing at the
                        // first waiting batch, so only the pass that finds every batch finished
                        // produces final totals. The Failed/NotProcessed flag is not reset and
                        // stays set once seen.
                        batchRecCount = completedBathcRecCount = 0;
                        foreach (var batchState in batchIds.Values)
                        {
                            var state = batchState.GetState();

                            hasWaithingBatches |=
                                state == BatchState.Queued ||
                                state == BatchState.InProgress;

                            hasIncompletedBatches |=
                                state == BatchState.Failed ||
                                state == BatchState.NotProcessed;

                            if (hasWaithingBatches) break;

                            // Processed and failed record counts are summed, and state messages
                            // from finished batches are joined with commas into jobError.
                            batchRecCount += batchState.GetRecordsProcessed();
                            completedBathcRecCount += batchState.GetRecordsFailed();
                            if (!string.IsNullOrEmpty(batchState.GetStateMessage()))
                                jobError += (string.IsNullOrEmpty(jobError) ? "" : ", ") + batchState.GetStateMessage();
                        }

                        if (!hasWaithingBatches)
                        {
                            break;
                        }

                        Thread.Sleep(_updateStatusInterval);
                    }

                    // Any batch ending Failed or NotProcessed throws with the collected messages,
                    // and this check runs before the per-record failure check.
                    if (hasIncompletedBatches)
                        throw new Exception(string.Format("Not all batches were completed successfully{0}", string.IsNullOrEmpty(jobError) ? "." : ": " + jobError));

                    // When every batch completed but some records failed, the exception reports
                    // processed minus failed as successes: 1000 processed with 3 failed gives 997
                    // and 3, with an empty error collection.
                    if (completedBathcRecCount > 0)
                        throw new SalesforceLoaderException(batchRecCount - completedBathcRecCount, completedBathcRecCount, new SalesforceErrorCollection());
                }
                else
                    _socker.AbortJob(_sfJob);
            }
            catch (Exception e)
            {
                // A SalesforceLoaderException passes through unchanged; every other failure is
                // wrapped.
                if (e is SalesforceLoaderException)
                    throw;
                throw new SalesforceException(CoreStrings.GetString("SalesforceLoader_CloseFailed"), e);
            }
        }

        /// <summary>
        /// Returns inserted records information.
        /// </summary>
        /// <returns>Information about the added records.</returns>
        public SalesforceLoaderResult[] GetResults()
        {
            // A null handle means neither Open nor CreateColumns has run; results are also refused
            // while the loader is open.
            if (_socker == null)
                throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_GetResultsInvalidState"));
            if (isOpened)
                throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_CallingMethod", "GetResults"));

            // No rows loaded means there are no batches to read, so an empty array is returned
            // without a server call.
            if (_recCount == 0)
            {
                return new SalesforceLoaderResult[0];
            }

            try
            {
                // Every batch must be Completed or Failed; a NotProcessed or still-running batch
                // makes the call throw.
                for (int i = 0; i < _sfBatches.Count; i++)
                {
                    var bs = _sfBatches[i].Batch.GetState();
                    if (bs != BatchState.Completed && bs != BatchState.Failed)
                        throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_GetResultsInvalidBatch"));
                }

                // One slot per row passed to NextRow, filled in submission order so slot k matches
                // the k-th row.
                SalesforceLoaderResult[] loadResults = new SalesforceLoaderResult[_recCount];

                int recordIndex = 0;
                for (int batchIndex = 0; batchIndex < _sfBatches.Count; batchIndex++)
                {
                    var batchEntry = _sfBatches[batchIndex];
                    // A batch whose processed count differs from its row count is not read. If it
                    // carries a state message, each of its rows gets a failed result with that
                    // message; otherwise its slots are skipped and stay null. Example: with
                    // batches of 5000 and 200 rows, where the first processed 0 and has a message,
                    // slots 0 to 4999 get that message and slots 5000 to 5199 are read from the
                    // server.
                    if (batchEntry.Batch.GetRecordsProcessed() != batchEntry.RowCount)
                    {
                        if (!string.IsNullOrEmpty(batchEntry.Batch.GetStateMessage()))
                        {
                            int lastIndex = batchEntry.RowCount + recordIndex;
                            for (; recordIndex < lastIndex; recordIndex++)
                                loadResults[recordIndex] = new SalesforceLoaderResult { Id = null, Success = false, ErrorText = batchEntry.Batch.GetStateMessage() };
                        }
                        else
                            recordIndex += batchEntry.RowCount;
                    }
                    else
                        _socker.ReadBatchResult(batchEntry.Batch, (id, success, errorText) => loadResults[recordIndex++] = new SalesforceLoaderResult { Id = id, Success = success, ErrorText = errorText });
                }

                return loadResults;

            }
            catch (Exception ex)
            {
                throw new SalesforceException(CoreStrings.GetString("SalesforceLoader_GetResultsFailed"), ex);
            }
        }

        /// <summary>
        /// Returns inserted records Ids.
        /// </summary>
        /// <returns>Inserted records Ids.</returns>
        public string[] GetIDs()
        {
            if (_socker == null)
                throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_GetIDsInvalidState"));
            if (isOpened)
                throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_CallingMethod", "GetIDs"));

            // No rows loaded means an empty array, with no server call.
            if (_recCount == 0)
                return new string[0];

            try
            {
                for (int i = 0; i < _sfBatches.Count; i++)
                {
                    var bs = _sfBatches[i].Batch.GetState();
                    if (bs != BatchState.Completed && bs != BatchState.Failed)
                        throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_GetResultsInvalidBatch"));
                }

                var ids = new string[_recCount];
                // j is the first slot of the current batch and advances by its row count whether
                // or not IDs are read, so slots of a batch whose processed count differs from its
                // row count stay null.
                for (int i = 0, j = 0; i < _sfBatches.Count; i++)
                {
                    BatchEntry batchEntry = _sfBatches[i];

                    if (batchEntry.Batch.GetRecordsProcessed() == batchEntry.RowCount)
                        _socker.GetIDs(batchEntry.Batch, ids, j);

                    j += batchEntry.RowCount;
                }

                return ids;
            }
            catch (Exception e)
            {
                throw new SalesforceException(CoreStrings.GetString("SalesforceLoader_GetIDsFailed"), e);
            }
        }

        /// <summary>
        /// Puts the column value to a data buffer, moves to the next record, and increases the number of loaded records. This method overrides the DbLoader.NextRow method.
        /// </summary>
        public override void NextRow()
        {
            // Throws unless the loader is open.
            CheckOpen();

            try
            {
                // If the current row's external-id value is already in this batch, the pending
                // batch is submitted first and a new writer started, so no batch holds two rows
                // with the same external-id value. The set then restarts with only this row's
                // value.
                if (_externalIdIdx != -1 && !_externalIds.Add(_rec[_externalIdIdx]))
                {
                    BulkBatch sfBatch = _socker.ExecuteBatch(_sfJob, _batch);
                    _sfBatches.Add(new BatchEntry(sfBatch, _batchCount));

                    _batch = _socker.CreateBatch(_sfJob, _sfBatchStates);

                    _batchCount = 0;
                    _externalIds.Clear();
                    _externalIds.Add(_rec[_externalIdIdx]);
                }

                // The row is written, then every slot is reset before the next row's SetValue
                // calls.
                _batch.WriteValues(_rec);

                for (int i = 0; i < _rec.Length; i++) _rec[i].Reset();
                _batchCount++;
                _recCount++;

                // The size check runs after the write, so a batch can exceed BufferSize by up to
                // one row. With BatchSize 5000, the 5000th row triggers submission; the writer is
                // then replaced and the external-id set cleared, since it tracks only the current
                // batch.
                var bufSize = _batch.GetBytesWritten();

                if (_batchCount >= BatchSize || bufSize >= BufferSize)
                {
                    BulkBatch sfBatch = _socker.ExecuteBatch(_sfJob, _batch);
                    _sfBatches.Add(new BatchEntry(sfBatch, _batchCount));

                    _batch = _socker.CreateBatch(_sfJob, _sfBatchStates);

                    _batchCount = 0;
                    if (_externalIds != null) _externalIds.Clear();
                }
            }
            catch (Exception e)
            {
                throw new SalesforceException(CoreStrings.GetString("SalesforceLoader_NextRowFailed"), e);
            }
        }


        /// <summary>
        /// Copies data from the source column to the destination column.
        /// </summary>
        /// <param name="i">
        /// Column index.
        /// </param>
        /// <param name="value">
        /// Column value.
        /// </param>
        public override void SetValue(int i, object value)
        {
            // i must be a column index in Columns order, or the array access throws
            // IndexOutOfRangeException; IsSet marks the slot as supplied even when value is null.
            CheckOpen();
            _rec[i].Value = value;
            _rec[i].IsSet = true;
        }

        /// <summary>
        /// Creates columns in the SalesforceLoaderColumnCollection based on the specified table name.
        /// </summary>
        public override void CreateColumns()
        {
            CheckTableName();
            CheckConnection();

            // The bulk API handle is taken here as well, so columns can be generated before Open.
            _socker = Connection.GetInnerConnection().GetBulkApi();

            var so = GetSfObject();

            var columns = Columns;
            // Existing columns are replaced; only fields whose Operations include Insert are
            // added, with their metadata names and types.
            columns.Clear();
            foreach (IFieldInfo fld in so.Fields)
            {
                if ((fld.Operations & DmlOperations.Insert) != DmlOperations.Insert)
                    continue;

                columns.Add(new SalesforceLoaderColumn(fld.Name, fld.SfType));
            }

        }
        #endregion

        #region Protected methods
        protected override DbLoaderColumnCollection InitColumns()
        {
            return new SalesforceLoaderColumnCollection();
        }

        protected override DbLoaderColumn CreateColumn(string name, Type type)
        {
            // The name is quoted if needed, and ConvertDataType maps every CLR type to
            // SalesforceType.String.
            return new SalesforceLoaderColumn(QuoteIfNeed(name), ConvertDataType(type));
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Pairs a submitted batch with the number of rows written to it, which GetResults and
        /// GetIDs use to find its rows among all results.
        /// </summary>
        private struct BatchEntry
        {
            internal readonly BulkBatch Batch;
            internal readonly int RowCount;
            internal BatchEntry(BulkBatch batch, int rowCount)
            {
                Batch = batch;
                RowCount = rowCount;
            }
        };

        private IObjectInfo GetSfObject()
        {
            // TableName may be quoted; the metadata lookup uses the unquoted name.
            var unquotedName = NameQuoting.UnquoteIfNeed(TableName);
            return _socker.GetServiceInfo().Get(unquotedName);
        }

        /// <summary>
        /// Guard used by every option setter: properties cannot change between Open and Close.
        /// </summary>
        private void CheckPropertyChanging(string propName)
        {
            if (isOpened)
                throw new InvalidOperationException(CoreStrings.GetString("SalesforceLoader_ChangingProperty", propName));
        }

        private static SalesforceType ConvertDataType(Type type)
        {
            return SalesforceType.String;
        }

        /// <summary>
        /// Loader modes map one to one onto bulk operations; the bulk query operation has no loader
        /// mode, and any unlisted mode throws NotSupportedException naming it.
        /// </summary>
        private static BulkOperation ConvertMode(SalesforceLoaderMode mode)
        {
            switch (mode)
            {
                case SalesforceLoaderMode.Insert:
                    return BulkOperation.insert;
                case SalesforceLoaderMode.Delete:
                    return BulkOperation.delete;
                case SalesforceLoaderMode.Update:
                    return BulkOperation.update;
                case SalesforceLoaderMode.Upsert:
                    return BulkOperation.upsert;
                case SalesforceLoaderMode.HardDelete:
                    return BulkOperation.hardDelete;
                default:
                    throw new NotSupportedException(string.Format("Loader mode '{0}' is not supported.", mode));
            }
        }
        #endregion
    }
}
