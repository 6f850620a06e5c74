#!/bin/sh
# Starts the stand-in Outlook, which loads the registered add-ins; without a display, under Xvfb.
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a mono bin/OutlookHost.exe "$@"
fi
exec mono bin/OutlookHost.exe "$@"
