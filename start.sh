#!/usr/bin/env bash
# The start: the app list server stand-in on 127.0.0.1:$PORT (its settings as arguments), then the
# example app, pointed at it by http_proxy.
set -e
cd "$(dirname "$0")"
port=${PORT:-5080}
for project in stubs/AppListServer example; do
    out=$(dotnet build "$project" -v q -nologo 2>&1) || { echo "$out" >&2; exit 1; }
done
dotnet stubs/AppListServer/bin/Debug/net10.0/AppListServer.dll --Port "$port" "$@" >/dev/null &
trap 'kill $!' EXIT
until (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll
