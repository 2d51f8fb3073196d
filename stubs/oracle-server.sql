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

-- Oracle built-ins that orafce lacks or gives another way, as Datum's SQL uses them.
-- Oracle's to_char(date, format, nls_parameters) (Closingmarketrate: 'nls_date_language=english')
create or replace function to_char(p_date timestamp, p_format text, p_nls text) returns text as $$
begin
  return pg_catalog.to_char(p_date, p_format);
end;
$$ language plpgsql;

-- Oracle's dictionary view of tables (getExchangeparameterchkmkr looks up the firm's checker table)
create or replace view all_tables as select upper(n.nspname)::varchar(128) as owner, upper(c.relname)::varchar(128) as table_name, to_char(s.last_analyze, 'YYYY-MM-DD HH24:MI:SS')::varchar(19) as last_analyzed from pg_class c join pg_namespace n on n.oid = c.relnamespace left join pg_stat_all_tables s on s.relid = c.oid where c.relkind in ('r', 'p');

-- The ROWID
-- pseudo-column of every table or inline view (t.rowid, a row's identity as text), ROWIDTOCHAR,
-- and TO_DATE of a date (Oracle converts it through the session's date format: the day, no time).
create or replace function rowid(anyelement) returns varchar language sql immutable as $$ select md5($1::text)::varchar $$;

create or replace function rowidtochar(varchar) returns varchar language sql immutable as $$ select $1 $$;

create or replace function to_date(timestamp without time zone) returns timestamp without time zone language sql immutable as $$ select date_trunc('day', $1) $$;

-- Oracle's TO_CHAR(character) (getBooktypeTurn: TO_CHAR(' '))
create or replace function to_char(p_text text) returns text as $$
begin
  return p_text;
end;
$$ language plpgsql immutable;

-- Oracle's NVL(date, ''): in Oracle '' is NULL, so NVL of a date with '' is the date or NULL (getTurninclbrok:
-- TO_CHAR(NVL(CSD.SEBIREGNDATE,''),'DD-MM-YYYY')); orafce's nvl(anyelement, anyelement) casts '' to a timestamp and fails
create or replace function nvl(p_value timestamp, p_default text) returns timestamp as $$
begin
  return coalesce(p_value, nullif(p_default, '')::timestamp);
end;
$$ language plpgsql immutable;

-- Oracle's built-in CONCAT(char1, char2): two strings (a bound value of unknown type is taken as a string;
-- PostgreSQL's own concat(VARIADIC "any") cannot type such a value). NULL only when both are NULL, as in Oracle.
create or replace function concat(text, text) returns text language sql immutable as $$ select case when $1 is null and $2 is null then null else coalesce($1, '') operator(pg_catalog.||) coalesce($2, '') end $$;

-- '' is NULL, so TO_DATE('', fmt) is NULL (orafce gives year 1 BC, which .NET cannot read).
create or replace function to_date(text, text) returns oracle.date language sql immutable as $$ select case when $1 = '' then null else oracle.to_date($1, $2) end $$;

-- Oracle's || is its CONCAT: a NULL operand counts as empty text, the result is NULL only when both are NULL
-- (PostgreSQL's || gives NULL when either is). Found before pg_catalog's || through the search path; a value of
-- another type on either side is joined as its text.
create or replace function concat(anynonarray, text) returns text language sql stable as $$ select concat($1::text, $2) $$;
create or replace function concat(text, anynonarray) returns text language sql stable as $$ select concat($1, $2::text) $$;
create operator || (procedure = concat, leftarg = text, rightarg = text);
create operator || (procedure = concat, leftarg = anynonarray, rightarg = text);
create operator || (procedure = concat, leftarg = text, rightarg = anynonarray);

-- Oracle's LPAD(char, n, pad) with a number as pad: Oracle takes it as its text (getRegionmaster: lpad(trim(exg.full_name),30,4));
-- PostgreSQL and orafce have no such form and find lpad(text, integer, integer) ambiguous.
create or replace function lpad(text, integer, integer) returns text language sql immutable as $$ select pg_catalog.lpad($1, $2, $3::text) $$;
