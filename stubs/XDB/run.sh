#!/bin/sh
# Runs the table export against a private MariaDB: starts mariadbd on a scratch data folder at
# 127.0.0.1:3307, loads schema.sql, runs the export (XDT.WriteAll through the XdbExport program)
# and stops the server. The client finds the server through Start/Data/XDB/address.txt.
# Usage: stubs/XDB/run.sh [output folder]   (default: a scratch folder; the .xdt files go under it)
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
out=${1:-$(mktemp -d)}
db=$(mktemp -d)
mariadb-install-db --no-defaults --datadir="$db/data" --auth-root-authentication-method=normal >/dev/null
mariadbd --no-defaults --datadir="$db/data" --socket="$db/sock" --port=3307 --bind-address=127.0.0.1 \
  --pid-file="$db/pid" --skip-log-error --user="$(id -un)" >"$db/log" 2>&1 &
pid=$!
trap 'kill $pid 2>/dev/null; wait $pid 2>/dev/null; rm -rf "$db"' EXIT
for i in $(seq 1 50); do [ -S "$db/sock" ] && break; sleep 0.2; done
mariadb --no-defaults --socket="$db/sock" -uroot < "$here/schema.sql"
dotnet run --project "$here/XdbExport.csproj" -- "$root/Start/Data" "$out"
