#!/bin/sh
# Builds what is missing, plays the installer's part (the registry key Software\io\pc05 with an
# empty serial, in Mono's registry under $HOME) and starts the program on the user's X display.
set -e
cd "$(dirname "$0")"
dotnet build src/dalnetix.csproj -v q -nologo
key="$HOME/.mono/registry/CurrentUser/software/io/pc05"
if [ ! -d "$key" ]; then
	mkdir -p "$key"
	echo '<values><value name="sn" type="string"/></values>' > "$key/values.xml"
fi
exec mono src/bin/Debug/net48/dalnetix.exe
