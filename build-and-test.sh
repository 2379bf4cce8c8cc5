#!/usr/bin/env bash
# Builds the whole solution and runs every test: the .NET 10 test projects with `dotnet test`,
# the net48 ones (Argon, OpenKeyManager) with xunit's console runner under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Solution.slnx -nologo -v q -clp:ErrorsOnly
dotnet test Solution.slnx --no-build -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
for t in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -e "$t" ] || continue
  if [ -n "${DISPLAY:-}" ]; then mono "$runner" "$t" -parallel none
  else xvfb-run -a mono "$runner" "$t" -parallel none; fi
done
