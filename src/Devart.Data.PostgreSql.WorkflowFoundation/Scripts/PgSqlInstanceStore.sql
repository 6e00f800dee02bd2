-- Instance store schema for PgSqlInstanceStore (PostgreSQL): lock owners (one per store), instances with their
-- data, metadata and the owner holding their lock, pending metadata changes, instance keys, service
-- deployments, runnable entries and promoted properties, and the functions the store's commands call.
-- Parameter names are quoted because the client names them as the commands spell them. Result codes are
-- those of CommandResult (0 success, 1 instance not found, 2 lock not acquired, 3 key exists, 4 key not
-- found, 6 lock lost, 7 completed, 8 key disassociated, 11 host lock expired, 12 host lock not found).
CREATE TABLE LockOwnersTable (
  SurrogateLockOwnerId bigserial PRIMARY KEY,
  Id uuid NOT NULL UNIQUE,
  LockExpiration timestamp NOT NULL,
  WorkflowHostType uuid,
  MachineName varchar(128),
  EnqueueCommand boolean,
  DeletesInstanceOnCompletion boolean,
  PrimitiveLockOwnerData bytea,
  ComplexLockOwnerData bytea,
  EncodingOption int);
CREATE TABLE ServiceDeploymentsTable (
  Id bigserial PRIMARY KEY,
  ServiceDeploymentHash uuid NOT NULL UNIQUE,
  SiteName varchar(450),
  RelativeServicePath varchar(450),
  RelativeApplicationPath varchar(450),
  ServiceName varchar(450),
  ServiceNamespace varchar(450));
CREATE TABLE InstancesTable (
  SurrogateInstanceId bigserial PRIMARY KEY,
  Id uuid NOT NULL UNIQUE,
  SurrogateLockOwnerId bigint,
  Version bigint NOT NULL DEFAULT 0,
  PrimitiveDataProperties bytea,
  ComplexDataProperties bytea,
  WriteOnlyPrimitiveDataProperties bytea,
  WriteOnlyComplexDataProperties bytea,
  MetadataProperties bytea,
  DataEncodingOption int NOT NULL DEFAULT 0,
  MetadataEncodingOption int NOT NULL DEFAULT 0,
  IsInitialized boolean NOT NULL DEFAULT false,
  IsCompleted boolean NOT NULL DEFAULT false,
  IsReadyToRun boolean NOT NULL DEFAULT false,
  IsSuspended boolean NOT NULL DEFAULT false,
  SuspensionReason text,
  SuspensionExceptionName varchar(450),
  ExecutionStatus varchar(450),
  BlockingBookmarks text,
  LastMachineRunOn varchar(450),
  WorkflowHostType uuid,
  ServiceDeploymentId bigint,
  IdentityMetadata xml,
  PendingTimer timestamp,
  LastUpdated timestamp);
CREATE TABLE InstanceMetadataChangesTable (
  ChangeTime bigserial PRIMARY KEY,
  SurrogateInstanceId bigint NOT NULL,
  EncodingOption int NOT NULL,
  MetadataChange bytea NOT NULL);
CREATE TABLE KeysTable (
  Id uuid PRIMARY KEY,
  SurrogateInstanceId bigint NOT NULL,
  IsAssociated boolean NOT NULL,
  Properties bytea,
  EncodingOption int);
CREATE TABLE RunnableInstancesTable (
  SurrogateInstanceId bigint PRIMARY KEY,
  WorkflowHostType uuid,
  ServiceDeploymentId bigint,
  IsSuspended boolean,
  IsReadyToRun boolean,
  RunnableTime timestamp,
  SurrogateIdentityId bigint);
CREATE TABLE PromotedPropertiesTable (
  Id bigserial PRIMARY KEY,
  SurrogateInstanceId bigint NOT NULL,
  PromotionName varchar(400) NOT NULL);
CREATE TABLE PromotedPropertiesSimple (PromotedPropertyId bigint NOT NULL, Value text);
CREATE TABLE PromotedPropertiesBinary (PromotedPropertyId bigint NOT NULL, Value bytea);

-- A new owner with its lock for p_lockTimeout seconds; returns its surrogate id.
CREATE FUNCTION CreateLockOwner("p_lockOwnerId" uuid, "p_lockTimeout" int, "p_workflowHostType" uuid, "p_enqueueCommand" boolean,
  "p_deletesInstanceOnCompletion" boolean, "p_primitiveLockOwnerData" bytea, "p_complexLockOwnerData" bytea,
  "p_encodingOption" int, "p_machineName" varchar) RETURNS bigint AS $$
  INSERT INTO LockOwnersTable (Id, LockExpiration, WorkflowHostType, MachineName, EnqueueCommand, DeletesInstanceOnCompletion,
    PrimitiveLockOwnerData, ComplexLockOwnerData, EncodingOption)
  VALUES ("p_lockOwnerId", localtimestamp + make_interval(secs => "p_lockTimeout"), "p_workflowHostType", "p_machineName",
    "p_enqueueCommand", "p_deletesInstanceOnCompletion", "p_primitiveLockOwnerData", "p_complexLockOwnerData", "p_encodingOption")
  RETURNING SurrogateLockOwnerId;
$$ LANGUAGE sql;

-- 0 when the owner's lock still held and is renewed, 12 when the owner is gone, 11 when its lock expired.
CREATE FUNCTION ExtendLock("p_surrogateLockOwnerId" bigint, "p_lockTimeout" int) RETURNS int AS $$
DECLARE v_expiration timestamp;
BEGIN
  SELECT LockExpiration INTO v_expiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
  IF v_expiration IS NULL THEN RETURN 12; END IF;
  IF v_expiration < localtimestamp THEN RETURN 11; END IF;
  UPDATE LockOwnersTable SET LockExpiration = localtimestamp + make_interval(secs => "p_lockTimeout")
  WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
  RETURN 0;
END $$ LANGUAGE plpgsql;

-- The owner's instances are unlocked and the owner removed.
CREATE FUNCTION DeleteLockOwner("p_surrogateLockOwnerId" bigint) RETURNS void AS $$
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
  DELETE FROM LockOwnersTable WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
$$ LANGUAGE sql;

-- Instances locked by owners whose lock expired are unlocked.
CREATE FUNCTION RecoverInstanceLocks() RETURNS void AS $$
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL
  WHERE SurrogateLockOwnerId IN (SELECT SurrogateLockOwnerId FROM LockOwnersTable WHERE LockExpiration < localtimestamp);
$$ LANGUAGE sql;

-- Unlocks the instance when this owner holds its lock at this version.
CREATE FUNCTION UnlockInstance("p_instanceId" uuid, "p_surrogateLockOwnerId" bigint, "p_handleInstanceVersion" bigint) RETURNS void AS $$
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL
  WHERE Id = "p_instanceId" AND SurrogateLockOwnerId = "p_surrogateLockOwnerId" AND Version = "p_handleInstanceVersion";
$$ LANGUAGE sql;

-- Loads by id (creating an uninitialized instance when it is new and p_createIfMissing) and takes the
-- instance's lock for the owner unless another owner holds it.
CREATE FUNCTION LoadInstance("p_surrogateLockOwnerId" bigint, "p_createIfMissing" boolean, "p_instanceId" uuid,
  "p_handleInstanceVersion" bigint, "p_handleIsBoundToLock" boolean, OUT "p_result" int, OUT "p_surrogateInstanceId" bigint) AS $$
DECLARE
  v_expiration timestamp;
  v_lockOwner bigint;
  v_version bigint;
BEGIN
  SELECT LockExpiration INTO v_expiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
  IF v_expiration IS NULL THEN "p_result" := 12; RETURN; END IF;
  IF v_expiration < localtimestamp THEN "p_result" := 11; RETURN; END IF;
  SELECT SurrogateInstanceId, SurrogateLockOwnerId, Version INTO "p_surrogateInstanceId", v_lockOwner, v_version
  FROM InstancesTable WHERE Id = "p_instanceId" FOR UPDATE;
  IF "p_surrogateInstanceId" IS NULL THEN
    IF NOT "p_createIfMissing" THEN "p_result" := 1; RETURN; END IF;
    INSERT INTO InstancesTable (Id, SurrogateLockOwnerId, Version) VALUES ("p_instanceId", "p_surrogateLockOwnerId", 1)
    RETURNING SurrogateInstanceId INTO "p_surrogateInstanceId";
    "p_result" := 0; RETURN;
  END IF;
  IF "p_handleIsBoundToLock" AND v_lockOwner = "p_surrogateLockOwnerId" AND v_version = "p_handleInstanceVersion" THEN
    "p_result" := 0; RETURN;
  END IF;
  IF v_lockOwner IS NOT NULL AND (v_lockOwner = "p_surrogateLockOwnerId"
      OR EXISTS (SELECT 1 FROM LockOwnersTable WHERE SurrogateLockOwnerId = v_lockOwner AND LockExpiration >= localtimestamp)) THEN
    "p_result" := 2; RETURN;
  END IF;
  UPDATE InstancesTable SET SurrogateLockOwnerId = "p_surrogateLockOwnerId", Version = Version + 1
  WHERE SurrogateInstanceId = "p_surrogateInstanceId";
  "p_result" := 0;
END $$ LANGUAGE plpgsql;

-- Writes the instance. A handle without the lock takes it (when no other live owner holds it) and the
-- version goes up; a handle with the lock must still hold it at its version. p_isreturned tells that the
-- outcome is decided here (a failure, or a completed instance deleted), so the client skips its follow-up.
CREATE FUNCTION SaveInstance("p_instanceId" uuid, "p_surrogateLockOwnerId" bigint, "p_handleInstanceVersion" bigint,
  "p_handleIsBoundToLock" boolean, "p_primitiveDataProperties" bytea, "p_complexDataProperties" bytea,
  "p_wOPrimitiveDataProperties" bytea, "p_wOComplexDataProperties" bytea, "p_metadataProperties" bytea,
  "p_metadataIsConsistent" boolean, "p_encodingOption" smallint, "p_timerDuration" bigint, "p_suspensionStateChange" int,
  "p_suspensionReason" text, "p_suspensionExceptionName" varchar, "p_unlockInstance" boolean, "p_isReadyToRun" boolean,
  "p_isCompleted" boolean, "p_lastMachineRunOn" varchar, "p_executionStatus" varchar, "p_blockingBookmarks" text,
  "p_workflowHostType" uuid, "p_serviceDeploymentId" bigint, "p_operationTimeout" int, "p_identityMetadata" xml,
  OUT "p_currentInstanceVersion" bigint, OUT "p_surrogateInstanceId" bigint, OUT "p_workflowHostType2" uuid,
  OUT "p_serviceDeploymentId2" bigint, OUT "p_isSuspended" boolean, OUT "p_isReadyToRun2" boolean, OUT "p_pendingTimer" timestamp,
  OUT "p_isreturned" boolean, OUT "p_metadataUpdateOnly" boolean, OUT "p_result" int, OUT "p_surrogateIdentityId2" bigint) AS $$
DECLARE
  v_expiration timestamp;
  v_lockOwner bigint;
  v_version bigint;
  v_completed boolean;
  v_row InstancesTable%ROWTYPE;
BEGIN
  "p_isreturned" := true;
  "p_metadataUpdateOnly" := false;
  SELECT LockExpiration INTO v_expiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = "p_surrogateLockOwnerId";
  IF v_expiration IS NULL THEN "p_result" := 12; RETURN; END IF;
  IF v_expiration < localtimestamp THEN "p_result" := 11; RETURN; END IF;
  SELECT SurrogateInstanceId, SurrogateLockOwnerId, Version, IsCompleted INTO "p_surrogateInstanceId", v_lockOwner, v_version, v_completed
  FROM InstancesTable WHERE Id = "p_instanceId" FOR UPDATE;
  IF "p_surrogateInstanceId" IS NULL THEN
    IF "p_handleIsBoundToLock" THEN "p_result" := 1; RETURN; END IF;
    INSERT INTO InstancesTable (Id, SurrogateLockOwnerId, Version) VALUES ("p_instanceId", "p_surrogateLockOwnerId", 1)
    RETURNING SurrogateInstanceId INTO "p_surrogateInstanceId";
    v_version := 1;
  ELSIF "p_handleIsBoundToLock" THEN
    IF v_lockOwner IS NULL OR v_lockOwner <> "p_surrogateLockOwnerId" OR v_version <> "p_handleInstanceVersion" THEN
      "p_result" := 6; RETURN;
    END IF;
  ELSE
    IF v_completed THEN "p_result" := 7; RETURN; END IF;
    IF v_lockOwner IS NOT NULL AND EXISTS (SELECT 1 FROM LockOwnersTable WHERE SurrogateLockOwnerId = v_lockOwner AND LockExpiration >= localtimestamp) THEN
      "p_result" := 2; RETURN;
    END IF;
    v_version := v_version + 1;
  END IF;
  "p_currentInstanceVersion" := v_version;
  IF "p_isCompleted" AND "p_primitiveDataProperties" IS NULL AND "p_complexDataProperties" IS NULL AND "p_encodingOption" IS NULL THEN
    DELETE FROM KeysTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
    DELETE FROM InstanceMetadataChangesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
    DELETE FROM RunnableInstancesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
    DELETE FROM PromotedPropertiesSimple WHERE PromotedPropertyId IN (SELECT Id FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId");
    DELETE FROM PromotedPropertiesBinary WHERE PromotedPropertyId IN (SELECT Id FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId");
    DELETE FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
    DELETE FROM InstancesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
    "p_result" := 0; RETURN;
  END IF;
  UPDATE InstancesTable SET
    SurrogateLockOwnerId = CASE WHEN "p_unlockInstance" OR "p_isCompleted" THEN NULL ELSE "p_surrogateLockOwnerId" END,
    Version = v_version,
    PrimitiveDataProperties = "p_primitiveDataProperties",
    ComplexDataProperties = "p_complexDataProperties",
    WriteOnlyPrimitiveDataProperties = "p_wOPrimitiveDataProperties",
    WriteOnlyComplexDataProperties = "p_wOComplexDataProperties",
    MetadataProperties = CASE WHEN "p_metadataIsConsistent" THEN "p_metadataProperties" ELSE MetadataProperties END,
    DataEncodingOption = "p_encodingOption",
    MetadataEncodingOption = CASE WHEN "p_metadataIsConsistent" THEN "p_encodingOption" ELSE MetadataEncodingOption END,
    IsInitialized = true,
    IsCompleted = "p_isCompleted",
    IsReadyToRun = "p_isReadyToRun",
    IsSuspended = CASE "p_suspensionStateChange" WHEN 1 THEN true WHEN 2 THEN false ELSE IsSuspended END,
    SuspensionReason = CASE "p_suspensionStateChange" WHEN 1 THEN "p_suspensionReason" WHEN 2 THEN NULL ELSE SuspensionReason END,
    SuspensionExceptionName = CASE "p_suspensionStateChange" WHEN 1 THEN "p_suspensionExceptionName" WHEN 2 THEN NULL ELSE SuspensionExceptionName END,
    ExecutionStatus = "p_executionStatus",
    BlockingBookmarks = "p_blockingBookmarks",
    LastMachineRunOn = "p_lastMachineRunOn",
    WorkflowHostType = COALESCE("p_workflowHostType", WorkflowHostType),
    ServiceDeploymentId = COALESCE("p_serviceDeploymentId", ServiceDeploymentId),
    IdentityMetadata = COALESCE("p_identityMetadata", IdentityMetadata),
    PendingTimer = CASE WHEN "p_timerDuration" IS NULL THEN NULL ELSE localtimestamp + make_interval(secs => "p_timerDuration" / 1000.0) END,
    LastUpdated = localtimestamp
  WHERE SurrogateInstanceId = "p_surrogateInstanceId"
  RETURNING * INTO v_row;
  DELETE FROM RunnableInstancesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
  "p_workflowHostType2" := v_row.WorkflowHostType;
  "p_serviceDeploymentId2" := v_row.ServiceDeploymentId;
  "p_isSuspended" := v_row.IsSuspended;
  "p_isReadyToRun2" := v_row.IsReadyToRun;
  "p_pendingTimer" := v_row.PendingTimer;
  "p_isreturned" := false;
  "p_result" := 0;
END $$ LANGUAGE plpgsql;

-- Associates a key with the instance; 3 when it belongs to another instance.
CREATE FUNCTION AssociateKeys("p_surrogateInstanceId" bigint, "p_encodingOption" int, "p_singleKeyId" uuid, "p_keysToAssociateData" bytea) RETURNS int AS $$
BEGIN
  IF EXISTS (SELECT 1 FROM KeysTable WHERE Id = "p_singleKeyId" AND SurrogateInstanceId <> "p_surrogateInstanceId") THEN
    RETURN 3;
  END IF;
  INSERT INTO KeysTable (Id, SurrogateInstanceId, IsAssociated, Properties, EncodingOption)
  VALUES ("p_singleKeyId", "p_surrogateInstanceId", true, "p_keysToAssociateData", "p_encodingOption")
  ON CONFLICT (Id) DO UPDATE SET IsAssociated = true, Properties = EXCLUDED.Properties, EncodingOption = EXCLUDED.EncodingOption;
  RETURN 0;
END $$ LANGUAGE plpgsql;

-- Marks a key of the instance completed (8 when already so, 4 when it is not the instance's).
CREATE FUNCTION CompleteKeys("p_surrogateInstanceId" bigint, "p_keyToComplete" uuid) RETURNS int AS $$
DECLARE v_associated boolean;
BEGIN
  SELECT IsAssociated INTO v_associated FROM KeysTable WHERE Id = "p_keyToComplete" AND SurrogateInstanceId = "p_surrogateInstanceId";
  IF v_associated IS NULL THEN RETURN 4; END IF;
  IF NOT v_associated THEN RETURN 8; END IF;
  UPDATE KeysTable SET IsAssociated = false WHERE Id = "p_keyToComplete";
  RETURN 0;
END $$ LANGUAGE plpgsql;

-- Removes a key of the instance (4 when it is not the instance's).
CREATE FUNCTION FreeKeys("p_surrogateInstanceId" bigint, "p_keyToComplete" uuid) RETURNS int AS $$
BEGIN
  DELETE FROM KeysTable WHERE Id = "p_keyToComplete" AND SurrogateInstanceId = "p_surrogateInstanceId";
  IF NOT FOUND THEN RETURN 4; END IF;
  RETURN 0;
END $$ LANGUAGE plpgsql;

-- The id of the service deployment with this hash, made when new.
CREATE FUNCTION CreateServiceDeployment("p_serviceDeploymentHash" uuid, "p_siteName" varchar, "p_relativeServicePath" varchar,
  "p_relativeApplicationPath" varchar, "p_serviceName" varchar, "p_serviceNamespace" varchar) RETURNS bigint AS $$
  INSERT INTO ServiceDeploymentsTable (ServiceDeploymentHash, SiteName, RelativeServicePath, RelativeApplicationPath, ServiceName, ServiceNamespace)
  VALUES ("p_serviceDeploymentHash", "p_siteName", "p_relativeServicePath", "p_relativeApplicationPath", "p_serviceName", "p_serviceNamespace")
  ON CONFLICT (ServiceDeploymentHash) DO UPDATE SET SiteName = EXCLUDED.SiteName
  RETURNING Id;
$$ LANGUAGE sql;

-- The instance waits to be run by a host of its type.
CREATE FUNCTION InsertRunnableInstanceEntry("p_surrogateInstanceId" bigint, "p_workflowHostType" uuid, "p_serviceDeploymentId" bigint,
  "p_isSuspended" boolean, "p_isReadyToRun" boolean, "p_pendingTimer" timestamp, "p_surrogateIdentityId" bigint) RETURNS void AS $$
  INSERT INTO RunnableInstancesTable (SurrogateInstanceId, WorkflowHostType, ServiceDeploymentId, IsSuspended, IsReadyToRun, RunnableTime, SurrogateIdentityId)
  SELECT "p_surrogateInstanceId", "p_workflowHostType", "p_serviceDeploymentId", "p_isSuspended", "p_isReadyToRun",
    CASE WHEN "p_isReadyToRun" THEN localtimestamp ELSE "p_pendingTimer" END, "p_surrogateIdentityId"
  WHERE "p_isReadyToRun" OR "p_pendingTimer" IS NOT NULL;
$$ LANGUAGE sql;

CREATE FUNCTION DeletePromotedProperties("p_surrogateInstanceId" bigint) RETURNS void AS $$
  DELETE FROM PromotedPropertiesSimple WHERE PromotedPropertyId IN (SELECT Id FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId");
  DELETE FROM PromotedPropertiesBinary WHERE PromotedPropertyId IN (SELECT Id FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId");
  DELETE FROM PromotedPropertiesTable WHERE SurrogateInstanceId = "p_surrogateInstanceId";
$$ LANGUAGE sql;

-- A promotion row of the instance; its values go to PromotedPropertiesSimple/Binary under the returned id.
CREATE FUNCTION InsertPromotedProperties("p_surrogateInstanceId" bigint, "p_promotionName" varchar) RETURNS bigint AS $$
  INSERT INTO PromotedPropertiesTable (SurrogateInstanceId, PromotionName) VALUES ("p_surrogateInstanceId", "p_promotionName") RETURNING Id;
$$ LANGUAGE sql;
