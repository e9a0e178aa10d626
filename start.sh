#!/usr/bin/env bash
# Starts the game server stand-in in the background, then the game (the example host) in this terminal.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/GameServer >/dev/null
dotnet build example >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet run --no-build --project example
