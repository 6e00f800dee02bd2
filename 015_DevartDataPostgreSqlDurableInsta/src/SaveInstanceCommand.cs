/*
 * Persists a workflow instance to PostgreSQL for a durable instance store and then mirrors the
 * outcome in the in-memory persistence context. ExecuteSave first resolves a service deployment
 * id, taken from a process-wide cache or created by a stored procedure. It then runs the
 * SaveInstance stored procedure and its follow-up writes (keys, promoted properties, metadata
 * change rows, runnable entry) inside one TransactionScope that is completed only on a zero result
 * code. On success it caches a newly created deployment id, binds the instance lock, and records
 * data, metadata, key and completion changes on the context. The deployment-id cache is static and
 * shared by every command, guarded by a reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Devart.Data.PostgreSql;
using Devart.Common.WorkflowFoundation.DurableInstancing;
using System.Runtime.DurableInstancing;
using System.Transactions;
using System.Activities.DurableInstancing;
using System.Activities.Hosting;
using System.Data;
using PgSqlCommand = Devart.Data.PostgreSql.PgSqlCommand;
using InstanceCompletionAction = Devart.Common.WorkflowFoundation.DurableInstancing.InstanceCompletionAction;

namespace Devart.Data.PostgreSql.DurableInstancing
{
    /// <summary>
    /// Save handler for one SaveWorkflowCommand. Instance fields carry state from Prepare into
    /// SaveInstanceState and back to ExecuteSave, so one object serves a single execution.
    /// </summary>
    internal sealed class SaveInstanceCommand : SaveWorkflowCommandExecutionHandler
    {
        /// <summary>
        /// Maps a deployment hash to its database id across all commands in the process. An entry
        /// is added only after a save that created the deployment succeeds, so later saves for the
        /// same service skip the CreateServiceDeployment call.
        /// </summary>
        private static Dictionary<Guid, long> cachedServiceDeploymentIds = new Dictionary<Guid, long>();
        /// <summary>
        /// Guards cachedServiceDeploymentIds. Lookups take the read lock so many saves can read at
        /// once, and inserts take the write lock.
        /// </summary>
        private static ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();

        /// <summary>
        /// Hash of the service identity built in Prepare. It stays Guid.Empty when the command
        /// carries no activation type, which turns off deployment creation and caching.
        /// </summary>
        private Guid ServiceDeploymentHash;
        /// <summary>
        /// Deployment id from the cache or from CreateServiceDeployment. Zero means none is known,
        /// and it is then sent to SaveInstance as NULL.
        /// </summary>
        private long ServiceDeploymentId;
        /// <summary>
        /// Set only when Prepare created the deployment row. ExecuteSave uses it to decide whether
        /// the id is new and should be added to the cache.
        /// </summary>
        private bool ServiceDeploymentCreated;
        /// <summary>
        /// Instance version returned by SaveInstance in p_currentInstanceVersion. ExecuteSave binds
        /// it as the lock token when the handle is not yet bound.
        /// </summary>
        private long LockToken;

        public SaveInstanceCommand(InstancePersistenceContext instanceContext, InstancePersistenceCommand command, PgSqlInstanceStore store, DbInstanceStoreLock storeLock, Transaction transaction, TimeSpan operationTimeout, AsyncCallback asyncCallback, object state)
            : base(instanceContext, command, store, storeLock, transaction, operationTimeout, asyncCallback, state)
        {
            // The cast throws InvalidCastException for any other command type, so this handler
            // accepts only save commands.
            SaveWorkflowCommand saveCommand = (SaveWorkflowCommand)command;
            // Metadata changes on instance keys are not supported, so a command carrying any is
            // rejected before it can touch the database.
            if (saveCommand.InstanceKeyMetadataChanges.Count > 0)
            {
                throw new InstancePersistenceCommandException();
            }
        }

        /// <summary>
        /// Runs the save and returns the error to report, or null on success. Every context update
        /// happens only after the database work has succeeded.
        /// </summary>
        protected override Exception ExecuteSave(PgSqlConnection connection)
        {
            SaveWorkflowCommand saveCommand = InstancePersistenceCommand as SaveWorkflowCommand;

            // Prepare must run before SaveInstanceState, because it fills ServiceDeploymentId,
            // which becomes the p_serviceDeploymentId parameter.
            Prepare(saveCommand, connection);

            int result;
            // SaveInstanceState calls Complete on this scope only when the stored procedure says
            // to (early return) or when the whole sequence returns 0. Otherwise disposing the
            // scope rolls the writes back.
            using (TransactionScope storeTransaction = new TransactionScope())
            {
                result = SaveInstanceState(connection, storeTransaction);
            }
            // Turns the procedure's numeric result into an exception for this command and instance
            // id, with null meaning success. The instance id falls back to Guid.Empty when there
            // is no context.
            Exception exception = StoreUtilities.CheckResult(InstancePersistenceCommand.Name, (CommandResult)result, InstancePersistenceContext == null ? Guid.Empty : InstancePersistenceContext.InstanceView.InstanceId);
            if (exception != null)
            {
                return exception;
            }
            InstanceLockTracking lockTracking = (InstanceLockTracking)InstancePersistenceContext.UserContext;
            // Only a deployment created during this save is cached, and only now that the save has
            // succeeded. A rolled-back save therefore never leaves an id in the cache for a row
            // that was not kept.
            if (ServiceDeploymentHash != Guid.Empty && ServiceDeploymentCreated)
            {
                AddCachedServiceDeploymentId();
            }
            // The first save of an unbound handle acquires the lock. The returned instance version
            // is tracked against the dependent transaction and bound as the lock token.
            if (!InstancePersistenceContext.InstanceView.IsBoundToLock)
            {
                long lockToken = this.LockToken;
                lockTracking.TrackStoreLock(InstancePersistenceContext.InstanceView.InstanceId, lockToken, this.DependentTransaction);
                InstancePersistenceContext.BindAcquiredLock(lockToken);
            }
            if (saveCommand.InstanceData.Count > 0)
            {
                // Tells the context which instance data is now persisted. A save with no data
                // leaves the last persisted data as it was.
                InstancePersistenceContext.PersistedInstance(saveCommand.InstanceData);
            }
            // The key changes are applied before completion and unlock, so key states are updated
            // while the handle is still live.
            ApplyInstanceChanges(InstancePersistenceContext, saveCommand);
            foreach (KeyValuePair<XName, InstanceValue> pair in saveCommand.InstanceMetadataChanges)
            {
                InstancePersistenceContext.WroteInstanceMetadataValue(pair.Key, pair.Value);
            }
            if (saveCommand.CompleteInstance)
            {
                InstancePersistenceContext.CompletedInstance();
            }
            // Completing an instance also releases it. In either case the store unlock is tracked
            // and the handle is freed, so it can't be used for further commands.
            if (saveCommand.UnlockInstance || saveCommand.CompleteInstance)
            {
                lockTracking.TrackStoreUnlock(this.DependentTransaction);
                InstancePersistenceContext.InstanceHandle.Free();
            }
            return null;
        }

        /// <summary>
        /// Builds the deployment identity from the activation metadata and makes sure a deployment
        /// id exists for it, looking in the cache first and then creating one in the database.
        /// </summary>
        private void Prepare(SaveWorkflowCommand saveCommand, PgSqlConnection connection)
        {
            InstanceValue value;
            string serviceName = null;
            string serviceNamespace = null;
            string siteName = null;
            string relativeAppPath = null;
            string relativeVirtualPath = null;
            // Deployment handling applies only when an activation type is supplied. Without it the
            // hash stays empty and the save runs with no deployment id.
            if (saveCommand.InstanceMetadataChanges.TryGetValue(PersistenceMetadataNamespace.ActivationType, out value))
            {
                // Only the StartWorkflowApp activation type is accepted, and any other value
                // aborts the save before any database call.
                if (!PersistenceMetadataNamespace.ActivationTypes.StartWorkflowApp.Equals(value.Value))
                {
                    throw new InstancePersistenceCommandException();
                }
                if (saveCommand.InstanceMetadataChanges.TryGetValue(WorkflowServiceNamespace.Service, out value))
                {
                    // The service XName is split into its local name and namespace. Both are
                    // stored separately, and both feed the hash.
                    serviceName = ((XName)value.Value).LocalName;
                    serviceNamespace = ((XName)value.Value).Namespace.NamespaceName;
                }
                if (saveCommand.InstanceMetadataChanges.TryGetValue(WorkflowServiceNamespace.SiteName, out value))
                {
                    siteName = (string)value.Value;
                }
                if (saveCommand.InstanceMetadataChanges.TryGetValue(WorkflowServiceNamespace.RelativeApplicationPath, out value))
                {
                    relativeAppPath = (string)value.Value;
                }
                if (saveCommand.InstanceMetadataChanges.TryGetValue(WorkflowServiceNamespace.RelativeServicePath, out value))
                {
                    relativeVirtualPath = (string)value.Value;
                }
                // Missing values become empty strings for hashing only, while the procedure below
                // still receives NULL for them. A missing site name and an empty one therefore
                // produce the same hash.
                object[] serviceDeploymentPropertyValues = new object[] { serviceName ?? string.Empty, serviceNamespace ?? string.Empty, siteName ?? string.Empty, relativeAppPath ?? string.Empty, relativeVirtualPath ?? string.Empty };
                // The five values are joined with '#' in a fixed order. For example, service Order
                // in namespace urn:a with no site or paths gives "Order#urn:a###", encoded as
                // UTF-16 before hashing.
                byte[] sha256Content = Encoding.Unicode.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0}#{1}#{2}#{3}#{4}", serviceDeploymentPropertyValues));
                // The Guid(byte[]) constructor requires exactly 16 bytes, so the hash result must
                // be that length. Equal service identities always map to the same Guid.
                ServiceDeploymentHash = new Guid(HashHelper.ComputeHash(sha256Content));
                // On a cache miss TryGetValue sets ServiceDeploymentId to 0, which triggers the
                // creation branch below.
                TryGetCachedServiceDeploymentId();
            }
            // Runs only when a hash exists and the cache did not supply an id.
            if (ServiceDeploymentHash != Guid.Empty && ServiceDeploymentId == 0)
            {
                using (PgSqlCommand cmd = new PgSqlCommand("CreateServiceDeployment", connection))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    DbParameter param = cmd.CreateParameter();
                    param.ParameterName = "p_serviceDeploymentHash";
                    param.DbType = DbType.Guid;
                    param.Value = ServiceDeploymentHash;
                    cmd.Parameters.Add(param);
                    param = cmd.CreateParameter();
                    param.ParameterName = "p_siteName";
                    param.DbType = DbType.String;
                    param.Value = siteName ?? (object)DBNull.Value;
                    cmd.Parameters.Add(param);
                    param = cmd.CreateParameter();
                    param.ParameterName = "p_relativeServicePath";
                    param.DbType = DbType.String;
                    param.Value = relativeVirtualPath ?? (object)DBNull.Value;
                    cmd.Parameters.Add(param);
                    param = cmd.CreateParameter();
                    param.ParameterName = "p_relativeApplicationPath";
                    param.DbType = DbType.String;
                    param.Value = relativeAppPath ?? (object)DBNull.Value;
                    cmd.Parameters.Add(param);
                    param = cmd.CreateParameter();
                    param.ParameterName = "p_serviceName";
                    param.DbType = DbType.String;
                    param.Value = serviceName ?? (object)DBNull.Value;
                    cmd.Parameters.Add(param);
                    param = cmd.CreateParameter();
                    param.ParameterName = "p_serviceNamespace";
                    param.DbType = DbType.String;
                    param.Value = serviceNamespace ?? (object)DBNull.Value;
                    cmd.Parameters.Add(param);
                    // The procedure is expected to return the deployment id as a bigint. The cast
                    // throws if it returns NULL or another type.
                    ServiceDeploymentId = (long)cmd.ExecuteScalar();
                    // Marks the id as newly obtained so that ExecuteSave adds it to the shared
                    // cache after a successful save.
                    ServiceDeploymentCreated = true;
                }
            }
        }

        /// <summary>
        /// Copies a serialized segment into a standalone array of Count bytes, or returns null when
        /// the segment has no backing array. A null becomes a NULL value for the parameter that
        /// receives it.
        /// </summary>
        private static byte[] GetBytes(ArraySegment<byte> data)
        {
            if (data.Array != null)
            {
                byte[] buffer = new byte[data.Count];
                Buffer.BlockCopy(data.Array, 0, buffer, 0, data.Count);
                return buffer;
            }
            return null;
        }

        /// <summary>
        /// Adds a binary parameter whose value is the copied segment bytes. It is used for the four
        /// data segments and the metadata segment of SaveInstance.
        /// </summary>
        private static void CreateParameter(ArraySegment<byte> data, DbCommand command, string parameterName)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.DbType = DbType.Binary;
            parameter.Value = GetBytes(data);
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Builds and runs the SaveInstance stored procedure, then performs the dependent writes
        /// with its outputs. It returns the procedure's result code, or a key-operation code when
        /// one fails, and 0 means success.
        /// </summary>
        private int SaveInstanceState(PgSqlConnection connection, TransactionScope storeTransaction)
        {
            // Stays false on the DeleteAll completion path. Otherwise it later chooses between
            // clearing metadata change rows and appending one.
            bool updateMetadata = false;
            // Cleared when a completed instance is deleted outright, so that no key operations run
            // for it.
            bool executableOnComplete = true;

            SaveWorkflowCommand saveCommand = InstancePersistenceCommand as SaveWorkflowCommand;

            // The remaining time is captured once, before any work, and sent to the procedure as
            // p_operationTimeout.
            double timeoutMilliseconds = TimeoutHelper.RemainingTime().TotalMilliseconds;

            // Standalone parameter, not attached to cmd. It keeps a copy of the serialized
            // metadata bytes so the same value can be inserted into InstanceMetadataChangesTable
            // after SaveInstance.
            DbParameter parameter = new PgSqlParameter();

            PgSqlCommand cmd = new PgSqlCommand();
            cmd.Connection = connection;
            cmd.CommandText = "SaveInstance";
            cmd.CommandType = CommandType.StoredProcedure;

            DbParameter sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_instanceId";
            sqlParameter.DbType = DbType.Guid;
            sqlParameter.Value = InstancePersistenceContext.InstanceView.InstanceId;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_surrogateLockOwnerId";
            sqlParameter.DbType = DbType.Int64;
            sqlParameter.Value = StoreLock.SurrogateLockOwnerId;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_handleInstanceVersion";
            sqlParameter.DbType = DbType.Int64;
            // The handle's current version is sent so that the procedure can compare it with the
            // stored version.
            sqlParameter.Value = InstancePersistenceContext.InstanceVersion;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_handleIsBoundToLock";
            sqlParameter.DbType = DbType.Boolean;
            sqlParameter.Value = InstancePersistenceContext.InstanceView.IsBoundToLock;
            cmd.Parameters.Add(sqlParameter);

            // A completing save under the DeleteAll completion action sends NULL for every data,
            // metadata and encoding field, because the instance's stored state is not kept.
            if (saveCommand.CompleteInstance && Store.InstanceCompletionAction == InstanceCompletionAction.DeleteAll)
            {
                executableOnComplete = false;
                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_primitiveDataProperties";
                sqlParameter.DbType = DbType.Binary;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_complexDataProperties";
                sqlParameter.DbType = DbType.Binary;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_wOPrimitiveDataProperties";
                sqlParameter.DbType = DbType.Binary;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_wOComplexDataProperties";
                sqlParameter.DbType = DbType.Binary;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_metadataProperties";
                sqlParameter.DbType = DbType.Binary;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_metadataIsConsistent";
                sqlParameter.DbType = DbType.Boolean;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_encodingOption";
                sqlParameter.DbType = DbType.Int16;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);
            }
            else
            {
                // The serializer yields four data segments that line up by index with the first
                // four names below. The metadata segment is appended as the fifth.
                ArraySegment<byte>[] dataPropertiesBytes = SerializationUtilities.SerializePropertyBag(saveCommand.InstanceData, Store.InstanceEncodingOption);
                ArraySegment<byte> metadataPropertiesBytes = SerializationUtilities.SerializeMetadataPropertyBag(saveCommand, InstancePersistenceContext, Store.InstanceEncodingOption);
                ArraySegment<byte>[] graphBuffer = new ArraySegment<byte>[] { dataPropertiesBytes[0], dataPropertiesBytes[1], dataPropertiesBytes[2], dataPropertiesBytes[3], metadataPropertiesBytes };
                string[] parameterNames = new string[] { "p_primitiveDataProperties", "p_complexDataProperties", "p_wOPrimitiveDataProperties", "p_wOComplexDataProperties", "p_metadataProperties" };

                // The index pairs each segment with its parameter name, so the two arrays must
                // keep the same order and length.
                for (int i = 0; i < graphBuffer.Length; i++)
                {
                    CreateParameter(graphBuffer[i], cmd, parameterNames[i]);
                }

                // Copies the metadata bytes into the standalone parameter for the later change-row
                // insert. It stays null when the metadata segment has no array.
                parameter.Value = GetBytes(graphBuffer[4]);
                // True when the view holds no consistent metadata. The value is sent as
                // p_metadataIsConsistent, and after the save it clears the change rows instead of
                // appending to them.
                updateMetadata = InstancePersistenceContext.InstanceView.InstanceMetadataConsistency == InstanceValueConsistency.None;

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_metadataIsConsistent";
                sqlParameter.DbType = DbType.Boolean;
                sqlParameter.Value = updateMetadata;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_encodingOption";
                sqlParameter.DbType = DbType.Int16;
                // The encoding enum is sent as its integer value so that stored blobs can be
                // decoded later.
                sqlParameter.Value = (int)Store.InstanceEncodingOption;
                cmd.Parameters.Add(sqlParameter);
            }

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_timerDuration";
            sqlParameter.DbType = DbType.Int64;
            // The milliseconds left until the pending timer fires, or NULL when none is set. An
            // expiry already in the past gives a negative number.
            sqlParameter.Value = (object)GetPendingTimerExpiration(saveCommand) ?? DBNull.Value;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_suspensionStateChange";
            sqlParameter.DbType = DbType.Int32;
            string suspensionReason, suspensionExceptionName;
            // The out values filled by GetSuspensionState feed the next two parameters, so this
            // call must come first.
            sqlParameter.Value = (int)GetSuspensionState(saveCommand, out suspensionReason, out suspensionExceptionName);
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_suspensionReason";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Value = suspensionReason ?? (object)DBNull.Value;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_suspensionExceptionName";
            sqlParameter.DbType = DbType.String;
            sqlParameter.Size = 450;
            sqlParameter.Value = suspensionExceptionName ?? (object)DBNull.Value;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_unlockInstance";
            sqlParameter.DbType = DbType.Boolean;
            sqlParameter.Value = saveCommand.UnlockInstance;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_isReadyToRun";
            sqlParameter.DbType = DbType.Boolean;
            sqlParameter.Value = IsReadyToRunOnLock(saveCommand);
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_isCompleted";
            sqlParameter.DbType = DbType.Boolean;
            sqlParameter.Value = saveCommand.CompleteInstance;
            cmd.Parameters.Add(sqlParameter);

            // Same condition as the data branch above. For a deleted completed instance the
            // machine name, execution status and blocking bookmarks are sent as NULL.
            if (saveCommand.CompleteInstance && Store.InstanceCompletionAction == InstanceCompletionAction.DeleteAll)
            {
                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_lastMachineRunOn";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_executionStatus";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_blockingBookmarks";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Value = DBNull.Value;
                cmd.Parameters.Add(sqlParameter);
            }
            else
            {
                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_lastMachineRunOn";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Size = 450;
                sqlParameter.Value = SqlWorkflowInstanceStoreConstants.MachineName;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_executionStatus";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Size = 450;
                // A null status, meaning none was found in the instance data, becomes NULL.
                sqlParameter.Value = (object)GetExecutionStatus(saveCommand) ?? DBNull.Value;
                cmd.Parameters.Add(sqlParameter);

                sqlParameter = cmd.CreateParameter();
                sqlParameter.ParameterName = "p_blockingBookmarks";
                sqlParameter.DbType = DbType.String;
                sqlParameter.Value = (object)GetBlockingBookmarks(saveCommand) ?? DBNull.Value;
                cmd.Parameters.Add(sqlParameter);
            }

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_workflowHostType";
            sqlParameter.DbType = DbType.Guid;
            sqlParameter.Value = (object)GetWorkflowHostType(saveCommand) ?? DBNull.Value;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_serviceDeploymentId";
            sqlParameter.DbType = DbType.Int64;
            // Zero is treated as having no deployment and is sent as NULL.
            if (ServiceDeploymentId != 0)
            {
                sqlParameter.Value = ServiceDeploymentId;
            }
            else
            {
                sqlParameter.Value = DBNull.Value;
            }
            cmd.Parameters.Add(sqlParameter);
            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_operationTimeout";
            sqlParameter.DbType = DbType.Int32;
            // Clamps to the int range before conversion. For example, 3,000,000,000 ms is sent as
            // int.MaxValue, while 1500.6 ms rounds to 1501.
            sqlParameter.Value = (timeoutMilliseconds < 2147483647) ? Convert.ToInt32(timeoutMilliseconds) : int.MaxValue;
            cmd.Parameters.Add(sqlParameter);

            // The identity metadata is sent as a PostgreSQL xml value, so the provider type is set
            // directly and DbType is not used.
            var p_identityMetadata = SerializationUtilities.GetIdentityMetadataXml(saveCommand);
            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_identityMetadata";
            ((PgSqlParameter)sqlParameter).PgSqlType = PgSqlType.Xml;
            sqlParameter.Value = p_identityMetadata;
            cmd.Parameters.Add(sqlParameter);

            // The output parameters that follow receive the stored instance state. The code after
            // ExecuteNonQuery reads them by name, so these names must match the procedure's.
            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_currentInstanceVersion";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Int64;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_surrogateInstanceId";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Int64;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_workflowHostType2";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Guid;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_serviceDeploymentId2";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Int64;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_isSuspended";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Boolean;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_isReadyToRun2";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Boolean;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_pendingTimer";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.DateTime;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_isreturned";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Boolean;
            cmd.Parameters.Add(sqlParameter);
            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_metadataUpdateOnly";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Boolean;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_result";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Int32;
            cmd.Parameters.Add(sqlParameter);

            sqlParameter = cmd.CreateParameter();
            sqlParameter.ParameterName = "p_surrogateIdentityId2";
            sqlParameter.Direction = ParameterDirection.Output;
            sqlParameter.DbType = DbType.Int64;
            cmd.Parameters.Add(sqlParameter);

            cmd.ExecuteNonQuery();
            // A NULL p_isreturned counts as false. When it is true, the procedure has finished
            // everything, so the scope is completed and the result returned with no follow-up
            // writes.
            bool isReturned = (((DbParameter)cmd.Parameters["p_isreturned"]).Value != DBNull.Value) ? (bool)((DbParameter)cmd.Parameters["p_isreturned"]).Value : false;
            // The cast assumes the procedure always sets p_result, and it throws if the value is
            // NULL.
            int result = (int)((DbParameter)cmd.Parameters["p_result"]).Value;
            if (isReturned)
            {
                storeTransaction.Complete();
                return result;
            }

            // A NULL surrogate id becomes 0, and the follow-up statements below then run with that
            // value.
            long surrogateInstanceId = (((DbParameter)cmd.Parameters["p_surrogateInstanceId"]).Value != DBNull.Value) ? (long)((DbParameter)cmd.Parameters["p_surrogateInstanceId"]).Value : 0L;
            // The new version becomes the lock token that ExecuteSave binds when the handle was
            // not already bound.
            LockToken = (long)((DbParameter)cmd.Parameters["p_currentInstanceVersion"]).Value;
            Guid workflowHostType2 = (((DbParameter)cmd.Parameters["p_workflowHostType2"]).Value != DBNull.Value) ? (Guid)((DbParameter)cmd.Parameters["p_workflowHostType2"]).Value : Guid.Empty;
            // Kept as a raw object so that a NULL deployment id passes through unchanged to
            // InsertRunnableInstanceEntry.
            object currentServiceDeploymentId = ((DbParameter)cmd.Parameters["p_serviceDeploymentId2"]).Value;
            // These three outputs are cast without a DBNull check, so the procedure must return
            // non-null booleans for them.
            bool isSystemSuspended = (bool)((DbParameter)cmd.Parameters["p_isSuspended"]).Value;
            bool isRunnable = (bool)((DbParameter)cmd.Parameters["p_isReadyToRun2"]).Value;
            bool isMetadataUpdated = (bool)((DbParameter)cmd.Parameters["p_metadataUpdateOnly"]).Value;
            long p_surrogateIdentityId2 = (((DbParameter)cmd.Parameters["p_surrogateIdentityId2"]).Value != DBNull.Value) ? (long)((DbParameter)cmd.Parameters["p_surrogateIdentityId2"]).Value : 0L;
            // Key changes are skipped for a deleted completed instance. The result then stays the
            // one SaveInstance returned.
            if (executableOnComplete)
            {
                result = SaveInstanceKeys(saveCommand, connection, surrogateInstanceId);
            }
            // Unless the procedure reports a metadata-only update, existing promoted properties
            // are deleted so that SaveInstancePromotions below can write the current values.
            if (result == 0 && !isMetadataUpdated)
            {
                using (PgSqlCommand deletePromotedPropertiesCommand = new PgSqlCommand("DeletePromotedProperties", connection))
                {
                    deletePromotedPropertiesCommand.CommandType = CommandType.StoredProcedure;
                    deletePromotedPropertiesCommand.Parameters.Add(":p_surrogateInstanceId", surrogateInstanceId);
                    deletePromotedPropertiesCommand.ExecuteNonQuery();
                }
            }
            if (result == 0)
            {
                // When metadata was inconsistent the full metadata was just stored, so the pending
                // change rows are cleared. Otherwise the new metadata delta is appended as a
                // change row.
                if (updateMetadata)
                {
                    using (PgSqlCommand deleteMetadataChangesCommand = new PgSqlCommand("DELETE FROM InstanceMetadataChangesTable WHERE  SurrogateInstanceId = :p_surrogateInstanceId", connection))
                    {
                        deleteMetadataChangesCommand.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
                        deleteMetadataChangesCommand.ExecuteNonQuery();
                    }
                }
                else if (parameter.Value != null)
                {
                    using (PgSqlCommand insertMetadataChangesCommand = new PgSqlCommand("insert into InstanceMetadataChangesTable (SurrogateInstanceId, EncodingOption, MetadataChange) values (:p_surrogateInstanceId, :p_encodingOption, :p_metadataProperties)", connection))
                    {
                        insertMetadataChangesCommand.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
                        insertMetadataChangesCommand.Parameters.Add("p_encodingOption", (int)Store.InstanceEncodingOption);
                        // Reuses the standalone parameter that holds the metadata bytes, renaming
                        // it to match the placeholder in the insert text.
                        parameter.ParameterName = "p_metadataProperties";
                        insertMetadataChangesCommand.Parameters.Add(parameter);
                        insertMetadataChangesCommand.ExecuteNonQuery();
                    }
                }
            }
            // Only an instance that is released without being completed gets a runnable entry. It
            // uses the host type, deployment, suspension, readiness, timer and identity values
            // returned by SaveInstance.
            if (result == 0 && !saveCommand.CompleteInstance && saveCommand.UnlockInstance)
            {
                using (PgSqlCommand insertRunnableInstanceEntryCommand = new PgSqlCommand("InsertRunnableInstanceEntry", connection))
                {
                    insertRunnableInstanceEntryCommand.CommandType = CommandType.StoredProcedure;
                    insertRunnableInstanceEntryCommand.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
                    // An empty host type Guid is stored as a null value instead of the all-zero
                    // Guid.
                    if (workflowHostType2 == Guid.Empty)
                    {
                        insertRunnableInstanceEntryCommand.Parameters.Add("p_workflowHostType", null);
                    }
                    else
                    {
                        insertRunnableInstanceEntryCommand.Parameters.Add("p_workflowHostType", workflowHostType2);
                    }
                    insertRunnableInstanceEntryCommand.Parameters.Add(new PgSqlParameter("p_serviceDeploymentId", PgSqlType.BigInt) { Value = currentServiceDeploymentId });
                    insertRunnableInstanceEntryCommand.Parameters.Add("p_isSuspended", isSystemSuspended);
                    insertRunnableInstanceEntryCommand.Parameters.Add("p_isReadyToRun", isRunnable);
                    // The timer is read straight from the SaveInstance output, so whatever the
                    // procedure returned, including NULL, is passed on.
                    insertRunnableInstanceEntryCommand.Parameters.Add("p_pendingTimer", ((DbParameter)cmd.Parameters["p_pendingTimer"]).Value);
                    insertRunnableInstanceEntryCommand.Parameters.Add("p_surrogateIdentityId", p_surrogateIdentityId2);
                    insertRunnableInstanceEntryCommand.ExecuteNonQuery();
                }
            }

            // Promotions are written whatever the result code is. They are kept only if the scope
            // below is completed.
            SaveInstancePromotions(connection, surrogateInstanceId, saveCommand);

            // Completing the scope only on 0 makes the procedure call and every follow-up write
            // commit or roll back together.
            if (result == 0)
            {
                storeTransaction.Complete();
            }
            return result;
        }

        /// <summary>
        /// For each configured promotion, collects the promoted values found in the instance data
        /// and inserts one header row, then one row per value into the simple and binary value
        /// tables.
        /// </summary>
        private void SaveInstancePromotions(PgSqlConnection connection, long surrogateInstanceId, SaveWorkflowCommand saveCommand)
        {
            IDictionary<XName, InstanceValue> dataMap = saveCommand.InstanceData;
            // Each promotion has a name key, then Item1 holding the property names stored as text
            // and Item2 holding the names stored as serialized binary.
            foreach (KeyValuePair<string, Tuple<List<XName>, List<XName>>> promotedPropertyTypes in Store.Promotions)
            {
                bool foundPromotedProperty = false;

                int length = promotedPropertyTypes.Value.Item1.Count;
                string[] primitiveValues = new string[length];

                for (int i = 0; i < length; i++)
                {
                    XName promotedPropertyName = promotedPropertyTypes.Value.Item1[i];
                    InstanceValue value;
                    if (dataMap.TryGetValue(promotedPropertyName, out value))
                    {
                        // A property that is present with a null value still counts as found, and
                        // its slot stays null. It is later written as an empty string.
                        if (value.Value != null)
                        {
                            // Invariant culture keeps the text form independent of the server
                            // locale, so for example 1.5 is always written as "1.5".
                            primitiveValues[i] = Convert.ToString(value.Value, CultureInfo.InvariantCulture);
                        }
                        foundPromotedProperty = true;
                    }
                }

                length = promotedPropertyTypes.Value.Item2.Count;
                byte[][] binaryValues = new byte[length][];

                for (int i = 0; i < length; i++)
                {
                    XName promotedPropertyName = promotedPropertyTypes.Value.Item2[i];

                    // The serializer follows the store's encoding option, the same one used for
                    // the instance data blobs.
                    IObjectSerializer serializer = ObjectSerializerFactory.GetObjectSerializer(Store.InstanceEncodingOption);
                    InstanceValue value;
                    if (dataMap.TryGetValue(promotedPropertyName, out value))
                    {
                        // Values are serialized to binary and then copied out of the segment.
                        // Missing properties leave their slot null.
                        binaryValues[i] = GetBytes(serializer.SerializeValue(value.Value));
                        foundPromotedProperty = true;
                    }
                }

                // A promotion is written only if at least one of its properties appears in the
                // instance data. Otherwise no header row is created.
                if (foundPromotedProperty)
                {
                    long promotedPropertyId;
                    using (PgSqlCommand cmd = new PgSqlCommand("InsertPromotedProperties", connection))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(":p_surrogateInstanceId", surrogateInstanceId);
                        cmd.Parameters.Add(":p_promotionName", promotedPropertyTypes.Key);
                        // The procedure returns the new promoted-property id, which links the
                        // value rows inserted below.
                        promotedPropertyId = (long)cmd.ExecuteScalar();
                    }

                    // The condition holds whenever the promotion lists at least one text property,
                    // even if all those values were missing.
                    if (primitiveValues != null && primitiveValues.Count() > 0)
                    {
                        using (var cmd = new PgSqlCommand("", connection))
                        {
                            // Builds one VALUES tuple per slot that shares the id placeholder. For
                            // three slots this gives "(:p_promotedPropertyId,
                            // :p_value0),(:p_promotedPropertyId,
                            // :p_value1),(:p_promotedPropertyId, :p_value2)".
                            var param = string.Join(",", primitiveValues.Select((x, i) => string.Format("(:p_promotedPropertyId, :p_value{0})", i)).ToArray());
                            cmd.CommandText = "insert into PromotedPropertiesSimple (PromotedPropertyId, Value) values " + param;
                            cmd.Parameters.Add("p_promotedPropertyId", promotedPropertyId);
                            for (int i = 0; i < primitiveValues.Length; i++)
                            {
                                // Every slot gets a row. A missing or null value is written as an
                                // empty string, so the row count always equals the number of
                                // configured names.
                                cmd.Parameters.Add("p_value" + i, primitiveValues[i] ?? string.Empty);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }

                    if (binaryValues != null && binaryValues.Count() > 0)
                    {
                        using (var cmd = new PgSqlCommand("", connection))
                        {
                            var param = string.Join(",", binaryValues.Select((x, i) => string.Format("(:p_promotedPropertyId, :p_value{0})", i)).ToArray());
                            cmd.CommandText = "insert into PromotedPropertiesBinary (PromotedPropertyId, Value) values " + param;
                            cmd.Parameters.Add("p_promotedPropertyId", promotedPropertyId);
                            for (int i = 0; i < binaryValues.Length; i++)
                            {
                                // Missing binary values are written as zero-length arrays, keeping
                                // one row per configured binary name.
                                cmd.Parameters.Add("p_value" + i, binaryValues[i] ?? new byte[0]);
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the key changes in a fixed order, association then completion then freeing, and
        /// stops at the first non-zero result code.
        /// </summary>
        private int SaveInstanceKeys(SaveWorkflowCommand saveCommand, PgSqlConnection conn, long surrogateInstanceId)
        {
            //convert the correlationkeys and hashkeys into a list so they can be correlated together
            List<CorrelationKey> instanceKeyList = CorrelationKey.BuildKeyList(saveCommand.InstanceKeysToAssociate, Store.InstanceEncodingOption);

            int result = SaveCorrelations(conn, surrogateInstanceId, instanceKeyList);

            if (result == 0)
            {
                // Runs only when the correlations were saved without error.
                result = ExecuteInstanceKeyCommand(conn, surrogateInstanceId, "CompleteKeys", saveCommand.InstanceKeysToComplete);
            }
            if (result == 0)
            {
                result = ExecuteInstanceKeyCommand(conn, surrogateInstanceId, "FreeKeys", saveCommand.InstanceKeysToFree);
            }
            return result;
        }

        /// <summary>
        /// Runs the named key procedure once per key, reusing a single command whose key parameter
        /// is overwritten each time. It returns the first non-zero code, or 0 when every call
        /// succeeds or the collection is empty.
        /// </summary>
        private int ExecuteInstanceKeyCommand(PgSqlConnection conn, long surrogateInstanceId, string storedProcedure, ICollection<Guid> instanceKeyToComplete)
        {
            PgSqlCommand command = new PgSqlCommand(storedProcedure, conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("p_surrogateInstanceId", surrogateInstanceId);
            // Guid.Empty only creates the parameter with the right type. It is replaced before
            // each execution.
            command.Parameters.Add("p_keyToComplete", Guid.Empty);
            foreach (Guid instanceKey in instanceKeyToComplete)
            {
                ((DbParameter)command.Parameters["p_keyToComplete"]).Value = instanceKey;
                int ret = (int)command.ExecuteScalar();
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// Flattens the blocking bookmarks into text with one "[name: owner]" entry per line. It
        /// returns null when the property is absent and an empty string when the list is empty.
        /// </summary>
        private static string GetBlockingBookmarks(SaveWorkflowCommand saveCommand)
        {
            string blockingBookmarks = null;
            InstanceValue runnableBookmarksInstanceValue;
            if (saveCommand.InstanceData.TryGetValue(SqlWorkflowInstanceStoreConstants.BinaryBlockingBookmarksPropertyName, out runnableBookmarksInstanceValue))
            {
                // The 512-character capacity is only a starting size, and the builder grows as
                // needed.
                StringBuilder blockingBookmarksBuilder = new StringBuilder(512);
                IEnumerable<BookmarkInfo> bookmarks = runnableBookmarksInstanceValue.Value as IEnumerable<BookmarkInfo>;
                foreach (BookmarkInfo info in bookmarks)
                {
                    blockingBookmarksBuilder.AppendFormat(CultureInfo.InvariantCulture, "[{0}: {1}]{2}", info.BookmarkName, info.OwnerDisplayName, Environment.NewLine);
                }
                blockingBookmarks = blockingBookmarksBuilder.ToString();
            }
            return blockingBookmarks;
        }

        /// <summary>
        /// Returns the status string from the instance data, or null when it is absent. A
        /// non-string value makes the cast throw.
        /// </summary>
        private static string GetExecutionStatus(SaveWorkflowCommand saveCommand)
        {
            string executionStatus = null;
            InstanceValue statusInstanceValue;
            if (saveCommand.InstanceData.TryGetValue(SqlWorkflowInstanceStoreConstants.StatusPropertyName, out statusInstanceValue))
            {
                executionStatus = (string)statusInstanceValue.Value;
            }
            return executionStatus;
        }

        /// <summary>
        /// Converts the timer expiry to UTC and subtracts the current UTC time. For example, an
        /// expiry 30 seconds away gives about 30000, and the fraction is truncated by the long
        /// cast.
        /// </summary>
        private static long? GetPendingTimerExpiration(SaveWorkflowCommand saveCommand)
        {
            InstanceValue runnableInstanceValue;
            if (saveCommand.InstanceData.TryGetValue(SqlWorkflowInstanceStoreConstants.PendingTimerExpirationPropertyName, out runnableInstanceValue))
            {
                return (long)(((DateTime)runnableInstanceValue.Value).ToUniversalTime() - DateTime.UtcNow).TotalMilliseconds;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the shared cache under the read lock. On a miss TryGetValue writes 0 into
        /// ServiceDeploymentId.
        /// </summary>
        private void TryGetCachedServiceDeploymentId()
        {
            try
            {
                rwlock.EnterReadLock();
                cachedServiceDeploymentIds.TryGetValue(ServiceDeploymentHash, out ServiceDeploymentId);
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Turns the suspend metadata into a state change. A deleted SuspendReason means
        /// un-suspend, a present one means suspend with its reason, and an absent one means no
        /// change.
        /// </summary>
        private static SuspensionState GetSuspensionState(SaveWorkflowCommand saveCommand, out string reason, out string exceptionName)
        {
            InstanceValue instanceValue;
            var metadataChanges = saveCommand.InstanceMetadataChanges;
            SuspensionState suspensionStateChange = SuspensionState.None;
            reason = null;
            exceptionName = null;
            if (metadataChanges.TryGetValue(WorkflowServiceNamespace.SuspendReason, out instanceValue))
            {
                if (instanceValue.IsDeletedValue)
                {
                    suspensionStateChange = SuspensionState.UnSuspended;
                }
                else
                {
                    suspensionStateChange = SuspensionState.Suspended;
                    reason = (string)instanceValue.Value;

                    // The exception name is recorded only for a suspend and only when a
                    // non-deleted exception value is present. It uses the exception's full type
                    // name.
                    if (metadataChanges.TryGetValue(WorkflowServiceNamespace.SuspendException, out instanceValue) && !instanceValue.IsDeletedValue)
                    {
                        exceptionName = ((Exception)instanceValue.Value).GetType().ToString();
                    }
                }
            }
            return suspensionStateChange;
        }

        /// <summary>
        /// Returns null when no host type was written, and otherwise a Guid derived from the host
        /// type's XName.
        /// </summary>
        private static Guid? GetWorkflowHostType(SaveWorkflowCommand saveCommand)
        {
            InstanceValue instanceValue;
            if (!saveCommand.InstanceMetadataChanges.TryGetValue(WorkflowNamespace.WorkflowHostType, out instanceValue))
            {
                return null;
            }

            XName workflowHostTypeXName = instanceValue.Value as XName;
            // A host type value that is not an XName cannot be hashed consistently, so the save is
            // rejected.
            if (workflowHostTypeXName == null)
            {
                throw new InstancePersistenceCommandException();
            }

            // Hashes the XName's string form in UTF-16, so the same host type name always yields
            // the same Guid.
            return new Guid(HashHelper.ComputeHash(Encoding.Unicode.GetBytes(((XName)instanceValue.Value).ToString())));
        }

        /// <summary>
        /// An instance counts as ready to run only when its status property is exactly "Executing",
        /// an ordinal and case-sensitive comparison.
        /// </summary>
        private static bool IsReadyToRunOnLock(SaveWorkflowCommand saveCommand)
        {
            InstanceValue runnableInstanceValue;
            return saveCommand.InstanceData.TryGetValue(SqlWorkflowInstanceStoreConstants.StatusPropertyName, out runnableInstanceValue) && (string)runnableInstanceValue.Value == "Executing";
        }

        /// <summary>
        /// Adds or overwrites the cached id for this hash under the write lock. If two saves race
        /// for the same hash, the later one wins.
        /// </summary>
        private void AddCachedServiceDeploymentId()
        {
            try
            {
                rwlock.EnterWriteLock();
                cachedServiceDeploymentIds[ServiceDeploymentHash] = ServiceDeploymentId;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Records on the context the key changes the database save applied, so that the in-memory
        /// view matches the store without a reload.
        /// </summary>
        private static void ApplyInstanceChanges(InstancePersistenceContext instanceContext, SaveWorkflowCommand command)
        {
            InstanceView view = instanceContext.InstanceView;
            //apply the correlation changes to the instance context
            foreach (KeyValuePair<Guid, IDictionary<XName, InstanceValue>> instanceKeyPair in command.InstanceKeysToAssociate)
            {
                // Keys the view already knows are skipped, so re-associating a key does not
                // rewrite its metadata.
                if (!view.InstanceKeys.ContainsKey(instanceKeyPair.Key))
                {
                    instanceContext.AssociatedInstanceKey(instanceKeyPair.Key);
                    if (instanceKeyPair.Value != null)
                    {
                        foreach (KeyValuePair<XName, InstanceValue> metadataPair in instanceKeyPair.Value)
                        {
                            instanceContext.WroteInstanceKeyMetadataValue(instanceKeyPair.Key, metadataPair.Key, metadataPair.Value);
                        }
                    }
                }
            }

            //apply the complete correlation changes
            InstanceKeyView instInfo;
            foreach (Guid instanceKey in command.InstanceKeysToComplete)
            {
                // Keys the view doesn't know are ignored, and a key already completed is not
                // completed again.
                if (view.InstanceKeys.TryGetValue(instanceKey, out instInfo))
                {
                    //not already completed
                    if (instInfo.InstanceKeyState != InstanceKeyState.Completed)
                    {
                        instanceContext.CompletedInstanceKey(instanceKey);
                    }
                }
            }

            //apply the free correlation changes
            InstanceKeyView instInfo2;
            foreach (Guid instanceKey in command.InstanceKeysToFree)
            {
                // Only keys present in the view are unassociated.
                if (view.InstanceKeys.TryGetValue(instanceKey, out instInfo2))
                {
                    instanceContext.UnassociatedInstanceKey(instanceKey);
                }
            }

            //apply the correlation metadata changes to the instance context
            foreach (KeyValuePair<Guid, IDictionary<XName, InstanceValue>> instanceKeyPair in command.InstanceKeyMetadataChanges)
            {
                if (instanceKeyPair.Value != null)
                {
                    foreach (KeyValuePair<XName, InstanceValue> metadataPair in instanceKeyPair.Value)
                    {
                        instanceContext.WroteInstanceKeyMetadataValue(instanceKeyPair.Key, metadataPair.Key, metadataPair.Value);
                    }
                }
            }
            // Completing the instance completes every key still associated with it. Keys already
            // completed, or otherwise not in the Associated state, are left as they are.
            if (command.CompleteInstance)
            {
                foreach (KeyValuePair<Guid, InstanceKeyView> pair in view.InstanceKeys)
                {
                    var instanceKeyView = pair.Value;
                    if (instanceKeyView != null && instanceKeyView.InstanceKeyState == InstanceKeyState.Associated)
                    {
                        instanceContext.CompletedInstanceKey(pair.Key);
                    }
                }
            }
        }
    }
}
