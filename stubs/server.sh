#!/usr/bin/env bash
# Starts, stops or shows the stand-in game servers (stubs/Server) in the background: stubs/server.sh start|stop|status
# start builds it, starts it with the settings of stubs/env.sh and waits until its lobby and HTTP ports listen.
root="$(cd "$(dirname "$0")/.." && pwd)"
. "$root/stubs/env.sh"
pidfile="${STANDIN_PID_FILE:-/tmp/standin-server.pid}"
logfile="${STANDIN_LOG_FILE:-/tmp/standin-server.log}"
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
alive() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "$1" in
  start)
    if alive; then echo "stand-in server already running (pid $(cat "$pidfile"))"; exit 0; fi
    standin_build || exit 1
    nohup dotnet "$root/stubs/Server/bin/Debug/net10.0/Server.dll" "${@:2}" >"$logfile" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 150); do
      if listening 8001 && listening "$STANDIN_HTTP_PORT"; then echo "stand-in server running (pid $(cat "$pidfile"), log $logfile)"; exit 0; fi
      alive || break
      sleep 0.2
    done
    echo "stand-in server did not start; log:" >&2; cat "$logfile" >&2; exit 1 ;;
  stop)
    if alive; then kill "$(cat "$pidfile")"; for _ in $(seq 50); do alive || break; sleep 0.1; done; fi
    rm -f "$pidfile"; echo "stand-in server stopped" ;;
  status)
    if alive; then echo "running (pid $(cat "$pidfile"))"; else echo "not running"; exit 1; fi ;;
  *) echo "usage: $0 start [--verbose]|stop|status" >&2; exit 2 ;;
esac
