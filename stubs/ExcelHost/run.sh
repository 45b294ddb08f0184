#!/usr/bin/env bash
# Starts the add-in in the Excel stand-in: builds what it needs, starts an X display when there is
# none, and runs the host on the given workbook (.xlsx) or folder (a new book), reading actions
# from standard input. The host runs in the folder SEQUENCEMAKER_WORKDIR (default: "work" beside
# this script), where it sets up the driver files; the serial links of stubs/Instrument/run.sh
# stand there too. The GPIB and VISA stand-ins reach the instrument on INSTRUMENT_PORT (5025).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
book="$(realpath -m "${1:?usage: run.sh BOOK.xlsx|FOLDER [--lang ID]}")"
shift
dotnet build -v q -nologo "$here/ExcelHost.csproj" >&2
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:98
  if ! xdpyinfo >/dev/null 2>&1; then Xvfb "$DISPLAY" -screen 0 1280x1024x24 >/dev/null 2>&1 & fi
  sleep 1
fi
work="${SEQUENCEMAKER_WORKDIR:-$here/work}"
mkdir -p "$work"
export MONO_IOMAP=all
export PATH="$(dirname "$here")/bin:$PATH"
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$work/registry}"
export LD_PRELOAD="$here/bin/Debug/net48/libfakemodem.so${LD_PRELOAD:+:$LD_PRELOAD}"
cd "$work"
exec mono "$here/bin/Debug/net48/ExcelHost.exe" "$book" "$@"
