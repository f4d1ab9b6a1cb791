#!/bin/bash
# Builds the service, then serves it on http://127.0.0.1:8080 until stopped.
cd "$(dirname "$0")" && dotnet build src || exit 1
trap 'kill $(jobs -p)' EXIT
fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:9000 &
nginx -c $PWD/nginx.conf &
wait
