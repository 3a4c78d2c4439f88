#!/usr/bin/env bash
# Runs the xunit tests under Xvfb/Mono. Mono's WinForms marshals to the first thread that used it, so the
# two groups of tests that run a modal dialog's message loop get a test process each.
set -e
cd "$(dirname "$0")"
t() { timeout 900 xvfb-run -a dotnet test Wisej.sln -c Release --no-build "$@"; }
t --filter "FullyQualifiedName!~ClassPickerWizardTests&FullyQualifiedName!~Download_saves"
t --filter "FullyQualifiedName~ClassPickerWizardTests"
t --filter "FullyQualifiedName~Download_saves"
