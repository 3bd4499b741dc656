# Stand-in for what Windows gives Showroom, under Mono: not part of Showroom.
# Source it with the programs' folder:  . stubs/windows.sh build
# Where a part is missing it sets up what every Windows user profile has:
#   WINDIR (default $HOME/Windows) holding Web\Wallpaper;
#   LocalApplicationData\Microsoft (Wallpaper0.bmp, Wallpaper1.bmp), My Pictures and the Desktop;
#   the registry keys HKCU\Control Panel\Desktop (WallpaperStyle, TileWallpaper),
#   HKCU\Control Panel\Colors (Background) and HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall
#   (Mono keeps its registry in files, the names of its key folders in lower case);
#   the desktop, user32.dll: stubs/user32.c, built as libuser32.dll.so in the programs' folder.
# MONO_IOMAP=all lets the programs' backslash paths stand.

stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
programs=$(cd "$1" && pwd)

export WINDIR=${WINDIR:-$HOME/Windows}
export MONO_IOMAP=all
# Mono finalizes a tray icon that was shown even after its Dispose, and then hangs or dies at exit.
export MONO_GC_DEBUG=do-not-finalize=System.Windows.Forms.NotifyIcon
export LD_LIBRARY_PATH=$programs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}

mkdir -p "$WINDIR/Web/Wallpaper" "${XDG_DATA_HOME:-$HOME/.local/share}/Microsoft" "$HOME/Pictures" "$HOME/Desktop"
# Mono's GDI+ saves a picture under its path as written, backslashes and all: this name leads
# the bitmap that Showroom makes to Web/Wallpaper.
[ -L "$WINDIR/Web\\Wallpaper\\Showroom.bmp" ] ||
    ln -s Web/Wallpaper/Showroom.bmp "$WINDIR/Web\\Wallpaper\\Showroom.bmp"

# A registry key (its folder), with its string values (name=value) when it has none yet.
registry_key() {
    local key=$1 value
    shift
    mkdir -p "$key"
    [ -f "$key/values.xml" ] || [ $# -eq 0 ] || {
        echo "<values>"
        for value in "$@"; do
            echo "<value name=\"${value%%=*}\" type=\"string\">${value#*=}</value>"
        done
        echo "</values>"
    } > "$key/values.xml"
}
registry_key "$HOME/.mono/registry/CurrentUser/control panel/desktop" WallpaperStyle=0 TileWallpaper=0
registry_key "$HOME/.mono/registry/CurrentUser/control panel/colors" "Background=0 0 0"
registry_key "${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft/windows/currentversion/uninstall"

[ "$programs/libuser32.dll.so" -nt "$stubs/user32.c" ] ||
    cc -shared -fPIC -o "$programs/libuser32.dll.so" "$stubs/user32.c"
