#!/usr/bin/env bash
# Stand-in for the online update feed of GroupChat Server (the real one cannot be had here):
# serves update.xml and the module it names, GCModule.dll, over HTTP on 127.0.0.1:8090.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
dir=$(mktemp -d /tmp/gcupdatefeed.XXXXXX)
cp "$here/update.xml" "$dir/"
cp "$here/../../SocketServer/bin/Debug/net48/SocketServer.dll" "$dir/GCModule.dll"
cd "$dir" && exec python3 -m http.server 8090 --bind 127.0.0.1
