/*
 * Holds the client-side view of a bulk load job and its batches, and maps status objects from the
 * bulk API onto the library's own enums. A BulkJob is created for one object name, and ApplyInfo
 * fills in its id, operation and state from a JobInfo reply. Each BulkBatch belongs to one job and
 * is refreshed the same way from a BatchInfo. Until ApplyInfo runs, ids are null and states hold
 * their enum defaults. The conversion switches throw NotSupportedException for any value they do
 * not list.
 */
using System;
using Devart.Data.Salesforce.Bulk.Api;

namespace Devart.Data.Salesforce.Bulk
{
	internal sealed class BulkBatch
	{
		/// <summary>
		/// The owning job is required and only assigned here; a null job throws
		/// ArgumentNullException.
		/// </summary>
		internal BulkBatch(BulkJob job)
		{
			if (job == null)
				throw new ArgumentNullException("job");

			_job = job;
		}

		internal BulkJob GetJob()
		{
			return _job;
		}

		internal string GetId()
		{
			return _batchId;
		}

		internal BatchState GetState()
		{
			return _state;
		}

		public string GetStateMessage()
		{
			return _statusMessage;
		}

		public int GetRecordsProcessed()
		{
			return _processedRecCount;
		}

		public int GetRecordsFailed()
		{
			return _failedRecCount;
		}

		/// <summary>
		/// Overwrites every field from the reply. The failed count is reset to zero first, so a
		/// reply without numberRecordsFailedSpecified reports 0 rather than a count kept from an
		/// earlier refresh.
		/// </summary>
		internal void ApplyInfo(BatchInfo info)
		{
			_batchId = info.id;
			_state = ConvertState(info.state);

			_processedRecCount = info.numberRecordsProcessed;
			_failedRecCount = 0;
			_statusMessage = info.stateMessage;
			if (info.numberRecordsFailedSpecified)
				_failedRecCount = info.numberRecordsFailed;
		}

		/// <summary>
		/// Maps the five API batch states one to one; any other value throws NotSupportedException.
		/// </summary>
		private static BatchState ConvertState(BatchStateEnum state)
		{
			switch (state)
			{
				case BatchStateEnum.Queued:
					return BatchState.Queued;
				case BatchStateEnum.InProgress:
					return BatchState.InProgress;
				case BatchStateEnum.Completed:
					return BatchState.Completed;
				case BatchStateEnum.Failed:
					return BatchState.Failed;
				case BatchStateEnum.NotProcessed:
					return BatchState.NotProcessed;
				default:
					throw new NotSupportedException();
			}
		}


		private string _batchId;
		private string _statusMessage;
		private int _processedRecCount;
		private int _failedRecCount;
		private BatchState _state;
		private BulkJob _job;
	}

    internal sealed class BulkJob
    {
        internal BulkJob(string objectName)
        {
            // Null and empty names are both rejected, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(objectName))
                throw new ArgumentNullException("objectName");

            _objectName = objectName;
        }

        internal string GetId()
        {
            return _jobId;
        }

        internal string GetObjectName()
        {
            return _objectName;
        }

        internal BulkOperation GetOperation()
        {
            return _mode;
        }

        internal JobState GetState()
        {
            return _state;
        }

        /// <summary>
        /// The id is always taken from the reply, but operation and state are replaced only when
        /// the reply marks them as specified, so an earlier value survives a partial reply.
        /// </summary>
        internal void ApplyInfo(JobInfo info)
        {
            _jobId = info.id;
            if (info.operationSpecified)
                _mode = ConvertSfOperation(info.operation);
            if (info.stateSpecified)
                _state = ConvertSfState(info.state);
        }

        /// <summary>
        /// Translates the six library operations into the API enum; ConvertSfOperation below is its
        /// inverse, so a value mapped out and back returns unchanged.
        /// </summary>
        internal static OperationEnum ToApiOperation(BulkOperation mode)
        {
            switch (mode)
            {
                case BulkOperation.insert:
                    return OperationEnum.insert;
                case BulkOperation.upsert:
                    return OperationEnum.upsert;
                case BulkOperation.update:
                    return OperationEnum.update;
                case BulkOperation.delete:
                    return OperationEnum.delete;
                case BulkOperation.hardDelete:
                    return OperationEnum.hardDelete;
                case BulkOperation.query:
                    return OperationEnum.query;
                default:
                    throw new NotSupportedException();
            }
        }

        static BulkOperation ConvertSfOperation(OperationEnum mode)
        {
            switch (mode)
            {
                case OperationEnum.insert:
                    return BulkOperation.insert;
                case OperationEnum.upsert:
                    return BulkOperation.upsert;
                case OperationEnum.update:
                    return BulkOperation.update;
                case OperationEnum.delete:
                    return BulkOperation.delete;
                case OperationEnum.hardDelete:
                    return BulkOperation.hardDelete;
                case OperationEnum.query:
                    return BulkOperation.query;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Open, Closed, Aborted and Failed are the only job states mapped; any other value throws
        /// NotSupportedException.
        /// </summary>
        static JobState ConvertSfState(JobStateEnum state)
        {
            switch (state)
            {
                case JobStateEnum.Open:
                    return JobState.Open;
                case JobStateEnum.Closed:
                    return JobState.Closed;
                case JobStateEnum.Aborted:
                    return JobState.Aborted;
                case JobStateEnum.Failed:
                    return JobState.Failed;
                default:
                    throw new NotSupportedException();
            }
        }

        private string _jobId;
        private BulkOperation _mode;
        private JobState _state;
        private string _objectName;
	}
}
