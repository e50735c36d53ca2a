#!/bin/sh
# Lays out a stand-in install of the suite in the folder given as the first argument, run after
# "dotnet build". On Linux the launcher's Windows paths are plain file names in its working folder.
# Each program's file execs a file named exactly after the program, so that "stop" finds it by name.
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1/C:\Program Files\NextDefender"
cd "$1/C:\Program Files\NextDefender"
printf '#!/bin/sh\nexec "%s"\n' "$stubs/NVEngine" > 'NVEngine\NVEngine.exe'
printf '#!/bin/sh\nexec "%s"\n' "$stubs/../NVInterface/bin/Debug/net10.0/NVInterface" > 'NVInterface\NVInterface.exe'
printf '#!/bin/sh\nexec "%s"\n' "$stubs/NextDefender" > 'NVControl\NextDefender.exe'
cp "$stubs/NVConfig" '../C:\Program Files\NextDefender\NVConfig\NVConfig.exe'
chmod +x *.exe '../C:\Program Files\NextDefender\NVConfig\NVConfig.exe'
# Runs the setup tool once, as an installer would, and gives NVInterface, whose working folder is
# this one, the same config.json.
cd ..
'./C:\Program Files\NextDefender\NVConfig\NVConfig.exe'
cp 'C:\Program Files\NextDefender\Local\config.json' 'C:\Program Files\NextDefender/'
