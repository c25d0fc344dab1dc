#!/bin/bash
# Builds everything and runs every test: under Xvfb (the window), with the pty shim
# that lets Mono's SerialPort open the pty of the pager stand-in (stubs/).
set -euo pipefail
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
dotnet build G1ServicePack.slnx
LD_PRELOAD="$PWD/stubs/ptyshim.so" xvfb-run -a dotnet test G1ServicePack.slnx --no-build
