#!/usr/bin/env bash
# Builds and runs one example under Xvfb, pressing OK on the trial notices: examples/run.sh NAME [ARGS...]
cd "$(dirname "$0")/.."
name=$1; shift
dotnet build -v q -nologo "examples/$name" >/dev/null || exit 1
exec xvfb-run -a -s "-screen 0 1280x1024x24" bash -c 'bash tests/press-ok.sh & mono "$0" "$@"; s=$?; kill $!; exit $s' "examples/$name/bin/Debug/net48/$name.exe" "$@"
