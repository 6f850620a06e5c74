#!/bin/sh
# Builds everything into bin/ and runs the tests under Mono and Xvfb, with the registry, the
# settings and the sync engine's state kept in a fresh folder.
set -e
cd "$(dirname "$0")"
dotnet build jalmeto.slnx
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
state=$(mktemp -d)
trap 'rm -rf "$state"' EXIT
HOME=$state MONO_REGISTRY_PATH=$state/registry GMSMAPI_HOME=$state/gmsmapi MONO_IOMAP=all \
    xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" bin/Tests.dll -noshadow "$@"
