/*
 * Stand-in for Windows: the user32, kernel32, psapi and wininet functions that the monitor and
 * the add-ins import, for running them under Mono on Linux with X11. It is built once and copied
 * beside the programs under each DLL name they import (libUser32.so, libkernel32.so, ...).
 *
 * Windows are the top-level X windows and their titles; a window's handle is its top-level
 * window's first child, which is what Control.Handle is under Mono. Messages travel as X client
 * messages of the atom Mono's X11 driver turns into window messages. A WM_COPYDATA payload is
 * copied into a shared memory segment that every process loading this library maps at the same
 * address, so the receiver can read the pointer it is given. The figures of the system come
 * from /proc and the network interfaces. Window cosmetics that Mono already does are no-ops.
 */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <fcntl.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef int (*EnumWindowsProc)(intptr_t hwnd, intptr_t lparam);

#define WM_COPYDATA 0x004A
#define WS_ACTIVECAPTION 0x0001

/* ---- shared memory for WM_COPYDATA ---- */

#define SHM_NAME "/win32-stand-in-copydata"
/* Below 2 GiB: X client data carries 32-bit values, and Xlib sign-extends them on receipt. */
#define SHM_ADDR ((void *)0x68000000)
#define SLOT_COUNT 64
#define SLOT_SIZE 4096

typedef struct {
    intptr_t dwData;
    int cbData;
    void *lpData;
} COPYDATASTRUCT;

typedef struct {
    volatile uint32_t next;
    char slots[SLOT_COUNT][SLOT_SIZE];
} SharedArea;

static SharedArea *shared;

__attribute__((constructor)) static void map_shared(void)
{
    int fd = shm_open(SHM_NAME, O_RDWR | O_CREAT, 0600);
    if (fd < 0)
        return;
    if (ftruncate(fd, sizeof(SharedArea)) == 0) {
        void *p = mmap(SHM_ADDR, sizeof(SharedArea), PROT_READ | PROT_WRITE,
                       MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0);
        if (p == SHM_ADDR)
            shared = p;
        else if (p != MAP_FAILED)
            munmap(p, sizeof(SharedArea));
    }
    close(fd);
}

/* ---- X11 ---- */

static Display *display;

static Display *get_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

static int ignore_error(Display *d, XErrorEvent *e)
{
    (void)d;
    (void)e;
    return 0;
}

/* Windows may vanish while they are read; errors are ignored only around our own calls, and
 * the program's own handler is put back. */
static XErrorHandler begin_x(void)
{
    return XSetErrorHandler(ignore_error);
}

static void end_x(Display *d, XErrorHandler old)
{
    XSync(d, False);
    XSetErrorHandler(old);
}

static Window first_child(Display *d, Window w)
{
    Window root, parent, *children = NULL, result = w;
    unsigned int count = 0;
    if (XQueryTree(d, w, &root, &parent, &children, &count) && count > 0)
        result = children[0];
    if (children)
        XFree(children);
    return result;
}

/* Calls visit(handle, title) for each titled top-level window, looking inside the untitled
 * frames a window manager adds; stops when visit returns 0. */
static int walk_windows(Display *d, Window w, int depth,
                        int (*visit)(Window handle, const char *title, void *arg), void *arg)
{
    Window root, parent, *children = NULL;
    unsigned int count = 0, i;
    int go_on = 1;
    if (!XQueryTree(d, w, &root, &parent, &children, &count))
        return 1;
    for (i = 0; i < count && go_on; i++) {
        char *name = NULL;
        if (XFetchName(d, children[i], &name) && name) {
            go_on = visit(first_child(d, children[i]), name, arg);
            XFree(name);
        } else if (depth < 2) {
            go_on = walk_windows(d, children[i], depth + 1, visit, arg);
        }
    }
    if (children)
        XFree(children);
    return go_on;
}

static void post_message(Display *d, Window hwnd, long msg, long wparam, long lparam)
{
    XEvent ev;
    memset(&ev, 0, sizeof(ev));
    ev.xclient.type = ClientMessage;
    ev.xclient.display = d;
    ev.xclient.window = hwnd;
    ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wparam;
    ev.xclient.data.l[3] = lparam;
    XSendEvent(d, hwnd, False, NoEventMask, &ev);
    XFlush(d);
}

/* ---- user32 ---- */

typedef struct {
    const char *title;
    Window found;
} FindArg;

static int find_visit(Window handle, const char *title, void *arg)
{
    FindArg *find = arg;
    if (strcmp(title, find->title) != 0)
        return 1;
    find->found = handle;
    return 0;
}

intptr_t FindWindow(const char *className, const char *windowName)
{
    Display *d = get_display();
    FindArg find = {windowName, 0};
    (void)className;
    if (!d || !windowName)
        return 0;
    XErrorHandler old = begin_x();
    walk_windows(d, DefaultRootWindow(d), 0, find_visit, &find);
    end_x(d, old);
    return (intptr_t)find.found;
}

typedef struct {
    EnumWindowsProc proc;
    intptr_t lparam;
} EnumArg;

static int enum_visit(Window handle, const char *title, void *arg)
{
    EnumArg *e = arg;
    (void)title;
    return e->proc((intptr_t)handle, e->lparam);
}

BOOL EnumWindows(EnumWindowsProc proc, intptr_t lparam)
{
    Display *d = get_display();
    EnumArg e = {proc, lparam};
    if (!d)
        return 0;
    XErrorHandler old = begin_x();
    walk_windows(d, DefaultRootWindow(d), 0, enum_visit, &e);
    end_x(d, old);
    return 1;
}

/* The title is that of the handle's top-level window, the handle's parent. */
static char *fetch_title(Display *d, Window hwnd)
{
    Window root, parent, *children = NULL;
    unsigned int count = 0;
    char *name = NULL;
    if (XFetchName(d, hwnd, &name) && name)
        return name;
    if (XQueryTree(d, hwnd, &root, &parent, &children, &count)) {
        if (children)
            XFree(children);
        if (parent && XFetchName(d, parent, &name) && name)
            return name;
    }
    return NULL;
}

int GetWindowText(intptr_t hwnd, char *text, int maxCount)
{
    Display *d = get_display();
    int length = 0;
    if (!d || !text || maxCount <= 0)
        return 0;
    XErrorHandler old = begin_x();
    char *name = fetch_title(d, (Window)hwnd);
    end_x(d, old);
    text[0] = '\0';
    if (name) {
        snprintf(text, maxCount, "%s", name);
        length = strlen(text);
        XFree(name);
    }
    return length;
}

int GetWindowTextLength(intptr_t hwnd)
{
    Display *d = get_display();
    int length = 0;
    if (!d)
        return 0;
    XErrorHandler old = begin_x();
    char *name = fetch_title(d, (Window)hwnd);
    end_x(d, old);
    if (name) {
        length = strlen(name);
        XFree(name);
    }
    return length;
}

typedef struct {
    DWORD cbSize;
    int rcWindow[4];
    int rcClient[4];
    DWORD dwStyle;
    DWORD dwExStyle;
    DWORD dwWindowStatus;
    DWORD cxWindowBorders;
    DWORD cyWindowBorders;
    uint16_t atomWindowType;
    uint16_t wCreatorVersion;
} WINDOWINFO;

/* Active when the X input focus lies in the handle's top-level window. */
BOOL GetWindowInfo(intptr_t hwnd, WINDOWINFO *info)
{
    Display *d = get_display();
    Window focus, root, parent, *children, top = (Window)hwnd, w;
    unsigned int count;
    int revert;
    memset(info, 0, sizeof(*info));
    info->cbSize = sizeof(*info);
    if (!d)
        return 0;
    XErrorHandler old = begin_x();
    if (XQueryTree(d, top, &root, &parent, &children, &count)) {
        if (children)
            XFree(children);
        if (parent && parent != root)
            top = parent;
    }
    XGetInputFocus(d, &focus, &revert);
    for (w = focus; w != None && w != PointerRoot;) {
        if (w == top || w == (Window)hwnd) {
            info->dwWindowStatus = WS_ACTIVECAPTION;
            break;
        }
        children = NULL;
        if (!XQueryTree(d, w, &root, &parent, &children, &count))
            break;
        if (children)
            XFree(children);
        if (w == root)
            break;
        w = parent;
    }
    end_x(d, old);
    return 1;
}

int RegisterWindowMessage(const char *name)
{
    Display *d = get_display();
    if (!d || !name)
        return 0;
    return 0xC000 + (int)XInternAtom(d, name, False);
}

BOOL SendNotifyMessage(intptr_t hwnd, unsigned int msg, uintptr_t wparam, intptr_t lparam)
{
    Display *d = get_display();
    if (!d)
        return 0;
    post_message(d, (Window)hwnd, msg, (long)wparam, (long)lparam);
    return 1;
}

/* Only WM_COPYDATA travels (WM_SETREDRAW is a cosmetic Mono does itself). The structure and its
 * payload go into the next shared slot, which the receiver reads at the same address. */
int SendMessage(int hwnd, int msg, int wparam, COPYDATASTRUCT *data)
{
    Display *d = get_display();
    if (!d || msg != WM_COPYDATA || !shared || !data)
        return 0;
    if (data->cbData < 0 || data->cbData > SLOT_SIZE - (int)sizeof(COPYDATASTRUCT))
        return 0;
    uint32_t index = __atomic_fetch_add(&shared->next, 1, __ATOMIC_SEQ_CST) % SLOT_COUNT;
    char *slot = shared->slots[index];
    COPYDATASTRUCT *copy = (COPYDATASTRUCT *)slot;
    copy->dwData = data->dwData;
    copy->cbData = data->cbData;
    copy->lpData = slot + sizeof(COPYDATASTRUCT);
    if (data->cbData > 0 && data->lpData)
        memcpy(copy->lpData, data->lpData, data->cbData);
    post_message(d, (Window)(unsigned int)hwnd, msg, wparam, (long)(intptr_t)copy);
    return 1;
}

BOOL LockWindowUpdate(intptr_t hwnd)
{
    (void)hwnd;
    return 1;
}

BOOL SetWindowPos(intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, int flags)
{
    (void)hwnd, (void)after, (void)x, (void)y, (void)cx, (void)cy, (void)flags;
    return 1;
}

BOOL ShowWindowAsync(intptr_t hwnd, int show)
{
    (void)hwnd, (void)show;
    return 1;
}

BOOL SetForegroundWindow(intptr_t hwnd)
{
    (void)hwnd;
    return 1;
}

/* ---- kernel32 and psapi: figures from /proc ---- */

typedef struct {
    DWORD dwLowDateTime;
    DWORD dwHighDateTime;
} FILETIME;

static void set_filetime(FILETIME *ft, unsigned long long ticks)
{
    /* clock ticks to 100-nanosecond units */
    unsigned long long value = ticks * (10000000ULL / sysconf(_SC_CLK_TCK));
    ft->dwLowDateTime = (DWORD)value;
    ft->dwHighDateTime = (DWORD)(value >> 32);
}

/* Kernel time includes idle time, as on Windows. */
BOOL GetSystemTimes(FILETIME *idle, FILETIME *kernel, FILETIME *user)
{
    unsigned long long u = 0, n = 0, s = 0, i = 0, io = 0, irq = 0, sirq = 0;
    FILE *f = fopen("/proc/stat", "r");
    if (!f)
        return 0;
    int read = fscanf(f, "cpu %llu %llu %llu %llu %llu %llu %llu", &u, &n, &s, &i, &io, &irq, &sirq);
    fclose(f);
    if (read < 4)
        return 0;
    if (idle)
        set_filetime(idle, i + io);
    if (kernel)
        set_filetime(kernel, s + irq + sirq + i + io);
    if (user)
        set_filetime(user, u + n);
    return 1;
}

/* A value of /proc/meminfo in bytes, 0 when it is missing. */
static unsigned long long meminfo(const char *key)
{
    char line[256];
    size_t length = strlen(key);
    unsigned long long value = 0;
    FILE *f = fopen("/proc/meminfo", "r");
    if (!f)
        return 0;
    while (fgets(line, sizeof(line), f)) {
        if (strncmp(line, key, length) == 0 && line[length] == ':') {
            value = strtoull(line + length + 1, NULL, 10) * 1024;
            break;
        }
    }
    fclose(f);
    return value;
}

#define USER_ADDRESS_LIMIT 0x7FFFFFFEFFFFULL

typedef struct {
    DWORD dwLength;
    DWORD dwMemoryLoad;
    unsigned long long ullTotalPhys;
    unsigned long long ullAvailPhys;
    unsigned long long ullTotalPageFile;
    unsigned long long ullAvailPageFile;
    unsigned long long ullTotalVirtual;
    unsigned long long ullAvailVirtual;
    unsigned long long ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

BOOL GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    unsigned long long total = meminfo("MemTotal"), avail = meminfo("MemAvailable");
    if (!status || total == 0)
        return 0;
    status->ullTotalPhys = total;
    status->ullAvailPhys = avail;
    status->dwMemoryLoad = (DWORD)((total - avail) * 100 / total);
    status->ullTotalPageFile = total + meminfo("SwapTotal");
    status->ullAvailPageFile = avail + meminfo("SwapFree");
    status->ullTotalVirtual = USER_ADDRESS_LIMIT;
    status->ullAvailVirtual = USER_ADDRESS_LIMIT;
    status->ullAvailExtendedVirtual = 0;
    return 1;
}

typedef struct {
    uint16_t wProcessorArchitecture;
    uint16_t wReserved;
    DWORD dwPageSize;
    unsigned long long lpMinimumApplicationAddress;
    unsigned long long lpMaximumApplicationAddress;
    unsigned long long dwActiveProcessorMask;
    DWORD dwNumberOfProcessors;
    DWORD dwProcessorType;
    DWORD dwAllocationGranularity;
    uint16_t wProcessorLevel;
    uint16_t wProcessorRevision;
} SYSTEM_INFO;

void GetSystemInfo(SYSTEM_INFO *info)
{
    long cpus = sysconf(_SC_NPROCESSORS_ONLN);
    memset(info, 0, sizeof(*info));
    info->wProcessorArchitecture = 9; /* x64 */
    info->dwPageSize = sysconf(_SC_PAGESIZE);
    info->lpMinimumApplicationAddress = 0x10000;
    info->lpMaximumApplicationAddress = USER_ADDRESS_LIMIT;
    info->dwActiveProcessorMask = cpus >= 64 ? ~0ULL : (1ULL << cpus) - 1;
    info->dwNumberOfProcessors = cpus;
    info->dwProcessorType = 8664;
    info->dwAllocationGranularity = 0x10000;
}

typedef struct {
    DWORD cb;
    unsigned long long CommitTotal;
    unsigned long long CommitLimit;
    unsigned long long CommitPeak;
    unsigned long long PhysicalTotal;
    unsigned long long PhysicalAvailable;
    unsigned long long SystemCache;
    unsigned long long KernelTotal;
    unsigned long long KernelPaged;
    unsigned long long KernelNonpaged;
    unsigned long long PageSize;
    DWORD HandleCount;
    DWORD ProcessCount;
    DWORD ThreadCount;
} PERFORMANCE_INFORMATION;

/* As on Windows, the commit limit is memory plus swap, and what is committed is what is in use
 * of both; counts are in pages. */
BOOL GetPerformanceInfo(PERFORMANCE_INFORMATION *info, DWORD size)
{
    unsigned long long page = sysconf(_SC_PAGESIZE);
    unsigned long long total = meminfo("MemTotal"), avail = meminfo("MemAvailable");
    unsigned long long swapTotal = meminfo("SwapTotal"), swapFree = meminfo("SwapFree");
    if (!info || size < sizeof(*info) || total == 0)
        return 0;
    memset(info, 0, sizeof(*info));
    info->cb = sizeof(*info);
    info->CommitLimit = (total + swapTotal) / page;
    info->CommitTotal = (total - avail + swapTotal - swapFree) / page;
    info->CommitPeak = info->CommitTotal;
    info->PhysicalTotal = total / page;
    info->PhysicalAvailable = avail / page;
    info->SystemCache = meminfo("Cached") / page;
    info->PageSize = page;
    return 1;
}

/* ---- wininet ---- */

#define INTERNET_CONNECTION_LAN 0x02

/* Connected while an interface other than loopback is up. */
int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *a;
    int connected = 0;
    (void)reserved;
    if (getifaddrs(&list) != 0)
        return 0;
    for (a = list; a; a = a->ifa_next) {
        if ((a->ifa_flags & IFF_UP) && (a->ifa_flags & IFF_RUNNING) && !(a->ifa_flags & IFF_LOOPBACK)) {
            connected = 1;
            break;
        }
    }
    freeifaddrs(list);
    if (flags)
        *flags = connected ? INTERNET_CONNECTION_LAN : 0;
    return connected;
}
