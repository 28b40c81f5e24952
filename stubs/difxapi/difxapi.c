/*
 * Stand-in for the Windows driver store API DIFxAPI.dll: the four functions that MyLib calls,
 * keeping a plain driver store, driverstore.txt beside this library, one INF path a line.
 * Built into stubs/difxapi/obj/DIFxAPI.dll (a shared library under the Windows name) and
 * installed into the program's Drivers folder by run.sh.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdio.h>
#include <string.h>

#define ERROR_DRIVER_PACKAGE_NOT_IN_STORE 0xE0000302
#define MAX_TEXT 4096

static void store_path(char *out)
{
    Dl_info info;
    char self[MAX_TEXT];
    dladdr((void *)store_path, &info);
    snprintf(self, sizeof self, "%s", info.dli_fname);
    snprintf(out, MAX_TEXT, "%s/driverstore.txt", dirname(self));
}

/* Whether inf is in the store; with remove, it is taken out. */
static int find(const char *inf, int remove)
{
    char path[MAX_TEXT], line[MAX_TEXT], rest[16 * MAX_TEXT] = "";
    int found = 0;
    FILE *f;
    store_path(path);
    if ((f = fopen(path, "r")) == NULL)
        return 0;
    while (fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\n")] = 0;
        if (strcmp(line, inf) == 0)
            found = 1;
        else if (strlen(rest) + strlen(line) + 2 < sizeof rest)
            strcat(strcat(rest, line), "\n");
    }
    fclose(f);
    if (remove && found && (f = fopen(path, "w")) != NULL)
    {
        fputs(rest, f);
        fclose(f);
    }
    return found;
}

static int add(const char *inf)
{
    char path[MAX_TEXT];
    FILE *f;
    if (find(inf, 0))
        return 0;
    store_path(path);
    if ((f = fopen(path, "a")) == NULL)
        return 1;
    fprintf(f, "%s\n", inf);
    fclose(f);
    return 0;
}

int DriverPackageGetPathW(const char *inf, char *dest, int *chars)
{
    return find(inf, 0) ? 0 : (int)ERROR_DRIVER_PACKAGE_NOT_IN_STORE;
}

int DriverPackageInstallW(const char *inf, int flags, int installer, int *reboot)
{
    *reboot = 0;
    return add(inf);
}

int DriverPackagePreinstallW(const char *inf, int flags)
{
    return add(inf);
}

int DriverPackageUninstallW(const char *inf, int flags, int installer, int *reboot)
{
    *reboot = 0;
    return find(inf, 1) ? 0 : (int)ERROR_DRIVER_PACKAGE_NOT_IN_STORE;
}
