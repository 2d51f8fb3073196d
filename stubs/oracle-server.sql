-- Stand-in for the Oracle server's own objects (its catalogue, SYS_CONTEXT, v$parameter,
-- DBMS_METADATA) that Datum's login reads, for PostgreSQL with orafce. Not Datum's own schema
-- (that is db/schema.sql); db/start loads this file first.

-- SYS_CONTEXT('USERENV', attribute): the service (database) name, the session user, the client address.
create or replace function sys_context(tcNamespace text, tcParameter text) returns varchar
language sql stable as $$
  select case when upper(tcNamespace) <> 'USERENV' then null
              when upper(tcParameter) in ('SERVICE_NAME', 'DB_NAME') then current_database()::varchar
              when upper(tcParameter) in ('SESSION_USER', 'CURRENT_USER', 'CURRENT_SCHEMA') then session_user::varchar
              when upper(tcParameter) = 'IP_ADDRESS' then coalesce(host(inet_client_addr()), '127.0.0.1')::varchar
         end
$$;

-- ALL_USERS: the database users.
create or replace view all_users as
  select r.rolname::varchar as username, r.oid::integer as user_id, null::timestamp as created
  from pg_roles r where r.rolcanlogin;

-- V$PARAMETER: the server's settings; 'udump' is the user dump (export) directory.
create or replace view v$parameter as
  select 'udump'::varchar as name, '/var/tmp/datum/udump'::varchar as value
  union all
  select 'db_name'::varchar, current_database()::varchar;

-- DBMS_METADATA.SCHEMA_EXPORT_OBJECTS: the object paths a schema export covers.
create schema if not exists dbms_metadata;
create or replace view dbms_metadata.schema_export_objects as
  select 'ORACLE_DBA'::varchar as schema_path, 'DIRECTORY'::varchar as object_path, 'Directories of the DBA'::varchar as comments;
