#!/usr/bin/env bash
# Starts the stand-ins the program needs (see README), then the program under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build SelreVik.sln -v q
mkdir -p run
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
if [ -f stubs/SqlServer/SqlServer.csproj ]; then
  dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 run/GalsaRo.db & pids+=($!)
fi
if [ -f stubs/StorePos/StorePos.csproj ]; then
  dotnet stubs/StorePos/bin/Debug/net10.0/StorePos.dll 5077 & pids+=($!)
fi
# The browser and file-explorer stand-ins (stubs/Desktop) on PATH; Mono runs a URL as the program named after it.
site=$(sed -n 's|.*key="MySelfHostIPAddress" value="http://\([^"]*\)".*|\1|p' bin/Debug/net48/SelreVik.exe.config)
mkdir -p "run/desktop/http:/$site"
for page in ApiExplorer.html IntegrationGuide.html; do ln -sf "$PWD/stubs/Desktop/browser" "run/desktop/http:/$site$page"; done
export PATH="$PWD/run/desktop:$PWD/stubs/Desktop:$PATH"
xvfb-run -a mono bin/Debug/net48/SelreVik.exe
