#!/usr/bin/env bash
# Builds the whole solution and runs every test: the .NET 10 test projects with `dotnet test`,
# the net48 ones (Argon, OpenKeyManager) with xunit's console runner under Mono (in Xvfb where no display is set).
# Ends with one line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Solution.slnx -nologo -v q -clp:ErrorsOnly || exit 1
log=$(mktemp)
status=0
dotnet test Solution.slnx --no-build -nologo -v q -m:1 2>&1 | tee -a "$log" || status=1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
for t in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -e "$t" ] || continue
  if [ -n "${DISPLAY:-}" ]; then mono "$runner" "$t" -parallel none 2>&1 | tee -a "$log" || status=1
  else xvfb-run -a mono "$runner" "$t" -parallel none 2>&1 | tee -a "$log" || status=1; fi
done
# dotnet test prints "Failed: N, Passed: N, ..." per assembly; xunit.console prints "Total: N, Errors: N, Failed: N, Skipped: N".
read -r passed failed < <(awk '
  /Failed: +[0-9]+, Passed: +[0-9]+/ { match($0, /Failed: +[0-9]+/); f += substr($0, RSTART+8, RLENGTH-8) + 0
                                       match($0, /Passed: +[0-9]+/); p += substr($0, RSTART+8, RLENGTH-8) + 0 }
  /Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+/ {
                                       match($0, /Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+/)
                                       split(substr($0, RSTART, RLENGTH), n, /[^0-9]+/)
                                       p += n[2]-n[4]-n[5]; f += n[3]+n[4] }
  END { print p+0, f+0 }' "$log")
rm -f "$log"
echo "${passed} passed, ${failed} failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
