#!/bin/bash
# Builds everything and runs the tests against a fresh PostgreSQL database (peldaren_test), with the workflow service
# stand-in serving that database at http://127.0.0.1:8091/WorkflowService/PELDAREN_V2.asmx (the tests' App.config)
# while they run.
set -e
source "$(dirname "$0")/build/env.sh"
pg_start
# One test run at a time per machine: they share the database peldaren_test and the service's ports.
exec 9>/tmp/peldaren-test.lock; flock 9
db_create peldaren_test fresh

# The service's own copy in .run/wftest, its web.config pointed at the test database; its fastcgi-mono-server4 and
# nginx (ports 9091 and 8091) stop when the tests end.
dotnet build "$WFS/WorkflowService.csproj" -nologo -v q >/dev/null
WFT=$RUN/wftest
rm -rf "$WFT" && mkdir -p "$WFT/nginx-tmp"
cp -r "$WFS/bin" "$WFS/PELDAREN_V2.asmx" "$WFT/"
sed -e "s#Database=peldaren;#Database=peldaren_test;#" -e "s#pickupDirectoryLocation=\"[^\"]*\"#pickupDirectoryLocation=\"$WFT/mail\"#" \
  "$WFS/web.config" > "$WFT/web.config"
sed -e "s#__RUN__#$WFT#g" -e "s#__WEB__#$WFT#g" -e "s#127.0.0.1:8080#127.0.0.1:8091#" -e "s#127.0.0.1:9000#127.0.0.1:9091#" \
  "$ROOT/build/nginx.conf" > "$WFT/nginx.conf"
(cd "$WFT" && exec fastcgi-mono-server4 /applications=/WorkflowService:$WFT /socket=tcp:127.0.0.1:9091 /logfile=$WFT/fastcgi.log) \
  >"$WFT/fastcgi.out" 2>&1 &
FASTCGI=$!
trap 'kill $FASTCGI $(cat "$WFT/nginx.pid" 2>/dev/null) 2>/dev/null' EXIT
nginx -c "$WFT/nginx.conf"
for i in $(seq 1 30); do
  curl -sf -o /dev/null "http://127.0.0.1:8091/WorkflowService/PELDAREN_V2.asmx?wsdl" && break
  sleep 1
done

dotnet test "$ROOT/tests/PELDAREN.Tests/PELDAREN.Tests.csproj" -nologo "$@"
