-- Tracking schema for MySqlTrackingParticipant (MySQL/MariaDB): one row per tracking record in wf_record, its
-- annotations in wf_annotation, argument/variable/data collections in wf_value; each insert_* function writes
-- one record and returns its id.
CREATE TABLE wf_value_collection (id bigint NOT NULL AUTO_INCREMENT PRIMARY KEY);
CREATE TABLE wf_value (collection_id bigint NOT NULL, order_ int NOT NULL, name varchar(1024), value longtext, PRIMARY KEY (collection_id, order_));
CREATE TABLE wf_record (id bigint NOT NULL AUTO_INCREMENT PRIMARY KEY,
  record_number bigint,
  record_type_name varchar(256),
  instance_id char(36),
  trace_level int,
  event_time datetime(6),
  state varchar(256),
  activity_id varchar(256),
  activity_instance_id varchar(256),
  activity_name varchar(1024),
  activity_type_name varchar(1024),
  arguments_id bigint,
  variables_id bigint,
  child_id varchar(256),
  child_instance_id varchar(256),
  child_name varchar(1024),
  child_type_name varchar(1024),
  bookmark_name varchar(1024),
  bookmark_scope char(36),
  owner_id varchar(256),
  owner_instance_id varchar(256),
  owner_name varchar(1024),
  owner_type_name varchar(1024),
  payload longtext,
  name varchar(1024),
  data_id bigint,
  fault_handler_id varchar(256),
  fault_handler_instance_id varchar(256),
  fault_handler_name varchar(1024),
  fault_handler_type_name varchar(1024),
  fault_source_id varchar(256),
  fault_source_instance_id varchar(256),
  fault_source_name varchar(1024),
  fault_source_type_name varchar(1024),
  is_fault_source int,
  fault_type varchar(1024),
  fault_data longtext,
  activity_definition_id varchar(1024),
  reason longtext,
  exception_type varchar(1024),
  exception_data longtext) CHARACTER SET utf8mb3;
CREATE TABLE wf_annotation (record_id bigint NOT NULL, `key` varchar(1024), annotation longtext);
CREATE FUNCTION insert_wf_value_collection() RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_value_collection VALUES (DEFAULT);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_activity_state_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_state varchar(256),
  p_activity_id varchar(256),
  p_activity_instance_id varchar(256),
  p_activity_name varchar(1024),
  p_activity_type_name varchar(1024),
  p_arguments_id bigint,
  p_variables_id bigint)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, state, activity_id, activity_instance_id, activity_name, activity_type_name, arguments_id, variables_id)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_state, p_activity_id, p_activity_instance_id, p_activity_name, p_activity_type_name, p_arguments_id, p_variables_id);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_scheduled_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_activity_id varchar(256),
  p_activity_instance_id varchar(256),
  p_activity_name varchar(1024),
  p_activity_type_name varchar(1024),
  p_child_id varchar(256),
  p_child_instance_id varchar(256),
  p_child_name varchar(1024),
  p_child_type_name varchar(1024))
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, activity_id, activity_instance_id, activity_name, activity_type_name, child_id, child_instance_id, child_name, child_type_name)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_activity_id, p_activity_instance_id, p_activity_name, p_activity_type_name, p_child_id, p_child_instance_id, p_child_name, p_child_type_name);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_bookmark_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_bookmark_name varchar(1024),
  p_bookmark_scope char(36),
  p_owner_id varchar(256),
  p_owner_instance_id varchar(256),
  p_owner_name varchar(1024),
  p_owner_type_name varchar(1024),
  p_payload longtext)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, bookmark_name, bookmark_scope, owner_id, owner_instance_id, owner_name, owner_type_name, payload)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_bookmark_name, p_bookmark_scope, p_owner_id, p_owner_instance_id, p_owner_name, p_owner_type_name, p_payload);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_cancel_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_child_id varchar(256),
  p_child_instance_id varchar(256),
  p_child_name varchar(1024),
  p_child_type_name varchar(1024))
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, child_id, child_instance_id, child_name, child_type_name)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_child_id, p_child_instance_id, p_child_name, p_child_type_name);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_custom_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_activity_id varchar(256),
  p_activity_instance_id varchar(256),
  p_activity_name varchar(1024),
  p_activity_type_name varchar(1024),
  p_name varchar(1024),
  p_data_id bigint)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, activity_id, activity_instance_id, activity_name, activity_type_name, name, data_id)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_activity_id, p_activity_instance_id, p_activity_name, p_activity_type_name, p_name, p_data_id);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_fault_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_fault_handler_id varchar(256),
  p_fault_handler_instance_id varchar(256),
  p_fault_handler_name varchar(1024),
  p_fault_handler_type_name varchar(1024),
  p_fault_source_id varchar(256),
  p_fault_source_instance_id varchar(256),
  p_fault_source_name varchar(1024),
  p_fault_source_type_name varchar(1024),
  p_is_fault_source int,
  p_fault_type varchar(1024),
  p_fault_data longtext)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, fault_handler_id, fault_handler_instance_id, fault_handler_name, fault_handler_type_name, fault_source_id, fault_source_instance_id, fault_source_name, fault_source_type_name, is_fault_source, fault_type, fault_data)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_fault_handler_id, p_fault_handler_instance_id, p_fault_handler_name, p_fault_handler_type_name, p_fault_source_id, p_fault_source_instance_id, p_fault_source_name, p_fault_source_type_name, p_is_fault_source, p_fault_type, p_fault_data);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_instance_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_activity_definition_id varchar(1024),
  p_state varchar(256),
  p_reason longtext)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, activity_definition_id, state, reason)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_activity_definition_id, p_state, p_reason);
  RETURN LAST_INSERT_ID();
END;
CREATE FUNCTION insert_exception_record(
  p_record_number bigint,
  p_record_type_name varchar(256),
  p_instance_id char(36),
  p_trace_level int,
  p_event_time datetime(6),
  p_activity_definition_id varchar(1024),
  p_state varchar(256),
  p_fault_source_id varchar(256),
  p_fault_source_instance_id varchar(256),
  p_fault_source_name varchar(1024),
  p_fault_source_type_name varchar(1024),
  p_exception_type varchar(1024),
  p_exception_data longtext)
RETURNS bigint MODIFIES SQL DATA
BEGIN
  INSERT INTO wf_record (record_number, record_type_name, instance_id, trace_level, event_time, activity_definition_id, state, fault_source_id, fault_source_instance_id, fault_source_name, fault_source_type_name, exception_type, exception_data)
    VALUES (p_record_number, p_record_type_name, p_instance_id, p_trace_level, p_event_time, p_activity_definition_id, p_state, p_fault_source_id, p_fault_source_instance_id, p_fault_source_name, p_fault_source_type_name, p_exception_type, p_exception_data);
  RETURN LAST_INSERT_ID();
END;
