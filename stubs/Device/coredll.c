/* Stand-in for the Windows CE coredll.dll calls that the core P/Invokes (DeviceMacAddress.cs,
 * Memory.cs): a small native replacement for Linux, written from those callers.
 * Build: gcc -shared -fPIC -o libcoredll.so coredll.c (Mono finds it through a dllmap). */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define IOCTL_HAL_GET_DEVICEID ((0x101 << 16) | (21 << 2))
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INSUFFICIENT_BUFFER 122

typedef struct
{
    uint32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys,
        dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual;
} MEMORYSTATUS;

/* Reads the 16 bytes of the machine id (32 hex digits); returns 0 when there is none. */
static int read_machine_id(unsigned char id[16])
{
    const char *paths[] = { "/etc/machine-id", "/var/lib/dbus/machine-id" };
    for (int p = 0; p < 2; p++)
    {
        FILE *f = fopen(paths[p], "r");
        if (!f)
            continue;
        unsigned int byte;
        int n = 0;
        while (n < 16 && fscanf(f, "%2x", &byte) == 1)
            id[n++] = (unsigned char)byte;
        fclose(f);
        if (n == 16)
            return 1;
    }
    return 0;
}

/* IOCTL_HAL_GET_DEVICEID fills a DEVICE_ID: five 32-bit fields (size, preset id offset and length,
 * platform id offset and length) followed by the two ids: here the halves of the machine id. */
int KernelIoControl(uint32_t code, void *inBuf, uint32_t inSize, unsigned char *outBuf,
    uint32_t outSize, uint32_t *bytesReturned)
{
    unsigned char id[16];
    uint32_t header[5] = { 20 + 16, 20, 8, 28, 8 };
    (void)inBuf;
    (void)inSize;
    if (code != IOCTL_HAL_GET_DEVICEID || !read_machine_id(id))
    {
        errno = ERROR_NOT_SUPPORTED;
        return 0;
    }
    if (outBuf == NULL || outSize < header[0])
    {
        if (outBuf != NULL && outSize >= 4)
            memcpy(outBuf, header, 4);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memcpy(outBuf, header, sizeof header);
    memcpy(outBuf + 20, id, 16);
    if (bytesReturned)
        *bytesReturned = header[0];
    return 1;
}

/* A value from /proc/meminfo or /proc/self/status, in bytes (0 when absent). */
static unsigned long long proc_value(const char *file, const char *key)
{
    char line[256];
    unsigned long long kb = 0;
    size_t len = strlen(key);
    FILE *f = fopen(file, "r");
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
    {
        if (strncmp(line, key, len) == 0 && line[len] == ':')
        {
            sscanf(line + len + 1, "%llu", &kb);
            break;
        }
    }
    fclose(f);
    return kb * 1024;
}

/* Like Windows, values that do not fit a DWORD read as 0xFFFFFFFF. */
static uint32_t dword(unsigned long long value)
{
    return value > 0xFFFFFFFFull ? 0xFFFFFFFFu : (uint32_t)value;
}

void GlobalMemoryStatus(MEMORYSTATUS *status)
{
    unsigned long long total = proc_value("/proc/meminfo", "MemTotal");
    unsigned long long avail = proc_value("/proc/meminfo", "MemAvailable");
    unsigned long long space = sizeof(void *) == 8 ? 1ull << 47 : 3ull << 30;
    unsigned long long used = proc_value("/proc/self/status", "VmSize");
    if (avail == 0)
        avail = proc_value("/proc/meminfo", "MemFree");
    status->dwLength = sizeof(MEMORYSTATUS);
    status->dwMemoryLoad = total ? (uint32_t)(100 * (total - avail) / total) : 0;
    status->dwTotalPhys = dword(total);
    status->dwAvailPhys = dword(avail);
    status->dwTotalPageFile = dword(proc_value("/proc/meminfo", "SwapTotal"));
    status->dwAvailPageFile = dword(proc_value("/proc/meminfo", "SwapFree"));
    status->dwTotalVirtual = dword(space);
    status->dwAvailVirtual = dword(used < space ? space - used : 0);
}

/* Windows CE splits its RAM between the object store and programs; Linux keeps files on disk, so
 * all RAM is program memory and the store has no pages. */
int GetSystemMemoryDivision(uint32_t *storePages, uint32_t *ramPages, uint32_t *pageSize)
{
    long page = sysconf(_SC_PAGESIZE);
    *pageSize = (uint32_t)page;
    *ramPages = dword(proc_value("/proc/meminfo", "MemTotal") / (unsigned long long)page);
    *storePages = 0;
    return 1;
}
