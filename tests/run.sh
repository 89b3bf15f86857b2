#!/usr/bin/env bash
# Builds the solution and runs every test under Mono; ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth >/dev/null || exit 1
fi
dotnet build CTEdit.sln -c Release -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xml=$(mktemp)
xvfb-run -a mono "$runner" tests/CTEdit.Tests/bin/Release/net48/CTEdit.Tests.dll -noshadow -parallel none -xml "$xml"
rc=$?
python3 - "$xml" "$rc" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    p, f = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', '0'))
except Exception:
    p, f = 0, 1
print(f'{p} passed, {f} failed')
sys.exit(0 if f == 0 and p > 0 and sys.argv[2] == '0' else 1)
PY
