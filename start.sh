#!/usr/bin/env bash
# Starts the API server stand-in on http://localhost:9000, then the app in the text host.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/FactApi -v q --nologo > /dev/null
dotnet build stubs/FormsHost -v q --nologo > /dev/null
dotnet run --no-build --project stubs/FactApi -- --urls http://localhost:9000 > /dev/null 2>&1 &
SERVER=$!
trap 'pkill -P $SERVER; kill $SERVER' EXIT
until curl -s http://localhost:9000/api/Version > /dev/null; do sleep 0.5; done
dotnet run --no-build --project stubs/FormsHost
