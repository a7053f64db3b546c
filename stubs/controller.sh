#!/usr/bin/env bash
# Stand-in for the controller: the controller is a device that is not here, so this starts socat
# with two linked pseudo-terminals, PORT for the program and PORT.controller for the stand-in in
# controller/, and the stand-in on its side; it stops both when it ends.
# Usage: controller.sh PORT               runs until interrupted
#        controller.sh PORT WORD [ARGS]   runs the program's job WORD on PORT, then stops
# Build first: dotnet build tests/MiniOS7Utility.Tests
set -u
here=$(cd "$(dirname "$0")" && pwd)
port=$1
shift
export LD_PRELOAD=$here/controller/bin/ptyioctl.so MONO_IOMAP=all
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$port.controller" &
socat_pid=$!
until [ -e "$port.controller" ]; do sleep 0.1; done
log=$(mktemp)
mono "$here/controller/bin/Debug/net48/Controller.exe" "$port.controller" > "$log" &
controller_pid=$!
trap 'kill $controller_pid $socat_pid ${tail_pid:-} 2>/dev/null; rm -f "$log"' EXIT
until grep -q ready "$log"; do sleep 0.1; done
if [ $# -eq 0 ]; then
    tail -f "$log" &
    tail_pid=$!
    trap 'exit 0' INT TERM
    wait $tail_pid
else
    xvfb-run -a mono "$here/../MiniOS7Utility/bin/Debug/net48/MiniOS7Utility.exe" "$port" "$@"
fi
