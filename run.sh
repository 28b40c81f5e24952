#!/usr/bin/env bash
# Starts one of the programs under Mono as its users run it: ./run.sh MyCyUSB.exe | SI.exe | Uninstall.exe
# Needs a display (DISPLAY, e.g. Xvfb :99) for the windowed programs, and the build in bin/.
set -e
here=$(cd "$(dirname "$0")" && pwd)
export PATH="$here/stubs/bin:$PATH"
export MONO_IOMAP=all

# The folders under CommonApplicationData (/usr/share under Mono) that the programs expect.
data=/usr/share
mkdir -p "$data/OBRITRA LAB/DEVICE CENTRE/INI" \
         "$data/Zive Lab/Device Centre/SI/Sequence Data"

exec mono "$here/bin/$1" "${@:2}"
