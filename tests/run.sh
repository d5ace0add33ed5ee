#!/bin/bash
# Builds the whole suite and runs every test under Mono (and Xvfb where there is no display).
set -e
cd "$(dirname "$0")/.."
# one build and test run at a time in this work tree
exec 9>obj.lock; flock 9
rm -f tests/bin/results.xml
dotnet build Suite.slnx -nologo -v q
export MONO_IOMAP=all
# the tests' user: a new folder of its own (roaming AppData, the certificate store under Mono)
export XDG_CONFIG_HOME="$(mktemp -d)"
# HTKK's printing needs the CUPS scheduler (its PDF printer, see .ci/run)
if command -v cupsd >/dev/null && ! pgrep -x cupsd >/dev/null; then cupsd || true; fi
XVFB=(); [ -z "$DISPLAY" ] && XVFB=(xvfb-run -a -s "-screen 0 1280x1024x24")
set +e
"${XVFB[@]}" mono tests/bin/xunit.console.exe tests/bin/Tests.dll -noshadow -noappdomain -parallel none -xml tests/bin/results.xml
rc=$?
set -e
[ -f tests/bin/results.xml ] && python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse('tests/bin/results.xml').getroot().find('assembly')
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $rc
