#!/bin/sh
# Builds the program and its tests, then runs the tests under Mono on a virtual X display, with a
# HOME of their own so that Mono's registry is theirs.
set -e
cd "$(dirname "$0")"
dotnet build tests.csproj -v q -nologo
export HOME="$(mktemp -d)"
cd bin/Debug/net48
xvfb-run -a -s "-screen 0 1024x768x24" mono --debug xunit.console.exe tests.dll -noshadow -noappdomain "$@"
