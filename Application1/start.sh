#!/usr/bin/env bash
# Serves Application30 on http://127.0.0.1:$PORT (default 8080): fastcgi-mono-server4 behind nginx.
# Build first (see README). Stops both when it is stopped.
set -e
here=$(cd "$(dirname "$0")" && pwd)
app=$here/src/Application30
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9000}
run=$(mktemp -d)
sed -e "s#@RUN@#$run#g; s#@PORT@#$port#; s#@FCGI@#$fcgi#; s#@APP@#$app#" "$here/nginx.conf" > "$run/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
fastcgi-mono-server4 /applications=/:"$app"/ /socket=tcp:127.0.0.1:"$fcgi" &
nginx -c "$run/nginx.conf" &
echo "Serving on http://127.0.0.1:$port/"
wait
