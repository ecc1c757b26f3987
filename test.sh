#!/usr/bin/env bash
# Installs what is missing, builds, starts the example site on 127.0.0.1:PORT (default 8081),
# runs the tests against it and stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8081}
mkdir -p .run
setsid ./start.sh "$PORT" > ".run/start-$PORT.log" 2>&1 &
pid=$!
trap 'kill -- -$pid 2>/dev/null || true' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$PORT/Default.aspx"; do
    kill -0 $pid 2>/dev/null || { cat ".run/start-$PORT.log"; exit 1; }
    sleep 1
done
MINIUEDITOR_URL="http://127.0.0.1:$PORT/" MINIUEDITOR_SITE="$PWD/.run/site-$PORT" dotnet test tests -nologo | tee ".run/test-$PORT.log"
sed -nE 's/.*Failed: +([0-9]+), Passed: +([0-9]+),.*/tests: \2 passed, \1 failed/p' ".run/test-$PORT.log"
