#!/usr/bin/env bash
# Starts GroupChat WebControl at http://127.0.0.1:<CassiniPort>/GCWebControl/ with
# fastcgi-mono-server4 behind nginx; both run until this script is stopped.
set -eu
app=$(cd "$(dirname "$0")" && pwd)
reg=${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/groupchat_server/values.xml
port=$(sed -n 's|.*name="CassiniPort"[^>]*>\([0-9]*\)<.*|\1|p' "$reg")
fcgi=${GC_FCGI_PORT:-9000}
run=$(mktemp -d /tmp/gcwebcontrol.XXXXXX)
ln -s "$app" "$run/GCWebControl"
sed "s|CASSINIPORT|$port|; s|WWW|$run|; s|FCGIPORT|$fcgi|" "$app/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/GCWebControl:"$app" /socket=tcp:127.0.0.1:$fcgi &
nginx -c "$run/nginx.conf" &
trap 'kill $(jobs -p) 2>/dev/null; wait' EXIT INT TERM
wait
