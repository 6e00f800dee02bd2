-- Instance store schema for MySqlInstanceStore (MySQL/MariaDB): lock owners (one per store), instances with
-- their data, metadata and the owner holding their lock, pending metadata changes and instance keys, and the
-- procedures and functions the store's commands call. Result codes are those of CommandResult (0 success,
-- 1 instance not found, 2 lock not acquired, 3 key exists, 4 key not found, 6 lock lost, 7 completed,
-- 8 key disassociated, 11 host lock expired, 12 host lock not found).
CREATE TABLE LockOwnersTable (
  SurrogateLockOwnerId bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Id varchar(36) NOT NULL UNIQUE,
  LockExpiration datetime(6) NOT NULL,
  WorkflowHostType varchar(36),
  MachineName varchar(128),
  EnqueueCommand bool,
  DeletesInstanceOnCompletion bool,
  PrimitiveLockOwnerData longblob,
  ComplexLockOwnerData longblob,
  WriteOnlyPrimitiveLockOwnerData longblob,
  WriteOnlyComplexLockOwnerData longblob,
  EncodingOption int,
  IdentityMetadata longtext);
CREATE TABLE InstancesTable (
  SurrogateInstanceId bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Id varchar(36) NOT NULL UNIQUE,
  SurrogateLockOwnerId bigint,
  Version bigint NOT NULL DEFAULT 0,
  PrimitiveDataProperties longblob,
  ComplexDataProperties longblob,
  WriteOnlyPrimitiveDataProperties longblob,
  WriteOnlyComplexDataProperties longblob,
  MetadataProperties longblob,
  DataEncodingOption int NOT NULL DEFAULT 0,
  MetadataEncodingOption int NOT NULL DEFAULT 0,
  IsInitialized bool NOT NULL DEFAULT 0,
  IsCompleted bool NOT NULL DEFAULT 0,
  IsReadyToRun bool NOT NULL DEFAULT 0,
  IsSuspended bool NOT NULL DEFAULT 0,
  ExecutionStatus varchar(450),
  LastMachineRunOn varchar(450),
  WorkflowHostType varchar(36),
  SiteName varchar(450),
  RelativeApplicationPath varchar(450),
  RelativeServicePath varchar(450),
  PendingTimer datetime(6),
  LastUpdated datetime(6));
CREATE TABLE InstanceMetadataChangesTable (
  ChangeTime bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SurrogateInstanceId bigint NOT NULL,
  EncodingOption int NOT NULL,
  MetadataChange longblob NOT NULL);
CREATE TABLE KeysTable (
  Id varchar(36) NOT NULL PRIMARY KEY,
  SurrogateInstanceId bigint NOT NULL,
  IsAssociated bool NOT NULL,
  Properties longblob,
  EncodingOption int);

-- A new owner with its lock for p_lockTimeout seconds; returns its surrogate id.
CREATE FUNCTION CreateLockOwner(p_lockOwnerId varchar(36), p_lockTimeout int, p_workflowHostType varchar(36),
  p_enqueueCommand int, p_deletesInstanceOnCompletion int, p_primitiveLockOwnerData longblob, p_complexLockOwnerData longblob,
  p_wOPrimitiveLockOwnerData longblob, p_wOComplexLockOwnerData longblob, p_encodingOption int, p_machineName varchar(128),
  p_identityMetadata longtext) RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO LockOwnersTable (Id, LockExpiration, WorkflowHostType, MachineName, EnqueueCommand, DeletesInstanceOnCompletion,
    PrimitiveLockOwnerData, ComplexLockOwnerData, WriteOnlyPrimitiveLockOwnerData, WriteOnlyComplexLockOwnerData, EncodingOption, IdentityMetadata)
  VALUES (p_lockOwnerId, NOW(6) + INTERVAL p_lockTimeout SECOND, p_workflowHostType, p_machineName, p_enqueueCommand <> 0,
    p_deletesInstanceOnCompletion <> 0, p_primitiveLockOwnerData, p_complexLockOwnerData, p_wOPrimitiveLockOwnerData,
    p_wOComplexLockOwnerData, p_encodingOption, p_identityMetadata);
  RETURN LAST_INSERT_ID();
END;

-- 0 when the owner's lock still held and is renewed, 12 when the owner is gone, 11 when its lock expired.
CREATE FUNCTION ExtendLock(p_surrogateLockOwnerId bigint, p_lockTimeout int) RETURNS int MODIFIES SQL DATA
BEGIN
  DECLARE v_expiration datetime(6);
  SELECT LockExpiration INTO v_expiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
  IF v_expiration IS NULL THEN RETURN 12; END IF;
  IF v_expiration < NOW(6) THEN RETURN 11; END IF;
  UPDATE LockOwnersTable SET LockExpiration = NOW(6) + INTERVAL p_lockTimeout SECOND WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
  RETURN 0;
END;

-- The owner's instances are unlocked and the owner removed.
CREATE PROCEDURE DeleteLockOwner(p_surrogateLockOwnerId bigint)
BEGIN
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
  DELETE FROM LockOwnersTable WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
END;

-- Instances locked by owners whose lock expired are unlocked.
CREATE PROCEDURE RecoverInstanceLocks()
BEGIN
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL
  WHERE SurrogateLockOwnerId IN (SELECT SurrogateLockOwnerId FROM LockOwnersTable WHERE LockExpiration < NOW(6));
END;

-- Unlocks the instance when this owner holds its lock at this version.
CREATE PROCEDURE UnlockInstance(p_instanceId varchar(36), p_surrogateLockOwnerId bigint, p_handleInstanceVersion bigint)
BEGIN
  UPDATE InstancesTable SET SurrogateLockOwnerId = NULL
  WHERE Id = p_instanceId AND SurrogateLockOwnerId = p_surrogateLockOwnerId AND Version = p_handleInstanceVersion;
END;

-- Writes the instance. A handle without the lock takes it (when no other live owner holds it) and the
-- version goes up; a handle with the lock must still hold it at its version.
CREATE PROCEDURE SaveInstance(p_instanceId varchar(36), p_surrogateLockOwnerId bigint, p_handleInstanceVersion bigint,
  p_handleIsBoundToLock bool, p_primitiveDataProperties longblob, p_complexDataProperties longblob,
  p_wOPrimitiveDataProperties longblob, p_wOComplexDataProperties longblob, p_metadataProperties longblob,
  p_metadataIsConsistent bool, p_encodingOption int, p_unlockInstance bool, p_isReadyToRun bool, p_isCompleted bool,
  p_deleteOnComplete bool, p_executionStatus varchar(450), p_lastMachineRunOn varchar(450), p_workflowHostType varchar(36),
  p_siteName varchar(450), p_relativeApplicationPath varchar(450), p_relativeServicePath varchar(450),
  OUT p_result int, OUT p_instanceVersion bigint, OUT p_surrogateInstanceId bigint)
proc: BEGIN
  DECLARE v_ownerExpiration datetime(6);
  DECLARE v_lockOwner bigint;
  DECLARE v_version bigint;
  DECLARE v_completed bool;
  SET p_surrogateInstanceId = NULL, p_instanceVersion = NULL;
  SELECT LockExpiration INTO v_ownerExpiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
  IF v_ownerExpiration IS NULL THEN SET p_result = 12; LEAVE proc; END IF;
  IF v_ownerExpiration < NOW(6) THEN SET p_result = 11; LEAVE proc; END IF;
  SELECT SurrogateInstanceId, SurrogateLockOwnerId, Version, IsCompleted INTO p_surrogateInstanceId, v_lockOwner, v_version, v_completed
  FROM InstancesTable WHERE Id = p_instanceId FOR UPDATE;
  IF p_surrogateInstanceId IS NULL THEN
    IF p_handleIsBoundToLock THEN SET p_result = 1; LEAVE proc; END IF;
    INSERT INTO InstancesTable (Id, SurrogateLockOwnerId, Version) VALUES (p_instanceId, p_surrogateLockOwnerId, 1);
    SET p_surrogateInstanceId = LAST_INSERT_ID(), v_version = 1;
  ELSEIF p_handleIsBoundToLock THEN
    IF v_lockOwner IS NULL OR v_lockOwner <> p_surrogateLockOwnerId OR v_version <> p_handleInstanceVersion THEN
      SET p_result = 6; LEAVE proc;
    END IF;
  ELSE
    IF v_completed THEN SET p_result = 7; LEAVE proc; END IF;
    IF v_lockOwner IS NOT NULL AND EXISTS (SELECT 1 FROM LockOwnersTable WHERE SurrogateLockOwnerId = v_lockOwner AND LockExpiration >= NOW(6)) THEN
      SET p_result = 2; LEAVE proc;
    END IF;
    SET v_version = v_version + 1;
  END IF;
  SET p_instanceVersion = v_version;
  IF p_isCompleted AND p_deleteOnComplete THEN
    DELETE FROM KeysTable WHERE SurrogateInstanceId = p_surrogateInstanceId;
    DELETE FROM InstanceMetadataChangesTable WHERE SurrogateInstanceId = p_surrogateInstanceId;
    DELETE FROM InstancesTable WHERE SurrogateInstanceId = p_surrogateInstanceId;
    SET p_result = 0; LEAVE proc;
  END IF;
  UPDATE InstancesTable SET
    SurrogateLockOwnerId = IF(p_unlockInstance OR p_isCompleted, NULL, p_surrogateLockOwnerId),
    Version = v_version,
    PrimitiveDataProperties = p_primitiveDataProperties,
    ComplexDataProperties = p_complexDataProperties,
    WriteOnlyPrimitiveDataProperties = p_wOPrimitiveDataProperties,
    WriteOnlyComplexDataProperties = p_wOComplexDataProperties,
    MetadataProperties = IF(p_metadataIsConsistent, p_metadataProperties, MetadataProperties),
    DataEncodingOption = p_encodingOption,
    MetadataEncodingOption = IF(p_metadataIsConsistent, p_encodingOption, MetadataEncodingOption),
    IsInitialized = 1,
    IsCompleted = p_isCompleted,
    IsReadyToRun = p_isReadyToRun,
    ExecutionStatus = p_executionStatus,
    LastMachineRunOn = p_lastMachineRunOn,
    WorkflowHostType = COALESCE(p_workflowHostType, WorkflowHostType),
    SiteName = COALESCE(p_siteName, SiteName),
    RelativeApplicationPath = COALESCE(p_relativeApplicationPath, RelativeApplicationPath),
    RelativeServicePath = COALESCE(p_relativeServicePath, RelativeServicePath),
    LastUpdated = NOW(6)
  WHERE SurrogateInstanceId = p_surrogateInstanceId;
  IF p_metadataIsConsistent THEN
    DELETE FROM InstanceMetadataChangesTable WHERE SurrogateInstanceId = p_surrogateInstanceId;
  END IF;
  SET p_result = 0;
END;

-- Loads by key (p_operationType 0: create the instance and the key when the key is new; 2: the key must
-- exist) or by id (1: create an uninitialized instance when it is new; 3: it must exist), and takes the
-- instance's lock for the owner unless another live owner holds it.
CREATE PROCEDURE LoadInstance(p_surrogateLockOwnerId bigint, p_operationType int, p_keyToLoadBy varchar(36),
  p_instanceId varchar(36), p_handleInstanceVersion bigint, p_handleIsBoundToLock bool,
  OUT p_result int, OUT p_surrogateInstanceId bigint, OUT p_createKey int, OUT p_completedInstance bool)
proc: BEGIN
  DECLARE v_ownerExpiration datetime(6);
  DECLARE v_lockOwner bigint;
  DECLARE v_version bigint;
  DECLARE v_associated bool;
  SET p_surrogateInstanceId = NULL, p_createKey = 0, p_completedInstance = 0;
  SELECT LockExpiration INTO v_ownerExpiration FROM LockOwnersTable WHERE SurrogateLockOwnerId = p_surrogateLockOwnerId;
  IF v_ownerExpiration IS NULL THEN SET p_result = 12; LEAVE proc; END IF;
  IF v_ownerExpiration < NOW(6) THEN SET p_result = 11; LEAVE proc; END IF;
  IF p_operationType IN (0, 2) THEN
    SELECT SurrogateInstanceId, IsAssociated INTO p_surrogateInstanceId, v_associated FROM KeysTable WHERE Id = p_keyToLoadBy;
    IF p_surrogateInstanceId IS NULL THEN
      IF p_operationType = 2 THEN SET p_result = 4; LEAVE proc; END IF;
      INSERT INTO InstancesTable (Id, SurrogateLockOwnerId, Version) VALUES (p_instanceId, p_surrogateLockOwnerId, 1);
      SET p_surrogateInstanceId = LAST_INSERT_ID(), p_createKey = 1;
      INSERT INTO KeysTable (Id, SurrogateInstanceId, IsAssociated) VALUES (p_keyToLoadBy, p_surrogateInstanceId, 1);
      SET p_result = 0; LEAVE proc;
    END IF;
    IF NOT v_associated THEN SET p_result = 8; LEAVE proc; END IF;
  ELSE
    SELECT SurrogateInstanceId INTO p_surrogateInstanceId FROM InstancesTable WHERE Id = p_instanceId;
    IF p_surrogateInstanceId IS NULL THEN
      IF p_operationType = 3 THEN SET p_result = 1; LEAVE proc; END IF;
      INSERT INTO InstancesTable (Id, SurrogateLockOwnerId, Version) VALUES (p_instanceId, p_surrogateLockOwnerId, 1);
      SET p_surrogateInstanceId = LAST_INSERT_ID(), p_result = 0;
      LEAVE proc;
    END IF;
  END IF;
  SELECT SurrogateLockOwnerId, Version, IsCompleted INTO v_lockOwner, v_version, p_completedInstance
  FROM InstancesTable WHERE SurrogateInstanceId = p_surrogateInstanceId FOR UPDATE;
  IF p_handleIsBoundToLock AND v_lockOwner = p_surrogateLockOwnerId AND v_version = p_handleInstanceVersion THEN
    SET p_result = 0; LEAVE proc;
  END IF;
  IF v_lockOwner IS NOT NULL AND (v_lockOwner = p_surrogateLockOwnerId
      OR EXISTS (SELECT 1 FROM LockOwnersTable WHERE SurrogateLockOwnerId = v_lockOwner AND LockExpiration >= NOW(6))) THEN
    SET p_result = 2; LEAVE proc;
  END IF;
  UPDATE InstancesTable SET SurrogateLockOwnerId = p_surrogateLockOwnerId, Version = Version + 1
  WHERE SurrogateInstanceId = p_surrogateInstanceId;
  SET p_result = 0;
END;

-- Associates a key with the instance (its row may already be there); 3 when it belongs to another instance.
CREATE FUNCTION AssociateKeys(p_surrogateInstanceId bigint, p_encodingOption int, p_singleKeyId varchar(36),
  p_keysToAssociateData longblob) RETURNS int MODIFIES SQL DATA
BEGIN
  IF EXISTS (SELECT 1 FROM KeysTable WHERE Id = p_singleKeyId AND SurrogateInstanceId <> p_surrogateInstanceId) THEN
    RETURN 3;
  END IF;
  INSERT INTO KeysTable (Id, SurrogateInstanceId, IsAssociated, Properties, EncodingOption)
  VALUES (p_singleKeyId, p_surrogateInstanceId, 1, p_keysToAssociateData, p_encodingOption)
  ON DUPLICATE KEY UPDATE IsAssociated = 1, Properties = p_keysToAssociateData, EncodingOption = p_encodingOption;
  RETURN 0;
END;

-- Marks a key of the instance completed (8 when already so, 4 when it is not the instance's).
CREATE FUNCTION CompleteKeys(p_surrogateInstanceId bigint, p_encodingOption int, p_singleKeyId varchar(36),
  p_keysToAssociateData longblob) RETURNS int MODIFIES SQL DATA
BEGIN
  DECLARE v_associated int DEFAULT NULL;
  SELECT IsAssociated INTO v_associated FROM KeysTable WHERE Id = p_singleKeyId AND SurrogateInstanceId = p_surrogateInstanceId;
  IF v_associated IS NULL THEN RETURN 4; END IF;
  IF v_associated = 0 THEN RETURN 8; END IF;
  UPDATE KeysTable SET IsAssociated = 0 WHERE Id = p_singleKeyId;
  RETURN 0;
END;

-- Removes a key of the instance (4 when it is not the instance's).
CREATE FUNCTION FreeKeys(p_surrogateInstanceId bigint, p_encodingOption int, p_singleKeyId varchar(36),
  p_keysToAssociateData longblob) RETURNS int MODIFIES SQL DATA
BEGIN
  DELETE FROM KeysTable WHERE Id = p_singleKeyId AND SurrogateInstanceId = p_surrogateInstanceId;
  IF ROW_COUNT() = 0 THEN RETURN 4; END IF;
  RETURN 0;
END;

-- Runnable: not completed, not suspended, not locked by a live owner, of this host type, and ready to run or
-- with its timer due.
CREATE PROCEDURE TryLoadRunnableInstance(p_surrogateLockOwnerId bigint, p_workflowHostType varchar(36),
  OUT p_hasInstance bool, OUT p_instanceId varchar(36))
BEGIN
  SET p_instanceId = NULL;
  SELECT i.Id INTO p_instanceId FROM InstancesTable i
  WHERE i.WorkflowHostType = p_workflowHostType AND i.IsCompleted = 0 AND i.IsSuspended = 0
    AND (i.IsReadyToRun = 1 OR i.PendingTimer <= NOW(6))
    AND (i.SurrogateLockOwnerId IS NULL OR NOT EXISTS (SELECT 1 FROM LockOwnersTable o
      WHERE o.SurrogateLockOwnerId = i.SurrogateLockOwnerId AND o.LockExpiration >= NOW(6)))
  ORDER BY i.SurrogateInstanceId LIMIT 1;
  SET p_hasInstance = p_instanceId IS NOT NULL;
END;

-- When the next instance of this host type gets runnable (NULL: none), and the server's time.
CREATE PROCEDURE DetectRunnableInstances(p_workflowHostType varchar(36), p_surrogateLockOwnerId bigint,
  OUT o_nextRunnableTime varchar(32), OUT o_now varchar(32))
BEGIN
  SET o_now = DATE_FORMAT(NOW(6), '%Y-%m-%d %H:%i:%s');
  SELECT DATE_FORMAT(MIN(IF(IsReadyToRun = 1, NOW(6), PendingTimer)), '%Y-%m-%d %H:%i:%s') INTO o_nextRunnableTime
  FROM InstancesTable
  WHERE WorkflowHostType = p_workflowHostType AND IsCompleted = 0 AND IsSuspended = 0 AND SurrogateLockOwnerId IS NULL
    AND (IsReadyToRun = 1 OR PendingTimer IS NOT NULL);
END;

-- The services with runnable instances last run on this machine: site, application path, service path.
CREATE PROCEDURE GetActivatableWorkflows(p_machineName varchar(450))
BEGIN
  SELECT DISTINCT SiteName, RelativeApplicationPath, RelativeServicePath FROM InstancesTable
  WHERE LastMachineRunOn = p_machineName AND SiteName IS NOT NULL AND IsCompleted = 0 AND IsSuspended = 0
    AND SurrogateLockOwnerId IS NULL AND (IsReadyToRun = 1 OR PendingTimer <= NOW(6));
END;
