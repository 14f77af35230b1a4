#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb), builds CodeBuilder, DBAccess and the stand-ins, starts
# the SQL Server stand-in and a virtual display, and runs all tests under Mono.
set -eu
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v mcs >/dev/null || ! command -v Xvfb >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
dotnet build tests/CodeBuilder.Tests -c Release
dotnet build stubs/SqlServer -c Release
dotnet build tests/DBAccess.Tests -c Release
dotnet build DBAccess/example -c Release
export MONO_IOMAP=all
pids=""
trap 'kill $pids 2>/dev/null || true' EXIT
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 & pids="$pids $!"
  export DISPLAY=:97
fi
mono stubs/SqlServer/bin/Release/net48/SqlServer.exe 1433 stubs/SqlServer/sample.sql > /tmp/sqlserver-stand-in.log 2>&1 & pids="$pids $!"
for i in $(seq 50); do grep -q listening /tmp/sqlserver-stand-in.log && break; sleep 0.2; done
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48"
rc=0
for t in CodeBuilder.Tests DBAccess.Tests; do
  out="tests/$t/bin/Release/net48"
  cp -r "$runner"/. "$out"/
  (cd "$out" && mono xunit.console.exe "$t.dll") 2>&1 | tee /tmp/codebuilder-$t.log
  [ "${PIPESTATUS[0]}" = 0 ] || rc=1
done
mono DBAccess/example/bin/Release/net48/Example.exe || rc=1
summary=$(cat /tmp/codebuilder-*.log | sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' \
  | awk '{ t += $1; f += $2 + $3 } END { print t - f " passed, " f " failed" }')
echo "$summary"
exit $rc
