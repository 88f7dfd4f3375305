#!/usr/bin/env bash
# Starts or stops the service: the database stand-in (stubs/DbStandIn, on the port of the connection
# settings src/TXConnections.config) with its communication-server stand-in (on the port of the
# settings' communicationServer), fastcgi-mono-server4 with the web root src/, and nginx on
# 127.0.0.1:$PORT in front of it.   ./service.sh start | stop
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN=$PWD/.run
WEB=$PWD/src
DB=$PWD/stubs/DbStandIn/bin/Debug/net48/DbStandIn.exe
DB_PORT=$(grep -o 'dataSource="127.0.0.1,[0-9]*"' "$WEB/TXConnections.config" | head -1 | grep -o '[0-9]*"$' | tr -d '"')
COMM_PORT=$(grep -o 'communicationServer="127.0.0.1:[0-9]*"' "$WEB/TXConnections.config" | head -1 | grep -o '[0-9]*"$' | tr -d '"')

stop() {
  for p in nginx fastcgi db; do
    if [ -f "$RUN/$p.pid" ]; then kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true; rm -f "$RUN/$p.pid"; fi
  done
}

start() {
  stop
  mkdir -p "$RUN"
  [ -f "$WEB/bin/TXportalWS.dll" ] || dotnet build "$WEB" -v q
  [ -f "$DB" ] || dotnet build stubs/DbStandIn -v q
  mono "$DB" "$DB_PORT" "$(dirname "$DB")/data.xml" "$COMM_PORT" > "$RUN/db.log" 2>&1 &
  echo $! > "$RUN/db.pid"
  fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
  cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi_temp;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $WEB;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  nginx -p "$RUN" -c "$RUN/nginx.conf" > "$RUN/nginx.log" 2>&1 &
  for i in $(seq 1 60); do
    if curl -sf -o /dev/null -X POST -H 'Content-Type: application/json' -d '{}' "http://127.0.0.1:$PORT/TXportalWS.svc/getVersion"; then
      echo "service on http://127.0.0.1:$PORT/TXportalWS.svc"; return 0
    fi
    sleep 1
  done
  echo "service did not answer; see $RUN/*.log" >&2; return 1
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
