#!/usr/bin/env bash
# Builds Uninstall.exe and the user32 stand-in, then runs the program in scratch folders under Xvfb.
set -u
cd "$(dirname "$0")/.."
if [ "${1:-}" != run ]; then
    dotnet build src >/dev/null || { dotnet build src; exit 1; }
    gcc -shared -fPIC -o stubs/libuser32.so stubs/user32.c -lX11 || exit 1
    PATH="$PWD/stubs:$PATH" LD_LIBRARY_PATH="$PWD/stubs" exec xvfb-run -a bash "$0" run
fi
exe="$PWD/src/bin/Debug/net48/Uninstall.exe"
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; echo "$out"; fi; }
# Runs Uninstall.exe in a new scratch folder, made ready by $1; the output waits for the installer stand-in.
uninstall() { dir=$(mktemp -d); cd "$dir"; eval "$1"; out=$(mono "$exe" 2>&1); rc=$?; }

uninstall :
check "installer started with the product code" '[ $rc = 0 ] && [[ $out == *"/x {BB8F8690-3010-4888-B24F-AF5B44982083}"* ]]'

xterm -T "Mini BPM" & xterm=$!
for i in $(seq 50); do xwininfo -name "Mini BPM" >/dev/null 2>&1 && break; sleep 0.2; done
uninstall :
sleep 1
check "Mini BPM window closed" '[ $rc = 0 ] && ! kill -0 $xterm 2>/dev/null'

# Processes named like the product, ignoring case, are killed; a longer name is not.
{
    uninstall 'for name in "Mini BPM" "MINI bpm" "Mini BPMx"; do cp /bin/sleep "$name"; "./$name" 60 & pids+=($!); done'
    kill "${pids[@]}"; states=""; for pid in "${pids[@]}"; do wait $pid; states+=" $?"; done
} 2>/dev/null
check "product processes killed" '[ $rc = 0 ] && [ "$states" = " 137 137 143" ]'

# The install folder, as the program names it here, is deleted with what it holds.
folder='C:\Zalvivia\ZalviviaMini\'
uninstall 'mkdir "$folder"; touch "$folder/MiniBpm.txt" "$folder/ZalviviaMiniXML.xml"'
check "install folder deleted" '[ $rc = 0 ] && [ ! -e "$folder" ]'

# A file that can't be deleted leaves the folder, and the program still ends well.
uninstall 'mkdir "$folder"; touch "$folder/MiniBpm.txt"; chattr +i "$folder/MiniBpm.txt"'
chattr -i "$folder/MiniBpm.txt"
check "undeletable file kept, no crash" '[ $rc = 0 ] && [ -e "$folder/MiniBpm.txt" ]'

# The folder goes only once the installer has ended: this installer still finds it at its end.
installer() { mkdir "$folder"; printf '#!/bin/sh\nsleep 1; [ -d '"'%s'"' ] && echo "folder kept"\n' "$folder" >msiexec.exe; chmod +x msiexec.exe; PATH=$PWD:$PATH; }
uninstall installer
check "install folder kept until the installer ends" '[ $rc = 0 ] && [[ $out == *"folder kept"* ]] && [ ! -e "$folder" ]'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
