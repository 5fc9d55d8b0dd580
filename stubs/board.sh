#!/bin/bash
# Stand-in for the AVR board on its USB-serial adapter. socat makes a pseudo-terminal linked as
# BOARD_PORT (a /dev/ttyUSB<n> name, so Port and Scan list it) that outlives a disconnect, and
# appends every byte it receives to BOARD_FLASH, the board's flash as received. The command given
# runs with modemlines.c, built here with gcc, in LD_PRELOAD; then the socat is stopped.
# Usage: stubs/board.sh COMMAND [ARGS...]
export BOARD_PORT="${BOARD_PORT:-/dev/ttyUSB0}"
export BOARD_FLASH="${BOARD_FLASH:-/tmp/board-flash.bin}"
lib="${BOARD_LIB:-/tmp/board-modemlines.so}"
gcc -shared -fPIC -o "$lib" "$(dirname "$0")/modemlines.c" -ldl || exit 1
: > "$BOARD_FLASH"
socat -u "pty,raw,echo=0,ignoreeof,link=$BOARD_PORT" "open:$BOARD_FLASH,creat,append" &
trap "kill $! 2>/dev/null" EXIT
for i in $(seq 50); do [ -e "$BOARD_PORT" ] && break; sleep 0.1; done
LD_PRELOAD="$lib${LD_PRELOAD:+:$LD_PRELOAD}" "$@"
