#!/bin/sh
# Creates (or re-creates) the KSeF, main and firm-1 databases on a running Firebird 3 server.
# Usage: create-databases.sh [folder on the server]   (default /var/lib/firebird/3.0/data)
# User and password come from ISC_USER / ISC_PASSWORD, else SYSDBA and /etc/firebird/3.0/SYSDBA.password.
set -e
dir=${1:-/var/lib/firebird/3.0/data}
here=$(cd "$(dirname "$0")" && pwd)
user=${ISC_USER:-SYSDBA}
if [ -z "$ISC_PASSWORD" ]; then . /etc/firebird/3.0/SYSDBA.password; fi
for name in Ksef_sr Ixvotia3000 F00001; do
  db="localhost:$dir/$name.fdb"
  printf "CONNECT '%s' USER '%s' PASSWORD '%s';\nDROP DATABASE;\n" "$db" "$user" "$ISC_PASSWORD" | isql-fb -q >/dev/null 2>&1 || true
  { printf "CREATE DATABASE '%s' USER '%s' PASSWORD '%s' DEFAULT CHARACTER SET UTF8;\n" "$db" "$user" "$ISC_PASSWORD"
    cat "$here/$name.sql"; } | isql-fb -q -bail
  echo "created $db"
done
