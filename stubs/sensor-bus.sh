#!/bin/bash
# Stand-in for the sensors and their RS-485 line on a machine without hardware:
# a socat pty pair (/dev/ttyUSB0 <-> /tmp/sensor-bus) with sensor_standin.py on
# the far end, and libptyserial.so so that Mono's SerialPort can open the pty.
# Usage: stubs/sensor-bus.sh [--old ID]... ID [ID ...] [-- COMMAND ARGS...]
# The stand-in's request log goes to stdout, or to the file named by STANDIN_LOG.
STUBS="$(cd "$(dirname "$0")" && pwd)"
PORT=/dev/ttyUSB0
FAR=/tmp/sensor-bus

ids=()
while [ $# -gt 0 ] && [ "$1" != "--" ]; do ids+=("$1"); shift; done
[ "$1" = "--" ] && shift
if [ ${#ids[@]} -eq 0 ]; then
    echo "usage: $0 [--old ID]... ID [ID ...] [-- COMMAND ARGS...]" >&2
    exit 2
fi

LIB="$STUBS/libptyserial.so"
if [ ! -e "$LIB" ] || [ "$STUBS/ptyserial.c" -nt "$LIB" ]; then
    gcc -shared -fPIC -o "$LIB" "$STUBS/ptyserial.c" -ldl || exit 1
fi

cleanup() {
    [ -n "$STANDIN_PID" ] && kill "$STANDIN_PID" 2>/dev/null
    [ -n "$SOCAT_PID" ] && kill "$SOCAT_PID" 2>/dev/null
    wait 2>/dev/null
}
trap cleanup EXIT
trap 'exit 130' INT
trap 'exit 143' TERM

for link in "$PORT" "$FAR"; do [ -L "$link" ] && rm -f "$link"; done
socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="$FAR" &
SOCAT_PID=$!
for _ in $(seq 50); do
    [ -e "$PORT" ] && [ -e "$FAR" ] && break
    sleep 0.1
done
if ! [ -e "$PORT" ] || ! [ -e "$FAR" ]; then
    echo "sensor-bus: socat did not create $PORT and $FAR" >&2
    exit 1
fi

python3 -u "$STUBS/sensor_standin.py" "$FAR" "${ids[@]}" > "${STANDIN_LOG:-/dev/stdout}" &
STANDIN_PID=$!
# wait (bounded) until the stand-in has the line open
far_pty="$(readlink -f "$FAR")"
for _ in $(seq 50); do
    for fd in /proc/$STANDIN_PID/fd/*; do
        [ "$(readlink "$fd")" = "$far_pty" ] && break 2
    done
    sleep 0.1
done

export LD_PRELOAD="$LIB"
if [ $# -gt 0 ]; then
    "$@"
    exit $?
fi
echo "sensor-bus: $PORT ready; run programs with LD_PRELOAD=$LIB (Ctrl-C to stop)"
wait
