#!/usr/bin/env bash
# Builds everything, starts the game server stand-in on 127.0.0.1:${PORT:-8080} in the background,
# then the game (the host); standard input goes to the game as device commands. The server stops
# when the game ends.
set -e
cd "$(dirname "$0")"
PORT="${PORT:-8080}"
dotnet build Game.sln -nologo -v:q "-clp:ErrorsOnly;NoSummary" >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$PORT" >server.log 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT
for _ in $(seq 50); do
	grep -q "Game server stand-in" server.log 2>/dev/null && break
	sleep 0.1
done
cd host/bin/Debug/net10.0
dotnet Host.dll
