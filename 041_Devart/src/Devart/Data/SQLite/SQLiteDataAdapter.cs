/*
 * Data adapter for SQLite. It holds four SQLiteDbCommand slots, exposed both typed and through
 * IDbDataAdapter, and raises SQLite-typed row events from separate public and internal handler
 * lists. When the reader is a SQLiteDataReader, Fill first creates or matches the target table's
 * columns in ConfigureColumns before handing off to the base fill. ConfigureColumns removes
 * duplicate reader names, applies the table mapping and records reader-to-column indexes for a
 * SQLiteDataTable; other readers go straight to the base fill. Batched updates queue clones of
 * commands between InitializeBatching and TerminateBatching and run them one by one in
 * ExecuteBatch. After each row update, a last insert id may be written back into the row.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using Devart.Data.SQLite.Design;
using System.Collections;
using System.Xml.Serialization;

using Devart.Common;
using Devart.Common.DataProvider;

namespace Devart.Data.SQLite
{
    /// <summary>
    /// Represents a set of data commands and a database connection that are used to fill the DataSet and update a SQLite database.
    /// </summary>
    [Designer("Devart.Data.SQLite.Design.SQLiteDataAdapterDesigner, Devart.Data.SQLite.Design")]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("Devart.Data.SQLite.Design.SQLiteDataAdapterSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [ToolboxItem(true)]
  [ResourceKey("DbDataAdapter_Description")]
    [DefaultEvent("RowUpdated")]
  [DesignTimeVisible(true)]
    internal class SQLiteDataAdapter : Devart.Common.DbDataAdapter, IDbDataAdapter, ICloneable
    {
        #region Fields
    
        private SQLiteDbCommand _selectCommand;
        private SQLiteDbCommand _insertCommand;
        private SQLiteDbCommand _updateCommand;
        private SQLiteDbCommand _deleteCommand;
        private ArrayList _batchCommands;
        /// <summary>
        /// This is the column that OnRowUpdated fills with the command's last insert id; it starts
        /// null.
        /// </summary>
        private DataColumn _lastInsertedRowIdColumn = null;
        /// <summary>
        /// Each flag, when true, makes one Check method report true without looking at its command.
        /// CheckSelectCommand reads fMissingMappingActionHandlerCreated, CheckDeleteCommand reads
        /// fRowUpdatedHandlerCreated, CheckInsertCommand reads fRowUpdatingHandlerCreated, and
        /// CheckUpdateCommand reads fMissingSchemaActionHandlerCreated.
        /// </summary>
        private bool fMissingMappingActionHandlerCreated = false;
        private bool fMissingSchemaActionHandlerCreated = false;
        private bool fRowUpdatingHandlerCreated = false;
        private bool fRowUpdatedHandlerCreated = false;
        /// <summary>
        /// The batch size starts at 1, and UpdateBatchSize reads and writes it directly.
        /// </summary>
        private int _batchSize = 1;
        /// <summary>
        /// These are keys into the component's Events list. EventRowUpdated and EventRowUpdating
        /// hold the public handlers, and EventRowInserted and EventRowInserting hold the internal
        /// ones.
        /// </summary>
        private static readonly object EventRowUpdated = new object();
        private static readonly object EventRowUpdating = new object();
        private static readonly object EventRowInserted = new object();
        private static readonly object EventRowInserting = new object();
        #endregion Fields
        
        /// <summary>
        /// Returns true when its flag is set; otherwise it reports whether the command is assigned.
        /// </summary>
        private bool CheckSelectCommand()
        {
          if (!fMissingMappingActionHandlerCreated)
            return SQLiteSelectCommand != null;
          return true;
        }

        private bool CheckDeleteCommand()
        {
          if (!fRowUpdatedHandlerCreated)
            return SQLiteDeleteCommand != null;
          return true;
        }

        private bool CheckInsertCommand()
        {
          if (!fRowUpdatingHandlerCreated)
            return SQLiteInsertCommand != null;
          return true;
        }

        private bool CheckUpdateCommand()
        {
          if (!fMissingSchemaActionHandlerCreated)
            return SQLiteUpdateCommand != null;
          return true;
        }

        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/constructor[@name="default"]/*'/>
        public SQLiteDataAdapter()
        {
          fMissingMappingActionHandlerCreated = false;
          fMissingSchemaActionHandlerCreated = false;
          fRowUpdatingHandlerCreated = false;
          fRowUpdatedHandlerCreated = false;
        }

        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/constructor[@name="SQLiteCommand"]/*'/>
        public SQLiteDataAdapter(SQLiteDbCommand selectCommand)
        {
            // Only the select command is set here; the insert, update and delete commands stay
            // null until assigned.
            SQLiteSelectCommand = selectCommand;
        }

        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/constructor[@name="String_String"]/*'/>
        public SQLiteDataAdapter(string selectCommandText, string connectionString)
        {
            // The adapter creates this connection from the string, and Dispose below does not
            // close or dispose it.
            SQLiteSelectCommand = new SQLiteDbCommand(selectCommandText, new SQLiteConnection(connectionString));
        }

        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/constructor[@name="String_SQLiteConnection"]/*'/>
        public SQLiteDataAdapter(string selectCommandText, SQLiteConnection selectConnection)
        {
          SQLiteSelectCommand = new SQLiteDbCommand(selectCommandText, selectConnection);
        }

        protected override void Dispose(bool disposing)
        {
          if (disposing)
          {
            // The commands are only dereferenced, not disposed, and their connections are left
            // untouched.
            _selectCommand = null;
            _insertCommand = null;
            _updateCommand = null;
            _deleteCommand = null;
          }

          base.Dispose(disposing);
        }
        
        public SQLiteDbCommand SQLiteSelectCommand
        {
            get
            {
              return _selectCommand;
            }
            set
            {
              _selectCommand = value;
            }
        }

        /// <summary>
        /// These explicit interface setters cast the assigned IDbCommand, so a command of another
        /// type throws InvalidCastException.
        /// </summary>
        IDbCommand IDbDataAdapter.SelectCommand
        {
          get { return SQLiteSelectCommand; }
          set { SQLiteSelectCommand = (SQLiteDbCommand)value; }
        }

        public DataTableMappingCollection TableMappingCollection
        {
          get { return base.TableMappings; }
        }

        /// <summary>
        /// The table mappings are serialized only when at least one mapping exists.
        /// </summary>
        private bool ShouldSerializeTableMappings()
        {
          if (TableMappingCollection != null)
            return TableMappingCollection.Count > 0;
          return false;
        }

        public SQLiteDbCommand SQLiteInsertCommand
        {
            get
            {
              return _insertCommand;
            }
            set
            {
              _insertCommand = value;
            }
        }
        
        IDbCommand IDbDataAdapter.InsertCommand
        {
          get { return SQLiteInsertCommand; }
          set { SQLiteInsertCommand = (SQLiteDbCommand)value; }
        }

        public SQLiteDbCommand SQLiteUpdateCommand
        {
            get
            {
              return _updateCommand;
            }
            set
            {
              _updateCommand = value;
            }
        }

        IDbCommand IDbDataAdapter.UpdateCommand
        {
          get { return SQLiteUpdateCommand; }
          set { SQLiteUpdateCommand = (SQLiteDbCommand)value; }
        }

        public SQLiteDbCommand SQLiteDeleteCommand
        {
            get
            {
              return _deleteCommand;
            }
            set
            {
              _deleteCommand = value;
            }
        }

        IDbCommand IDbDataAdapter.DeleteCommand
        {
          get { return SQLiteDeleteCommand; }
          set { SQLiteDeleteCommand = (SQLiteDbCommand)value; }
        }
        
        /// <summary>
        /// Handlers combine under their key, so adding the same delegate twice makes it run twice.
        /// </summary>
        public void AddRowUpdatedHandler(SQLiteRowUpdatedEventHandler value)
        {
          Events.AddHandler(EventRowUpdated, value);
        }

        public void RemoveRowUpdatedHandler(SQLiteRowUpdatedEventHandler value)
        {
          Events.RemoveHandler(EventRowUpdated, value);
        }

        internal void AddInternalRowUpdatedHandler(SQLiteRowUpdatedEventHandler value)
        {
          Events.AddHandler(EventRowInserted, value);
        }

        internal void RemoveInternalRowUpdatedHandler(SQLiteRowUpdatedEventHandler value)
        {
          Events.RemoveHandler(EventRowInserted, value);
        }

        public void AddRowUpdatingHandler(SQLiteRowUpdatingEventHandler value)
        {
          Events.AddHandler(EventRowUpdating, value);
        }

        public void RemoveRowUpdatingHandler(SQLiteRowUpdatingEventHandler value)
        {
          Events.RemoveHandler(EventRowUpdating, value);
        }

        internal void AddInternalRowUpdatingHandler(SQLiteRowUpdatingEventHandler value)
        {
          Events.AddHandler(EventRowInserting, value);
        }

        internal void RemoveInternalRowUpdatingHandler(SQLiteRowUpdatingEventHandler value)
        {
          Events.RemoveHandler(EventRowInserting, value);
        }

        /// <summary>
        /// FillTable and FillBaseTable both end in the overridden Fill(DataTable, IDataReader), so
        /// a SQLiteDataReader still gets its columns configured.
        /// </summary>
        internal int FillTable(DataTable table, IDataReader reader)
        {
          return FillBaseTable(table, (DbDataReader)reader);
        }

        /// <summary>
        /// These factories make the base raise SQLite-typed args, which OnRowUpdating and
        /// OnRowUpdated need before they call any handler.
        /// </summary>
        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
          return new SQLiteRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
          return new SQLiteRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }

        /// <summary>
        /// Returns the DataSet column mapped from targetColumn in targetTable's mapping. If either
        /// the table or the column mapping is missing, targetColumn comes back unchanged.
        /// </summary>
        internal string MapSourceColumn(string targetColumn, string targetTable)
        {
          if (TableMappingCollection.Contains(targetTable))
          {
            DataTableMapping tableMapping = TableMappingCollection[targetTable];
            if (tableMapping.ColumnMappings.Contains(targetColumn))
              return tableMapping.ColumnMappings[targetColumn].DataSetColumn;
          }
          return targetColumn;
        }


        /// <summary>
        /// Internal handlers run before public ones, and args that are not SQLite-typed raise
        /// nothing; base.OnRowUpdating is not called.
        /// </summary>
        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
          SQLiteRowUpdatingEventArgs ev = value as SQLiteRowUpdatingEventArgs;
          if (ev != null)
          {
            SQLiteRowUpdatingEventHandler handler = (SQLiteRowUpdatingEventHandler)Events[EventRowInserting];
            if (handler != null)
              handler(this, ev);

            handler = (SQLiteRowUpdatingEventHandler)Events[EventRowUpdating];
            if (handler != null)
              handler(this, ev);
          }
        }
        
        /// <summary>
        /// Here the order is reversed: public handlers run first, then internal ones.
        /// </summary>
        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
          SQLiteDbCommand command = value.Command as SQLiteDbCommand;
          SQLiteRowUpdatedEventArgs ev = value as SQLiteRowUpdatedEventArgs;
          if (ev != null)
          {
            SQLiteRowUpdatedEventHandler handler = (SQLiteRowUpdatedEventHandler)Events[EventRowUpdated];
            if (handler != null)
              handler(this, ev);

            handler = (SQLiteRowUpdatedEventHandler)Events[EventRowInserted];
            if (handler != null)
              handler(this, ev);
          }
          
          // For a row that is not deleted and whose table holds _lastInsertedRowIdColumn, the last
          // insert id is stored. AcceptChanges then makes that id part of the row's original
          // values.
          DataRow row = value.Row;
          if (row != null && row.RowState != DataRowState.Deleted)
          {
            if (row.Table.Columns.IndexOf(_lastInsertedRowIdColumn) >= 0)
            {
              row[_lastInsertedRowIdColumn] = command.GetLastInsertId();
              row.AcceptChanges();
            }
          }
        }

        internal int FillBaseTable(DataTable dataTable, IDataReader dataReader)
        {
          return Fill(dataTable, dataReader);
        }

        protected override int Fill(DataSet dataSet, string srcTable, IDataReader dataReader, int startRecord, int maxRecords)
        {
          return InternalFill(dataSet, srcTable, dataReader, startRecord, maxRecords);
        }

        /// <summary>
        /// srcTable is first mapped to a DataSet table name; for example, source Table mapped to
        /// Orders fills Orders. A missing table is created as a SQLiteDataTable when the DataSet is
        /// a SQLiteDataSet, so it gets a ReaderColumnMap; otherwise a plain table is created.
        /// </summary>
        private int InternalFill(DataSet dataSet, string srcTable, IDataReader dataReader, int startRecord, int maxRecords)
        {
          if (dataReader is SQLiteDataReader)
          {
            string tableName = srcTable;
            if (TableMappingCollection.Contains(srcTable))
              tableName = TableMappingCollection[srcTable].DataSetTable;
            DataTable dataTable = dataSet.Tables[tableName];

            if (dataTable == null)
            {
              if (dataSet is SQLiteDataSet)
              {
                dataTable = new SQLiteDataTable(tableName);
                dataSet.Tables.Add(dataTable);
              }
              else
                dataTable = dataSet.Tables.Add(tableName);
            }
            return InternalFill(dataTable, (SQLiteDataReader)dataReader, dataSet, srcTable, startRecord, maxRecords);
          }
          return base.Fill(dataSet, srcTable, dataReader, startRecord, maxRecords);
        }

        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/method[@name="Fill_DataTable_IDataReader"]/*'/>
        protected override int Fill(DataTable table, IDataReader dataReader)
        {
          return InternalFill(table, dataReader);
        }

        /// <summary>
        /// A table-only fill passes no DataSet or source table and zero for startRecord and
        /// maxRecords.
        /// </summary>
        private int InternalFill(DataTable dataTable, IDataReader dataReader)
        {
          if (dataReader is SQLiteDataReader)
            return InternalFill(dataTable, (SQLiteDataReader)dataReader, null, null, 0, 0);
          return base.Fill(dataTable, dataReader);
        }

        private int InternalFill(DataTable dataTable, SQLiteDataReader dataReader, DataSet dataSet, string srcTable, int startRecord, int maxRecords)
        {
          int result = 0;

          SQLiteDataTable sqlDataTable = null;
          DataTableMapping mapping = null;
          // With no source table, the first mapping is used when any exists; otherwise a mapping
          // named after srcTable is looked up.
          if (srcTable == null && TableMappingCollection.Count > 0)
            mapping = TableMappingCollection[0];
          if (mapping == null && TableMappingCollection.Contains(srcTable))
            mapping = TableMappingCollection[srcTable];

          sqlDataTable = dataTable as SQLiteDataTable;

          Hashtable indexMap = null;
          if (sqlDataTable != null)
            indexMap = sqlDataTable.ReaderColumnMap;

          // Columns are added before the base fill runs. Provider-specific field types are used
          // when ReturnProviderSpecificTypes is set.
          ConfigureColumns(dataTable, dataReader, mapping, ReturnProviderSpecificTypes, indexMap);
          // Only a DataSet fill passes startRecord and maxRecords on; a table fill has no paging.
          if (dataSet != null)
            result = base.Fill(dataSet, srcTable, dataReader, startRecord, maxRecords);
          else
            result = base.Fill(dataTable, dataReader);
          return result;
        }

        internal static void ConfigureColumns(DataTable dataTable, SQLiteDataReader dataReader, DataTableMapping mapping, bool returnProviderSpecificTypes, Hashtable indexMap)
        {
          // The map is cleared first, so reader positions from an earlier fill do not survive into
          // this one.
          if (indexMap != null)
            indexMap.Clear();

          int fCount = dataReader.FieldCount;
          ArrayList fieldNamesList = new ArrayList();

          for (int i = 0; i < fCount; i++)
          {
            string fieldName = dataReader.GetName(i);

            // A duplicate name gets the smallest suffix not used by earlier fields or
            // any reader column: a second "id" becomes "id1", or "id2" if "id1" is taken.
            if (fieldNamesList.IndexOf(fieldName) >= 0)
            {
              int j = 1;
              while (true)
              {
                string newFieldName = fieldName + j;

                // A candidate is rejected if it equals an earlier de-duplicated name or any raw
                // reader name, including later ones. Since j keeps growing, an unused suffix is
                // always reached.
                bool testNamesFlag = false;
                if (fieldNamesList.IndexOf(newFieldName) >= 0)
                  testNamesFlag = true;
                else
                  for (int n = 0; n < fCount; n++)
                  {
                    if (dataReader.GetName(n) == newFieldName)
                    {
                      testNamesFlag = true;
                      break;
                    }
                  }

                if (!testNamesFlag)
                  break;

                j++;
              }

              fieldName += j;
            }

            fieldNamesList.Add(fieldName);
          }

          for (int i = 0; i < fCount; i++)
          {
            string fieldName = (string)fieldNamesList[i];

            bool colFound = false;

            // A column mapping keyed by the de-duplicated name renames the column to its DataSet
            // name.
            if (mapping != null && mapping.ColumnMappings.Contains(fieldName))
              fieldName = mapping.ColumnMappings[fieldName].DataSetColumn;

            // An existing column is matched by the de-duplicated reader name, after any mapping
            // is applied.
            int colIndex = dataTable.Columns.IndexOf(fieldName);
            if (colIndex >= 0)
            {
              colFound = true;

              // indexMap[i] maps reader ordinal i to a table column index, whether the column
              // already existed or was just appended at Count - 1.
              if (indexMap != null)
                indexMap[i] = colIndex;
            }

            if (!colFound)
            {
              if (!returnProviderSpecificTypes)
                dataTable.Columns.Add(fieldName, dataReader.GetFieldType(i));
              else
                dataTable.Columns.Add(fieldName, dataReader.GetProviderSpecificFieldType(i));

              if (indexMap != null)
                indexMap[i] = dataTable.Columns.Count - 1;
            }
          }
        }
        
        /// <include file='doc/SQLiteDataAdapter.xml' path='doc/property[@name="UpdateBatchSize"]/*'/>
        public override int UpdateBatchSize
        {
          get { return _batchSize; }
          set { _batchSize = value; }
        }

        /// <summary>
        /// Each command is queued as a clone. The returned position is the commandIdentifier that
        /// GetBatchedParameter later uses.
        /// </summary>
        protected override int AddToBatch(IDbCommand command)
        {
          // The list exists only between InitializeBatching and TerminateBatching; outside that
          // window this throws.
          if (_batchCommands == null)
              throw new ArgumentNullException("batch");

          return _batchCommands.Add(((ICloneable)command).Clone());
        }

        protected override void ClearBatch()
        {
          if (_batchCommands != null)
            _batchCommands.Clear();
        }

        /// <summary>
        /// Commands run one at a time in queue order, and the result is the sum of their
        /// ExecuteNonQuery counts: results of 1, 1 and 0 return 2.
        /// </summary>
        protected override int ExecuteBatch()
        {
          if (_batchCommands == null)
            throw new ArgumentNullException("batch");

          if (_batchCommands.Count == 0)
            return 0;

          int counter = 0;
          foreach (IDbCommand command in _batchCommands)
          {
            try
            {
              counter += command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                // A failure is passed to the select command's native connection and traced before
                // it propagates. Commands after the failing one do not run, and earlier ones are
                // not undone here.
                SqliteProviderConnection providerConnection = _selectCommand.GetConnection().GetNativeConnection();
                providerConnection.HandleConnectionError(exception);
                SQLiteDbMonitor.TraceError(exception, providerConnection);
                throw exception;
            }
          }
          return counter;
        }

        /// <summary>
        /// commandIdentifier is the index AddToBatch returned, and parameterIndex is a position in
        /// that clone's parameters.
        /// </summary>
        protected override IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex)
        {
          if (_batchCommands == null)
            throw new ArgumentNullException("batch");

          return (IDataParameter)((IDbCommand)_batchCommands[commandIdentifier]).Parameters[parameterIndex];
        }

        /// <summary>
        /// After termination, AddToBatch, ExecuteBatch and GetBatchedParameter throw until
        /// InitializeBatching runs again, while ClearBatch does nothing.
        /// </summary>
        protected override void TerminateBatching()
        {
          _batchCommands = null;
        }

        protected override void InitializeBatching()
        {
          _batchCommands = new ArrayList();
        }
    }


    /// <summary>
    /// RowUpdatingEventArgs whose TypedCommand casts Command to SQLiteDbCommand on read and assigns
    /// it straight through on write.
    /// </summary>
    internal class SQLiteRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        public SQLiteRowUpdatingEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) :
            base(dataRow, command, statementType, tableMapping)
        {}

      public SQLiteDbCommand TypedCommand
      {
        get { return (SQLiteDbCommand)Command; }
        set { Command = value; }
      }
    }

}
