#!/usr/bin/env bash
# Starts the instrument stand-in: TCP on 127.0.0.1:PORT (default 5025) and a serial link named
# COM3 in the host's folder (SEQUENCEMAKER_WORKDIR, default stubs/ExcelHost/work). Stops with Ctrl-C.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${1:-5025}"
work="${SEQUENCEMAKER_WORKDIR:-$here/../ExcelHost/work}"
mkdir -p "$work"
dotnet build -v q -nologo "$here/Instrument.csproj" >&2
socat pty,raw,echo=0,link="$work/COM3" pty,raw,echo=0,link="$work/INSTR" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null || true' EXIT
sleep 1
tail -f /dev/null | mono "$here/bin/Debug/net48/Instrument.exe" --port "$port" --serial "$work/INSTR"
