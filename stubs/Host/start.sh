#!/usr/bin/env bash
# Builds, starts the API server stand-in on 127.0.0.1:${PORT:-5123} and the host pointed at it
# (arguments go to the host, e.g. --platform iOS); the server stops when the host ends.
set -euo pipefail
cd "$(dirname "$0")/../.."
PORT="${PORT:-5123}"
dotnet build NordeBex.sln -v q -nologo > /dev/null
dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --urls "http://127.0.0.1:$PORT" &
SERVER=$!
trap 'kill $SERVER' EXIT
until (echo > "/dev/tcp/127.0.0.1/$PORT") 2> /dev/null; do sleep 0.2; done
NORDEBEX_API_URL="http://127.0.0.1:$PORT/" dotnet stubs/Host/bin/Debug/net10.0/Host.dll "$@"
