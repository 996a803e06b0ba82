#!/usr/bin/env bash
# Starts the stand-in game server (or uses the one already running; it keeps running after the game ends, until
# `stubs/server.sh stop`) and the game (stubs/Player) with the run settings of stubs/env.sh.
# The player reads typed commands from standard input (show, set, click, call, key, mouse, wait, quit).
root="$(cd "$(dirname "$0")/.." && pwd)"
cd "$root" || exit 1
dotnet build -nologo -v q Program.slnx >/tmp/program-build.log 2>&1 || { cat /tmp/program-build.log; exit 1; }
stubs/server.sh start >&2 || exit 1
. stubs/env.sh
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@"
