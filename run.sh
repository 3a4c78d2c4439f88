#!/usr/bin/env bash
# Starts a web app folder with the host on 127.0.0.1: ./run.sh TextBoxValidation [port]
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
exec xvfb-run -a mono host/bin/Wisej.Host.exe "$1" "${2:-${PORT:-5000}}"
