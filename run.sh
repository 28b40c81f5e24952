#!/usr/bin/env bash
# Starts one of the programs under Mono as its users run it: ./run.sh MyCyUSB.exe | SI.exe | Uninstall.exe
# Needs a display (DISPLAY, e.g. Xvfb :99) for the windowed programs, and the build in bin/.
set -e
here=$(cd "$(dirname "$0")" && pwd)
# The stand-in programs of stubs/bin.
export PATH="$here/stubs/bin:$PATH"
export MONO_IOMAP=all
# Device Centre starts SI.exe as "<its folder>\SI.exe": the backslash hides the folder from Mono's
# assembly search, so the programs' folder is named here.
export MONO_PATH="$here/bin"

# The simulated USB devices (stubs/CyUSB): a device list, one device of each kind unless one is named.
export CYUSB_DEVICES="${CYUSB_DEVICES:-/tmp/devicecentre/devices.txt}"
if [ ! -f "$CYUSB_DEVICES" ]; then
    mkdir -p "$(dirname "$CYUSB_DEVICES")"
    cp "$here/stubs/CyUSB/devices.txt" "$CYUSB_DEVICES"
fi

# The folders under CommonApplicationData (/usr/share under Mono) that the programs expect.
data=/usr/share
dc="$data/OBRITRA LAB/DEVICE CENTRE"
mkdir -p "$dc/INI" "$dc/Firmwares/ED/Backup" "$dc/Drivers" "$dc/Update" "$dc/Calibration/Report" \
         "$data/Zive Lab/Device Centre/SI/Sequence Data"
cp -n "$here/MyCyUSB/Report/Report-Basic.xlsx" "$dc/Calibration/Report/" 2>/dev/null || true
# The driver installer and the driver store stand-ins, where the program looks for them.
for arch in x86 amd64 ia64; do
    mkdir -p "$dc/Drivers/installer/EngMui/$arch" "$dc/Drivers/installer/$arch"
    cp "$here/stubs/bin/dpinst.exe" "$dc/Drivers/installer/EngMui/$arch/"
    cp "$here/stubs/difxapi/obj/DIFxAPI.dll" "$dc/Drivers/installer/$arch/"
done
mkdir -p "$dc/Drivers/ziveusb/driver" "$dc/Drivers/xenopci/io"
# The Windows folder (%windir%), whose inf folder Open INF Folder shows; the program adds "\inf"
# and hands it to explorer unquoted, so the trailing slash keeps the path whole.
export windir=/tmp/devicecentre/windows/
mkdir -p "${windir}inf"

# The startup list in Mono's registry (Tools -> Option sets the program's entry there).
mkdir -p /etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion/run
# Where Z100 Navigator is installed, as its installer records it: the stand-in in stubs/bin.
z100=/etc/mono/registry/LocalMachine/software/obritra\ lab/z100\ navigator
mkdir -p "$z100/1.0"
echo '<values><value name="LastVersion" type="string">1.0</value></values>' > "$z100/values.xml"
echo "<values><value name=\"InstallDir\" type=\"string\">$here/stubs/bin/</value></values>" > "$z100/1.0/values.xml"

# The update server: a real FTP server (python3-pyftpdlib) on this machine, serving stubs/update
# with the setup stand-in, under the host name that the program asks for.
grep -q "update.devicecentre.example" /etc/hosts || echo "127.0.0.1 update.devicecentre.example" >> /etc/hosts
cp "$here/bin/Setup.exe" "$here/stubs/update/Software/Device Centre/Setup.exe"
# The update is saved as Setup.exe and started as setup.exe, one file on Windows' file system.
ln -sf Setup.exe "$dc/Update/setup.exe"
if ! pgrep -f "ftpserver.py" >/dev/null; then
    /usr/bin/python3 "$here/stubs/update/ftpserver.py" "$here/stubs/update" >/tmp/devicecentre-ftp.log 2>&1 &
fi

exec mono "$here/bin/$1" "${@:2}"
