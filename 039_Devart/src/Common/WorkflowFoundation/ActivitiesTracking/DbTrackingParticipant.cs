/*
 * Writes workflow tracking records to a database. For each record the runtime passes to Track, it
 * creates a connection through the derived class, calls the insert method that matches the
 * record's runtime type, then disposes the connection. Subclasses supply the connection factory
 * and one insert method for each record kind.
 */
using System;
using System.Activities.Tracking;
using System.Data.Common;

namespace Devart.Common.WorkflowFoundation.ActivitiesTracking
{
	#region TrackingParticipant

	public abstract class DbTrackingParticipant : TrackingParticipant
	{
		protected abstract void InsertActivityStateRecord(ActivityStateRecord record, DbConnection connection);

		protected abstract void InsertActivityScheduledRecord(ActivityScheduledRecord record, DbConnection connection);

		protected abstract void InsertBookmarkResumptionRecord(BookmarkResumptionRecord record, DbConnection connection);

		protected abstract void InsertCancelRequestedRecord(CancelRequestedRecord record, DbConnection connection);

		protected abstract void InsertCustomTrackingRecord(CustomTrackingRecord record, DbConnection connection);

		protected abstract void InsertFaultPropagationRecord(FaultPropagationRecord record, DbConnection connection);

		protected abstract void InsertWorkflowInstanceRecord(WorkflowInstanceRecord record, DbConnection connection);

		protected abstract void InsertWorkflowInstanceUnhandledExceptionRecord(WorkflowInstanceUnhandledExceptionRecord record, DbConnection connection);

		protected abstract DbConnection CreateConnection();

		/// <summary>
		/// Set by the constructor and replaceable through ConnectionString; derived classes can
		/// read it directly.
		/// </summary>
		protected string connectionString;

		public DbTrackingParticipant(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public string ConnectionString
		{
			get
			{
				return connectionString;
			}
			set
			{
				connectionString = value;
			}
		}

		/// <summary>
		/// The timeout is not passed on; the record is handed straight to DoTrack on the calling
		/// thread.
		/// </summary>
		protected override void Track(TrackingRecord record, TimeSpan timeout)
		{
			DoTrack(record);
		}

		private void DoTrack(TrackingRecord record)
		{
			// A new connection is created and disposed for every record, so no connection is
			// shared between Track calls.
			using (DbConnection connection = CreateConnection())
			{
				// Only the first matching branch runs. A record of any other type matches no
				// branch and is not stored, though a connection is still created.
				if (record is ActivityScheduledRecord)
					InsertActivityScheduledRecord((ActivityScheduledRecord)record, connection);
				else if (record is ActivityStateRecord)
					InsertActivityStateRecord((ActivityStateRecord)record, connection);
				else if (record is BookmarkResumptionRecord)
					InsertBookmarkResumptionRecord((BookmarkResumptionRecord)record, connection);
				else if (record is CancelRequestedRecord)
					InsertCancelRequestedRecord((CancelRequestedRecord)record, connection);
				else if (record is CustomTrackingRecord)
					InsertCustomTrackingRecord((CustomTrackingRecord)record, connection);
				else if (record is FaultPropagationRecord)
					InsertFaultPropagationRecord((FaultPropagationRecord)record, connection);
				else if (record is WorkflowInstanceUnhandledExceptionRecord)
					InsertWorkflowInstanceUnhandledExceptionRecord((WorkflowInstanceUnhandledExceptionRecord)record, connection);
				else if (record is WorkflowInstanceRecord)
					InsertWorkflowInstanceRecord((WorkflowInstanceRecord)record, connection);
			}
		}
	}

	#endregion TrackingParticipant

}
