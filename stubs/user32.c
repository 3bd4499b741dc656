/*
 * Stand-in for the Windows desktop (user32.dll) under Mono: not Windows's code.
 * It does the desktop's part of the three calls Showroom makes, SystemParametersInfo,
 * SetSysColors and GetSysColor, and keeps the desktop's wallpaper and background colour in a
 * state file, $WINDIR/desktop.state, that a run can read back:
 *     wallpaper=<path of the wallpaper, empty for none>
 *     colour=<the desktop's COLORREF, 0x00BBGGRR, in decimal>
 * As Windows does, it keeps its own copy of the wallpaper, $WINDIR/desktop.bmp, so that the
 * desktop stays as it is when the picture it was set from is deleted.
 * Mono finds it as libuser32.dll.so (stubs/windows.sh builds it beside the programs).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SPI_SETDESKWALLPAPER 20
#define SPI_GETDESKWALLPAPER 0x73
#define COLOR_DESKTOP 1

static char wallpaper[4096];
static int colour;

static const char *windir_file(const char *name)
{
    static char path[4096];
    const char *windir = getenv("WINDIR");
    snprintf(path, sizeof path, "%s/%s", windir ? windir : ".", name);
    return path;
}

static const char *state_file(void)
{
    return windir_file("desktop.state");
}

/* The desktop's own copy of the wallpaper; none removes it. */
static int keep_copy(void)
{
    char block[8192];
    size_t n;
    int ok = 1;
    FILE *from, *to;
    if (!wallpaper[0]) {
        remove(windir_file("desktop.bmp"));
        return 1;
    }
    from = fopen(wallpaper, "rb");
    if (!from)
        return 0;
    to = fopen(windir_file("desktop.bmp"), "wb");
    if (!to) {
        fclose(from);
        return 0;
    }
    while ((n = fread(block, 1, sizeof block, from)) > 0)
        if (fwrite(block, 1, n, to) != n)
            ok = 0;
    fclose(from);
    return fclose(to) == 0 && ok;
}

static void load(void)
{
    char line[4200];
    FILE *f = fopen(state_file(), "r");
    wallpaper[0] = '\0';
    colour = 0;
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\n")] = '\0';
        if (strncmp(line, "wallpaper=", 10) == 0)
            snprintf(wallpaper, sizeof wallpaper, "%s", line + 10);
        else if (strncmp(line, "colour=", 7) == 0)
            colour = atoi(line + 7);
    }
    fclose(f);
}

static int save(void)
{
    FILE *f = fopen(state_file(), "w");
    if (!f)
        return 0;
    fprintf(f, "wallpaper=%s\ncolour=%d\n", wallpaper, colour);
    return fclose(f) == 0;
}

int SystemParametersInfo(int action, int param, char *lparam, int winini)
{
    (void)winini;
    load();
    if (action == SPI_SETDESKWALLPAPER) {
        char *c;
        snprintf(wallpaper, sizeof wallpaper, "%s", lparam ? lparam : "");
        for (c = wallpaper; *c; c++)  /* a Windows path: backslashes separate its folders */
            if (*c == '\\')
                *c = '/';
        /* As on Windows, a picture that cannot be read is refused (keep_copy cannot open it);
           none clears the wallpaper. */
        return keep_copy() && save();
    }
    if (action == SPI_GETDESKWALLPAPER) {
        if (!lparam || param <= 0)
            return 0;
        snprintf(lparam, (size_t)param, "%s", wallpaper);
        return 1;
    }
    return 0;
}

int SetSysColors(int cElements, const int *lpaElements, const int *lpaRgbValues)
{
    int i;
    load();
    for (i = 0; i < cElements; i++)
        if (lpaElements[i] == COLOR_DESKTOP)
            colour = lpaRgbValues[i] & 0x00FFFFFF;
    return save();
}

int GetSysColor(int index)
{
    load();
    return index == COLOR_DESKTOP ? colour : 0;
}
