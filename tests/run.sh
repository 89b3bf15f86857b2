#!/usr/bin/env bash
# Builds the solution and runs every test under Mono; ends with "N passed, N failed".
# Each test class runs in a process of its own: under Mono, once a path has tried to load a WPF type,
# every class that holds such a field stays unloadable in that process (see README).
set -uo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v xauth >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth >/dev/null || exit 1
fi
dotnet build CTEdit.sln -c Release -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp -d)
for class in $(grep -rlE '\[Fact\]' tests/CTEdit.Tests --include=*.cs | sort | while read -r f; do
    ns=$(grep -oP '^\s*namespace\s+\K[\w.]+' "$f" | head -1)
    grep -oP '\bclass\s+\K\w+Tests\b' "$f" | sed "s/^/$ns./"; done); do
  # Mono 6.8 now and then crashes in its own shutdown after the tests have finished, before the
  # results are written: such a run is repeated (at most twice more).
  for try in 1 2 3; do
    xvfb-run -a mono "$runner" tests/CTEdit.Tests/bin/Release/net48/CTEdit.Tests.dll -noshadow -parallel none \
      -class "$class" -xml "$out/$class.xml"
    [ -s "$out/$class.xml" ] && break
  done
  [ -s "$out/$class.xml" ] || { echo "$class: no results"; touch "$out/$class.missing"; }
done
python3 - "$out" <<'PY'
import sys, glob, xml.etree.ElementTree as ET
p = f = 0
files = glob.glob(sys.argv[1] + '/*.xml')
f += len(glob.glob(sys.argv[1] + '/*.missing'))   # a class whose run gave no results counts as failed
for name in files:
    try:
        a = ET.parse(name).getroot().find('assembly')
        p += int(a.get('passed')); f += int(a.get('failed')) + int(a.get('errors', '0'))
    except Exception:
        f += 1
print(f'{p} passed, {f} failed')
sys.exit(0 if f == 0 and p > 0 else 1)
PY
