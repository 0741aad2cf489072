#!/bin/bash
# Builds the site and the workflow service stand-in, then starts PostgreSQL (creating and loading the database when
# absent), fastcgi-mono-server4 (serving both) and nginx. A second run leaves running servers alone. The site is at
# http://127.0.0.1:8080/, the workflow service at http://127.0.0.1:8080/WorkflowService/PELDAREN_V2.asmx.
set -e
source "$(dirname "$0")/build/env.sh"
dotnet build "$WEB/PELDAREN.Web.csproj" -nologo -v q >/dev/null
dotnet build "$WFS/WorkflowService.csproj" -nologo -v q >/dev/null
pg_start
db_create peldaren

alive() { [ -f "$1" ] && kill -0 "$(cat "$1")" 2>/dev/null; }
if ! alive "$RUN/fastcgi.pid"; then
  cat > "$RUN/fastcgi.sh" <<EOS
#!/bin/bash
cd "$WEB"
exec fastcgi-mono-server4 /applications=/:$WEB,/WorkflowService:$WFS /socket=tcp:127.0.0.1:9000 /logfile=$RUN/fastcgi.log
EOS
  chmod +x "$RUN/fastcgi.sh"
  nohup "$RUN/fastcgi.sh" >>"$RUN/fastcgi.out" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
fi
if ! alive "$RUN/nginx.pid"; then
  mkdir -p "$RUN/nginx-tmp"
  sed -e "s#__RUN__#$RUN#g" -e "s#__WEB__#$WEB#g" "$ROOT/build/nginx.conf" > "$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf"
fi
# The first request compiles the site; wait until it answers.
for i in $(seq 1 60); do
  curl -sf -o /dev/null http://127.0.0.1:8080/Error && break
  sleep 2
done
echo "PELDAREN is running at http://127.0.0.1:8080/"
