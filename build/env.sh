# Shared by start.sh and test.sh: paths, the PostgreSQL cluster (port 5433) and the database loader.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
WEB=$ROOT/PELDAREN.Web
WFS=$ROOT/stubs/WorkflowService
RUN=$ROOT/.run
SQL=$ROOT/PELDAREN.Models/sql
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | tail -1)
PGPORT=5433
mkdir -p "$RUN/mail" "$RUN/uploads"
# The mail pickup folder must be an absolute path: point Web.config at this checkout's .run/mail.
sed -i "s#pickupDirectoryLocation=\"[^\"]*\"#pickupDirectoryLocation=\"$RUN/mail\"#" "$WEB/Web.config"
# initdb refuses root, so the cluster belongs to postgres; where postgres can't reach the checkout, it lives in /var/tmp.
PGDATA=$RUN/pg
runuser -u postgres -- test -x "$RUN" || PGDATA=/var/tmp/peldaren-pg

pg_start() {
  # A server already answering on the port (another checkout's) is used as it is.
  "$PGBIN/pg_isready" -q -h 127.0.0.1 -p $PGPORT && return 0
  if [ ! -f "$PGDATA/PG_VERSION" ]; then
    mkdir -p "$PGDATA" && chown postgres "$PGDATA" && chmod 700 "$PGDATA"
    runuser -u postgres -- "$PGBIN/initdb" -D "$PGDATA" -A trust -U postgres >/dev/null
  fi
  if ! runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" status >/dev/null 2>&1; then
    runuser -u postgres -- "$PGBIN/pg_ctl" -D "$PGDATA" -l "$PGDATA/server.log" -w \
      -o "-p $PGPORT -k $PGDATA -c listen_addresses=127.0.0.1" start >/dev/null
  fi
}

# db_create NAME [fresh]: creates and loads the database from sql/ when it is absent (always, with fresh).
db_create() {
  local psql="env PGOPTIONS=-cclient_min_messages=warning psql -h 127.0.0.1 -p $PGPORT -U postgres -v ON_ERROR_STOP=1 -q"
  [ "$2" = fresh ] && $psql -d postgres -c "DROP DATABASE IF EXISTS $1" >/dev/null
  if [ -z "$($psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='$1'")" ]; then
    $psql -d postgres -c "CREATE DATABASE $1" >/dev/null
    for f in schema.sql functions.sql seed.sql; do
      [ -f "$SQL/$f" ] && $psql -d "$1" -f "$SQL/$f" >/dev/null
    done
  fi
  return 0
}
