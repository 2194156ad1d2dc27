#!/usr/bin/env bash
# Presses OK on the components' trial notices, as a user would, for as long as it runs.
while true; do
  for w in $(xdotool search --onlyvisible --name 'OBR.NET|Prot3964R' 2>/dev/null); do
    xdotool windowfocus "$w" key --window "$w" Return 2>/dev/null
    # The notice closes on the key press; the release is sent again so that no key stays down.
    xdotool keyup Return 2>/dev/null
  done
  sleep 0.3
done
