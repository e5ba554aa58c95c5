#!/usr/bin/env bash
# Stand-in for the database server: starts a throwaway PostgreSQL cluster on 127.0.0.1 with the
# T_KEYS table, writes the ODBC DSN "CommonUnits" (database "commonunits", user "postgres") to an
# odbc.ini named by ODBCINI, runs the command given, then stops the cluster and removes it.
# Usage: bash stubs/postgres.sh COMMAND [ARGS...]
set -eu
here=$(cd "$(dirname "$0")" && pwd)
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
port=${COMMONUNITS_PGPORT:-54329}
dir=$(mktemp -d /tmp/commonunits-pg.XXXXXX)
chown postgres "$dir"
stop() {
   su postgres -s /bin/sh -c "'$bin/pg_ctl' -D '$dir/data' -m immediate stop" >/dev/null 2>&1 || true
   rm -rf "$dir"
}
trap stop EXIT
su postgres -s /bin/sh -c "'$bin/initdb' -D '$dir/data' -A trust -U postgres -E UTF8" >/dev/null
su postgres -s /bin/sh -c "'$bin/pg_ctl' -D '$dir/data' -l '$dir/log' -w -o \"-h 127.0.0.1 -p $port -k '$dir'\" start" >/dev/null
psql -q -h 127.0.0.1 -p "$port" -U postgres -c "CREATE DATABASE commonunits"
psql -q -h 127.0.0.1 -p "$port" -U postgres -d commonunits -f "$here/T_KEYS.sql"
cat > "$dir/odbc.ini" <<INI
[CommonUnits]
Driver=PostgreSQL Unicode
Servername=127.0.0.1
Port=$port
Database=commonunits
UserName=postgres
INI
export ODBCINI="$dir/odbc.ini"
"$@"
