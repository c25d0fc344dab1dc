#!/usr/bin/env bash
# pager.sh - starts and stops the G1 pager stand-in (stubs/PagerStub), for running and
# testing the service pack without hardware. A socat pty pair joins the program's end,
# a link /dev/ttyUSB<n> (first free n, so SerialPort.GetPortNames lists it), to the
# stand-in's end, /tmp/g1pager-<n>. Mono needs LD_PRELOAD=stubs/ptyshim.so to open a pty
# with SerialPort: the stand-in gets it here; run the program and tests with it too.
#
#   stubs/pager.sh start [stand-in options...]   prints the program-side port, e.g. /dev/ttyUSB0
#   stubs/pager.sh stop
#   stubs/pager.sh status
# Stand-in options: --bootloader --dump DIR --g1-version AVV0346EN --g1-checksum 78563412
#   --bootloader-version 10CHARS --bootloader-checksum HEX8 --esn 1234567890
#   --bt-version 10CHARS --gsm-version TEXT
#   --fault silent-reads|silent-bt-read|bad-read-crc|refuse-writes|late-handshakes (a failing pager)
# Environment: G1PAGER_STATE (default /tmp/g1pager.state), G1PAGER_LOG (default /tmp/g1pager.log).
set -euo pipefail

HERE=$(cd "$(dirname "$0")" && pwd)
SHIM=$HERE/ptyshim.so
EXE=$HERE/PagerStub/bin/Debug/net48/PagerStub.exe
STATE=${G1PAGER_STATE:-/tmp/g1pager.state}
LOG=${G1PAGER_LOG:-/tmp/g1pager.log}

alive() { [ -n "${1:-}" ] && kill -0 "$1" 2>/dev/null; }

start() {
    if [ -f "$STATE" ]; then
        . "$STATE"
        if alive "$STUB_PID" || alive "$SOCAT_PID"; then
            echo "already running on $PORT (stop it first: $0 stop)" >&2
            exit 1
        fi
        rm -f "$STATE"
    fi
    [ -f "$SHIM" ] || gcc -shared -fPIC -o "$SHIM" "$HERE/ptyshim.c" -ldl
    [ -f "$EXE" ] || (cd "$HERE/PagerStub" && dotnet build -nologo -v q >&2)

    local n=0
    while [ -e "/dev/ttyUSB$n" ] || [ -L "/dev/ttyUSB$n" ]; do n=$((n + 1)); done
    PORT=/dev/ttyUSB$n
    DEV=/tmp/g1pager-$n
    rm -f "$DEV"

    socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="$DEV" >/dev/null 2>&1 &
    SOCAT_PID=$!
    for _ in $(seq 50); do [ -e "$PORT" ] && [ -e "$DEV" ] && break; sleep 0.1; done
    if ! [ -e "$PORT" ] || ! [ -e "$DEV" ]; then
        kill "$SOCAT_PID" 2>/dev/null || true
        echo "socat did not create $PORT and $DEV" >&2
        exit 1
    fi

    # set -m: the stand-in gets its own process group and keeps SIGINT (used by stop to dump and exit)
    set -m
    LD_PRELOAD=$SHIM mono "$EXE" --port "$DEV" "$@" >"$LOG" 2>&1 &
    STUB_PID=$!
    set +m
    printf 'SOCAT_PID=%s\nSTUB_PID=%s\nPORT=%s\nDEV=%s\nLOG=%s\n' \
        "$SOCAT_PID" "$STUB_PID" "$PORT" "$DEV" "$LOG" >"$STATE"

    for _ in $(seq 100); do
        grep -q "pager stand-in on" "$LOG" 2>/dev/null && break
        if ! alive "$STUB_PID"; then
            echo "the stand-in failed to start; its log ($LOG):" >&2
            cat "$LOG" >&2
            stop
            exit 1
        fi
        sleep 0.1
    done
    echo "pager stand-in running (pid $STUB_PID), log: $LOG; program side:" >&2
    echo "$PORT"
}

stop() {
    [ -f "$STATE" ] || { echo "not running" >&2; return 0; }
    . "$STATE"
    if alive "$STUB_PID"; then
        kill -INT "$STUB_PID" 2>/dev/null || true
        for _ in $(seq 30); do alive "$STUB_PID" || break; sleep 0.1; done
        alive "$STUB_PID" && kill "$STUB_PID" 2>/dev/null || true
    fi
    if alive "$SOCAT_PID"; then
        kill "$SOCAT_PID" 2>/dev/null || true
        for _ in $(seq 30); do alive "$SOCAT_PID" || break; sleep 0.1; done
    fi
    rm -f "$PORT" "$DEV" "$STATE"
    echo "stopped; log: $LOG" >&2
}

status() {
    if [ -f "$STATE" ]; then
        . "$STATE"
        alive "$STUB_PID" && echo "running on $PORT (stand-in pid $STUB_PID, log $LOG)" && return 0
    fi
    echo "not running"
    return 1
}

case "${1:-}" in
    start) shift; start "$@" ;;
    stop) stop ;;
    status) status ;;
    *) echo "usage: $0 start [stand-in options...] | stop | status" >&2; exit 2 ;;
esac
