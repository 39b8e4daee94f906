#!/usr/bin/env bash
# Builds the program, installs the ecore stand-in where Mono starts it, and runs each command
# under Mono in a fresh folder with its own registry, checking what ecore was asked for.
set -u
root=$(cd "$(dirname "$0")/.." && pwd)
proj=$root/src/Logon_Screen_Spinner/Logon_Screen_Spiner
dotnet build "$proj/Logon_Screen_Spiner.csproj" -nologo -v q || exit 1
exe=$proj/bin/Debug/net48/Logon_Screen_Spiner.exe
x86="/Program Files/FenbeNia/ecore_x86.exe"
x64="/Program Files (x86)/ExpoThemes/ecore_x64.exe"
install -D -m 755 "$root/stubs/ecore" "$x86"
install -D -m 755 "$root/stubs/ecore" "$x64"
base=$(mktemp -d); trap 'rm -rf "$base"' EXIT
passed=0 failed=0

fresh() { cd "$(mktemp -d -p "$base")"; export MONO_REGISTRY_PATH=$PWD/registry; t=$PWD/Autumn; }
result() { if [[ $1 == 0 ]]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $2"; fi; }
lines() { cat ecore.log 2>/dev/null | wc -l; }
# call LINE ARGS...: runs the program with ARGS and checks that ecore's next line in ecore.log is LINE
call() {
  local want=$1 n got status; shift
  n=$(lines); mono "$exe" "$@"; status=$?
  for _ in $(seq 100); do (( $(lines) > n )) && break; sleep 0.1; done
  got=$(sed -n "$((n + 1))p" ecore.log 2>/dev/null)
  [[ $status == 0 && $got == "$want" ]]; result $? "'$*' exited $status, ecore got '$got', wanted '$want'"
}
gone() { [[ ! -e $1 ]]; result $? "$1 is still there"; }

fresh
call "$x86 ${t}\logon\img1.jpg" /install "$t" 2
call "$x86 ${t}\logon\img2.jpg"
call "$x86 ${t}\logon\img1.jpg"
call "$x86 ${t}\logon\img2.jpg"
call "$x86 ${t} Sea\logon\img1.jpg" /install "$t Sea" 2

fresh
call "$x86 ${t}\logon\img1.jpg" /install "$t" 3
call "$x86 ${t}\logon\img2.jpg"
call "$x86 ${t}\logon\img1.jpg" /reset
call "$x86 ${t}\logon\img2.jpg"

fresh
call "$x86 lost" /disable

fresh
mkdir 'C:\Program Files\FenbeNia\Autumn'
call "$x86 lost" /remove Autumn
gone 'C:\Program Files\FenbeNia\Autumn'
call "$x86 lost" /remove Winter

fresh
mkdir 'C:\Windows\SysWOW64' 'C:\Program Files (x86)\ExpoThemes\Autumn'
call "$x64 ${t}\logon\img1.jpg" /install "$t" 2
call "$x64 lost" /remove Autumn
gone 'C:\Program Files (x86)\ExpoThemes\Autumn'

echo "$passed passed, $failed failed"
(( failed == 0 ))
