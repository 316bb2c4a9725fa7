#!/bin/bash
# ./run.sh start [args]: build the start and run it from the install root (out/); ./run.sh test
set -euo pipefail
cd "$(dirname "$0")"
cmd="${1:-start}"; shift || true
# Install step: the map control's installer registers it (CoreScreenManager.ShowMap checks the key).
install_map() {
  csharp -e 'Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\ESRI\\Mobile10.0").Close();'
}
case "$cmd" in
start)
  dotnet build start/QuateRioMobile.csproj -nologo -v q
  install_map
  # The replacement sync server, stopped when the program ends, on the port kept in out/server/port,
  # so that the saved MobileServer setting reaches it again; a new free port only when that one is
  # taken, and then a setting that held the old address follows (an address typed in Tools stays).
  mkdir -p out/server
  port=$(python3 - <<'EOF'
import os, socket, sqlite3
old = open("out/server/port").read().strip() if os.path.exists("out/server/port") else ""
s = socket.socket()
s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
try:
    s.bind(("127.0.0.1", int(old or 0)))
except OSError:
    s.bind(("127.0.0.1", 0))
port = str(s.getsockname()[1])
url = "http://127.0.0.1:%s/MobileService.asmx"
if old and port != old and os.path.exists("out/data/QuateRioMobile.sdf"):
    with sqlite3.connect("out/data/QuateRioMobile.sdf") as db:
        db.execute("UPDATE Settings SET Value = ? WHERE Setting = 'MobileServer' AND Value = ?", (url % port, url % old))
open("out/server/port", "w").write(port)
print(port)
EOF
)
  mono stubs/MobileServer/bin/Debug/net48/MobileServer.exe --port "$port" --data out/server \
    --modules stubs/Signs/bin/Debug/net48 --forms stubs/Signs/screens &
  trap 'kill $! 2>/dev/null' EXIT
  set -- --server "http://127.0.0.1:$port/MobileService.asmx" "$@"
  cd out/system/bin
  export MONO_IOMAP=all
  if [ -z "${DISPLAY:-}" ]; then
    # No screen: a virtual one the size of the device's (240x320).
    xvfb-run -a -s "-screen 0 240x320x24" mono QuateRioMobile.exe "$@"; exit
  fi
  mono QuateRioMobile.exe "$@";;
test)
  # Builds every project (the tests reference them all) and runs the tests under Mono and Xvfb.
  dotnet build tests/QuateRio.Mobile.Tests.csproj -nologo -v q
  install_map
  runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
  rm -f out/test/results.xml
  MONO_IOMAP=all xvfb-run -a mono "$runner" out/test/system/bin/QuateRio.Mobile.Tests.dll -noshadow -noappdomain -xml out/test/results.xml || rc=$?
  python3 -c "import xml.etree.ElementTree as E; a=E.parse('out/test/results.xml').getroot().find('assembly'); print(int(a.get('passed')), 'passed,', int(a.get('failed'))+int(a.get('errors')), 'failed')"
  exit "${rc:-0}";;
*) echo "usage: $0 start|test [args]"; exit 2;;
esac
