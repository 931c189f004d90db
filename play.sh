#!/usr/bin/env bash
# Starts the server stand-in on a free loopback port, then the game (the example host) with
# http_proxy pointing at it, and stops the stand-in when the game ends. Arguments go to the game:
# [WIDTHxHEIGHT] [PAGE-ADDRESS]; input lines come on standard input.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -v q --nologo example/Example.csproj >&2
dotnet build -v q --nologo stubs/Server/Server.csproj >&2
exec {server}< <(exec dotnet stubs/Server/bin/Debug/net10.0/Server.dll 0)
server_pid=$!
trap 'kill "$server_pid" 2>/dev/null' EXIT
read -r first <&"$server"
cat <&"$server" &
http_proxy="http://127.0.0.1:${first##*:}" dotnet example/bin/Debug/net10.0/Example.dll "$@"
