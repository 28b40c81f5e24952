/*
 * Stand-in for the Windows API (kernel32.dll, user32.dll) that the project imports, for Mono on
 * Linux. Mapped with <dllmap> in the .config of each assembly that imports these functions.
 * Only the functions that the project calls:
 *   INI files:      GetPrivateProfileString, GetPrivateProfileInt, WritePrivateProfileString
 *   shared memory:  CreateFileMapping, OpenFileMapping, MapViewOfFile, UnmapViewOfFile, CloseHandle
 *   libraries:      LoadLibrary, GetProcAddress, FreeLibrary
 *   others:         Beep, PostMessage (an X ClientMessage that Mono's WinForms hands to WndProc)
 * Strings arrive as UTF-8; Windows paths (backslashes, any letter case)
 * are mapped onto the file system here.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define MAX_HANDLES 64
#define MAX_TEXT 4096

/* A string from managed code (Mono passes UTF-8, CharSet.Auto included); NULL gives "". */
static void text(const void *p, char *out, size_t size)
{
    snprintf(out, size, "%s", p ? (const char *)p : "");
}

/* A Windows path: backslashes become slashes and each part is matched without regard to case. */
static void unix_path(const void *p, char *out, size_t size)
{
    char in[MAX_TEXT], *part, *save;
    text(p, in, sizeof in);
    for (char *c = in; *c; c++)
        if (*c == '\\')
            *c = '/';
    out[0] = 0;
    if (in[0] == '/')
        strcpy(out, "/");
    for (part = strtok_r(in, "/", &save); part; part = strtok_r(NULL, "/", &save))
    {
        char dir[MAX_TEXT], *name = part;
        struct dirent *e;
        DIR *d;
        snprintf(dir, sizeof dir, "%s", out[0] ? out : ".");
        if ((d = opendir(dir)) != NULL)
        {
            while ((e = readdir(d)) != NULL)
                if (strcasecmp(e->d_name, part) == 0)
                {
                    name = e->d_name;
                    break;
                }
        }
        size_t len = strlen(out);
        snprintf(out + len, size - len, "%s%s", (len && out[len - 1] != '/') ? "/" : "", name);
        if (d)
            closedir(d);
    }
}

/* ---- INI files ---- */

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    for (e = s + strlen(s); e > s && isspace((unsigned char)e[-1]); e--)
        ;
    *e = 0;
    return s;
}

/* Finds key in section; copies its value into value and returns 1, or returns 0. */
static int ini_find(const char *path, const char *section, const char *key, char *value, size_t size)
{
    char line[MAX_TEXT];
    int in_section = 0, found = 0;
    FILE *f = fopen(path, "r");
    if (f == NULL)
        return 0;
    while (!found && fgets(line, sizeof line, f))
    {
        char *s = trim(line), *eq;
        if (s[0] == '[')
        {
            char *end = strchr(s, ']');
            if (end)
                *end = 0;
            in_section = strcasecmp(trim(s + 1), section) == 0;
        }
        else if (in_section && (eq = strchr(s, '=')) != NULL)
        {
            *eq = 0;
            if (strcasecmp(trim(s), key) == 0)
            {
                snprintf(value, size, "%s", trim(eq + 1));
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileString(const void *section, const void *key, const void *def, char *ret, int size, const void *file)
{
    char path[MAX_TEXT], sec[MAX_TEXT], k[MAX_TEXT], value[MAX_TEXT];
    unix_path(file, path, sizeof path);
    text(section, sec, sizeof sec);
    text(key, k, sizeof k);
    if (!ini_find(path, sec, k, value, sizeof value))
        text(def, value, sizeof value);
    if (size <= 0)
        return 0;
    snprintf(ret, size, "%s", value);
    return (int)strlen(ret);
}

int GetPrivateProfileInt(const void *section, const void *key, int def, const void *file)
{
    char path[MAX_TEXT], sec[MAX_TEXT], k[MAX_TEXT], value[MAX_TEXT];
    unix_path(file, path, sizeof path);
    text(section, sec, sizeof sec);
    text(key, k, sizeof k);
    if (!ini_find(path, sec, k, value, sizeof value))
        return def;
    return atoi(value);
}

/* Rewrites the file with key set in section, adding the section or the key where missing. */
long WritePrivateProfileString(const void *section, const void *key, const void *val, const void *file)
{
    char path[MAX_TEXT], sec[MAX_TEXT], k[MAX_TEXT], v[MAX_TEXT], line[MAX_TEXT], copy[MAX_TEXT];
    char *out = NULL;
    size_t out_size = 0;
    int in_section = 0, section_seen = 0, done = 0;
    FILE *f, *mem;
    unix_path(file, path, sizeof path);
    text(section, sec, sizeof sec);
    text(key, k, sizeof k);
    text(val, v, sizeof v);
    mem = open_memstream(&out, &out_size);
    if ((f = fopen(path, "r")) != NULL)
    {
        while (fgets(line, sizeof line, f))
        {
            char *s, *eq;
            snprintf(copy, sizeof copy, "%s", line);
            s = trim(copy);
            if (s[0] == '[')
            {
                if (in_section && !done)
                {
                    fprintf(mem, "%s=%s\n", k, v);
                    done = 1;
                }
                char *end = strchr(s, ']');
                if (end)
                    *end = 0;
                in_section = strcasecmp(trim(s + 1), sec) == 0;
                section_seen |= in_section;
            }
            else if (in_section && !done && (eq = strchr(s, '=')) != NULL)
            {
                *eq = 0;
                if (strcasecmp(trim(s), k) == 0)
                {
                    fprintf(mem, "%s=%s\n", k, v);
                    done = 1;
                    continue;
                }
            }
            fputs(line, mem);
            if (line[strlen(line) - 1] != '\n')
                fputc('\n', mem);
        }
        fclose(f);
    }
    if (!done)
    {
        if (!section_seen)
            fprintf(mem, "[%s]\n", sec);
        fprintf(mem, "%s=%s\n", k, v);
    }
    fclose(mem);
    if ((f = fopen(path, "w")) == NULL)
    {
        free(out);
        return 0;
    }
    fwrite(out, 1, out_size, f);
    fclose(f);
    free(out);
    return 1;
}

/* ---- Named shared memory ---- */

static struct
{
    int fd;
    void *lib;
    char name[256];
    int refs;
} handles[MAX_HANDLES];

static struct
{
    void *addr;
    size_t size;
    intptr_t handle;
    int refs;
} views[MAX_HANDLES];

/* A mapping that this process opened already is handed out again, counted, instead of a new
 * descriptor each time; CloseHandle closes it with the last of its users. */
static intptr_t open_handle(const void *name)
{
    for (int i = 0; name && i < MAX_HANDLES; i++)
        if (handles[i].fd > 0 && strcmp(handles[i].name, (const char *)name) == 0)
        {
            handles[i].refs++;
            return i + 1;
        }
    return 0;
}

static intptr_t new_handle(int fd, void *lib)
{
    for (int i = 0; i < MAX_HANDLES; i++)
        if (handles[i].fd == 0 && handles[i].lib == NULL)
        {
            handles[i].fd = fd;
            handles[i].lib = lib;
            handles[i].refs = 1;
            return i + 1;
        }
    return 0;
}

static int shm_fd(const void *name, int create, size_t size)
{
    char n[MAX_TEXT], shm[MAX_TEXT + 8];
    int fd;
    text(name, n, sizeof n);
    for (char *c = n; *c; c++)
        if (*c == '/' || *c == '\\')
            *c = '_';
    snprintf(shm, sizeof shm, "/win32-%s", n);
    fd = shm_open(shm, O_RDWR | (create ? O_CREAT : 0), 0666);
    if (fd < 0)
        return -1;
    if (!create && flock(fd, LOCK_EX | LOCK_NB) == 0)
    {
        /* No process holds the object any more: on Windows it would be gone. */
        close(fd);
        return -1;
    }
    if (create)
    {
        struct stat st;
        /* Windows drops a mapping when its last handle closes: an object that no process holds
         * any more starts again from zeros. */
        if (flock(fd, LOCK_EX | LOCK_NB) == 0)
            ftruncate(fd, 0);
        fstat(fd, &st);
        if ((size_t)st.st_size < size)
            ftruncate(fd, size);
    }
    flock(fd, LOCK_SH);
    return fd;
}

static void *named_handle(int fd, const void *name)
{
    intptr_t h;
    if (fd < 0)
        return NULL;
    h = new_handle(fd, NULL);
    if (h)
        text(name, handles[h - 1].name, sizeof handles[h - 1].name);
    return (void *)h;
}

void *CreateFileMapping(void *file, void *attributes, unsigned protect, int size_high, int size_low, const void *name)
{
    size_t size = ((size_t)(unsigned)size_high << 32) | (unsigned)size_low;
    intptr_t h = open_handle(name);
    return h ? (void *)h : named_handle(shm_fd(name, 1, size), name);
}

void *OpenFileMapping(unsigned access, int inherit, const void *name)
{
    intptr_t h = open_handle(name);
    return h ? (void *)h : named_handle(shm_fd(name, 0, 0), name);
}

void *MapViewOfFile(void *mapping, unsigned access, unsigned offset_high, unsigned offset_low, size_t bytes)
{
    intptr_t h = (intptr_t)mapping;
    off_t offset = ((off_t)offset_high << 32) | offset_low;
    struct stat st;
    void *addr;
    if (h < 1 || h > MAX_HANDLES || handles[h - 1].fd <= 0)
        return NULL;
    fstat(handles[h - 1].fd, &st);
    if (bytes == 0)
        bytes = st.st_size - offset;
    for (int i = 0; offset == 0 && i < MAX_HANDLES; i++)
        if (views[i].addr != NULL && views[i].handle == h && views[i].size == bytes)
        {
            views[i].refs++;
            return views[i].addr;
        }
    /* Below 2 GiB: callers keep the address in an int. */
    addr = mmap(NULL, bytes, PROT_READ | PROT_WRITE, MAP_SHARED | MAP_32BIT, handles[h - 1].fd, offset);
    if (addr == MAP_FAILED)
        return NULL;
    for (int i = 0; i < MAX_HANDLES; i++)
        if (views[i].addr == NULL)
        {
            views[i].addr = addr;
            views[i].size = bytes;
            views[i].handle = h;
            views[i].refs = 1;
            break;
        }
    return addr;
}

int UnmapViewOfFile(void *addr)
{
    for (int i = 0; addr && i < MAX_HANDLES; i++)
        if (views[i].addr == addr)
        {
            if (--views[i].refs == 0)
            {
                munmap(addr, views[i].size);
                views[i].addr = NULL;
            }
            return 1;
        }
    return 0;
}

/* Closing the last handle of a mapping lets the object go, as on Windows, once no other
 * process holds it. */
int CloseHandle(void *handle)
{
    intptr_t h = (intptr_t)handle;
    if (h < 1 || h > MAX_HANDLES || handles[h - 1].fd <= 0)
        return 0;
    if (--handles[h - 1].refs == 0)
    {
        close(handles[h - 1].fd);
        handles[h - 1].fd = 0;
        handles[h - 1].name[0] = 0;
        /* Its views stay mapped until unmapped, but a later handle of this number is another
         * object. */
        for (int i = 0; i < MAX_HANDLES; i++)
            if (views[i].handle == h)
                views[i].handle = 0;
    }
    return 1;
}

/* ---- Libraries ---- */

int LoadLibrary(const void *name)
{
    char path[MAX_TEXT];
    void *lib;
    unix_path(name, path, sizeof path);
    lib = dlopen(path, RTLD_NOW);
    return lib ? (int)new_handle(0, lib) : 0;
}

void *GetProcAddress(int module, const char *name)
{
    if (module < 1 || module > MAX_HANDLES || handles[module - 1].lib == NULL)
        return NULL;
    return dlsym(handles[module - 1].lib, name);
}

int FreeLibrary(int module)
{
    if (module < 1 || module > MAX_HANDLES || handles[module - 1].lib == NULL)
        return 0;
    dlclose(handles[module - 1].lib);
    handles[module - 1].lib = NULL;
    return 1;
}

/* ---- Others ---- */

int Beep(int freq, int duration)
{
    usleep(duration * 1000);
    return 1;
}

static int ignore_x_error(Display *display, XErrorEvent *error)
{
    return 0;
}

/* Mono's WinForms on X11 takes a ClientMessage of type _SWF_PostMessageAtom as a posted message:
 * data.l = {hwnd, msg, wParam, lParam}; the form's handle is its X window. */
int PostMessage(void *hwnd, int msg, int wparam, int lparam)
{
    static Display *display;
    int (*old_handler)(Display *, XErrorEvent *);
    XEvent ev;
    if (display == NULL)
    {
        if ((display = XOpenDisplay(NULL)) == NULL)
            return 0;
    }
    old_handler = XSetErrorHandler(ignore_x_error);
    memset(&ev, 0, sizeof ev);
    ev.xclient.type = ClientMessage;
    ev.xclient.display = display;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wparam;
    ev.xclient.data.l[3] = lparam;
    XSendEvent(display, (Window)hwnd, False, 0, &ev);
    /* A window that is gone is no error for the caller, as on Windows. */
    XSync(display, False);
    XSetErrorHandler(old_handler);
    return 1;
}
