#!/usr/bin/env bash
# Builds the package, the tests and the example host into code/bin/, then runs the tests
# with xunit's net48 console runner under Mono (a display for the WinForms message boxes,
# MONO_IOMAP=all for the Windows paths the wizards build).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/CATNewPackage.Tests -nologo -v q
dotnet build examples/AddNewItem -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
rc=0
MONO_IOMAP=all xvfb-run -a mono "$runner" code/bin/CATNewPackage.Tests.dll -noshadow -xml code/tests.xml || rc=$?
sed -nE 's/.*<assembly [^>]* passed="([0-9]+)" failed="([0-9]+)" skipped="([0-9]+)".*/\1 passed, \2 failed, \3 skipped/p' code/tests.xml
exit $rc
