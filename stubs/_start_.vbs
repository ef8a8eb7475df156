#!/bin/sh
# Stand-in for _start_.vbs, the main program's start script, which update.exe starts from the
# current folder after an update: it records that it was started, in _start_.log there.
echo "started $(date '+%Y-%m-%d %H:%M:%S')" >> _start_.log
