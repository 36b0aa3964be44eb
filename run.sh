#!/usr/bin/env bash
# Starts the program as its users run it, with the stand-ins from stubs/: the team web service
# (TeamService, at the address of src/App.config), the browser (xdg-open), a system tray and the
# Windows default UI font's metrics (fonts.conf).
set -e
cd "$(dirname "$0")"
dotnet build src/GarvoVel.csproj -v q -nologo
dotnet build stubs/TeamService/TeamService.csproj -v q -nologo
export MONO_IOMAP=all PATH="$PWD/stubs:$PATH" FONTCONFIG_FILE="$PWD/stubs/fonts.conf"
pids=""
trap 'kill $pids 2>/dev/null' EXIT
mono stubs/TeamService/bin/Debug/TeamService.exe src/App.config stubs/teamdata.json & pids="$!"
if command -v trayer >/dev/null; then
  trayer --edge top --align right --widthtype request --height 24 & pids="$pids $!"
fi
cd bin && mono GarvoVel.exe
