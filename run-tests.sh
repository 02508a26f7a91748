#!/usr/bin/env bash
# Builds everything and runs every test: starts the Firebird server if it is not listening,
# re-creates the test databases, hands the tests the program's settings (AppConfig__* from the
# environment, the password read from the server's SYSDBA.password), then runs the .NET tests
# and the licence-form tests under Mono in Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

if ! (echo > /dev/tcp/127.0.0.1/3050) 2>/dev/null; then
  mkdir -p /run/firebird3.0 && chown firebird:firebird /run/firebird3.0
  su -s /bin/sh firebird -c "/usr/sbin/fbguard -daemon -forever"
  for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/3050) 2>/dev/null && break; sleep 0.2; done
fi
. /etc/firebird/3.0/SYSDBA.password
export ISC_PASSWORD AppConfig__Host=localhost AppConfig__DbHost=localhost AppConfig__DbUser=SYSDBA
export AppConfig__DbPassword="$ISC_PASSWORD" AppConfig__DbLocation=/var/lib/firebird/3.0/data
FenvaLin/sql/create-databases.sh

dotnet build KsefConnect.slnx
log=$(mktemp -d)
dotnet test tests/KsefConnect.Tests/KsefConnect.Tests.csproj --no-build | tee "$log/net"
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/BrariRex.License.Forms.Tests/bin/Debug/net48/BrariRex.License.Forms.Tests.dll -noappdomain | tee "$log/mono"

# One closing line for both runners.
net=$(grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$log/net" | tail -1 | tr -dc '0-9 ,')
mono=$(grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+' "$log/mono" | tail -1 | tr -dc '0-9 ,')
IFS=', ' read -r nf np <<< "$net"
IFS=', ' read -r mt me mf <<< "$mono"
echo "$((np + mt - me - mf)) passed, $((nf + me + mf)) failed"
