#!/usr/bin/env bash
# Stand-in's server: starts the throwaway PostgreSQL server that stubs/Oracle.ManagedDataAccess
# hands its work to, on 127.0.0.1 port 54329 with trust authentication for the user postgres and
# its data under /tmp, unless one already answers there.
set -e
port=54329
data=/tmp/plgn_oracledb_pg
bin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1)
if [ ! -x "$bin/pg_ctl" ]; then
    apt-get update && apt-get install -y postgresql
    bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
fi
"$bin/pg_isready" -q -h 127.0.0.1 -p $port && exit 0
as_postgres=()
[ "$(id -u)" = 0 ] && as_postgres=(runuser -u postgres --)
rm -rf "$data"
mkdir -p "$data"
[ "$(id -u)" = 0 ] && chown postgres "$data"
"${as_postgres[@]}" "$bin/initdb" -D "$data" -U postgres -A trust > /dev/null
"${as_postgres[@]}" "$bin/pg_ctl" -D "$data" -l "$data/log" -w -o "-h 127.0.0.1 -p $port -k /tmp" start > /dev/null
