/*
 * Keeps per-table cache entries for Salesforce objects and refreshes their cached rows from a
 * BulkApi service. Registration methods store two texts for each table: the user's Filter, and a
 * WhereClause that AdaptFilterToQuery builds by parsing that filter and renaming its columns to
 * API names. Refreshes query with WhereClause and LastRefreshTime, passed to the base AddTable in
 * an object array whose order matches ReadTableDataFromReader. A refresh either reloads all rows
 * or fetches only records updated or deleted since the last refresh. It falls back to a full
 * reload when the time window is too long, the change queries throw SalesforceException, or the
 * query text grows too large.
 */
using System;
using System.Data;
using System.Transactions;
using System.Collections.Generic;
using System.Text;
using Devart.Data.Internal.PartnerService;
using Devart.Data.Salesforce;
using Devart.Data.Internal.Parser;

namespace Devart.Data.Salesforce
{
    /// <summary>
    /// Cache service class.
    /// </summary>
    internal sealed partial class SalesforceCache2 : CacheStoreBase, CacheSession
    {
        #region Fields
        private HashSet<CacheEntry> _tablesCache;
        #endregion Fields

        #region Constructors
        internal SalesforceCache2(string cacheId, string directory, bool memoryFilenames, ConnectionOptions2 connection)
            : base(cacheId, directory, memoryFilenames, connection)
        {
            _tablesCache = new HashSet<CacheEntry>();
        }

        /// <summary>
        /// Reads the two extra columns from indexBase: the adapted WHERE text (null when the column
        /// is DB null), then the last refresh time.
        /// </summary>
        protected override void ReadTableDataFromReader(IDataRecord reader, int indexBase, CacheEntry table)
        {
            table.WhereClause = reader.IsDBNull(indexBase) ? null : reader.GetString(indexBase);
            table.LastRefreshTime = reader.GetDateTime(indexBase + 1);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Builds the field list from the object's metadata, with each field stored under its own
        /// name. The last refresh time starts at SchemaHelper.InitialDateTimeValue. An exception
        /// from AdaptFilterToQuery propagates after EndTransaction has run.
        /// </summary>
        public void AddTable(string tableName, string whereClause, int refreshInterval, RefreshIntervalUnit refreshIntervalUnit,
            bool fullRefresh, bool enabled, IMetadataSource objectCache)
        {
            BeginTransaction();
            try
            {
                FieldInfoCollection fields = new FieldInfoCollection();
                foreach (IFieldInfo field in objectCache.GetTable(tableName).Fields)
                {
                    fields.Add(field.Name, tableName, field.Name, field.DbType);
                }

                string adaptedFilter = AdaptFilterToQuery(objectCache, tableName, whereClause);
                AddTable(tableName, whereClause, fields, refreshInterval, refreshIntervalUnit, fullRefresh, enabled, new object[]{adaptedFilter, SchemaHelper.InitialDateTimeValue});
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Packs the settings into a CacheRefresher and hands its Execute method to
        /// ExecAddTableCommand inside one transaction, so every missing table is added in the same
        /// transaction.
        /// </summary>
        public void AddMissingTables(int refreshInterval, RefreshIntervalUnit refreshIntervalUnit, bool fullRefresh, IMetadataSource objectCache)
        {
            CacheRefresher command = new CacheRefresher();
            command.Metadata = objectCache;
            command.Owner = this;
            command.Interval = refreshInterval;
            command.IntervalUnit = refreshIntervalUnit;
            command.FullRefresh = fullRefresh;

            BeginTransaction();
            try
            {
                ExecAddTableCommand(command.Execute);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Each null argument keeps the value already stored for the table, so callers can change a
        /// single setting.
        /// </summary>
        public void AddTable(string tableName, string whereClause, int? refreshInterval,
            RefreshIntervalUnit? refreshIntervalUnit, bool? fullRefresh, bool? enabled, IMetadataSource objectCache)
        {
            BeginTransaction();
            try
            {
                CacheEntry table = GetTableData(tableName);
                // The comparison ignores case, so a filter that differs only in case does not
                // count as changed. For example, stored "Name = 'a'" and new "name = 'a'" give
                // false.
                bool filterChanged = ((string.IsNullOrEmpty(table.Filter) != string.IsNullOrEmpty(whereClause)) ||
                    (!string.Equals(table.Filter, whereClause, StringComparison.CurrentCultureIgnoreCase)));

                // The filter test here is exact ==, unlike filterChanged. A case-only filter
                // change therefore gets past this return while the old adapted WHERE text is kept.
                if ((enabled == null || table.Enabled == enabled.Value) && (table.Filter == whereClause) &&
                    (refreshInterval == null || table.RefreshInterval == refreshInterval.Value) &&
                    (refreshIntervalUnit == null || table.RefreshIntervalUnit == refreshIntervalUnit.Value) &&
                    (enabled == null || table.Enabled == enabled.Value) &&
                    (fullRefresh == null || table.FullRefresh == fullRefresh.Value))
                    return;

                // Re-parsing happens only when the filter really changed; otherwise the stored
                // translation is reused.
                string adaptedFilter = table.WhereClause as string;
                if (filterChanged)
                    adaptedFilter = AdaptFilterToQuery(objectCache, tableName, whereClause);

                // This overload takes enabled before fullRefresh, as in EnableItem. The existing
                // LastRefreshTime is kept, so the next incremental refresh continues from the same
                // point.
                AddTable(tableName, whereClause,
                    refreshInterval != null ? refreshInterval.Value : table.RefreshInterval,
                    refreshIntervalUnit != null ? refreshIntervalUnit.Value : table.RefreshIntervalUnit,
                    enabled != null ? enabled.Value : table.Enabled,
                    fullRefresh != null ? fullRefresh.Value : table.FullRefresh,
                    new object[] { adaptedFilter, table.LastRefreshTime, });
            }
            finally
            {
                EndTransaction();
            }
        }

        public void DeleteTable(string tableName)
        {
            DeleteTableNoTransaction(tableName);
        }

        /// <summary>
        /// The explicit interface member forwards to the public method; neither opens a transaction
        /// of its own.
        /// </summary>
        void CacheSession.DeleteTable(string tableName)
        {
            DeleteTable(tableName);
        }

        public bool HasEntry(string tableName)
        {
            CacheEntry table;
            return TryGetTableData(tableName, out table);
        }

        /// <summary>
        /// Uses TryGetTableData, so an unknown table reports false instead of going through
        /// GetTableData.
        /// </summary>
        public bool IsEnabled(string tableName)
        {
            CacheEntry table;
            return TryGetTableData(tableName, out table) && table.Enabled;
        }

        public List<string> GetTableNames()
        {
            return GetTableNamesInternal();
        }

        /// <summary>
        /// Re-registers the table with its stored settings and enabled set to true; does nothing if
        /// the table is already enabled.
        /// </summary>
        public void EnableItem(string tableName)
        {
            CacheEntry table = GetTableData(tableName);
            if (!table.Enabled)
                AddTable(table.Name, table.Filter, table.RefreshInterval, table.RefreshIntervalUnit,
                    true, table.FullRefresh, new object[] { table.WhereClause, table.LastRefreshTime });
        }

        /// <summary>
        /// Same as EnableItem with the flag cleared; an already disabled table is left untouched.
        /// </summary>
        public void DisableItem(string tableName)
        {
            CacheEntry table = GetTableData(tableName);
            if (table.Enabled)
                AddTable(table.Name, table.Filter, table.RefreshInterval, table.RefreshIntervalUnit,
                    false, table.FullRefresh, new object[] { table.WhereClause, table.LastRefreshTime });
        }

        public CacheItemStatus GetStatus(string tableName)
        {
            return GetTableCacheStateInternal(tableName);
        }

        /// <summary>
        /// Returns the adapted WHERE text used in refresh queries, not the user's Filter.
        /// </summary>
        public string GetQuery(string tableName)
        {
            return GetTableData(tableName).WhereClause as string;
        }

        public SalesforceCacheItem GetCacheItem(string tableName)
        {
            CacheEntry table = GetTableData(tableName);
            return new SalesforceCacheItem
            {
                TableName = tableName,
                Enabled = table.Enabled,
                FullRefresh = table.FullRefresh,
                RefreshInterval = table.RefreshInterval,
                RefreshIntervalUnit = table.RefreshIntervalUnit,
                Filter = table.Filter,
                Status = table.Status
            };
        }
        #endregion Methods

        #region Loader methods
        /// <summary>
        /// Refreshes only when the status is not Actual or forceFull is set. forceFull does not
        /// choose the mode: a full reload happens only when the entry has FullRefresh or its status
        /// is New. For example, status Actual, forceFull true and FullRefresh false give an
        /// incremental refresh.
        /// </summary>
        public void RefreshTable(BulkApi serviceToUse, string tableName, bool forceFull)
        {
            BeginTransaction();
            try
            {
                CacheEntry table = GetTableDataInLoader(tableName);
                try
                {
                    CacheItemStatus initialTableState = GetStatus(tableName);

                    if (initialTableState != CacheItemStatus.Actual || forceFull)
                        RefreshTableData(serviceToUse, table, table.FullRefresh || initialTableState == CacheItemStatus.New);
                }
                finally
                {
                    // FinishTableDataInLoader runs even if the refresh throws, pairing every
                    // GetTableDataInLoader call.
                    FinishTableDataInLoader(table);
                }
            }
            finally
            {
                EndTransaction();
            }

        }

        /// <summary>
        /// Unlike RefreshTable, bForceFull here picks the full or incremental mode directly, and
        /// deferred makes an Actual table refresh anyway.
        /// </summary>
        public void RefreshTableForced(BulkApi serviceToUse, string tableName, bool bForceFull, bool deferred)
        {
            BeginTransaction();
            try
            {
                CacheEntry table = GetTableDataInLoader(tableName);
                try
                {
                    CacheItemStatus initialTableState = GetStatus(tableName);

                    if (initialTableState != CacheItemStatus.Actual || deferred)
                        RefreshTableData(serviceToUse, table, bForceFull);
                }
                finally
                {
                    FinishTableDataInLoader(table);
                }
            }
            finally
            {
                EndTransaction();
            }
        }

        private void RefreshTableData(BulkApi serviceToUse, CacheEntry table, bool fullRefresh)
        {
            if (serviceToUse == null)
                throw new ArgumentNullException("serviceToUse");

            // The base query and field list both come from the object's current metadata on the
            // service.
            IObjectInfo tableInfo = serviceToUse.GetObjectCache().GetTable(table.Name);
            FieldInfoCollection fields;
            string baseQuery = SchemaHelper.GetBaseQuery(tableInfo, out fields);

            if (fullRefresh)
                FullTableRefresh(serviceToUse, table, fields, baseQuery);
            else
            {
                UpdatesTableRefresh(serviceToUse, table, fields, baseQuery);
            }
        }

        /// <summary>
        /// Fetches changes in the window from lastRefresh up to the service's current time.
        /// </summary>
        private void UpdatesTableRefresh(BulkApi serviceToUse, CacheEntry table, FieldInfoCollection fields, string baseQuery)
        {
            DateTime serviceTime = serviceToUse.GetCurrentTime();
            DateTime lastRefresh = (DateTime)table.LastRefreshTime;
            TimeSpan spanFromLocalTime = serviceTime - lastRefresh;

            // 600,000,000 ticks of 100 ns each equal 60 seconds. A shorter window is widened: a
            // last refresh 20 s ago becomes serviceTime minus 60 s.
            TimeSpan minQueryInterval = new TimeSpan(600000000);//1 minute
            if (spanFromLocalTime < minQueryInterval)
            {
                lastRefresh = serviceTime - minQueryInterval;
            }
            else
            {
                // 30*24*3600*1000 ms times 10,000 ticks per ms; the L suffix keeps the product in
                // long, since 2,592,000,000 ms already exceeds int.MaxValue. A longer gap falls
                // back to a full reload.
                TimeSpan maxQueryInterval = new TimeSpan(30 * 24 * 3600 * 1000L * 10000);//30 days
                if (spanFromLocalTime > maxQueryInterval)
                {
                    FullTableRefresh(serviceToUse, table, fields, baseQuery);
                    return;
                }
            }

            DateTime newLastRefreshTime;
            string[] updatedList;
            DateTime deletedLastRefreshTime;
            string[] deletedList;
            try
            {
                // A SalesforceException from either call abandons the incremental path and reloads
                // the whole table.
                updatedList = serviceToUse.GetUpdated(table.Name, lastRefresh, serviceTime, out newLastRefreshTime);
                deletedList = serviceToUse.GetDeleted(table.Name, lastRefresh, serviceTime, out deletedLastRefreshTime);
            }
            catch (SalesforceException)
            {
                FullTableRefresh(serviceToUse, table, fields, baseQuery);
                return;
            }

            // The next window starts at the time reported by GetUpdated.
            SetLastRefreshTime(table, newLastRefreshTime);

            // Deleted rows are removed before the updated rows are fetched and applied.
            DeleteRows(table, deletedList);

            UpdateTableData(serviceToUse, table, fields, baseQuery, updatedList);
        }

        private void UpdateTableData(BulkApi serviceToUse, CacheEntry table, FieldInfoCollection fields, string baseQuery, string[] updatedList)
        {
            // With no updated ids, only the refresh timestamp is written and no query is sent.
            if (updatedList == null || updatedList.Length == 0)
            {
                UpdateLastRefreshTimeNoTransaction(table);
                return;
            }

            string filter = table.WhereClause as string;

            QueryResult queryResult;
            // Without a filter, rows are fetched by id with a comma-separated field list, e.g.
            // "Id,Name,Email".
            if (string.IsNullOrEmpty(filter))
            {
                StringBuilder tmp = new StringBuilder(fields.Count * 32);
                foreach (FieldInfo field in fields)
                {
                    if (tmp.Length != 0)
                        tmp.Append(",");
                    tmp.Append(field.Name);
                }

                queryResult = serviceToUse.SelectByIdsQuery(tmp.ToString(), table.Name, updatedList);
            }
            else
            {
                // Each id adds 9 characters of fixed text ("Id='", "'", " OR ") plus the id
                // itself, estimated at 27 in total; 16 covers " WHERE (", ") AND (" and ")". For
                // example, a 200-character base query, a 100-character filter and 300 ids give
                // 8,416, so the query is built; 370 ids give 10,290 and trigger a full reload.
                int tmpSize = baseQuery.Length + filter.Length + updatedList.Length * 27 + 16;

                if (tmpSize > 10000)
                {
                    FullTableRefresh(serviceToUse, table, fields, baseQuery);
                    return;
                }

                // Produces "baseQuery WHERE (filter) AND (Id='x' OR Id='y')", so the filter still
                // limits which updated records stay cached.
                StringBuilder tmp = new StringBuilder(tmpSize);
                tmp.Append(baseQuery);
                tmp.Append(" WHERE (");
                tmp.Append(filter);
                tmp.Append(") AND (");

                for (int i = 0; i < updatedList.Length; i++)
                {
                    if (i != 0)
                        tmp.Append(" OR ");

                    tmp.Append("Id='");
                    tmp.Append(updatedList[i]);
                    tmp.Append('\'');
                }

                tmp.Append(')');

                queryResult = serviceToUse.SelectQuery(tmp.ToString());
            }

            using (QueryResultReader result = new QueryResultReader(table.Name, serviceToUse, fields, queryResult))
            {
                ApplyTableData(table, result);
            }
        }

        /// <summary>
        /// Clears all cached rows first, then reloads every row matching the adapted filter.
        /// </summary>
        private void FullTableRefresh(BulkApi serviceToUse, CacheEntry table, FieldInfoCollection fields, string baseQuery)
        {
            DeleteAllTableRows(table);

            string filter = table.WhereClause as string;
            if (!string.IsNullOrEmpty(filter))
                baseQuery = baseQuery + " WHERE " + filter;

            // The time is taken before the select runs, so records changed during the query fall
            // inside the next incremental window.
            DateTime newLastRefreshTime = serviceToUse.GetCurrentTime();
            using (QueryResultReader tableData = new QueryResultReader(table.Name, serviceToUse, fields, serviceToUse.SelectQuery(baseQuery)))
            {
                SetLastRefreshTime(table, newLastRefreshTime);

                ApplyTableRows(table, tableData);
            }
        }

        /// <summary>
        /// LastRefreshTime holds the service's clock, used for change queries. LastUpdateTime is
        /// local UTC, and NextRefreshTime is LastUpdateTime plus the configured interval.
        /// </summary>
        private void SetLastRefreshTime(CacheEntry table, DateTime timestamp)
        {
            table.LastRefreshTime = timestamp;
            table.LastUpdateTime = DateTime.Now.ToUniversalTime();
            table.NextRefreshTime = SqliteTableHelper.AddRefreshInterval(table.LastUpdateTime, table.RefreshInterval, table.RefreshIntervalUnit);
        }
        #endregion Loader methods

        #region Where processing
        /// <summary>
        /// Null or empty input is returned as is. Otherwise the clause is wrapped in "SELECT Id
        /// FROM table WHERE clause" so the SQL parser can read it. A syntax error, a non-SELECT
        /// result, a missing WHERE, a clause the rewriter rejects, or an unknown column raises
        /// InvalidOperationException.
        /// </summary>
        private string AdaptFilterToQuery(IMetadataSource objectCache, string tableName, string whereClause)
        {
            if (string.IsNullOrEmpty(whereClause))
                return whereClause;

            Devart.Data.Internal.Parser.SqlTokenizer parser = new Devart.Data.Internal.Parser.SqlTokenizer();
            SqlParser cond = new SqlParser(parser);
            string sql = "SELECT Id FROM " + tableName + " WHERE " + whereClause;

            parser.SetSql(sql);
            if (!cond.ParseToken(false))
                throw new InvalidOperationException("You have an error in your SQL syntax: '" + whereClause + "'.");

            Devart.Data.Expressions.SqlExpression expr = cond.GetExpression();

            if (expr.Type != Devart.Data.Expressions.SqlExpressionType.Select)
                throw new InvalidOperationException("Unexpected parser result: SELECT not found.");

            Devart.Data.Expressions.SqlSelect sqlSelect = (Devart.Data.Expressions.SqlSelect)expr;

            if (sqlSelect.Where == null)
                throw new InvalidOperationException("Unexpected parser result: WHERE not found.");

            // A null result means the clause uses constructs that cannot be expressed in SOQL.
            Devart.Data.Expressions.SqlExpression whereExpr = ExpressionColumnRewriter.RewriteColumnOnly(sqlSelect.Where, false);

            if (whereExpr == null)
                throw new InvalidOperationException("WHERE clause is not compatible with SOQL.");

            // Renames every column in the rewritten WHERE expression to the field's API name and
            // qualifies it with the table name.
            using (ColumnNameMapper visitor = new ColumnNameMapper(objectCache.GetTable(tableName)))
            {
                visitor.Visit(whereExpr);
            }

            return SqlTranslator.ToSql(sqlSelect.Where);
        }

        /// <summary>
        /// Visitor that checks each visited column against the object's fields, rejecting unknown
        /// names, then replaces the name with the field's ApiName. Dispose drops the table
        /// reference, so an instance cannot be reused afterwards.
        /// </summary>
        private sealed class ColumnNameMapper : Devart.Data.Expressions.SqlBlankVisitor, IDisposable
        {
            private IObjectInfo table;

            internal ColumnNameMapper(IObjectInfo table)
            {
                this.table = table;
            }

            public override void Dispose()
            {
                table = null;
            }

            void IDisposable.Dispose()
            {
                Dispose();
            }

            protected override void VisitColumn(Devart.Data.Expressions.SqlColumn column)
            {
                if (!table.FieldExists(column.Name))
                    throw new InvalidOperationException(string.Format("Unknown column '{0}'.", column.Name));

                IFieldInfo field = table.GetField(column.Name);
                column.Name = field.ApiName;
                column.TableName = table.Name;

                base.VisitColumn(column);
            }
        }
        #endregion

        #region Nested Classes

        /// <summary>
        /// Holds the settings that AddMissingTables passes to Execute, which runs as a
        /// parameterless delegate.
        /// </summary>
        private sealed class CacheRefresher
        {
            public IMetadataSource Metadata;
            public SalesforceCache2 Owner;
            public int Interval;
            public RefreshIntervalUnit IntervalUnit;
            public bool FullRefresh;

            internal void Execute()
            {
                foreach (IObjectInfo table in Metadata.GetTables())
                {
                    // Tables that already have an entry keep their current settings.
                    if (!this.Owner.HasEntry(table.Name))
                    {
                        FieldInfoCollection fields = new FieldInfoCollection();
                        foreach (IFieldInfo field in table.Fields)
                        {
                            fields.Add(field.Name, table.Name, field.Name, field.DbType);
                        }
                        // A new entry has no filter, is enabled, and starts from the initial
                        // refresh time.
                        this.Owner.AddTable(table.Name, null, fields, this.Interval, this.IntervalUnit,
                            this.FullRefresh, true, new object[] { null, SchemaHelper.InitialDateTimeValue });
                    }
                }
            }
        }
        #endregion
    }
}
