/*
 * Persists workflow tracking records to MySQL, one method per record kind. Every Insert method
 * follows the same sequence. Unless the connection already takes part in a distributed
 * transaction, it opens a local ReadCommitted transaction. It stores any argument, variable or
 * data dictionaries first to get their collection ids, then calls a record-specific stored
 * procedure whose scalar result is the new record id, then writes the record's annotations under
 * that id. On success the local transaction commits; on any failure it rolls back and the error is
 * rethrown, wrapped with a message naming the record kind. Shared helpers add the common record
 * columns, the four columns per activity, and the value and annotation rows.
 */
using System;
using System.Collections.Generic;
using System.Activities.Tracking;
using System.Data;
using System.Data.Common;
using System.Linq;
using Devart.Common.WorkflowFoundation.ActivitiesTracking;

namespace Devart.Data.MySql.ActivitiesTracking
{
  public class MySqlTrackingParticipant : DbTrackingParticipant
  {
    /// <summary>
    /// Passes the connection string to the base class; CreateConnection later reads it through the
    /// inherited connectionString field.
    /// </summary>
    public MySqlTrackingParticipant(string connectionString)
      : base(connectionString)
    {
    }

    /// <summary>
    /// Argument and variable dictionaries are stored before the record so their collection ids can
    /// be passed to the procedure; an empty dictionary yields a null id instead of a collection.
    /// </summary>
    protected override void InsertActivityStateRecord(ActivityStateRecord record, DbConnection connection)
    {
      // Stays null when the connection is enlisted in a distributed transaction, so the commit and
      // rollback below are skipped and the outer transaction decides the outcome.
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        var argumentsId = InsertVariables(record.Arguments, connection);
        var variablesId = InsertVariables(record.Variables, connection);

        long recordId;
        // insert record
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_activity_state_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          procedure.Parameters.Add("p_state", record.State);
          AddActivityParameters(record.Activity, procedure, "p_activity");
          procedure.Parameters.Add("p_arguments_id", argumentsId);
          procedure.Parameters.Add("p_variables_id", variablesId);

          // The procedure's scalar result is taken as the new record id; it must come back as a
          // 64-bit integer for this cast, and that id becomes the record_id of every annotation
          // row.
          recordId = (long) procedure.ExecuteScalar();
        }
        // Annotations are written after the insert because they need its id, and inside the same
        // transaction, so a failure here also rolls back the record.
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        // The original exception is kept as the inner exception; no rollback is attempted when no
        // local transaction was opened.
        throw new Exception("Error saving activity state record", e);
      }
    }

    /// <summary>
    /// A scheduled record carries two activities, the scheduling parent and the scheduled child,
    /// written under the p_activity and p_child prefixes; there are no dictionaries to store first.
    /// </summary>
    protected override void InsertActivityScheduledRecord(ActivityScheduledRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_scheduled_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          AddActivityParameters(record.Activity, procedure, "p_activity");
          AddActivityParameters(record.Child, procedure, "p_child");
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving activity scheduled record", e);
      }
    }

    protected override void InsertBookmarkResumptionRecord(BookmarkResumptionRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_bookmark_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          procedure.Parameters.Add("p_bookmark_name", record.BookmarkName);
          procedure.Parameters.Add("p_bookmark_scope", record.BookmarkScope);
          AddActivityParameters(record.Owner, procedure, "p_owner");
          // A missing payload is stored as an empty string rather than null; otherwise the
          // payload's ToString text is stored.
          procedure.Parameters.Add("p_payload", record.Payload == null ? "" : record.Payload.ToString());
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving bookmark resumption record", e);
      }
    }

    /// <summary>
    /// Only the child activity being cancelled is written; no dictionaries are stored.
    /// </summary>
    protected override void InsertCancelRequestedRecord(CancelRequestedRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_cancel_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          AddActivityParameters(record.Child, procedure, "p_child");
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving cancel requested record", e);
      }
    }

    protected override void InsertCustomTrackingRecord(CustomTrackingRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        // Custom data goes into a value collection first; with no entries dataId is null and
        // p_data_id is passed as null.
        var dataId = InsertVariables(record.Data, connection);
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_custom_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          AddActivityParameters(record.Activity, procedure, "p_activity");
          procedure.Parameters.Add("p_name", record.Name);
          procedure.Parameters.Add("p_data_id", dataId);
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving custom tracking record", e);
      }
    }

    protected override void InsertFaultPropagationRecord(FaultPropagationRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_fault_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          AddActivityParameters(record.FaultHandler, procedure, "p_fault_handler");
          AddActivityParameters(record.FaultSource, procedure, "p_fault_source");
          // The flag is sent as 1 or 0, and the fault is stored as its runtime type's full name
          // plus its ToString text; a null Fault would throw here and end up in the wrapped error
          // below.
          procedure.Parameters.Add("p_is_fault_source", record.IsFaultSource ? 1 : 0);
          procedure.Parameters.Add("p_fault_type", record.Fault.GetType().FullName);
          procedure.Parameters.Add("p_fault_data", record.Fault.ToString());
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving custom tracking record", e);
      }
    }

    protected override void InsertWorkflowInstanceRecord(WorkflowInstanceRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_instance_record";
          procedure.CommandType = CommandType.StoredProcedure;
          // Because record is typed WorkflowInstanceRecord, this call binds to the overload that
          // also adds p_activity_definition_id and p_state.
          AddRecordParameters(record, procedure);
          // Only aborted, suspended and terminated records carry a reason, tested in that order;
          // any other instance record, such as a plain WorkflowInstanceRecord, passes a null
          // p_reason.
          string reason = null;
          WorkflowInstanceAbortedRecord abortedRecord = record as WorkflowInstanceAbortedRecord;
          if (abortedRecord != null) reason = abortedRecord.Reason;
          else
          {
            WorkflowInstanceSuspendedRecord resumableRecord = record as WorkflowInstanceSuspendedRecord;
            if (resumableRecord != null) reason = resumableRecord.Reason;
            else
            {
              WorkflowInstanceTerminatedRecord terminatedRecord = record as WorkflowInstanceTerminatedRecord;
              if (terminatedRecord != null) reason = terminatedRecord.Reason;
            }
          }
          procedure.Parameters.Add("p_reason", reason);
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving workflow instance record", e);
      }
    }

    protected override void InsertWorkflowInstanceUnhandledExceptionRecord(WorkflowInstanceUnhandledExceptionRecord record, DbConnection connection)
    {
      DbTransaction transation = null;
      //wcf do not find dtctransaction with connection connected to msdtc
      if (!((Devart.Common.DbConnectionBase) connection).InDistributedTransaction)
        transation = connection.BeginTransaction(IsolationLevel.ReadCommitted);
      try
      {
        long recordId;
        using (MySqlCommand procedure = CreateCommand(connection))
        {
          procedure.CommandText = "insert_exception_record";
          procedure.CommandType = CommandType.StoredProcedure;
          AddRecordParameters(record, procedure);
          AddActivityParameters(record.FaultSource, procedure, "p_fault_source");
          // As with fault records, the unhandled exception is kept as its runtime type's full name
          // and its ToString text.
          procedure.Parameters.Add("p_exception_type", record.UnhandledException.GetType().FullName);
          procedure.Parameters.Add("p_exception_data", record.UnhandledException.ToString());
          recordId = (long) procedure.ExecuteScalar();
        }
        SaveAnnotations(record, connection, recordId);
        if (transation != null)
          transation.Commit();
      }
      catch (Exception e)
      {
        if (transation != null)
          transation.Rollback();
        throw new Exception("Error saving workflow instance unhandled exception record", e);
      }
    }

    /// <summary>
    /// Returns the connection already opened, which the Insert methods need before they can begin a
    /// transaction or execute commands on it.
    /// </summary>
    protected override DbConnection CreateConnection()
    {
      var connection = new MySqlConnection(connectionString);
      connection.Open();
      return connection;
    }

    /// <summary>
    /// The return-value parameter is added first and unnamed, ahead of the named inputs. The type
    /// name is the short class name, for example ActivityStateRecord, and the trace level is sent
    /// as its integer value.
    /// </summary>
    private void AddRecordParameters(TrackingRecord record, MySqlCommand procedure)
    {
      var returnValueParameter = new MySqlParameter();
      returnValueParameter.Direction = ParameterDirection.ReturnValue;
      procedure.Parameters.Add(returnValueParameter);

      procedure.Parameters.Add("p_record_number", record.RecordNumber);
      procedure.Parameters.Add("p_record_type_name", record.GetType().Name);
      procedure.Parameters.Add("p_instance_id", record.InstanceId);
      procedure.Parameters.Add("p_trace_level", (int) record.Level);
      procedure.Parameters.Add("p_event_time", record.EventTime);
    }

    /// <summary>
    /// Extends the common columns with the definition id and state that only workflow instance
    /// records have; call sites holding a WorkflowInstanceRecord reach this overload, and all
    /// others reach the TrackingRecord one.
    /// </summary>
    private void AddRecordParameters(WorkflowInstanceRecord record, MySqlCommand procedure)
    {
      AddRecordParameters((TrackingRecord) record, procedure);
      procedure.Parameters.Add("p_activity_definition_id", record.ActivityDefinitionId);
      procedure.Parameters.Add("p_state", record.State);
    }
    
    /// <summary>
    /// Builds one multi-row INSERT for all annotations, numbering each pair's parameters. With two
    /// annotations the VALUES list becomes
    /// (:p_record_id,:p_key0,:p_annotation0),(:p_record_id,:p_key1,:p_annotation1), and all rows
    /// share the one p_record_id parameter.
    /// </summary>
    private void SaveAnnotations(TrackingRecord record, DbConnection connection, long recId)
    {
      // With no annotations nothing is sent, which also avoids an INSERT with an empty VALUES
      // list.
      if (record.Annotations.Count > 0)
      {
        using (MySqlCommand cmd = CreateCommand(connection))
        {
          var index = 0;
          // The Select lambda adds parameters as a side effect, so ToArray must run it before the
          // command text is built and executed; the counter gives each pair a distinct suffix.
          string[] annotations = record.Annotations.Select(pair =>
          {
            var number = index++;
            cmd.Parameters.Add("p_key" + number, pair.Key);
            // A null annotation value is stored as an empty string.
            cmd.Parameters.Add("p_annotation" + number, pair.Value ?? "");
            return String.Format("(:p_record_id,:p_key{0},:p_annotation{0})", number);
          }).ToArray();
          cmd.Parameters.Add("p_record_id", recId);
          cmd.CommandText = "insert into wf_annotation(record_id, `key`, annotation) values " + String.Join(",", annotations);
          cmd.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Returns null for an empty dictionary without touching the database. Otherwise the
    /// insert_wf_value_collection procedure creates a collection and returns its id. All entries
    /// are then inserted in one statement as rows of that collection, in the dictionary's
    /// enumeration order.
    /// </summary>
    private long? InsertVariables(IDictionary<String, object> variables, DbConnection connection)
    {
      if (variables.Count > 0)
      {
        long collectionId;
        //get collectionid
        using (MySqlCommand command = CreateCommand(connection))
        {
          var returnValueParameter = new MySqlParameter();
          returnValueParameter.Direction = ParameterDirection.ReturnValue;
          command.Parameters.Add(returnValueParameter);
          command.CommandText = "insert_wf_value_collection";
          command.CommandType = CommandType.StoredProcedure;
          collectionId = (long) command.ExecuteScalar();
        }
        // insert collection param
        using (MySqlCommand command = CreateCommand(connection))
        {
          var order = 0;
          string[] annotations = variables.Select(pair =>
          {
            var number = order++;
            // order_ records each entry's position, 0, 1, 2 and so on; values are stored as text
            // via Convert.ToString, which turns a null value into an empty string.
            command.Parameters.Add("p_order" + number, number);
            command.Parameters.Add("p_name" + number, pair.Key);
            command.Parameters.Add("p_value" + number, Convert.ToString(pair.Value));
            return String.Format("(:p_collection_id,:p_order{0},:p_name{0},:p_value{0})", number);
          }).ToArray();
          command.Parameters.Add("p_collection_id", collectionId);
          command.CommandText = "insert into wf_value(collection_id, order_, name, value) values " + String.Join(",", annotations);
          command.ExecuteNonQuery();
        }
        return collectionId;
      }
      return null;
    }

    /// <summary>
    /// Adds four parameters named from the prefix, so p_child gives p_child_id,
    /// p_child_instance_id, p_child_name and p_child_type_name; for a null activity all four are
    /// still added, with null values.
    /// </summary>
    private void AddActivityParameters(ActivityInfo activityInfo, MySqlCommand procedure, string activityParamName)
    {
      procedure.Parameters.Add(activityParamName + "_id", activityInfo == null ? null : activityInfo.Id);
      procedure.Parameters.Add(activityParamName + "_instance_id", activityInfo == null ? null : activityInfo.InstanceId);
      procedure.Parameters.Add(activityParamName + "_name", activityInfo == null ? null : activityInfo.Name);
      procedure.Parameters.Add(activityParamName + "_type_name", activityInfo == null ? null : activityInfo.TypeName);
    }

    /// <summary>
    /// The cast requires the connection to be a MySqlConnection; callers set the command text
    /// afterwards.
    /// </summary>
    private MySqlCommand CreateCommand(DbConnection connection)
    {
      return new MySqlCommand("", (MySqlConnection) connection);
    }

    private DbParameter CreateParameter(String parameterName, DbType type, object value)
    {
      DbParameter retValue;
      
      retValue = new MySqlParameter();
      retValue.DbType = type;
      retValue.Value = value;

      return retValue;
    }
  }
}
