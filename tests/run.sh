#!/usr/bin/env bash
# Installs what is missing, builds, and runs the tests under Xvfb, pressing OK on the trial notices.
set -e
cd "$(dirname "$0")/.."
if [ "$1" != --inside ]; then
  pkgs="mono-complete xvfb xauth xdotool libgdiplus libzbar0 qrencode zint fonts-dejavu-core gcc make libx11-dev libtesseract-dev tesseract-ocr-eng"
  missing=$(for p in $pkgs; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
  if [ -n "$missing" ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
  fi
  exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" --inside
fi
make -s -C stubs
bash tests/press-ok.sh & presser=$!
trap 'kill $presser' EXIT
dotnet build -nologo Privavio.slnx
dotnet test --no-build tests/Privavio.Tests.csproj
